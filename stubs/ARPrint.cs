// Stand-in for ARPrint, the report-layout engine behind the print jobs (a wrapper around a
// report designer's run-time, which loads .rpx layouts and answers with integer error codes),
// which is outside this program and cannot be had here. It keeps named reports, each a set of
// fields read from a layout file: labels, check boxes and image boxes at their places on the page,
// with their texts, ticks, pictures and tags. Its calls change those fields plainly; RenderPages
// draws a report's visible fields onto page pictures. A layout file is the plain XML form
// described at ReportOpen. Sizes and places are in inches from the page's top left corner.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

namespace ARPrint
{
	/// <summary>
	/// The report engine: named reports, one of them current. The field calls work on the current
	/// report and on the field of that name (found whatever its case); a name the report does not
	/// hold, or a field of another kind, is passed over, as the engine does for a layout that
	/// lacks a field.
	/// </summary>
	public class ARPrintReport
	{
		#region Nested types
		/// <summary>What a field of a layout is.</summary>
		public enum FieldKind
		{
			Label,
			CheckBox,
			Image
		}

		/// <summary>A field of a report.</summary>
		private class Field
		{
			public string Name;
			public FieldKind Kind;
			public string Tag = String.Empty;
			public double X, Y, W, H;
			public string Text = String.Empty;
			public bool Checked;
			public bool Visible = true;
			public float FontSize = 9f;
			public Image Picture;

			public Field Clone()
			{
				return (Field)MemberwiseClone();
			}
		}

		/// <summary>A report: its page size and fields, and whether a layout was ever put in it.</summary>
		private class Report
		{
			public double PageWidth = 8.5;
			public double PageHeight = 11.0;
			public bool HasLayout;
			public List<Field> Fields = new List<Field>();
		}

		/// <summary>A field as it was drawn on a page.</summary>
		public class RenderedField
		{
			private string name;
			private FieldKind kind;
			private string text;
			private bool isChecked;
			private RectangleF bounds;
			private bool hasPicture;

			internal RenderedField(string name, FieldKind kind, string text, bool isChecked, RectangleF bounds, bool hasPicture)
			{
				this.name = name;
				this.kind = kind;
				this.text = text;
				this.isChecked = isChecked;
				this.bounds = bounds;
				this.hasPicture = hasPicture;
			}

			public string Name { get { return name; } }
			public FieldKind Kind { get { return kind; } }
			public string Text { get { return text; } }
			public bool Checked { get { return isChecked; } }
			/// <summary>Where it was drawn on the page, in pixels.</summary>
			public RectangleF Bounds { get { return bounds; } }
			public bool HasPicture { get { return hasPicture; } }
		}

		/// <summary>A page of a rendered report: its picture and the fields drawn on it.</summary>
		public class RenderedPage
		{
			private string reportName;
			private Bitmap picture;
			private List<RenderedField> fields = new List<RenderedField>();

			internal RenderedPage(string reportName, Bitmap picture)
			{
				this.reportName = reportName;
				this.picture = picture;
			}

			public string ReportName { get { return reportName; } }
			public Bitmap Picture { get { return picture; } }
			public IList<RenderedField> Fields { get { return fields; } }

			/// <summary>The field of a name drawn on this page; null when it was not drawn here.</summary>
			public RenderedField Find(string name)
			{
				foreach (RenderedField field in fields)
					if (String.Compare(field.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
						return field;
				return null;
			}
		}
		#endregion

		#region Fields
		/// <summary>Pixels an inch of the rendered pages.</summary>
		public const int Resolution = 100;
		private Dictionary<string, Report> reports = new Dictionary<string, Report>(StringComparer.OrdinalIgnoreCase);
		private Report current;
		#endregion

		#region Reports
		/// <summary>Creates an empty report of a name, replacing one of that name.</summary>
		public void ReportCreate(string reportName)
		{
			reports[reportName] = new Report();
		}

		/// <summary>Makes a report the one the other calls work on; an unknown name leaves none current.</summary>
		public void ReportSetCurrent(string reportName)
		{
			reports.TryGetValue(reportName, out current);
		}

		/// <summary>Drops a report.</summary>
		public void ReportDelete(string reportName)
		{
			Report report;
			if (reports.TryGetValue(reportName, out report))
			{
				reports.Remove(reportName);
				if (current == report)
					current = null;
			}
		}

		/// <summary>
		/// Loads a layout file into the current report, in place of its fields. 0 when it loaded;
		/// 1 when the file is missing or is not a layout (the report is then left as it was); 2 when
		/// no report is current. A layout is
		/// &lt;report pageWidth="8.5" pageHeight="11"&gt; with one
		/// &lt;field name="" kind="label|checkbox|image" tag="" x="" y="" w="" h="" text="" checked="false" fontSize="9" /&gt;
		/// a field; tag, text, checked and fontSize may be left out.
		/// </summary>
		public int ReportOpen(string layoutPath)
		{
			if (current == null)
				return 2;
			List<Field> fields = new List<Field>();
			double pageWidth, pageHeight;
			try
			{
				XmlDocument document = new XmlDocument();
				document.Load(layoutPath);
				XmlElement root = document.DocumentElement;
				if (root == null || root.Name != "report")
					return 1;
				pageWidth = Number(root, "pageWidth", 8.5);
				pageHeight = Number(root, "pageHeight", 11.0);
				foreach (XmlElement element in root.SelectNodes("field"))
				{
					Field field = new Field();
					field.Name = element.GetAttribute("name");
					field.Kind = (FieldKind)Enum.Parse(typeof(FieldKind), element.GetAttribute("kind"), true);
					field.Tag = element.GetAttribute("tag");
					field.X = Number(element, "x", 0);
					field.Y = Number(element, "y", 0);
					field.W = Number(element, "w", 0);
					field.H = Number(element, "h", 0);
					field.Text = element.GetAttribute("text");
					field.Checked = element.GetAttribute("checked") == "true";
					field.FontSize = (float)Number(element, "fontSize", 9);
					fields.Add(field);
				}
			}
			catch (Exception e) when (e is IOException || e is XmlException || e is UnauthorizedAccessException || e is ArgumentException || e is FormatException)
			{
				return 1;
			}
			current.PageWidth = pageWidth;
			current.PageHeight = pageHeight;
			current.Fields = fields;
			current.HasLayout = true;
			return 0;
		}

		private static double Number(XmlElement element, string attribute, double defaultValue)
		{
			string text = element.GetAttribute(attribute);
			return text.Length == 0 ? defaultValue : Double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Copies every field of a report into the current one, moved down by offset inches, with
		/// its page size; the current report then has the other's layout if it had one.
		/// </summary>
		public void CopyAll(string fromReportName, int offset)
		{
			Report from;
			if (current == null || !reports.TryGetValue(fromReportName, out from) || from == current)
				return;
			current.PageWidth = from.PageWidth;
			current.PageHeight = from.PageHeight;
			current.HasLayout |= from.HasLayout;
			foreach (Field field in from.Fields)
			{
				Field copy = field.Clone();
				copy.Y += offset;
				current.Fields.Add(copy);
			}
		}
		#endregion

		#region Fields of the current report
		private Field Find(string name, FieldKind kind)
		{
			if (current == null)
				return null;
			foreach (Field field in current.Fields)
				if (field.Kind == kind && String.Compare(field.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
					return field;
			return null;
		}

		public void LabelTextReplace(string labelName, string text)
		{
			Field field = Find(labelName, FieldKind.Label);
			if (field != null)
				field.Text = text ?? String.Empty;
		}

		public void CheckBoxSetValue(string checkBoxName, bool value)
		{
			Field field = Find(checkBoxName, FieldKind.CheckBox);
			if (field != null)
				field.Checked = value;
		}

		public void CheckBoxTextReplace(string checkBoxName, string text)
		{
			Field field = Find(checkBoxName, FieldKind.CheckBox);
			if (field != null)
				field.Text = text ?? String.Empty;
		}

		/// <summary>
		/// Shows or hides the fields of a tag. A field may carry several tags, comma separated; with
		/// wholeTag a field's tag must be the one given, otherwise one that starts with it.
		/// </summary>
		public void SetVisibilityByTag(string tag, bool visible, bool wholeTag)
		{
			if (current == null)
				return;
			foreach (Field field in current.Fields)
			{
				foreach (string part in field.Tag.Split(','))
				{
					string fieldTag = part.Trim();
					if (wholeTag ? String.Compare(fieldTag, tag, StringComparison.OrdinalIgnoreCase) == 0 : fieldTag.StartsWith(tag, StringComparison.OrdinalIgnoreCase))
					{
						field.Visible = visible;
						break;
					}
				}
			}
		}

		/// <summary>The size and place of a field (of any kind); all 0 when there is none.</summary>
		public void ControlGet(string controlName, ref double width, ref double height, ref double left, ref double top)
		{
			Field field = null;
			foreach (FieldKind kind in Enum.GetValues(typeof(FieldKind)))
				field = field ?? Find(controlName, kind);
			width = field == null ? 0 : field.W;
			height = field == null ? 0 : field.H;
			left = field == null ? 0 : field.X;
			top = field == null ? 0 : field.Y;
		}

		public void ImageBoxSetSize(string imageBoxName, double width, double height)
		{
			Field field = Find(imageBoxName, FieldKind.Image);
			if (field != null)
			{
				field.W = width;
				field.H = height;
			}
		}

		/// <summary>Puts a copy of a picture in an image box; null empties it.</summary>
		public void ImageBoxLoadImage(string imageBoxName, Image picture)
		{
			Field field = Find(imageBoxName, FieldKind.Image);
			if (field != null)
				field.Picture = picture == null ? null : new Bitmap(picture);
		}
		#endregion

		#region Rendering
		/// <summary>
		/// Draws a report's visible fields onto white pages of its page size, a page for each
		/// page height its fields reach down to: labels as their text, check boxes as a box (ticked
		/// or not) with their text, image boxes as their picture scaled into the box. None for a
		/// report that is unknown or never had a layout.
		/// </summary>
		public RenderedPage[] RenderPages(string reportName)
		{
			Report report;
			if (!reports.TryGetValue(reportName, out report) || !report.HasLayout)
				return new RenderedPage[0];
			int pageCount = 1;
			foreach (Field field in report.Fields)
				if (field.Visible)
					pageCount = Math.Max(pageCount, (int)Math.Floor(field.Y / report.PageHeight) + 1);
			RenderedPage[] pages = new RenderedPage[pageCount];
			int width = (int)Math.Round(report.PageWidth * Resolution);
			int height = (int)Math.Round(report.PageHeight * Resolution);
			for (int p = 0; p < pageCount; p++)
			{
				Bitmap picture = new Bitmap(width, height);
				pages[p] = new RenderedPage(reportName, picture);
				using (Graphics g = Graphics.FromImage(picture))
				{
					g.Clear(Color.White);
					foreach (Field field in report.Fields)
					{
						int page = (int)Math.Floor(field.Y / report.PageHeight);
						if (!field.Visible || page != p)
							continue;
						RectangleF bounds = new RectangleF((float)(field.X * Resolution), (float)((field.Y - page * report.PageHeight) * Resolution), (float)(field.W * Resolution), (float)(field.H * Resolution));
						Draw(g, field, bounds);
						pages[p].Fields.Add(new RenderedField(field.Name, field.Kind, field.Text, field.Checked, bounds, field.Picture != null));
					}
				}
			}
			return pages;
		}

		private static void Draw(Graphics g, Field field, RectangleF bounds)
		{
			using (Font font = new Font(FontFamily.GenericSansSerif, field.FontSize))
			{
				switch (field.Kind)
				{
					case FieldKind.Label:
						g.DrawString(field.Text, font, Brushes.Black, bounds);
						break;
					case FieldKind.CheckBox:
						float side = Math.Min(bounds.Height, 0.14f * Resolution);
						RectangleF box = new RectangleF(bounds.X, bounds.Y + (bounds.Height - side) / 2, side, side);
						g.DrawRectangle(Pens.Black, box.X, box.Y, box.Width, box.Height);
						if (field.Checked)
						{
							g.DrawLine(Pens.Black, box.Left, box.Top, box.Right, box.Bottom);
							g.DrawLine(Pens.Black, box.Left, box.Bottom, box.Right, box.Top);
						}
						g.DrawString(field.Text, font, Brushes.Black, new RectangleF(box.Right + 3, bounds.Y, Math.Max(0, bounds.Width - side - 3), bounds.Height));
						break;
					case FieldKind.Image:
						if (field.Picture != null)
							g.DrawImage(field.Picture, bounds);
						break;
				}
			}
		}
		#endregion
	}
}
