/*
 * Tailors the shared limb-order editor to KD builds. Only the build instance is replaced with a
 * KDLimbBuild, and the loader is left to the base class. The component list gains a knee
 * cosmetic-cover entry whenever the build has a knee assembly.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

using MELTAZA.ELNOREN.Data;

using OBED;


namespace MELTAZA.ELNOREN.Editors
{
	[LoadableEditor(true)]
	public class KDOrderEditor : LLOrderEditor
	{		
		private System.ComponentModel.Container components = null;

        public KDOrderEditor() : base()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing)
		{
			if (disposing) 
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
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
			this.obhpProductDetails.Controls.SetChildIndex(this.pnlCatalogueInfoText, 0);
			this.obhpProductDetails.Controls.SetChildIndex(this.picPreview, 0);
			this.obhpProductDetails.Name = "obhpProductDetails";
			// 
			// obhpItemList
			// 
			this.obhpItemList.Controls.SetChildIndex(this.obolItems, 0);
			this.obhpItemList.Name = "obhpItemList";
			// 
			// obolItems
			// 
			this.obolItems.Name = "obolItems";
			// 
			// KDOrderEditor
			// 
			this.Name = "KDOrderEditor";
			this.obhpProductDetails.ResumeLayout(false);
			this.obhpItemList.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		protected override System.Collections.ArrayList GetComponentSectionItems()
		{
			// The cover entry is appended after whatever the base returns.
			System.Collections.ArrayList result = base.GetComponentSectionItems ();

			// Cosmetic cover (back to knee)
			if (CurrentLimbBuild.KneeComponentStatus != null && CurrentLimbBuild.KneeComponentStatus.CurrentAssembly != null)
			{
				PropertyValueCollection properties;

				properties = new PropertyValueCollection ();
				// A true job value picks the individual knee cosmesis query code. The result must
				// unbox to bool.
				if ((bool) GetJobValue ("IncludesIndividualCosmeticCover", false))
					properties.Add ("extraQueryCode", "indKneeCosmesis");
				else
					properties.Add ("extraQueryCode", "kneeCosmesis");
				properties.Add ("orderFormAlternativesBase", "cosmeticCoverKnee");

				properties.Add ("componentTypeName", "Cosmetic Covers");

				// The entry is one property collection holding a query code, an order-form
				// alternatives base and a component type name.
				result.Add (properties);
			}

			return result;
		}


		protected override void CreateNewLimbBuildInstance()
		{
			CurrentLimbBuild = new KDLimbBuild (OSHandler, Language);
		}


		#region My properties

		/// <summary>
		/// The getter casts the base value, so a non-KDLimbBuild stored there throws on read.
		/// </summary>
		protected new KDLimbBuild CurrentLimbBuild
		{
			get { return (KDLimbBuild) base.CurrentLimbBuild; }
			set { base.CurrentLimbBuild = value; }
		}


		#endregion


		#region My overrides

		public override string MyName
		{
			get { return "KDOrderEditor"; }
		}

		protected override string LimbBuildPropertyName
		{
			get { return "KDLimbBuild"; }
		}

		#endregion
	}
}
