/*
 * Wraps a PatchBrowser in the inherited container panel of a SelectionHandle, so that it can be
 * laid over an image display. Appearance settings and the patch initialisation and creation calls
 * are passed through to the inner browser. The browser's selection event is raised again with this
 * handle as the sender.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Container control containing a PatchBrowser with coloured border to be overlaid
	/// on an ImageDisplay
	/// </summary>
	public class PatchBrowserSelectionHandle : SelectionHandle
	{
		private System.ComponentModel.IContainer components;

		private PatchBrowser patchBrowser;
		/// <summary>
		/// Stored for callers and not read anywhere here.
		/// </summary>
		object userData=null;

		public delegate void PatchSelectedEventHandler(object sender, EntitySelectedEventArgs tdc);
	    public event PatchSelectedEventHandler PatchSelected;

		#region Delegated properties
		[Browsable(true), 
		Category("Behavior")]
		public object UserData { 
			get { return userData; } 
			set { userData = value; } 
		}
		[Browsable(true), 
		Category("Appearance")]
		public bool MirrorInX { 
			// This property has no getter, so the value goes only to the browser.
			set { patchBrowser.MirrorInX = value; } 
		}
		[Browsable(true), 
		Category("Appearance")]
		public int PatchSize { 
			set { patchBrowser.patchSize = value; } 
		}
	
		[Browsable(true), 
		Category("Appearance")]
		public override Color ForeColor { 
			get { return base.ForeColor; } 
			// Sets the colour on both this handle and the browser, so the two stay matched.
			set { base.ForeColor=value;	patchBrowser.FgColor=value; } 
		}
		[Browsable(true), 
		Category("Appearance")]
		public	override Color BackColor { 
			get { return base.BackColor; } 
			set { base.BackColor=value;	patchBrowser.BackColor=value; } 
		}
		#endregion 

		#region Constructors
		public PatchBrowserSelectionHandle() 
		{
			InitializeComponent();
		}

		private void InitializeComponent() 
		{
			components = new System.ComponentModel.Container();
			this.patchBrowser = new MELTAZA.ELNOREN.Forms.Controls.PatchBrowser();
			this.pnlControlContainer.SuspendLayout();
			this.SuspendLayout();
			this.pnlControlContainer.Name = "pnlControlContainer";
			this.pnlControlContainer.Cursor=Cursors.Default;
			this.pnlControlContainer.Location = new System.Drawing.Point(8, 8);
			this.pnlControlContainer.Size = new System.Drawing.Size(224, 64);
			this.patchBrowser.Name = "patchBrowser";
			this.patchBrowser.Location = new System.Drawing.Point(12, 14);
			this.patchBrowser.Size = new System.Drawing.Size(200, 32);
			this.patchBrowser.Text = "Patch Browser";

			this.patchBrowser.PatchSelectedEvent+=new MELTAZA.ELNOREN.Forms.Controls.PatchBrowser.PatchSelectedEventHandler(this.patchBrowser_PatchSelectedEvent);
			this.pnlControlContainer.Controls.Add(this.patchBrowser);

			////////////////////////////
			///  Child Container ///////
			this.Name = "PatchBrowserSelectionHandle";
			this.HeaderHeight = 36;
			base.BorderColor = Color.Empty;
			this.ForeColor=Color.Black;
			this.Size=new Size(232, 80);

			this.pnlControlContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion 

		#region Event Delegates	
		/// <summary>
		/// Dispose
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		///<summary>
		/// Public methods
		///</summary>
		///
		public int InitialisePatches()
		{
			return patchBrowser.InitialisePatches();
		}
		public int CreatePatch(string patchNameIn, string fileNameIn)
		{
			return patchBrowser.CreatePatch(patchNameIn,fileNameIn);
		}
		#endregion 

	
		private void patchBrowser_PatchSelectedEvent(object sender, EntitySelectedEventArgs es)
		{
			// If nothing has subscribed, the event is dropped.
			if (PatchSelected!=null)
				PatchSelected(this,es);
		}

	}
}
