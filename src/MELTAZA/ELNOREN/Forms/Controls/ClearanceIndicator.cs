using System;
using System.Drawing;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// A vertical dimension in the build picture, from the top of one level's clearance to the
	/// bottom of another's (or of the same level), with its description. ComponentBuildPicture
	/// draws it from TopLevelPos to BottomLevelPos, which follow the pictures as they are laid
	/// out; the editors set TopDifference and BottomDifference, the millimetres of clearance
	/// left (negative: too long), which are drawn as text beside the bottom line and move the
	/// arrow ends clear of a warning sign.
	/// </summary>
	public class ClearanceIndicator
	{
		#region Fields
		private readonly ComponentBuildPictureLevel topLevel;
		private readonly ComponentBuildPictureLevel bottomLevel;
		private readonly string description;
		private int topDifference;
		private int bottomDifference;
		private bool showTextAboveBottomLine;
		#endregion

		#region Construction
		public ClearanceIndicator(ComponentBuildPictureLevel topLevel, ComponentBuildPictureLevel bottomLevel, string description)
		{
			this.topLevel = topLevel;
			this.bottomLevel = bottomLevel;
			this.description = description ?? "";
		}
		#endregion

		#region Properties
		/// <summary>What the dimension measures, such as "Below Knee".</summary>
		public string Description
		{
			get { return description; }
		}

		/// <summary>
		/// The upper end in the build picture: the top level's clearance measure top, or its top
		/// joint where the catalogue gives no measure point. (0,0) while the level has no picture
		/// laid out, which the picture takes as "do not draw".
		/// </summary>
		public Point TopLevelPos
		{
			get { return GetLevelPos(topLevel, true); }
		}

		/// <summary>The lower end, from the bottom level's clearance measure bottom or bottom joint.</summary>
		public Point BottomLevelPos
		{
			get { return GetLevelPos(bottomLevel, false); }
		}

		/// <summary>Millimetres of clearance left at the top end.</summary>
		public int TopDifference
		{
			get { return topDifference; }
			set { topDifference = value; }
		}

		/// <summary>Millimetres of clearance left at the bottom end; drawn as the dimension's text.</summary>
		public int BottomDifference
		{
			get { return bottomDifference; }
			set { bottomDifference = value; }
		}

		/// <summary>True to draw the text above the bottom line rather than below it.</summary>
		public bool ShowTextAboveBottomLine
		{
			get { return showTextAboveBottomLine; }
			set { showTextAboveBottomLine = value; }
		}
		#endregion

		#region Methods
		private static Point GetLevelPos(ComponentBuildPictureLevel level, bool top)
		{
			if (level == null)
			{
				return Point.Empty;
			}
			ComponentBuildPictureItem item = level.ComponentBuildPictureItem;
			if (item == null || item.Image == null)
			{
				return Point.Empty;
			}
			Point measure = top ? item.ClearanceMeasureTopPos : item.ClearanceMeasureBottomPos;
			if (measure.IsEmpty)
			{
				measure = top ? item.TopPos : item.BottomPos;
			}
			return new Point(item.AbsolutePos.X + measure.X, item.AbsolutePos.Y + measure.Y);
		}
		#endregion
	}
}
