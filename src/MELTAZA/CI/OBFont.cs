/*
 * Shared Font objects in the generic sans-serif family, sized in points and created once when the
 * class is first used; every caller gets the same instances, so none should dispose them.
 */
using System.Drawing;

namespace MELTAZA.CI
{
	/// <summary>
	/// The corporate identity fonts.
	/// </summary>
	public static class OBFont
	{
		public static readonly Font Standard = new Font(FontFamily.GenericSansSerif, 8.25f);
		public static readonly Font StandardBold = new Font(FontFamily.GenericSansSerif, 8.25f, FontStyle.Bold);
		public static readonly Font HandleStandard = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold);
		public static readonly Font ComponentRowHeader = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold);
		public static readonly Font ComponentDimension = new Font(FontFamily.GenericSansSerif, 7f);
	}
}
