/*
 * Hosts a socket design measurements control and a TT specification panel inside the
 * obhpMeasurements and obhpComponentSelection panels inherited from SpecContainer. The constructor
 * builds both through InitializeComponent and then gives them to the base class as
 * MeasurementsControl and ESSpecificationControl. SetDataBlob lets the base class take the data
 * first and then sets the job's deliverables to a dynamic spec. The three property overrides give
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
	public class SpecContainerTTSocketDesign : MELTAZA.ELNOREN.Editors.SpecContainer
	{
		/// <summary>
		/// Created in InitializeComponent with JobType sockDesign, then passed to the base class as
		/// MeasurementsControl.
		/// </summary>
		private MELTAZA.ELNOREN.Editors.TTSocketDesign ttSocketDesign1;
		private MELTAZA.ELNOREN.Editors.ESSpecificationTT esSpecification1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		public SpecContainerTTSocketDesign()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			translation = null; // if this line is present then the translator has been selected from the UI
			
			// These assignments run after InitializeComponent, so the fields given to the base
			// class are no longer null.
			this.MeasurementsControl = ttSocketDesign1;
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
			this.ttSocketDesign1 = new MELTAZA.ELNOREN.Editors.TTSocketDesign();
			this.esSpecification1 = new MELTAZA.ELNOREN.Editors.ESSpecificationTT();
			this.obhpComponentSelection.SuspendLayout();
			this.obhpMeasurements.SuspendLayout();
			this.SuspendLayout();
			// 
			// obhpComponentSelection
			// 
			this.obhpComponentSelection.AutoScrollMinSize = new System.Drawing.Size(120, 600);
			this.obhpComponentSelection.Controls.Add(this.esSpecification1);
			this.obhpComponentSelection.Size = new System.Drawing.Size(264, 626);
			this.obhpComponentSelection.Controls.SetChildIndex(this.esSpecification1, 0);
			// 
			// obhpMeasurements
			// 
			this.obhpMeasurements.Controls.Add(this.ttSocketDesign1);
			this.obhpMeasurements.Size = new System.Drawing.Size(790, 626);
			// 
			// ttSocketDesign1
			// 
			this.ttSocketDesign1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.ttSocketDesign1.AutoScroll = true;
			this.ttSocketDesign1.AutoScrollMinSize = new System.Drawing.Size(690, 560);
			this.ttSocketDesign1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(212)), ((System.Byte)(232)));
			this.ttSocketDesign1.CmdManager = null;
			this.ttSocketDesign1.CountryID = "";
			this.ttSocketDesign1.ExecutionPath = @"C:\Program Files\Microsoft Visual Studio .NET 2003\Common7\IDE";
			this.ttSocketDesign1.IsActive = false;
			this.ttSocketDesign1.JobType = TTSpecEditor.MyJobType.sockDesign;
			this.ttSocketDesign1.Language = null;
			this.ttSocketDesign1.Location = new System.Drawing.Point(0, 13);
			this.ttSocketDesign1.Name = "ttSocketDesign1";
			this.ttSocketDesign1.OBRootPath = "";
			this.ttSocketDesign1.Size = new System.Drawing.Size(790, 610);
			this.ttSocketDesign1.TabIndex = 3;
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
			this.esSpecification1.Location = new System.Drawing.Point(0, 56);
			this.esSpecification1.Name = "esSpecification1";
			this.esSpecification1.OBRootPath = "";
			this.esSpecification1.Size = new System.Drawing.Size(258, 562);
			this.esSpecification1.TabIndex = 5;
			// 
			// SpecContainerTTSocketDesign
			// 
			this.Name = "SpecContainerTTSocketDesign";
			this.Size = new System.Drawing.Size(1054, 626);
			this.obhpComponentSelection.ResumeLayout(false);
			this.obhpComponentSelection.PerformLayout();
			this.obhpMeasurements.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public override bool SetDataBlob(MELTAZA.ELNOREN.Data.IDataAccessible whichDataBlob)
		{
			// The base class loads the data before the Deliverables check, and its result is what
			// this method returns.
			bool returnFlag = base.SetDataBlob(whichDataBlob);

			// Only an existing job-level Deliverables value is replaced with Dynamic_Spec. None
			// is created when it is absent.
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
				// This returns TTDesign, while the component-selection container returns ESMode.TT
				// with the same application name.
				return ESMode.TTDesign;
			}
		}

		protected override string PrintingSpecificationType
		{
			get
			{
				return "TTSocketDesignSpecification";
			}
		}


	}
}
