namespace MELTAZA.ELNOREN.Editors
{
	using System;
	using System.Collections;
	using MELTAZA.ELNOREN.Data;

	using System.Drawing;

	/// <summary>
	/// Summary description for WizardStep.
	/// </summary>
	public abstract class WizardStep : System.Windows.Forms.UserControl
	{
		protected System.Windows.Forms.Panel Workspace;
		protected System.Windows.Forms.Button buttonBack;
		protected System.Windows.Forms.Button buttonNext;
		
		protected Wizard myWizard;
		
		protected bool completed;

		//Unique ID for wizard step
		protected string ID;

		//Maps control's names to translation IDs
		//	The purpose of this table is for quick lookup in translation of controls
		//	NOTE: DOES include child controls
		protected Hashtable translationMap = new Hashtable();

		/// <summary>
		/// When null, TranslateUI and TranslateControl do nothing.
		/// </summary>
		protected MELTAZA.ELNOREN.Data.IOBTranslation translation = null;
		/// <summary>
		/// The parameterless form leaves myWizard null, so StartStep and the buttons throw until it
		/// is set.
		/// </summary>
		public WizardStep()
		{
			InitializeComponent();
			
			//Clear selection
			this.direction = Direction.NoDirection;
		}

		public WizardStep(Wizard wizard, MELTAZA.ELNOREN.Data.IOBTranslation translation)
		{
			InitializeComponent();

			//Clear selection
			this.direction = Direction.NoDirection;

			this.myWizard = wizard;
			this.translation = translation;
		}


		#region Translation methods
		/// <summary>
		/// Sets up hashtable of names that we may translate in the future
		/// </summary>
		protected void InitTranslationMap()
		{
			ArrayList controlList = new ArrayList();
			this.GetAllControls(this, ref controlList);
			foreach(System.Windows.Forms.Control c in controlList)
			{
				try
				{
					// Duplicate names throw on Add and are skipped; the first entry wins. Each
					// name starts at 0, which means not translated.
					this.translationMap.Add(c.Name, 0);
				}
				catch{}
			}
		}

		/// <summary>
		/// Sets the translation ID of a particular control
		/// 
		/// Returns true if control was found
		/// </summary>
		/// <param name="name">Name of the control</param>
		/// <param name="translationID">Translation ID in the Translation database</param>
		public bool SetTranslationID(string name, int translationID)
		{
			return this.SetTranslationID(name, translationID, false);
		}

		/// <summary>
		/// Sets the translation ID of a particular control
		/// 
		/// Returns true if control was found
		/// </summary>
		/// <param name="name">Name of the control</param>
		/// <param name="translationID">Translation ID in the Translation database</param>
		public bool SetTranslationID(string name, int translationID, bool updateControlText)
		{
			// Only names already added by InitTranslationMap can be given an ID.
			if(this.translationMap.ContainsKey(name))
			{
				translationMap[name] = translationID;
				if(updateControlText)
				{
					this.TranslateControl(name);
				}
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Updates the control text from the translation database based on the controlName
		/// 
		/// Returns false if the control was not found or the translation object is null
		/// </summary>
		protected bool TranslateControl(string controlName)
		{
			if(this.translation == null)
			{
				return false;
			}

			ArrayList controlList = new ArrayList();
			this.GetAllControls(this, ref controlList);

			foreach(System.Windows.Forms.Control c in controlList)
			{
				if(c.Name == controlName)
				{
					// A translation ID of 0 leaves the text as it is, but the control still counts
					// as found.
					int translationID = translationMap.ContainsKey(controlName) ? (int)translationMap[controlName] : 0;
					if(translationID != 0)
					{
						c.Text = translation.GetTranslation(translationID);
					}
	
					this.Refresh();
			
					return true;
				}
			}
			
			//Will only get here if control was not found
			return false;
		}
		/// <summary>
		/// Set the controls text to translate the UI
		/// </summary>
		public void TranslateUI()
		{
			if(this.translation == null)
			{
				return;
			}

			ArrayList controlList = new ArrayList();
			this.GetAllControls(this, ref controlList);

			int translationID = 0;
			foreach(System.Windows.Forms.Control c in controlList)
			{
				if(!translationMap.ContainsKey(c.Name))
				{
					continue;
				}
				// Controls that share a name all take the same translation.
				translationID = (int)translationMap[c.Name];
				if(translationID != 0)
				{
					c.Text = translation.GetTranslation(translationID);
				}
			}
			
			this.Refresh();
		}

		/// <summary>
		/// Depth first, each parent before its children; the root itself is left out.
		/// </summary>
		private void GetAllControls(System.Windows.Forms.Control rootControl, ref ArrayList controlList)
		{
			foreach(System.Windows.Forms.Control subControl in rootControl.Controls)
			{
				controlList.Add(subControl);
				this.GetAllControls(subControl, ref controlList);
			}
		}
		#endregion
		
		public virtual void HandleAction(ActionOccurredEventArgs e)
		{

		}

		//	This should enable or disable the back button of the wizard if necessary
		//	It should be called resepectivly after each control
		public virtual void StartStep(bool continuing)
		{
			//If the wizard says the previous step is not available for backtracking
			//then disable the back button
			buttonBack.Enabled = myWizard.PreviousStepAvailable;
		}
		
		//Called when moving to a step via START STEP BACKTRACK instead of
		//WITHOUT backtracking
		public virtual void StartStepBackTrack()
		{
			// By default going back restarts the step as new.
			this.StartStep(false);
		}

		//Called when moving off the current step to the next step (dont want to rebuild this method in every wizard etc...)
		public abstract void EndStep(bool pausing);

		//Called when moving off the current step when back tracking (dont want to rebuild this method in every wizard etc...)
		public virtual void EndStepBackTrack()
		{
			this.EndStep(false);
		}

		#region Components
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonNext = new System.Windows.Forms.Button();
			this.Workspace = new System.Windows.Forms.Panel();
			this.buttonBack = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// buttonNext
			// 
			this.buttonNext.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.buttonNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonNext.Location = new System.Drawing.Point(152, 218);
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.Size = new System.Drawing.Size(72, 24);
			this.buttonNext.TabIndex = 0;
			this.buttonNext.Text = "Next";
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// Workspace
			// 
			this.Workspace.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.Workspace.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(110)), ((System.Byte)(80)));
			this.Workspace.Location = new System.Drawing.Point(0, 0);
			this.Workspace.Name = "Workspace";
			this.Workspace.Size = new System.Drawing.Size(232, 208);
			this.Workspace.TabIndex = 1;
			// 
			// buttonBack
			// 
			this.buttonBack.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.buttonBack.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonBack.Location = new System.Drawing.Point(72, 218);
			this.buttonBack.Name = "buttonBack";
			this.buttonBack.Size = new System.Drawing.Size(72, 24);
			this.buttonBack.TabIndex = 2;
			this.buttonBack.Text = "Back";
			this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
			// 
			// WizardStep
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(110)), ((System.Byte)(80)));
			this.Controls.Add(this.buttonBack);
			this.Controls.Add(this.Workspace);
			this.Controls.Add(this.buttonNext);
			this.Name = "WizardStep";
			this.Size = new System.Drawing.Size(232, 248);
			this.ResumeLayout(false);
		}
		#endregion

		#region Button event handlers
		private void buttonNext_Click(object sender, System.EventArgs e)
		{
			//Move to the next step in the wizard
			myWizard.NextStep();
		}

		private void buttonBack_Click(object sender, System.EventArgs e)
		{
			//Move to the previous step in the wizard
			myWizard.PreviousStep();
		}
		#endregion

		#region Properties
		//Direction
		//	This describes what side of the document library this step is on.  
		//	E.g. North indicates the step appears on the top of the screen.
		private Direction direction;
		/// <summary>
		/// The side of the document library this step is on, e.g. North for the top.
		/// </summary>
		public virtual Direction Direction
		{
			get {return this.direction;}
			set {this.direction = value;}
		}

		//IsAvailableForBacktrack
		public virtual bool IsAvailableForBacktrack
		{
			get {return true;}
		}

		//StepID (unique name)
		public string stepID
		{
			get {return this.ID;}
		}
		#endregion
	}
}
