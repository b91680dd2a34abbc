using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// A panel of named input controls (<see cref="InterrogatorControl"/>) laid out in rows: a
	/// description column on the left, from the indent on the controls, and the controls added
	/// under a group's or label's name in that one's columns. It keeps the controls' values and
	/// raises <see cref="ActionOccurred"/> when one changes.
	/// </summary>
	public class Interrogator : OBBorderedControl
	{
		#region Fields
		private readonly Dictionary<string, InterrogatorControl> controlsByName = new Dictionary<string, InterrogatorControl>();
		private readonly List<InterrogatorControl> topLevelControls = new List<InterrogatorControl>();
		private int minimumIndent;
		private bool showHelpIcons;
		private Image imgIconHelp;
		private int whitespaceBorderLeftRight = 8;
		private int whitespaceBorderTopBottom = 6;
		private int whitespaceHorizontalGap = 3;
		private int whitespaceVerticalGap = 5;
		private bool layingOut;
		#endregion

		#region Events
		/// <summary>Raised when the value of one of the controls changes.</summary>
		public event ControlActionOccurred ActionOccurred;

		/// <summary>Raised when the user clicks a control's help icon.</summary>
		public event WhatsThisActionOccurredEventHandler WhatsThisRequest;
		#endregion

		#region Construction
		public Interrogator()
		{
			BorderStyle = OBBorderStyle.Flat;
		}
		#endregion

		#region Properties
		/// <summary>Where the controls start, right of the description column; the column grows to fit its labels.</summary>
		public int MinimumIndent
		{
			get { return minimumIndent; }
			set
			{
				minimumIndent = Math.Max(0, value);
				PerformLayout();
			}
		}

		/// <summary>Whether controls with "what's this" help show a help icon.</summary>
		public bool ShowHelpIcons
		{
			get { return showHelpIcons; }
			set
			{
				showHelpIcons = value;
				RefreshDescriptions();
			}
		}

		/// <summary>The help icon's image.</summary>
		public Image ImgIconHelp
		{
			get { return imgIconHelp; }
			set
			{
				imgIconHelp = value;
				RefreshDescriptions();
			}
		}

		/// <summary>Space left and right of the controls.</summary>
		public int WhitespaceBorderLeftRight
		{
			get { return whitespaceBorderLeftRight; }
			set { whitespaceBorderLeftRight = Math.Max(0, value); PerformLayout(); }
		}

		/// <summary>Space above and below the controls.</summary>
		public int WhitespaceBorderTopBottom
		{
			get { return whitespaceBorderTopBottom; }
			set { whitespaceBorderTopBottom = Math.Max(0, value); PerformLayout(); }
		}

		/// <summary>Gap between a description and its control, and between columns.</summary>
		public int WhitespaceHorizontalGap
		{
			get { return whitespaceHorizontalGap; }
			set { whitespaceHorizontalGap = Math.Max(0, value); PerformLayout(); }
		}

		/// <summary>Gap between rows.</summary>
		public int WhitespaceVerticalGap
		{
			get { return whitespaceVerticalGap; }
			set { whitespaceVerticalGap = Math.Max(0, value); PerformLayout(); }
		}
		#endregion

		#region Controls
		/// <summary>Adds a control; parentName names the group or label it goes under, "" for none.</summary>
		public InterrogatorControl AddInterrogatorControl(controlType type, string name, string text, string parentName)
		{
			return Add(type, name, text, parentName, false);
		}

		/// <summary>Adds a check box or radio button showing a value.</summary>
		public InterrogatorControl AddInterrogatorControl(controlType type, string name, string text, string parentName, bool value)
		{
			InterrogatorControl control = Add(type, name, text, parentName, false);
			control.ShowValueInControl(value);
			return control;
		}

		/// <summary>Adds a group or label whose children are laid out in a number of columns.</summary>
		public InterrogatorControl AddInterrogatorControl(controlType type, string name, string text, string parentName, int numberOfColumns)
		{
			InterrogatorControl control = Add(type, name, text, parentName, false);
			control.NumberOfColumns = numberOfColumns;
			return control;
		}

		/// <summary>Adds a control showing a value: a description's text, a list's key.</summary>
		public InterrogatorControl AddInterrogatorControl(controlType type, string name, string text, string parentName, string value)
		{
			InterrogatorControl control = Add(type, name, text, parentName, false);
			control.ShowValueInControl(value);
			return control;
		}

		/// <summary>Adds a control with a justification.</summary>
		public InterrogatorControl AddInterrogatorControl(controlType type, string name, string text, string parentName, controlJustification justification)
		{
			return Add(type, name, text, parentName, justification == controlJustification.Left);
		}

		private InterrogatorControl Add(controlType type, string name, string text, string parentName, bool justifyLeft)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			if (controlsByName.ContainsKey(name))
			{
				throw new ArgumentException("The interrogator already holds a control named " + name + ".", "name");
			}
			InterrogatorControl parent = null;
			if (!string.IsNullOrEmpty(parentName))
			{
				parent = GetInterrogatorControl(parentName);
				if (parent == null || parent.ChildContainer == null)
				{
					throw new ArgumentException("No group or label named " + parentName + ".", "parentName");
				}
			}
			InterrogatorControl control = new InterrogatorControl(this, type, name, text, parent, justifyLeft);
			controlsByName.Add(name, control);
			Control container = parent == null ? (Control)this : parent.ChildContainer;
			if (parent == null)
			{
				topLevelControls.Add(control);
			}
			else
			{
				parent.Children.Add(control);
			}
			container.Controls.Add(control.DescriptionLabel);
			container.Controls.Add(control.Body);
			container.Controls.Add(control.HelpIconLabel);
			return control;
		}

		/// <summary>The control with this name, or null.</summary>
		public InterrogatorControl GetInterrogatorControl(string name)
		{
			InterrogatorControl control;
			return name != null && controlsByName.TryGetValue(name, out control) ? control : null;
		}

		/// <summary>Whether a control has this name.</summary>
		public bool ContainsInterrogatorControl(string name)
		{
			return name != null && controlsByName.ContainsKey(name);
		}

		/// <summary>Removes the control with this name and the controls under it.</summary>
		public void RemoveInterrogatorControl(string name)
		{
			InterrogatorControl control = GetInterrogatorControl(name);
			if (control == null)
			{
				return;
			}
			foreach (InterrogatorControl child in control.Children.ToArray())
			{
				RemoveInterrogatorControl(child.ControlName);
			}
			if (control.ParentControl == null)
			{
				topLevelControls.Remove(control);
			}
			else
			{
				control.ParentControl.Children.Remove(control);
			}
			controlsByName.Remove(name);
			Control container = control.Body.Parent;
			if (container != null)
			{
				container.Controls.Remove(control.DescriptionLabel);
				container.Controls.Remove(control.Body);
				container.Controls.Remove(control.HelpIconLabel);
			}
			control.DescriptionLabel.Dispose();
			control.Body.Dispose();
			control.HelpIconLabel.Dispose();
			PerformLayout();
		}

		/// <summary>Removes all controls.</summary>
		public void ClearControls()
		{
			SuspendLayout();
			foreach (InterrogatorControl control in topLevelControls.ToArray())
			{
				RemoveInterrogatorControl(control.ControlName);
			}
			ResumeLayout();
		}

		/// <summary>Shows a value in the named control; a name with no control is passed over.</summary>
		public void SetControlValue(string name, object value)
		{
			InterrogatorControl control = GetInterrogatorControl(name);
			if (control != null)
			{
				control.ShowValue(value);
			}
		}

		/// <summary>The value of the named control (see GetValueFromControl), or null when there is none.</summary>
		public object GetControlValue(string name)
		{
			InterrogatorControl control = GetInterrogatorControl(name);
			return control == null ? null : control.GetValueFromControl();
		}

		/// <summary>The controls that share the given control's parent, the control included.</summary>
		internal IEnumerable<InterrogatorControl> SiblingsOf(InterrogatorControl control)
		{
			return control.ParentControl == null ? topLevelControls : control.ParentControl.Children;
		}
		#endregion

		#region Layout
		/// <summary>Brings the descriptions and help icons up to date and lays the controls out again.</summary>
		public void RefreshDescriptions()
		{
			foreach (InterrogatorControl control in controlsByName.Values)
			{
				control.ShowCaption();
				control.HelpIconLabel.Image = imgIconHelp;
			}
			LayoutControls();
		}

		/// <summary>Draws the marked controls (IndicateControl) bold, the others regular.</summary>
		public void LayoutControlIndications()
		{
			foreach (InterrogatorControl control in controlsByName.Values)
			{
				FontStyle style = control.IndicateControl ? FontStyle.Bold : FontStyle.Regular;
				if (control.Body.Font.Style != style)
				{
					control.Body.Font = new Font(Font, style);
				}
			}
			LayoutControls();
		}

		/// <summary>Lays the controls out in rows, within the whitespace borders.</summary>
		public void LayoutControls()
		{
			if (layingOut)
			{
				return;
			}
			layingOut = true;
			try
			{
				Point origin = AutoScrollPosition;
				int width = ClientSize.Width - 2 * whitespaceBorderLeftRight;
				if (AutoScroll && VerticalScroll.Visible)
				{
					width -= SystemInformation.VerticalScrollBarWidth;
				}
				LayoutRows(topLevelControls, origin.X + whitespaceBorderLeftRight, origin.Y + whitespaceBorderTopBottom, Math.Max(1, width), 1, whitespaceVerticalGap, minimumIndent);
			}
			finally
			{
				layingOut = false;
			}
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			LayoutControls();
		}

		/// <summary>
		/// Lays out controls from (left, top) in a number of columns; returns the bottom of the last row.
		/// </summary>
		private int LayoutRows(List<InterrogatorControl> controls, int left, int top, int width, int columns, int verticalGap, int indent)
		{
			columns = Math.Max(1, Math.Min(columns, Math.Max(1, controls.Count)));
			int columnWidth = Math.Max(1, (width - (columns - 1) * whitespaceHorizontalGap) / columns);

			// The description column grows to fit its widest label, up to half the width.
			int descriptionWidth = 0;
			foreach (InterrogatorControl control in controls)
			{
				if (control.HasDescription && control.DescriptionLabel.Text.Length > 0)
				{
					descriptionWidth = Math.Max(descriptionWidth, TextRenderer.MeasureText(control.DescriptionLabel.Text, control.DescriptionLabel.Font).Width + whitespaceHorizontalGap);
				}
			}
			int columnIndent = Math.Min(Math.Max(indent, descriptionWidth), columnWidth / 2);

			int y = top;
			int rowHeight = 0;
			for (int i = 0; i < controls.Count; i++)
			{
				int column = i % columns;
				if (column == 0 && i > 0)
				{
					y += rowHeight + verticalGap;
					rowHeight = 0;
				}
				int x = left + column * (columnWidth + whitespaceHorizontalGap);
				rowHeight = Math.Max(rowHeight, LayoutControl(controls[i], x, y, columnWidth, columnIndent));
			}
			return controls.Count == 0 ? top : y + rowHeight;
		}

		/// <summary>Places one control, its description and its help icon; returns the row height it needs.</summary>
		private int LayoutControl(InterrogatorControl control, int x, int y, int width, int indent)
		{
			int bodyX = control.JustifyLeft ? x : x + indent;
			int available = Math.Max(1, width - (bodyX - x) - control.HelpIconSpace);
			int bodyWidth = control.WidthFor(available);
			int bodyHeight;
			Control container = control.ChildContainer;
			if (container != null)
			{
				int inner = control.ControlType == controlType.group ? 6 : 0;
				int captionHeight = control.CaptionHeight(bodyWidth - 2 * inner);
				int childTop = captionHeight + control.WhitespaceBorderTopBottom;
				int bottom = LayoutRows(control.Children, inner, childTop, Math.Max(1, bodyWidth - 2 * inner), control.NumberOfColumns, control.WhitespaceVerticalGap, 0);
				bodyHeight = control.HeightFor(bottom + control.WhitespaceBorderTopBottom + inner / 2);
			}
			else
			{
				bodyHeight = control.HeightFor(control.ContentHeight(bodyWidth));
			}
			control.Body.SetBounds(bodyX, y, bodyWidth, bodyHeight);

			int rowHeight = bodyHeight;
			Label description = control.DescriptionLabel;
			bool showDescription = control.HasDescription && description.Text.Length > 0 && !control.JustifyLeft;
			description.Visible = showDescription;
			if (showDescription)
			{
				int descriptionWidth = Math.Max(1, indent - whitespaceHorizontalGap);
				int descriptionHeight = TextRenderer.MeasureText(description.Text, description.Font, new Size(descriptionWidth, 0), TextFormatFlags.WordBreak).Height;
				description.SetBounds(x, y, descriptionWidth, descriptionHeight);
				rowHeight = Math.Max(rowHeight, descriptionHeight);
			}

			Label helpIcon = control.HelpIconLabel;
			helpIcon.Visible = control.ShowsHelpIcon;
			if (helpIcon.Visible)
			{
				helpIcon.Image = imgIconHelp;
				helpIcon.SetBounds(bodyX + bodyWidth + whitespaceHorizontalGap, y, control.HelpIconSpace - whitespaceHorizontalGap, Math.Min(bodyHeight, 18));
			}
			return rowHeight;
		}
		#endregion

		#region Event raising
		internal void OnActionOccurred(ControlActionOccurredEventArgs e)
		{
			if (ActionOccurred != null)
			{
				ActionOccurred(this, e);
			}
		}

		internal void OnWhatsThisRequest(WhatsThisActionOccurredEventArgs e)
		{
			if (WhatsThisRequest != null)
			{
				WhatsThisRequest(this, e);
			}
		}
		#endregion
	}
}
