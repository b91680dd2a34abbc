/*
 * Specialises the lower-limb order editor to work on a SymesLimbBuild. CreateNewLimbBuildInstance
 * creates that build, and the hiding CurrentLimbBuild property casts the base build back to it.
 * LimbBuildPropertyName and MyName supply this editor's names. The order list and the
 * alternative-article rules are inherited unchanged from LLOrderEditor.
 */
using System.Windows.Forms;
using System.ComponentModel;


using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors
{
	[LoadableEditor(true)]
    public class SymesOrderEditor : LLOrderEditor
    {
        private System.ComponentModel.Container components = null;

        #region Constructors and Destructors

        public SymesOrderEditor()
        {
            // This call is required by the Win Form Designer.
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.obhpProductDetails.SuspendLayout();
            this.obhpItemList.SuspendLayout();
            this.SuspendLayout();
            // 
            // rtbSummary
            // 
            this.rtbSummary.Name = "rtbSummary";
            // 
            // lblSummaryHeader
            // 
            this.lblSummaryHeader.Name = "lblSummaryHeader";
            // 
            // picPreview
            // 
            this.picPreview.Name = "picPreview";
            // 
            // obhpProductDetails
            // 
            this.obhpProductDetails.Name = "obhpProductDetails";
            this.obhpProductDetails.Controls.SetChildIndex(this.pnlCatalogueInfoText, 0);
            this.obhpProductDetails.Controls.SetChildIndex(this.picPreview, 0);
            // 
            // obhpItemList
            // 
            this.obhpItemList.Name = "obhpItemList";
            this.obhpItemList.Controls.SetChildIndex(this.obolItems, 0);
            // 
            // obolItems
            // 
            this.obolItems.Name = "obolItems";
            // 
            // SymesOrderEditor
            // 
            this.Name = "SymesOrderEditor";
            this.obhpProductDetails.ResumeLayout(false);
            this.obhpItemList.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Properties

        protected new SymesLimbBuild CurrentLimbBuild
        {
            // A null build casts to null. A build of another type throws InvalidCastException, so
            // it should come from CreateNewLimbBuildInstance.
            get { return (SymesLimbBuild)base.CurrentLimbBuild; }
            set { base.CurrentLimbBuild = value; }
        }

        protected override string LimbBuildPropertyName
        {
            get { return "SymesLimbBuild"; }
        }

		#endregion

		#region IEditor Members

        public override string MyName
        {
            get
            {
                return "SymesOrderEditor";
            }
        }

        #endregion

        #region Methods

        protected override void CreateNewLimbBuildInstance()
        {
            CurrentLimbBuild = new SymesLimbBuild(OSHandler, Language);
        }

        #endregion
    }
}
