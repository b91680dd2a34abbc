/*
 * Hosts a socket component-selection measurements control and a TT specification panel inside the
 * obhpMeasurements and obhpComponentSelection panels inherited from SpecContainer. The constructor
 * builds both through InitializeComponent and then gives them to the base class as
 * MeasurementsControl and ESSpecificationControl. SetDataBlob lets the base class take the data
 * first and then marks the job's deliverables as a dynamic spec. The three property overrides give
 * the base class this editor's fixed application name, ES mode and printing type.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using MELTAZA.ELNOREN;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Editors
{
	[LoadableEditorAttribute(true)]
	public class SpecContainerTTSocketComponents : MELTAZA.ELNOREN.Editors.SpecContainer
	{
		/// <summary>
		/// Created in InitializeComponent with JobType sockDesignCompSel, then passed to the base
		/// class as MeasurementsControl.
		/// </summary>
		private MELTAZA.ELNOREN.Editors.TTSocketDesignCompoSel ttSocketComponents1;
		private MELTAZA.ELNOREN.Editors.ESSpecificationTT esSpecification1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		public SpecContainerTTSocketComponents()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			translation = null; // if this line is present then the translator has been selected from the UI
			
			// These assignments must come after InitializeComponent, because both fields are null
			// until it runs.
			this.MeasurementsControl = ttSocketComponents1;
			this.ESSpecificationControl = esSpecification1;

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
			this.ttSocketComponents1 = new MELTAZA.ELNOREN.Editors.TTSocketDesignCompoSel();
			this.esSpecification1 = new MELTAZA.ELNOREN.Editors.ESSpecificationTT();
			this.obhpComponentSelection.SuspendLayout();
			this.obhpMeasurements.SuspendLayout();
			this.SuspendLayout();
			// 
			// obhpComponentSelection
			// 
			this.obhpComponentSelection.AutoScrollMinSize = new System.Drawing.Size(120, 600);
			this.obhpComponentSelection.Controls.Add(this.esSpecification1);
			this.obhpComponentSelection.Size = new System.Drawing.Size(264, 636);
			this.obhpComponentSelection.Controls.SetChildIndex(this.esSpecification1, 0);
			// 
			// obhpMeasurements
			// 
			this.obhpMeasurements.Controls.Add(this.ttSocketComponents1);
			this.obhpMeasurements.Size = new System.Drawing.Size(698, 636);
			// 
			// ttSocketComponents1
			// 
			this.ttSocketComponents1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.ttSocketComponents1.AutoScroll = true;
			this.ttSocketComponents1.AutoScrollMinSize = new System.Drawing.Size(690, 555);
			this.ttSocketComponents1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(212)), ((System.Byte)(232)));
			this.ttSocketComponents1.CmdManager = null;
			this.ttSocketComponents1.CountryID = "";
			this.ttSocketComponents1.ExecutionPath = @"C:\Program Files\Microsoft Visual Studio .NET 2003\Common7\IDE";
			this.ttSocketComponents1.IsActive = false;
			this.ttSocketComponents1.JobType = TTSpecEditor.MyJobType.sockDesignCompSel;
			this.ttSocketComponents1.Language = null;
			this.ttSocketComponents1.Location = new System.Drawing.Point(0, 16);
			this.ttSocketComponents1.Name = "ttSocketComponents1";
			this.ttSocketComponents1.OBRootPath = "";
			this.ttSocketComponents1.Size = new System.Drawing.Size(698, 620);
			this.ttSocketComponents1.TabIndex = 3;
			// 
			// esSpecification1
			// 
			this.esSpecification1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.esSpecification1.CmdManager = null;
			this.esSpecification1.CountryID = "";
			this.esSpecification1.ExecutionPath = @"C:\Program Files\Microsoft Visual Studio .NET 2003\Common7\IDE";
			this.esSpecification1.IsActive = false;
			this.esSpecification1.Language = null;
			this.esSpecification1.Location = new System.Drawing.Point(8, 64);
			this.esSpecification1.Name = "esSpecification1";
			this.esSpecification1.OBRootPath = "";
			this.esSpecification1.Size = new System.Drawing.Size(248, 572);
			this.esSpecification1.TabIndex = 5;
			// 
			// SpecContainerTTSocketComponents
			// 
			this.Name = "SpecContainerTTSocketComponents";
			this.Size = new System.Drawing.Size(962, 636);
			this.obhpComponentSelection.ResumeLayout(false);
			this.obhpComponentSelection.PerformLayout();
			this.obhpMeasurements.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public override bool SetDataBlob(MELTAZA.ELNOREN.Data.IDataAccessible whichDataBlob)
		{
			// The base result is returned unchanged, and the Deliverables step below never alters
			// it.
			bool returnFlag = base.SetDataBlob(whichDataBlob);

			// This overwrites the job-level Deliverables value only when it already exists. A
			// job without one is left without it.
			if (whichDataBlob.ParentValueExists(MELTAZA.ELNOREN.Data.ParentDataLevel.Job, "Deliverables"))
			{
				whichDataBlob.SetParentValue(MELTAZA.ELNOREN.Data.ParentDataLevel.Job, "Deliverables", MELTAZA.ELNOREN.DeliverablesType.Dynamic_Spec);
			}

			return returnFlag;
		}


		protected override string ApplicationName
		{
			get
			{
				return "TT Design";
			}
		}

		protected override MELTAZA.ELNOREN.ESMode ESMode
		{
			get
			{
				// This differs from the socket design container, which returns TTDesign under the
				// same application name.
				return ESMode.TT;
			}
		}

		protected override string PrintingSpecificationType
		{
			get
			{
				return "TTComponentDesignSpecification";
			}
		}


	}
}
