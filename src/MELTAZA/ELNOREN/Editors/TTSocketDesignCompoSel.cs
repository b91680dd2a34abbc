using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using MELTAZA.ELNOREN;
using MELTAZA.CI;
using MELTAZA.ELNOREN.Plugin;

using TTSpecEditor;

namespace MELTAZA.ELNOREN.Editors {
	/// <summary>
	/// Editor that shows TT view of specification and is able to add Components.
	/// </summary>
	[LoadableEditorAttribute(true)]
	public class TTSocketDesignCompoSel : TTSpecEditorBase {

		private const string MyTextDB = "TTEditorText.dat";

		/// <summary>
		/// Constructor of this class
		/// </summary>
		public TTSocketDesignCompoSel() {
			InitializeComponent();
			// Marks this view as the combined socket design and component selection job.
			this.JobType = MyJobType.sockDesignCompSel;
			this.BackColor = OBColor.SilverGray50;
			this.FootCtlVisibility = true;
		}

		public override string MyName{
			get{return "TTSocketDesignCompoSel";}
		}

		private void InitializeComponent() {
			((System.ComponentModel.ISupportInitialize)(this.picMannequin)).BeginInit();
			this.SuspendLayout();
			// 
			// TTSocketDesignCompoSel
			// 
			this.Name = "TTSocketDesignCompoSel";
			this.Size = new System.Drawing.Size(771, 608);
			((System.ComponentModel.ISupportInitialize)(this.picMannequin)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
	/// <summary>
	/// MyFactoryStrategy
	/// </summary>
	[LoadableEditorAttribute(true)]
	public class TTSpecLauncher:IEditorLauncher {
		public TTSpecLauncher() {
		}
		
		
		/// <summary>
		/// Returns the proper IEditor. It can be a new instance.
		/// </summary>
		/// <param name="datablob"></param>
		/// <returns></returns>
		public IEditor LaunchEditor(Data.IDataAccessible datablob){ 
			IEditor myEditor = null;

			// The editor chosen depends only on whether the record holds these two named sections.
			if(datablob.OwnerNameExists("TT View Editor")){
				if(datablob.OwnerNameExists("TT Component Selection"))            
					myEditor = new SpecContainerTTSocketComponents();
				else           
					myEditor = new SpecContainerTTSocketDesign();
			}        
			else {
				// A record with neither section gets the combined socket and component editor, the
				// same as one holding both.
				if(datablob.OwnerNameExists("TT Component Selection"))            
					myEditor = new SpecContainerTTSocketComponents();
				else         
					myEditor = new SpecContainerTTSocketComponents();
			}			
			// Every branch assigns a new editor, so this never returns null.
			return myEditor;
		}
	} 
}
