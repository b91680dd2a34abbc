/*
 * A row control for an order list that shows a bold article name, a description, an optional
 * read-only note box below and a thin state strip at the left. The description is either a plain
 * label or an RTF rich text box. Every layout pass runs LayoutText, which subclasses override, to
 * place the content panel at the indent, put the description 5 pixels after the name and set the
 * row height from the notes. Clicks anywhere in the row go through OnItemSelected, which sets
 * IsSelected, recolours via ShowSelected and raises ItemSelected. Subclasses with a checkbox route
 * its changes to OnCheckedChanged, where AutomaticallyModifying decides whether IsModifiedByUser
 * gets set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MELTAZA.CI;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	public class OrderItem : System.Windows.Forms.UserControl, IOrderListable
	{
		protected System.Windows.Forms.Panel pnlContents;
		protected System.Windows.Forms.Label lblArticleDescription;
		protected System.Windows.Forms.Label lblArticleName;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private bool expanded;
		private bool isSelected = false;
		private int indent = 0;
		private bool isOptional;
		private bool isAvailable;
		private string catalogueDescription;
		private Image catalogueImage = null;
		private string catalogueNotes;
		private string key;
		private bool showBigPicture = false;
		private bool includeInOrder;
		protected System.Windows.Forms.TextBox txtNote;
		private string inlineNotes;
		private bool isIncorporated = false;
		private bool isModifiedByUser = false;
		private bool automaticallyModifying = false;
		private System.Windows.Forms.Panel pnlStateIndicator;
		private bool showState = false;
		private bool quantityModifiable = true;

		#region custom events
		//ItemSelected event
		public event OrderItemSelectedEventHandler ItemSelected;

		//CheckChanged event
		public event CheckedChangedEventHandler CheckedChanged;

		//ExpandedChanged event
		public event EventHandler ItemExpanded;
		public event EventHandler ItemCollapsed;
		#endregion

		protected System.Windows.Forms.RichTextBox rtbPrettyDescription;
		private string prettyDescription = "";
		private object associatedData = null;

		/// <summary>
		/// Sets defaults: expanded, optional, available and included all start true, strings start
		/// empty, with no selection and no indent. InitCI runs last, and a subclass override of it
		/// is the one invoked here.
		/// </summary>
		public OrderItem()
		{
			InitializeComponent();
			expanded = true;
			isSelected = false;
			indent = 0;
			isOptional = true;
			isAvailable = true;
			catalogueDescription = "";
			catalogueImage = null;
			catalogueNotes = "";
			key = "";
			includeInOrder = true;
			inlineNotes = "";
			isIncorporated = false;
			InitCI();
		}
		public OrderItem(string key, string articleName, string description) : this()
		{
			this.Text = articleName;
			this.DescriptionText = description;
			this.key = key;
		}

		protected virtual void InitCI()
		{
			this.BackColor = OBColor.OrderItemBack;
			this.ForeColor = OBColor.OrderItemFore;
			this.pnlContents.BackColor = OBColor.OrderItemBack;
			this.pnlContents.ForeColor = OBColor.OrderItemFore;
			this.rtbPrettyDescription.BackColor = OBColor.OrderItemBack;
			this.rtbPrettyDescription.ForeColor = OBColor.OrderItemFore;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlContents = new System.Windows.Forms.Panel();
			this.lblArticleDescription = new System.Windows.Forms.Label();
			this.lblArticleName = new System.Windows.Forms.Label();
			this.rtbPrettyDescription = new System.Windows.Forms.RichTextBox();
			this.txtNote = new System.Windows.Forms.TextBox();
			this.pnlStateIndicator = new System.Windows.Forms.Panel();
			this.pnlContents.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlContents
			// 
			this.pnlContents.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.pnlContents.Controls.Add(this.lblArticleDescription);
			this.pnlContents.Controls.Add(this.lblArticleName);
			this.pnlContents.Controls.Add(this.rtbPrettyDescription);
			this.pnlContents.Location = new System.Drawing.Point(3, 0);
			this.pnlContents.Name = "pnlContents";
			this.pnlContents.Size = new System.Drawing.Size(325, 24);
			this.pnlContents.TabIndex = 0;
			this.pnlContents.Click += new System.EventHandler(this.pnlContents_Click);
			// 
			// lblArticleDescription
			// 
			this.lblArticleDescription.AutoSize = true;
			this.lblArticleDescription.Location = new System.Drawing.Point(80, 4);
			this.lblArticleDescription.Name = "lblArticleDescription";
			this.lblArticleDescription.Size = new System.Drawing.Size(58, 13);
			this.lblArticleDescription.TabIndex = 6;
			this.lblArticleDescription.Text = "description";
			this.lblArticleDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblArticleDescription.Click += new System.EventHandler(this.pnlContents_Click);
			// 
			// lblArticleName
			// 
			this.lblArticleName.AutoSize = true;
			this.lblArticleName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblArticleName.Location = new System.Drawing.Point(32, 4);
			this.lblArticleName.Name = "lblArticleName";
			this.lblArticleName.Size = new System.Drawing.Size(43, 13);
			this.lblArticleName.TabIndex = 5;
			this.lblArticleName.Text = "Article";
			this.lblArticleName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblArticleName.Click += new System.EventHandler(this.pnlContents_Click);
			// 
			// rtbPrettyDescription
			// 
			this.rtbPrettyDescription.BackColor = System.Drawing.SystemColors.Control;
			this.rtbPrettyDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rtbPrettyDescription.Cursor = System.Windows.Forms.Cursors.Default;
			this.rtbPrettyDescription.ForeColor = System.Drawing.SystemColors.ControlText;
			this.rtbPrettyDescription.Location = new System.Drawing.Point(83, 4);
			this.rtbPrettyDescription.Name = "rtbPrettyDescription";
			this.rtbPrettyDescription.ReadOnly = true;
			this.rtbPrettyDescription.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.rtbPrettyDescription.Size = new System.Drawing.Size(100, 17);
			this.rtbPrettyDescription.TabIndex = 7;
			this.rtbPrettyDescription.Text = "pretty description";
			this.rtbPrettyDescription.Visible = false;
			this.rtbPrettyDescription.WordWrap = false;
			this.rtbPrettyDescription.Click += new System.EventHandler(this.pnlContents_Click);
			// 
			// txtNote
			// 
			this.txtNote.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.txtNote.BackColor = System.Drawing.SystemColors.Info;
			this.txtNote.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtNote.Cursor = System.Windows.Forms.Cursors.Default;
			this.txtNote.ForeColor = System.Drawing.SystemColors.InfoText;
			this.txtNote.Location = new System.Drawing.Point(80, 24);
			this.txtNote.Multiline = true;
			this.txtNote.Name = "txtNote";
			this.txtNote.ReadOnly = true;
			this.txtNote.Size = new System.Drawing.Size(232, 0);
			this.txtNote.TabIndex = 7;
			this.txtNote.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtNote_MouseDown);
			// 
			// pnlStateIndicator
			// 
			this.pnlStateIndicator.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left);
			this.pnlStateIndicator.Location = new System.Drawing.Point(0, 0);
			this.pnlStateIndicator.Name = "pnlStateIndicator";
			this.pnlStateIndicator.Size = new System.Drawing.Size(4, 24);
			this.pnlStateIndicator.TabIndex = 8;
			// 
			// OrderItem
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.pnlStateIndicator);
			this.Controls.Add(this.pnlContents);
			this.Controls.Add(this.txtNote);
			this.Name = "OrderItem";
			this.Size = new System.Drawing.Size(328, 24);
			this.Click += new System.EventHandler(this.OrderItem_Click);
			this.pnlContents.ResumeLayout(false);
			this.pnlContents.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		public virtual int GetMinWidth()
		{
			// Measures from the name's left edge to the end of whichever description is shown,
			// e.g. 32 + 43 + 5 + 58 = 138 with the designer label sizes. With RTF present it uses
			// the rich text box, whose width LayoutRTB sets.
			if(this.PrettyDescription != null && this.PrettyDescription != "")
				return lblArticleName.Left + lblArticleName.Width + 5 + rtbPrettyDescription.Width;
			else
				return lblArticleName.Left + lblArticleName.Width + 5 + lblArticleDescription.Width;
		}
		/// <summary>
		/// Empty here; subclasses with a checkbox focus it after a click on the row.
		/// </summary>
		protected virtual void SetFocusItem()
		{
		}
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			LayoutText();
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
		}

		protected virtual void LayoutRTB()
		{
			// The rich text box first takes the label's spot and size; its width is then replaced
			// to fit the text.
			rtbPrettyDescription.Location = this.lblArticleDescription.Location;
			rtbPrettyDescription.Size = this.lblArticleDescription.Size;
			if(this.PrettyDescription != null && this.PrettyDescription != "")
			{
				//change width to "fit" to text
				this.lblArticleDescription.Visible = false;
				this.rtbPrettyDescription.Rtf = this.PrettyDescription;
				// Takes the x position reported for the index just past the last character and
				// adds 10 pixels, e.g. text ending at x = 120 gives a width of 130.
				int lastIndex = this.rtbPrettyDescription.TextLength;
				Point p = this.rtbPrettyDescription.GetPositionFromCharIndex(lastIndex);
				this.rtbPrettyDescription.Width = p.X + 10;

				this.rtbPrettyDescription.Visible = true;

			}
			else
			{
				this.rtbPrettyDescription.Visible = false;
				this.lblArticleDescription.Visible = true;
			}
				
		}

		/// <summary>
		/// Title and description are laid out independently.
		/// </summary>
		protected virtual void LayoutText()
		{
			// IndentActual lets subclasses shift the panel apart from the stored Indent; the panel
			// then takes the remaining client width.
			pnlContents.Left = this.IndentActual;
			pnlContents.Width = this.ClientSize.Width - pnlContents.Left;
			if(this.lblArticleName.Text != "")
			{
				lblArticleDescription.Left = lblArticleName.Left + lblArticleName.Width + 5;
			}
			else
			{
				// With an empty name, the description starts where the name would instead of after
				// a gap.
				lblArticleDescription.Left = lblArticleName.Left;
			}
			this.LayoutRTB();

			if(inlineNotes != null && inlineNotes != "")
			{
				txtNote.Text = this.inlineNotes;
				// Notes add 48 pixels below the panel, e.g. 24 becomes 72; txtNote is anchored on
				// all four sides, so that extra height goes to the note box.
				this.Height = this.pnlContents.Height + 48;
			}
			else
			{
				txtNote.Text = "";
				this.Height = this.pnlContents.Height;
			}
			//title always bold
			lblArticleName.Font = new Font(this.Font, FontStyle.Bold);
			lblArticleName.Top = (pnlContents.Height - lblArticleName.Height)/2;
			lblArticleDescription.Top = (pnlContents.Height - lblArticleDescription.Height)/2;
		}

		protected virtual void ShowSelected()
		{
			// Recolours the control, panel and rich text box together; the strip is redrawn
			// afterwards because its unmodified colour copies BackColor.
			if (this.isSelected == true)
			{
				// set to selected
				this.BackColor = OBColor.OrderItemSelectedBack;
				this.ForeColor = OBColor.OrderItemSelectedFore;
				this.pnlContents.BackColor = OBColor.OrderItemSelectedBack;
				this.pnlContents.ForeColor = OBColor.OrderItemSelectedFore;
				this.rtbPrettyDescription.BackColor = OBColor.OrderItemSelectedBack;
			}
			else
			{
				// set to unselected
				this.BackColor = OBColor.OrderItemBack;
				this.ForeColor = OBColor.OrderItemFore;
				this.pnlContents.BackColor = OBColor.OrderItemBack;
				this.pnlContents.ForeColor = OBColor.OrderItemFore;
				this.rtbPrettyDescription.BackColor = OBColor.OrderItemBack;
			}
			//Show state
			this.ShowStateIndicator();
		}

		protected virtual void ShowStateIndicator()
		{
			// A user-modified item gets a Lavender strip, otherwise the strip takes the row's
			// BackColor and blends in; Refresh repaints it at once.
			if(showState)
			{
				if(this.isModifiedByUser)
					//change color of state indicator
					pnlStateIndicator.BackColor = Color.Lavender;
				else
					pnlStateIndicator.BackColor = this.BackColor;

				pnlStateIndicator.Refresh();
				pnlStateIndicator.Visible = true;
			}
			else
			{
				this.pnlStateIndicator.Visible = false;
			}
		}
		

		#region EventHandlers
		/// <summary>
		/// All three click handlers select the row, then let SetFocusItem move focus.
		/// </summary>
		private void pnlContents_Click(object sender, System.EventArgs e)
		{
			OnItemSelected();
			this.SetFocusItem();
		}
		private void OrderItem_Click(object sender, System.EventArgs e)
		{
			OnItemSelected();
			this.SetFocusItem();
		}
		private void txtNote_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			OnItemSelected();
			this.SetFocusItem();
		}
		#endregion
		
		#region EventInvocation

		protected virtual void OnCheckedChanged()
		{
			// User modification is marked before the event, so listeners already see the new
			// IsModifiedByUser; the row is laid out after the event.
			SetUserModified();
			if (CheckedChanged != null)
			{
				CheckedChanged(this, new CheckedChangedEventArgs(this.Checked, this.AutomaticallyModifying));
			}
			LayoutText();
		}

		protected void SetUserModified()
		{
			// During a subclass's Checked or CheckState setter the flag is true and nothing is
			// marked.
			if (!(AutomaticallyModifying))
			{
				IsModifiedByUser = true;
			}
		}
		protected virtual void OnItemSelected()
		{
			// Only ever sets selection to true; clearing it takes an explicit IsSelected = false.
			this.IsSelected = true;
			if (this.ItemSelected != null)
			{
				this.ItemSelected(this, new OrderItemSelectedEventArgs(this));
			}
		}
		protected virtual void OnExpanded()
		{
			if (this.ItemExpanded != null)
			{
				this.ItemExpanded(this, new EventArgs());
			}
		}
		protected virtual void OnCollapsed()
		{
			if (this.ItemCollapsed != null)
			{
				this.ItemCollapsed(this, new EventArgs());
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Each item has an associated description.
		/// </summary>
		public override string Text
		{
			get
			{
				return lblArticleName.Text;
			}
			set
			{
				lblArticleName.Text = value;
				// PerformLayout reruns LayoutText so the description stays 5 pixels after the
				// resized name; the DescriptionText setter does not relayout.
				PerformLayout();
			}
		}

		public virtual string DescriptionText
		{
			get
			{
				return lblArticleDescription.Text;
			}
			set
			{
				lblArticleDescription.Text = value;
			}
		}
		public virtual bool Checked
		{
			get
			{
				// Without a checkbox the row always reports checked and ignores sets; OrderHeader
				// and OrderItemCheck override this with their checkbox.
				return true;
			}
			set
			{
			}
		}
		public virtual CheckState CheckState
		{
			get
			{
				return CheckState.Checked;
			}
			set
			{
			}
		}
		public virtual bool IncludeInOrder
		{
			get
			{
				return this.includeInOrder;
			}
			set
			{
				this.includeInOrder = value;
			}
		}

		public string InlineNotes
		{
			get
			{
				return inlineNotes;
			}
			set
			{
				inlineNotes = value;
				// Only invalidates; the note text and row height are applied by LayoutText on the
				// next layout pass.
				this.Invalidate();
			}
		}
		public bool Expanded
		{
			get
			{
				return this.expanded;
			}
			set
			{
				bool old = this.expanded;
				this.expanded = value;
				// ItemExpanded fires only on false to true and ItemCollapsed only on true to
				// false; setting the same value raises nothing but still relays out.
				if(expanded == true && old == false)
					this.OnExpanded();
				else if(expanded == false)
					if(old == true)
						this.OnCollapsed();
				LayoutText();
			}
		}

		public virtual bool IsSelected
		{
			get
			{
				return this.isSelected;
			}
			set
			{
				this.isSelected = value;
				this.ShowSelected();
			}
		}

		public virtual bool IsModifiedByUser
		{
			get
			{
				return this.isModifiedByUser;
			}
			set
			{
				bool oldValue = this.isModifiedByUser == true ? true : false;
				this.isModifiedByUser = value;
				// oldValue == !value holds only when the value actually changes, so the strip is
				// redrawn only then.
				if(oldValue == !value)
					this.ShowStateIndicator();
			}
		}

		/// <summary>
		/// Automatically modifying is true when another controller in the order controller
		/// family is modifying the value in this item.  Without this flag raising the 
		/// CheckedChanged event of an item marks the item as having been modified by the user.
		/// </summary>
		protected bool AutomaticallyModifying
		{
			get
			{
				return this.automaticallyModifying;
			}
			set
			{
				this.automaticallyModifying = value;
			}
		}

		/// <summary>
		/// indicate whether the catalog image display is to show a "big" picture.
		/// </summary>
		public virtual bool ShowBigPicture
		{
			get
			{
				return showBigPicture;
			}
			set
			{
				this.showBigPicture = value;
			}
		}
		/// <summary>
		/// indicate the the order item is an essential incorporated part of another order item and cannot be deleted.
		/// </summary>
		public virtual bool IsIncorporated
		{
			get
			{
				return this.isIncorporated;
			}
			set
			{
				this.isIncorporated = value;
			}
		}

		public virtual object AssociatedData
		{
			get
			{
				return this.associatedData;
			}
			set
			{
				this.associatedData = value;
			}
		}
		// Indenting is used to show structure.
		public int Indent
		{
			get
			{
				return this.indent;
			}
			set
			{
				indent = value;
				LayoutText();
			}
		}

		protected virtual int IndentActual
		{
			get
			{
				return this.Indent;
			}
		}

		// Indicates whether an item is optional.
		public bool IsOptional
		{
			get
			{
				return this.isOptional;
			}
			set
			{
				// Stored only; subclasses read it in LayoutText for checkbox visibility and forced
				// checking.
				isOptional = value;
			}
		}
		// Indicates whether an item is available.
		public bool IsAvailable
		{
			get
			{
				return this.isAvailable;
			}
			set
			{
				// Relays out because CheckBoxEnabled derives from it and subclasses apply that in
				// LayoutText.
				isAvailable = value;
				LayoutText();
			}
		}

		protected virtual bool CheckBoxEnabled
		{
			get
			{
				return this.IsAvailable ;
			}
		}
		public string CatalogueDescription
		{
			get
			{
				return this.catalogueDescription;
			}
			set
			{
				this.catalogueDescription = value;
			}
		}
		public string CatalogueNotes
		{
			get
			{
				return this.catalogueNotes;
			}
			set
			{
				this.catalogueNotes = value;
			}
		}
		public Image CatalogueImage
		{
			get
			{
				return this.catalogueImage;
			}
			set
			{
				this.catalogueImage = value;
			}
		}
		public bool ShowState
		{
			get
			{
				return this.showState;
			}
			set
			{
				// Stored only; the strip updates on the next ShowSelected or IsModifiedByUser
				// change.
				this.showState = value;
			}
		}
		/// <summary>
		/// Keys are used to locate identical items during load of an order from a file
		/// </summary>
		public virtual string Key
		{
			get
			{
				return key;
			}
			set
			{
				key = value;
			}
		}
		/// <summary>
		/// This boolean value reflects whether the item is quantity modifiable or it's always quantity=1
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool QuantityModifiable
		{
			get {return quantityModifiable;}
			set {quantityModifiable = value;}
		}
		/// <summary>
		/// Some order item descriptions may be formatted with a button to bulletize and/or format
		/// the text for this item.
		/// </summary>
		public virtual string PrettyDescription
		{
			get {return this.prettyDescription;}
			// Holds RTF text; a non-empty value makes LayoutRTB hide the label and show the rich
			// text box, and GetMinWidth measure the box.
			set {this.prettyDescription = value;}
		}

		#endregion
		#region IOrderListable Members
		int IOrderListable.Top 
		{
			get{return this.Top;}
			set{this.Top = value;}
		}

		int IOrderListable.Height
		{
			get{return this.Height;}
			set{this.Height = value;}
		}

		int IOrderListable.Width
		{
			get{return this.Width;}
			set{this.Width = value;}
		}

		bool IOrderListable.Visible
		{
			get{return this.Visible;}
			set{this.Visible = value;}
		}

		void IOrderListable.PerformLayout()
		{
			this.PerformLayout();
		}
		event System.Windows.Forms.InvalidateEventHandler IOrderListable.Invalidated
		{
			add{this.Invalidated += value;}
			remove{this.Invalidated -= value;}
		}
		#endregion
	}
}
