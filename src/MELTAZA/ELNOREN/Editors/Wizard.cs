namespace MELTAZA.ELNOREN.Editors
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Drawing;

	/// <summary>
	/// Hosts an ordered list of steps and shows one at a time in pnlControlContainer. currentStep
	/// is -1 before Start and may reach steps.Count once finished.
	/// </summary>
	public class Wizard : MELTAZA.ELNOREN.Forms.Controls.SelectionHandle
	{
		private System.ComponentModel.Container components = null;

		//Steps in the wizard
		private ArrayList steps;
		private int currentStep;
		private bool isPaused;
		
		private WizardStep currentWizardStep;

		//Reference to whatever object provides wizard events
		private IWizardEventProvider myWizardEventProvider;

		/// <summary>
		/// Event that fires if the wizard requires an action from the host application
		/// </summary>
		public event ActionRequiredEventHandler ActionRequiredEvent;
		/// <summary>
		/// Handlers write the result into returnVal, which FireActionRequired hands back to the
		/// caller.
		/// </summary>
		public delegate void ActionRequiredEventHandler(object sender, ActionRequiredEventArgs actionRequired);

		public Wizard()
		{
			InitializeComponent();
			
			this.steps = new ArrayList();
			// -1 means not started, so CurrentStep is null and CurrentStepID is empty until Start
			// or GotoStep.
			this.currentStep = -1;
			this.isPaused = false;
			
			this.currentWizardStep = null;

			this.ExpandedHeaderBackColor = Color.FromArgb(255,74,35);
			this.ExpandedHeaderForeColor = Color.White;

			// Collapsed colours copy the expanded ones, so the header looks the same in both
			// states.
			this.CollapsedHeaderBackColor = this.ExpandedHeaderBackColor;
			this.CollapsedHeaderForeColor = this.ExpandedHeaderForeColor;
		}

		public void TranslateUI()
		{
			foreach(WizardStep s in steps)
			{
				s.TranslateUI();
			}
			this.Refresh();
		}

		/// <summary>
		/// Set the objects that provides events actions for the wizard
		/// </summary>
		public IWizardEventProvider WizardEventProvider
		{
			get {return this.myWizardEventProvider;}
			set 
			{
				this.myWizardEventProvider = value;
				if(value != null)
				{
					// A handler is added each time this is set; replacing or resetting the
					// provider never removes the earlier one, so an old provider can still reach
					// this wizard.
					this.myWizardEventProvider.WizardActionOccurred += new ActionOccurred(myWizardEventProvider_WizardActionOccurred);
				}
			}
		}

		public string CurrentStepID
		{
			get 
			{ 
				// Covers both not started (-1) and finished (>= Count).
				if(this.currentStep > -1 && this.currentStep < steps.Count)
				{
					return ((WizardStep)steps[this.currentStep]).stepID;
				}
				else
				{
					return "";
				}
			}
			// Moves to the step without starting it and without ending the one being left.
			set {this.GotoStep(value, false);}
		}

		/// <summary>
		/// Get the current step (null if the wizard is finished)
		/// </summary>
		public WizardStep CurrentStep
		{
			get 
			{
				if(this.currentStep > -1 && this.currentStep < steps.Count)
				{
					return (WizardStep) steps[this.currentStep];
				}
				else
				{
					return null;
				}
			}
			// A null value is ignored rather than clearing the current step.
			set {if(value != null) {this.GotoStep(value.stepID, false);}}
			
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Fires when some action is required from the host
		/// </summary>
		/// <param name="action">Action required to be performed</param>
		public object FireActionRequired(string action, Direction direction)
		{
			ActionRequiredEventArgs a = new ActionRequiredEventArgs(action, direction);
			// Throws NullReferenceException when no handler is attached, so the host must
			// subscribe before any step asks for an action.
			this.ActionRequiredEvent(this, a);
			return a.returnVal;
		}

		public object FireActionRequired(string action)
		{
			ActionRequiredEventArgs a = new ActionRequiredEventArgs(action);
			this.ActionRequiredEvent(this, a);
			return a.returnVal;
		}
		
		public object FireActionRequired(string action, object val)
		{
			ActionRequiredEventArgs a = new ActionRequiredEventArgs(action, val);
			this.ActionRequiredEvent(this, a);
			return a.returnVal;
		}
		
		public object FireActionRequired(string action, object val, Direction direction)
		{
			ActionRequiredEventArgs a = new ActionRequiredEventArgs(action, val, direction);
			this.ActionRequiredEvent(this, a);
			return a.returnVal;
		}
		
		public object FireActionRequired(string action, object val, string tag)
		{
			ActionRequiredEventArgs a = new ActionRequiredEventArgs(action, val, tag);
			this.ActionRequiredEvent(this, a);
			return a.returnVal;
		}

		public object FireActionRequired(string action, object val, object data, string tag)
		{
			ActionRequiredEventArgs a = new ActionRequiredEventArgs(action, val, data, tag);
			this.ActionRequiredEvent(this, a);
			return a.returnVal;
		}
		
		public object FireActionRequired(string action, object val, int x, int y)
		{
			ActionRequiredEventArgs a = new ActionRequiredEventArgs(action, val, x, y);
			this.ActionRequiredEvent(this, a);
			return a.returnVal;
		}

		/// <summary>
		/// Add a step to the end of the wizard
		/// </summary>
		/// <param name="newStep">WizardStep to be added</param>
		public void AddStep(WizardStep newStep)
		{
			this.steps.Add(newStep);
		}
		
		/// <summary>
		/// Moves the wizard to the next step
		/// </summary>
		public void NextStep()
		{
			//If there are more steps after the current one
			if(currentStep + 1 < steps.Count)
			{
				((WizardStep)steps[currentStep]).EndStep(false);
				
				// The old step must end before its control is removed and the index moves on, so
				// EndStep still sees its own controls.
				RemoveWizardStepControl();
				
				currentStep++;
				//Add new step
				AddWizardStepControl((WizardStep) steps[currentStep]);
				((WizardStep) steps[currentStep]).Dock = System.Windows.Forms.DockStyle.Fill;

				((WizardStep)steps[currentStep]).StartStep(false);
			}
			//If this step is just the last step in the wizard
			else if(currentStep + 1 == steps.Count)
			{
				((WizardStep)steps[currentStep]).EndStep(false);
			}					
			
			
			// Refreshed on every call, even when the step did not move.
			this.HeaderText = this.StepNumberingText();
		}
		
		/// <summary>
		/// Moves the wizard to the previous step
		/// </summary>
		public bool PreviousStep()
		{
			bool retVal = false;
			//If the wizard is not on the first step (there is a previous step)
			if(currentStep > 0)
			{
				// Whether we can go back depends on the step before this one, not on the current
				// step.
				WizardStep tempStep = (WizardStep)steps[currentStep-1];
				
				//If the previous step allows back tracking
				if(tempStep != null && tempStep.IsAvailableForBacktrack)
				{
					((WizardStep)steps[currentStep]).EndStepBackTrack();
				
					// Only EndStepBackTrack runs on the step being left; EndStep runs only through
					// it.
					RemoveWizardStepControl();
				
					currentStep--;

					AddWizardStepControl(tempStep);
					((WizardStep) steps[currentStep]).Dock = System.Windows.Forms.DockStyle.Fill;
					((WizardStep)steps[currentStep]).StartStepBackTrack();
					retVal = true;
				}
			}

			this.HeaderText = this.StepNumberingText();

			return retVal;
		}
		
		/// <summary>
		/// Add the step control to the control container
		/// </summary>
		private void AddWizardStepControl(WizardStep wizardStepControl)
		{
			this.currentWizardStep = wizardStepControl;
			
			this.pnlControlContainer.Controls.Add(wizardStepControl);
		}
		
		/// <summary>
		/// Remove the last added step control from this control
		/// </summary>
		private void RemoveWizardStepControl()
		{
			if(this.currentWizardStep != null)
			{	
				this.pnlControlContainer.Controls.Remove(this.currentWizardStep);
			
				this.currentWizardStep = null;
			}
		}		

		/// <summary>
		/// Returns true if the wizard has moved past the last step
		/// </summary>
		public bool IsFinished
		{
			get 
			{
				// Only true if currentStep was set past the end; NextStep on the last step ends it
				// but leaves the index in place.
				return (currentStep >= this.steps.Count);
			}
		}

		public bool PreviousStepAvailable
		{
			get 
			{
				bool retVal = false;
				if(this.currentStep > 0)
				{
					WizardStep tempStep = (WizardStep)this.steps[this.currentStep-1];
				
					//If the previous step allows back tracking
					if(tempStep != null && tempStep.IsAvailableForBacktrack)
					{
						retVal = true;
					}
				}
				return retVal;
			}
		}

		#region GotoStep overloads
		/// <summary>
		/// The public form always ends the current step and starts the target.
		/// </summary>
		public void GotoStep(string stepID)
		{
			GotoStep(stepID, true);
		}

		/// <summary>
		/// Move to a particular step in the wizard
		/// </summary>
		private void GotoStep(string stepID, bool startStep)
		{
			// A null or empty ID does nothing, and the current step is left as it is.
			if(stepID != null && stepID.Length > 0)
			{
				//If there is a current step then try to end it
				if(this.currentStep > -1)
				{
					//Only end the current step if the wizard is currently running AND we are explicitly starting the step found
					if(startStep && !this.IsFinished)
					{
						((WizardStep)steps[currentStep]).EndStep(false);
					}
					// The old control is removed even when the step was not ended.
					this.RemoveWizardStepControl();
				}

				//Start from the beginning of the wizard
				this.currentStep = 0;

				//Search through the wizard until the step with stepID is found
				while(this.currentStep <= this.steps.Count)
				{
					if(currentStep == steps.Count)
					{
						//Raise exception if can't find step with stepID in the wizard
						throw new WizardException("Cannot GotoStep '"  + stepID + "' because it does not exist.");
					}
					if(((WizardStep)steps[currentStep]).stepID == stepID)
					{	
						break;			
					}		
					currentStep++;
				}

				//Add the control for the step found
				AddWizardStepControl((WizardStep)steps[currentStep]);
				((WizardStep) steps[currentStep]).Dock = System.Windows.Forms.DockStyle.Fill;

				//If explicitly told to start the step found then do so
				if(startStep)
				{
					((WizardStep)steps[currentStep]).StartStep(false);
				}

				this.HeaderText = this.StepNumberingText();
			}
		}
		#endregion
		
		/// <summary>
		/// Setup and start the wizard
		/// </summary>
		public void Start()
		{
			// Needs at least one added step, or the index read throws.
			this.currentStep = 0;
			this.DrawCloseCross = true;

			this.isPaused = false;
			
			//Add the control for the first step
			AddWizardStepControl((WizardStep) steps[currentStep]);
			((WizardStep) steps[currentStep]).Dock = System.Windows.Forms.DockStyle.Fill;

			//Start the first step
			((WizardStep)steps[currentStep]).StartStep(false);
			

			this.HeaderText = this.StepNumberingText();
		}

		/// <summary>
		/// Clean up the wizard so that a new one can be built
		/// </summary>
		public void Initialise()
		{
			//Remove the current step control
			if(this.currentStep != -1 && this.currentStep < this.steps.Count)
			{
				// currentStep is not reset, so call Start or GotoStep before using the wizard
				// again.
				this.RemoveWizardStepControl();
			}

			//Clean up the wizard
			this.steps.Clear();
		}

		/// <summary>
		/// Pause the wizard until Continue is called
		/// </summary>
		public void Pause()
		{
			// The flag is set first, so Continue passes true to StartStep and the step knows it is
			// resuming.
			this.isPaused = true;
			((WizardStep)steps[currentStep]).EndStep(true);
		}


		/// <summary>
		/// Continue from a paused state
		/// </summary>
		public void Continue()
		{
			((WizardStep)steps[currentStep]).StartStep(this.isPaused);
			// Cleared after the step starts; calling Continue without Pause starts the step as
			// fresh.
			this.isPaused = false;
		}

		/// <summary>
		/// Returns "x/y" where x is the current step and y is the total steps
		/// </summary>
		/// <returns></returns>
		private string StepNumberingText()
		{
			// One-based, with a leading space: for step index 2 of 5 it gives " 3/5".
			return " " + (currentStep + 1).ToString() + "/" + this.steps.Count.ToString();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// pnlControlContainer
			// 
			this.pnlControlContainer.Name = "pnlControlContainer";
			this.pnlControlContainer.Size = new System.Drawing.Size(220, 310);
			// 
			// Wizard
			// 
			((MELTAZA.ELNOREN.Forms.Controls.OBBorderedControl)this).BorderColor = System.Drawing.Color.Empty;
			this.ForeColor = System.Drawing.Color.Black;
			this.Name = "Wizard";
			this.Size = new System.Drawing.Size(224, 336);
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Needs a current step: before Start or after finishing, the index is outside the list and
		/// throws.
		/// </summary>
		private void myWizardEventProvider_WizardActionOccurred(object sender, ActionOccurredEventArgs e)
		{
			((WizardStep)this.steps[this.currentStep]).HandleAction(e);
		}

	}
}
