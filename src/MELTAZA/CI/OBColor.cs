/*
 * Holds the colour values that painting code reads, grouped by the screen area they serve. Each
 * field is a static readonly Color set once when the class is first used, and FromArgb with three
 * arguments gives a fully opaque colour.
 */
using System.Drawing;

namespace MELTAZA.CI
{
	/// <summary>
	/// The corporate identity colours that the editors and controls paint with.
	/// </summary>
	public static class OBColor
	{
		#region Greys and plain colours
		public static readonly Color White = Color.White;
		public static readonly Color Black = Color.Black;
		/// <summary>
		/// The same triple is repeated as a separate literal in HeaderPanelBack,
		/// DialogHandleHeaderExpandedBack and ComponentSelectionRowHeaderForeColor, so changing
		/// this field alone leaves those colours as they are.
		/// </summary>
		public static readonly Color Blue = Color.FromArgb(0, 84, 159);
		/// <summary>
		/// OrderHeaderSelectedBack repeats this value as its own literal, so the two only stay
		/// equal if both are changed.
		/// </summary>
		public static readonly Color OrangeDark = Color.FromArgb(230, 110, 0);
		public static readonly Color SilverGray = Color.FromArgb(192, 192, 192);
		/// <summary>
		/// ButtonBack repeats this value; SilverGray75 below is repeated by
		/// DialogHandleCollapsedBack and OrderHeaderBack, each as a separate literal.
		/// </summary>
		public static readonly Color SilverGray50 = Color.FromArgb(224, 224, 224);
		public static readonly Color SilverGray75 = Color.FromArgb(208, 208, 208);
		/// <summary>
		/// DialogHandleBorder repeats this value as its own literal.
		/// </summary>
		public static readonly Color SilverGreyDark = Color.FromArgb(128, 128, 128);
		#endregion

		#region Editors and dialogs
		/// <summary>
		/// DialogBackColor holds the same value but is set separately, so the two can drift apart
		/// if only one is changed.
		/// </summary>
		public static readonly Color EditorBackColor = Color.FromArgb(240, 240, 240);
		public static readonly Color EditorTextColor = Color.Black;
		public static readonly Color DialogBackColor = Color.FromArgb(240, 240, 240);
		public static readonly Color ButtonBack = Color.FromArgb(224, 224, 224);
		public static readonly Color HeaderPanelBack = Color.FromArgb(0, 84, 159);
		public static readonly Color HeaderPanelFore = Color.White;
		public static readonly Color DialogHandleBorder = Color.FromArgb(128, 128, 128);
		public static readonly Color DialogHandleCollapsedBack = Color.FromArgb(208, 208, 208);
		public static readonly Color DialogHandleCollapsedFore = Color.Black;
		public static readonly Color DialogHandleExpandedBack = Color.White;
		public static readonly Color DialogHandleExpandedFore = Color.Black;
		public static readonly Color DialogHandleHeaderExpandedBack = Color.FromArgb(0, 84, 159);
		public static readonly Color DialogHandleHeaderExpandedFore = Color.White;
		#endregion

		#region Component selection
		/// <summary>
		/// FilterBoxBackHighlighted and OrderItemSelectedBack repeat this value as separate
		/// literals, so selections look alike only while all three are kept equal.
		/// </summary>
		public static readonly Color ComponentSelectionHighlight = Color.FromArgb(255, 200, 120);
		public static readonly Color ComponentSelectionForeColor = Color.Black;
		public static readonly Color ComponentSelectionRowHeaderForeColor = Color.FromArgb(0, 84, 159);
		public static readonly Color ComponentHoverHighlight = Color.FromArgb(255, 230, 190);
		public static readonly Color FilterBoxBack = Color.White;
		public static readonly Color FilterBoxFore = Color.Black;
		public static readonly Color FilterBoxBackHighlighted = Color.FromArgb(255, 200, 120);
		public static readonly Color FilterBoxForeHighlighted = Color.Black;
		#endregion

		#region Orders
		public static readonly Color OrderItemBack = Color.White;
		public static readonly Color OrderItemFore = Color.Black;
		public static readonly Color OrderItemSelectedBack = Color.FromArgb(255, 200, 120);
		public static readonly Color OrderItemSelectedFore = Color.Black;
		public static readonly Color OrderHeaderBack = Color.FromArgb(208, 208, 208);
		public static readonly Color OrderHeaderFore = Color.Black;
		public static readonly Color OrderHeaderSelectedBack = Color.FromArgb(230, 110, 0);
		public static readonly Color OrderHeaderSelectedFore = Color.White;
		#endregion
	}
}
