using System;
using System.Windows.Forms;
using System.Collections;


using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// TransFem Lower Limb order form editor
	/// </summary>
	[LoadableEditorAttribute(true)]
	public class TFOrderEditor : LLOrderEditor
	{
		private System.ComponentModel.Container components = null;

		public TFOrderEditor(): base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
			// TFOrderEditor
			// 
			this.Name = "TFOrderEditor";


			this.obhpProductDetails.ResumeLayout(false);
			this.obhpItemList.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Creates the limb build matching this form, so the typed CurrentLimbBuild cast holds.
		/// </summary>
		protected override void CreateNewLimbBuildInstance()
		{
			CurrentLimbBuild = new TFLimbBuild(
				this.OSHandler,
				this.Language);
		}

		protected override ArrayList GetComponentSectionItems()
		{
			ArrayList componentSectionItems = base.GetComponentSectionItems();

			// A knee cover section is only added once a knee assembly has been chosen; without one
			// the base sections are returned unchanged.
			if (CurrentLimbBuild.KneeComponentStatus != null &&
				CurrentLimbBuild.KneeComponentStatus.CurrentAssembly != null)
			{
				PropertyValueCollection pvc = new PropertyValueCollection();

				// The job setting picks between an individual and a standard cover query; when the
				// setting is absent it defaults to false, so the standard cover is used.
				if ((bool)GetJobValue("IncludesIndividualCosmeticCover", false))
					pvc.Add("extraQueryCode", "indKneeCosmesis");
				else
					pvc.Add("extraQueryCode", "kneeCosmesis");
				
				pvc.Add("orderFormAlternativesBase", "cosmeticCoverKnee");
				pvc.Add("componentTypeName", "Cosmetic Covers");

				componentSectionItems.Add(pvc);
			}
			return componentSectionItems;
		}

        #region Properties
		/// <summary>
		/// Hides the base property with a typed view; the cast assumes the build was created as a
		/// TFLimbBuild, as CreateNewLimbBuildInstance does.
		/// </summary>
		protected new TFLimbBuild CurrentLimbBuild
		{
			get
			{
				return (TFLimbBuild)base.CurrentLimbBuild;
			}
			set
			{
				base.CurrentLimbBuild = value;
			}
		}

		public override string MyName
		{
			get
			{
				//Indicate the object type - to make sure we use the correct version of article
				//lookup functions
				return "TFOrderEditor";		// Must Match Enum name
			}
		}
		
		protected override string LimbBuildPropertyName
		{
			get
			{
				// Must stay in step with the TFLimbBuild type name used for the build.
				return "TFLimbBuild";
			}
		}

        #endregion
	}
}
