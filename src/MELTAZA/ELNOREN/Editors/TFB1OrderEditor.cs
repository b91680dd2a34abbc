using System.ComponentModel;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// Editor for ordering OxygenBuddy... merely exists to seperate the non order control 
	/// stuff from the derived StandardOrderEditor.
	/// </summary>
	[LoadableEditor(true)]
	public class TFB1OrderEditor : TFOrderEditor
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public TFB1OrderEditor()
		{
			InitializeComponent();
			// This editor hides the order summary button and item checkboxes and quantities;
			// setting these after InitializeComponent means the base editor's controls already
			// exist.
			btnShowOrderSummary.Visible = false;
			// Sections added later take these settings from their parent through AddItem.
			obolItems.ShowCheckboxes = false;
			obolItems.ShowQuantities = false;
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
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None ;

		}
		#endregion
	}
}
