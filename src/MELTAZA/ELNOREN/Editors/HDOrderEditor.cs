/*
 * Tailors the shared limb-order editor to HD builds. The base class calls the overrides here to
 * create an HDLimbBuild and an HDLimbBuildLoader. The typed `new` properties then read those
 * objects back from the base storage through a cast, which throws InvalidCastException if the base
 * holds a build or loader of another type. When the build has a knee assembly, the component list
 * gets one extra cosmetic-cover entry.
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
	public class HDOrderEditor : LLOrderEditor
	{		
		private System.ComponentModel.Container components = null;

		public HDOrderEditor() : base()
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
			// HDOrderEditor
			// 
			this.Name = "HDOrderEditor";
			this.obhpProductDetails.ResumeLayout(false);
			this.obhpItemList.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		protected override System.Collections.ArrayList GetComponentSectionItems()
		{
            // Base items come first and the cover entry is appended after them, so the base
            // ordering is kept.
            System.Collections.ArrayList result = base.GetComponentSectionItems();

            // Cosmetic cover (back to knee)
            if (CurrentLimbBuild.KneeComponentStatus != null && CurrentLimbBuild.KneeComponentStatus.CurrentAssembly != null)
            {
                PropertyValueCollection properties;

                properties = new PropertyValueCollection();
                // The returned object is unboxed straight to bool, so it must be a boxed bool.
                // True selects the individual cosmesis query code and false the standard one.
                if ((bool)GetJobValue("IncludesIndividualCosmeticCover", false))
                    properties.Add("extraQueryCode", "indKneeCosmesis");
                else
                    properties.Add("extraQueryCode", "kneeCosmesis");
                properties.Add("orderFormAlternativesBase", "cosmeticCoverKnee");

                properties.Add("componentTypeName", "Cosmetic Covers");

                result.Add(properties);
            }

            return result;
		}


		protected override void InitLimbBuildLoader()
		{
			// The loader is given CurrentLimbBuild as it stands at call time, read through the
			// typed property below.
			CurrentLimbBuildLoader = new HDLimbBuildLoader (MyDataBlob, CurrentLimbBuild);
		}


		protected override void CreateNewLimbBuildInstance()
		{
			CurrentLimbBuild = new HDLimbBuild (OSHandler, Language);
		}


		#region My properties

		/// <summary>
		/// Hides the base property: the setter stores into the base, and the getter casts the
		/// stored value back to HDLimbBuild.
		/// </summary>
		protected new HDLimbBuild CurrentLimbBuild
		{
			get { return (HDLimbBuild) base.CurrentLimbBuild; }
			set { base.CurrentLimbBuild = value; }
		}


		protected new HDLimbBuildLoader CurrentLimbBuildLoader
		{
			get { return (HDLimbBuildLoader) base.CurrentLimbBuildLoader; }
			set { base.CurrentLimbBuildLoader = value; }
		}

		#endregion


		#region My overrides

		public override string MyName
		{
			get { return "HDOrderEditor"; }
		}

		protected override string LimbBuildPropertyName
		{
			get { return "HDLimbBuild"; }
		}

		#endregion

	}
}
