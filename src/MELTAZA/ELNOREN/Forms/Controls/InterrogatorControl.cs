using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// One named input of an <see cref="Interrogator"/>: the Windows control that shows it, the
	/// description label beside it, its help icon, its list entries and the controls added under
	/// its name. Changes of its value are passed to the interrogator, which raises
	/// ActionOccurred.
	/// </summary>
	public class InterrogatorControl
	{
		#region Fields
		private const int HelpIconWidth = 18;
		private readonly Interrogator owner;
		private readonly controlType type;
		private readonly string controlName;
		private readonly InterrogatorControl parentControl;
		private readonly List<InterrogatorControl> children = new List<InterrogatorControl>();
		private readonly Control body;
		private readonly Label captionLabel;
		private readonly Label descriptionLabel;
		private readonly Label helpIconLabel;
		private readonly List<string> listKeys = new List<string>();
		private readonly bool justifyLeft;
		private string text;
		private bool useDescriptionLabel;
		private int numberOfColumns = 1;
		private int targetWidth;
		private resizingMode widthMode = resizingMode.GrowToFitText;
		private resizingMode heightMode = resizingMode.GrowToFitText;
		private int whitespaceVerticalGap;
		private int whitespaceBorderTopBottom;
		private bool indicateControl;
		private string tooltipText;
		private ToolTip tooltip;
		private bool showingValue;
		#endregion

		#region Construction
		internal InterrogatorControl(Interrogator owner, controlType type, string controlName, string text, InterrogatorControl parentControl, bool justifyLeft)
		{
			this.owner = owner;
			this.type = type;
			this.controlName = controlName;
			this.text = text ?? "";
			this.parentControl = parentControl;
			this.justifyLeft = justifyLeft;
			whitespaceVerticalGap = owner.WhitespaceVerticalGap;
			whitespaceBorderTopBottom = owner.WhitespaceBorderTopBottom;

			switch (type)
			{
				case controlType.Checkbox:
					CheckBox checkBox = new CheckBox();
					checkBox.CheckedChanged += delegate { OnValueChanged(checkBox.Checked, null); };
					body = checkBox;
					break;
				case controlType.singleRadioButton:
					RadioButton radio = new RadioButton();
					radio.AutoCheck = false;
					radio.Click += delegate { radio.Checked = true; };
					radio.CheckedChanged += delegate { RadioCheckedChanged(); };
					body = radio;
					break;
				case controlType.questionList:
					ListBox listBox = new ListBox();
					listBox.IntegralHeight = false;
					listBox.SelectedIndexChanged += delegate { ListSelectionChanged(listBox.SelectedIndex); };
					body = listBox;
					break;
				case controlType.dropDownList:
					ComboBox comboBox = new ComboBox();
					comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
					comboBox.SelectedIndexChanged += delegate { ListSelectionChanged(comboBox.SelectedIndex); };
					body = comboBox;
					break;
				case controlType.group:
					body = new GroupBox();
					break;
				case controlType.Label:
					body = new Panel();
					captionLabel = new Label();
					body.Controls.Add(captionLabel);
					break;
				default:
					body = new Label();
					break;
			}
			body.Name = controlName;
			descriptionLabel = new Label();
			descriptionLabel.Visible = false;
			helpIconLabel = new Label();
			helpIconLabel.Visible = false;
			helpIconLabel.Cursor = Cursors.Hand;
			helpIconLabel.Click += delegate { owner.OnWhatsThisRequest(new WhatsThisActionOccurredEventArgs(this)); };
			ShowCaption();
		}
		#endregion

		#region Properties
		/// <summary>The name the control was added under.</summary>
		public string ControlName { get { return controlName; } }

		/// <summary>The kind of control.</summary>
		public controlType ControlType { get { return type; } }

		/// <summary>Any value the caller keeps with the control.</summary>
		public object RelatedValue { get; set; }

		/// <summary>Title of the control's "what's this" help.</summary>
		public string WhatsThisTitle { get; set; }

		/// <summary>Text of the control's "what's this" help; a help icon is shown when there is one.</summary>
		public string WhatsThisText { get; set; }

		/// <summary>Image of the control's "what's this" help.</summary>
		public Image WhatsThisImage { get; set; }

		/// <summary>The label, right of the control, that shows the help icon.</summary>
		public Label HelpIconLabel { get { return helpIconLabel; } }

		/// <summary>
		/// Whether the control's text stands in a label in the description column, left of the
		/// control, rather than on the control itself.
		/// </summary>
		public bool UseDescriptionLabel
		{
			get { return useDescriptionLabel; }
			set
			{
				useDescriptionLabel = value;
				ShowCaption();
			}
		}

		/// <summary>Number of columns the controls added under this one are laid out in.</summary>
		public int NumberOfColumns
		{
			get { return numberOfColumns; }
			set { numberOfColumns = Math.Max(1, value); }
		}

		/// <summary>Width the control takes when its width is sized ResizingMinor; 0 for its text's width.</summary>
		public int TargetWidth
		{
			get { return targetWidth; }
			set { targetWidth = Math.Max(0, value); }
		}

		/// <summary>Text shown as a tooltip over the control.</summary>
		public string TooltipText
		{
			get { return tooltipText; }
			set
			{
				tooltipText = value;
				if (tooltip == null)
				{
					tooltip = new ToolTip();
				}
				tooltip.SetToolTip(body, value ?? "");
			}
		}

		/// <summary>Gap between the rows of the controls added under this one.</summary>
		public int WhitespaceVerticalGap
		{
			get { return whitespaceVerticalGap; }
			set { whitespaceVerticalGap = Math.Max(0, value); }
		}

		/// <summary>Space above and below the controls added under this one.</summary>
		public int WhitespaceBorderTopBottom
		{
			get { return whitespaceBorderTopBottom; }
			set { whitespaceBorderTopBottom = Math.Max(0, value); }
		}

		/// <summary>
		/// Marks the control, for example as a property of the current component. The mark is
		/// drawn by <see cref="Interrogator.LayoutControlIndications"/>.
		/// </summary>
		public bool IndicateControl
		{
			get { return indicateControl; }
			set { indicateControl = value; }
		}

		internal InterrogatorControl ParentControl { get { return parentControl; } }
		internal List<InterrogatorControl> Children { get { return children; } }
		internal Control Body { get { return body; } }
		internal Label DescriptionLabel { get { return descriptionLabel; } }
		internal bool JustifyLeft { get { return justifyLeft; } }
		internal resizingMode WidthMode { get { return widthMode; } }
		internal resizingMode HeightMode { get { return heightMode; } }

		/// <summary>The control that the controls added under this one are placed in.</summary>
		internal Control ChildContainer
		{
			get { return (type == controlType.group || type == controlType.Label) ? body : null; }
		}

		/// <summary>Whether the text stands in the description column.</summary>
		internal bool HasDescription
		{
			get { return useDescriptionLabel || type == controlType.questionList || type == controlType.dropDownList; }
		}
		#endregion

		#region Methods
		/// <summary>Sets how the control's width and height are sized when it is laid out.</summary>
		public void AllowResizing(resizingMode widthMode, resizingMode heightMode)
		{
			this.widthMode = widthMode;
			this.heightMode = heightMode;
		}

		/// <summary>Ticks or clears a check box or radio button.</summary>
		public void ShowValueInControl(bool value)
		{
			ShowValue(value);
		}

		/// <summary>Selects the list entry with this key, or shows the text on a description or label.</summary>
		public void ShowValueInControl(string value)
		{
			ShowValue(value);
		}

		/// <summary>
		/// The control's value: a bool for check boxes and radio buttons, the selected entry's key
		/// for lists (null when none is selected), the text for the others.
		/// </summary>
		public object GetValueFromControl()
		{
			switch (type)
			{
				case controlType.Checkbox:
					return ((CheckBox)body).Checked;
				case controlType.singleRadioButton:
					return ((RadioButton)body).Checked;
				case controlType.questionList:
				case controlType.dropDownList:
					int index = SelectedIndex;
					return index < 0 ? null : listKeys[index];
				default:
					return text;
			}
		}

		/// <summary>Adds an entry with a display text and a key to a list.</summary>
		public void AddListValue(string displayText, string key)
		{
			listKeys.Add(key);
			if (body is ListBox)
			{
				((ListBox)body).Items.Add(displayText ?? "");
			}
			else if (body is ComboBox)
			{
				((ComboBox)body).Items.Add(displayText ?? "");
			}
		}

		/// <summary>Whether a list holds an entry with this key.</summary>
		public bool ContainsListValue(string key)
		{
			return listKeys.Contains(key);
		}
		#endregion

		#region Value handling
		/// <summary>Shows a value of any type in the control, as SetControlValue asks.</summary>
		internal void ShowValue(object value)
		{
			switch (type)
			{
				case controlType.Checkbox:
					((CheckBox)body).Checked = Convert.ToBoolean(value);
					break;
				case controlType.singleRadioButton:
					((RadioButton)body).Checked = Convert.ToBoolean(value);
					break;
				case controlType.questionList:
				case controlType.dropDownList:
					int index = value == null ? -1 : listKeys.IndexOf(value.ToString());
					if (body is ListBox)
					{
						((ListBox)body).SelectedIndex = index;
					}
					else
					{
						((ComboBox)body).SelectedIndex = index;
					}
					break;
				default:
					text = value == null ? "" : value.ToString();
					ShowCaption();
					owner.PerformLayout();
					break;
			}
		}

		private int SelectedIndex
		{
			get { return body is ListBox ? ((ListBox)body).SelectedIndex : ((ComboBox)body).SelectedIndex; }
		}

		private string SelectedText
		{
			get
			{
				object item = body is ListBox ? ((ListBox)body).SelectedItem : ((ComboBox)body).SelectedItem;
				return item == null ? null : item.ToString();
			}
		}

		private void ListSelectionChanged(int index)
		{
			OnValueChanged(SelectedText, index < 0 ? null : listKeys[index]);
		}

		/// <summary>
		/// A radio button that becomes checked clears the other radio buttons of its parent and
		/// reports itself; the ones it clears are not reported.
		/// </summary>
		private void RadioCheckedChanged()
		{
			RadioButton radio = (RadioButton)body;
			if (!radio.Checked || showingValue)
			{
				return;
			}
			foreach (InterrogatorControl sibling in owner.SiblingsOf(this))
			{
				if (sibling != this && sibling.type == controlType.singleRadioButton)
				{
					sibling.showingValue = true;
					((RadioButton)sibling.body).Checked = false;
					sibling.showingValue = false;
				}
			}
			OnValueChanged(true, null);
		}

		private void OnValueChanged(object newValue, object newKey)
		{
			if (!showingValue)
			{
				owner.OnActionOccurred(new ControlActionOccurredEventArgs(this, newValue, newKey));
			}
		}
		#endregion

		#region Layout
		/// <summary>Puts the text on the control or in the description label.</summary>
		internal void ShowCaption()
		{
			descriptionLabel.Text = HasDescription ? text : "";
			string own = HasDescription ? "" : text;
			if (captionLabel != null)
			{
				captionLabel.Text = own;
			}
			else if (!(body is ListBox) && !(body is ComboBox))
			{
				body.Text = own;
			}
		}

		/// <summary>Shows the help icon when the interrogator shows help icons and there is help to show.</summary>
		internal bool ShowsHelpIcon
		{
			get { return owner.ShowHelpIcons && owner.ImgIconHelp != null && !string.IsNullOrEmpty(WhatsThisText); }
		}

		internal int HelpIconSpace
		{
			get { return ShowsHelpIcon ? HelpIconWidth + owner.WhitespaceHorizontalGap : 0; }
		}

		/// <summary>The width the control's own text and entries need.</summary>
		internal int PreferredWidth(int available)
		{
			Font font = body.Font;
			switch (type)
			{
				case controlType.Checkbox:
				case controlType.singleRadioButton:
					return TextRenderer.MeasureText(body.Text, font).Width + 24;
				case controlType.questionList:
				case controlType.dropDownList:
					int widest = 40;
					IEnumerable<object> items = body is ListBox ? Items(((ListBox)body).Items) : Items(((ComboBox)body).Items);
					foreach (object item in items)
					{
						widest = Math.Max(widest, TextRenderer.MeasureText(item.ToString(), font).Width + 24);
					}
					return widest;
				case controlType.Description:
					return TextRenderer.MeasureText(body.Text, font).Width + 4;
				default:
					return available;
			}
		}

		private static IEnumerable<object> Items(System.Collections.IEnumerable list)
		{
			foreach (object item in list)
			{
				yield return item;
			}
		}

		/// <summary>The width the control is given, by its width mode, from the space available.</summary>
		internal int WidthFor(int available)
		{
			int preferred = Math.Min(PreferredWidth(available), available);
			switch (widthMode)
			{
				case resizingMode.ResizingFull:
				case resizingMode.ResizingMajor:
					return available;
				case resizingMode.ResizingMinor:
					return targetWidth > 0 ? Math.Min(targetWidth, available) : preferred;
				case resizingMode.WidenOnly:
					return Math.Min(Math.Max(body.Width, preferred), available);
				default:
					return preferred;
			}
		}

		/// <summary>The height of the control's own content at a width; containers add their children.</summary>
		internal int ContentHeight(int width)
		{
			Font font = body.Font;
			switch (type)
			{
				case controlType.Checkbox:
				case controlType.singleRadioButton:
					return Math.Max(20, TextRenderer.MeasureText(body.Text, font, new Size(Math.Max(1, width - 24), 0), TextFormatFlags.WordBreak).Height + 4);
				case controlType.questionList:
					ListBox listBox = (ListBox)body;
					int rows = Math.Max(1, listBox.Items.Count);
					if (heightMode == resizingMode.ResizingMinor)
					{
						rows = Math.Min(rows, 4);
					}
					return rows * listBox.ItemHeight + 4;
				case controlType.dropDownList:
					return body.PreferredSize.Height;
				default:
					return Math.Max(font.Height, TextRenderer.MeasureText(body.Text, font, new Size(Math.Max(1, width), 0), TextFormatFlags.WordBreak).Height);
			}
		}

		/// <summary>The height the control is given, by its height mode.</summary>
		internal int HeightFor(int contentHeight)
		{
			return heightMode == resizingMode.WidenOnly ? Math.Max(body.Height, contentHeight) : contentHeight;
		}

		/// <summary>Height of the caption inside a container, above its children.</summary>
		internal int CaptionHeight(int width)
		{
			if (type == controlType.group)
			{
				return body.Font.Height;
			}
			if (captionLabel != null && captionLabel.Text.Length > 0)
			{
				int h = TextRenderer.MeasureText(captionLabel.Text, captionLabel.Font, new Size(Math.Max(1, width), 0), TextFormatFlags.WordBreak).Height;
				captionLabel.SetBounds(0, 0, width, h);
				captionLabel.Visible = true;
				return h;
			}
			if (captionLabel != null)
			{
				captionLabel.Visible = false;
			}
			return 0;
		}
		#endregion
	}
}
