/*
 * Transtibial order editor built on LLOrderEditor with a TTLimbBuild. It adds a TT cosmetic cover
 * to the component items whenever a BK structural assembly is present. It checks that a Harmony
 * tube clamp and a valve are not both ordered: ListItems uses the check to annotate the valve
 * line, and ControlValuesValid uses it to raise a warning. It also treats missing photo data from
 * TTFotoEditor as invalid instead of missing.
 */
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;

using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Editors
{
	[LoadableEditor(true)]
	public class TTOrderEditor : LLOrderEditor
    {
        private System.ComponentModel.Container components = null;

        #region Constructors and Destructors

        public TTOrderEditor()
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
            // TTOrderEditor
            // 
            this.Name = "TTOrderEditor";
            this.obhpProductDetails.ResumeLayout(false);
            this.obhpItemList.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion


        #region Properties

        protected new TTLimbBuild CurrentLimbBuild
        {
            get { return (TTLimbBuild)base.CurrentLimbBuild; }
            set { base.CurrentLimbBuild = value; }
        }

        protected override string LimbBuildPropertyName
        {
            get { return "TTLimbBuild"; }
        }

        #endregion

        #region IEditor Members

        public override string MyName
        {
            get
            {
                return "TTOrderEditor";
            }
        }

        #endregion

        #region Methods

        protected override void CreateNewLimbBuildInstance()
        {
            CurrentLimbBuild = new TTLimbBuild(OSHandler, Language);
        }

        /// <summary>
        /// The cover is appended directly, not consolidated. Its extraQueryCode "ttCosmesis" makes
        /// LLOrderEditor request isFlexible and filter by the BK diameter. componentTypeName
        /// "Cosmetic Covers" triggers the refresh of the stocking item.
        /// </summary>
        protected override ArrayList GetComponentSectionItems()
        {
            ArrayList retVal = base.GetComponentSectionItems();
            if (CurrentLimbBuild.StructuralBKComponentStatus != null && CurrentLimbBuild.StructuralBKComponentStatus.CurrentAssembly != null)
            {
                PropertyValueCollection ttCosmesis = new PropertyValueCollection();
                ttCosmesis.Add("extraQueryCode", "ttCosmesis");
                ttCosmesis.Add("orderFormAlternativesBase", "cosmeticCoverTT");
                ttCosmesis.Add("componentTypeName", "Cosmetic Covers");
                retVal.Add(ttCosmesis);
            }
            return retVal;
        }

        #region Field checks

        /// <summary>
        /// The override applies only when the base returns true. For TTFotoEditor it turns a
        /// Missing status into Invalid and replaces the message with translation 30203.
        /// </summary>
        protected override bool GetJobValidityWarningsForEditor(string editorName, ref ValidStatus editorStatus, ref string warningMessage)
        {
            bool rVal = base.GetJobValidityWarningsForEditor(editorName, ref editorStatus, ref warningMessage);
            
            // extra valid case for TT - must add photos.
            if (rVal && editorName == "TTFotoEditor" && editorStatus == ValidStatus.Missing)
            {
                warningMessage = GetTranslation(30203, "Incomplete photo data");
                editorStatus = ValidStatus.Invalid;
            }
            return rVal;
        }

        /// <summary>
        /// Finds the valve item and the first Tube Clamps item flagged forHarmony. It returns true
        /// only when both exist and both quantities are above 0. Whenever both exist it also sets
        /// the Harmony note on the valve line if that line has no note yet, even with zero
        /// quantities.
        /// </summary>
        private bool CheckForHarmonyAndValveClash()
        {
            bool clash = false;

            // Harmony check
            OrderItem valveItem = FindOrderItemForComponentType("Valves");
            OrderItem harmonyComponent = null;
            if (valveItem != null)
            {
                foreach (OrderItem orderItem in obolItems.GetAllOrderItems())
                {
                    if (orderItem.AssociatedData is PropertyValueCollection)
                    {
                        PropertyValueCollection data = (PropertyValueCollection)orderItem.AssociatedData;
                        if (data.propertyExists("componentTypeName") && (string)data["componentTypeName"].getFirstValueOrDefault("") == "Tube Clamps"
                            && data.propertyExists("forHarmony") && (bool)data["forHarmony"].getFirstValueOrDefault(false))
                        {
                            harmonyComponent = orderItem;
                            break;
                        }
                    }
                }
            }

            if (valveItem != null && harmonyComponent != null)
            {
                // Both items are cast to OrderItemQuantity, so order items of any other type would
                // throw here.
                if (((OrderItemQuantity)valveItem).Quantity > 0 && ((OrderItemQuantity)harmonyComponent).Quantity > 0)
                {
                    clash = true;
                }

                if (valveItem.InlineNotes == null || valveItem.InlineNotes == "")
                {
                    valveItem.InlineNotes = GetTranslation(30000, "Note: Prostheses including the Harmony System do not require a separate valve");
                }
            }

            return clash;
        }

        /// <summary>
        /// The check runs after the base has filled the list so both items can be found. Its result
        /// is ignored here; it is called only to set the valve note.
        /// </summary>
        protected override void ListItems()
        {
            base.ListItems();

            CheckForHarmonyAndValveClash();
        }

        /// <summary>
        /// Starts from the base status and raises a warning when a clash exists.
        /// </summary>
        public override ValidStatus ControlValuesValid(IInvalidElementCollection controls)
        {
            ValidStatus valid = base.ControlValuesValid(controls);

            if (CheckForHarmonyAndValveClash())
            {
                // A clash raises a better status to verify (ValidWithWarning) and keeps a worse
                // one.
                valid = GetCombinedStatus(valid, ValidStatus.ValidWithWarning);
                // The warning is not tied to a control, so null is passed as the element.
                controls.AddInvalidElement(null, GetTranslation(30000, "Note: Prostheses including the Harmony System do not require a separate valve"), ValidStatus.ValidWithWarning);
            }
            return valid;
        }

        #endregion


        #endregion
    }
}
