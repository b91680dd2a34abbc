namespace MELTAZA.ELNOREN.Editors
{
	using System;

	using MELTAZA.ELNOREN.Data;
	/// <summary>
	/// Summary description for WizardStepOverlay.
	/// </summary>
	public abstract class WizardStepOverlay : WizardStep
	{
		//Save the overlay and the image when starting the step
		//so we can restore it when backtracking
		private byte[] obImagerImage;

		private string obImagerOverlay = String.Empty;

		public WizardStepOverlay()
		{
		}

		public WizardStepOverlay(Wizard wizard, MELTAZA.ELNOREN.Data.IOBTranslation translation) : this(wizard, translation, Direction.NoDirection)
		{
		}
		
		public WizardStepOverlay(Wizard wizard, MELTAZA.ELNOREN.Data.IOBTranslation translation, Direction direction) : base(wizard, translation)
		{
			this.Direction = direction;
		}

		#region Wizard step methods
		public override void StartStep(bool continuing)
		{
			base.StartStep(continuing);

			// The cast throws if the host returns a type other than string or byte[].
			this.obImagerOverlay = (string)myWizard.FireActionRequired("GetOverlay", this.Direction);
			this.obImagerImage = (byte[])myWizard.FireActionRequired("GetImageByteArray", this.Direction);
		}

		//IsAvailableForBacktrack
		public override bool IsAvailableForBacktrack
		{
			get 
			{
				//If the overlay wasnt null then use the base class value
				bool retVal = base.IsAvailableForBacktrack;
				
				//If the overlay was null then return false (can't back track to this step)
				if(this.obImagerOverlay == null || this.obImagerOverlay.Length == 0)
				{
					retVal = false;
				}

				return retVal;
			}
		}


		/// <summary>
		/// Does not call StartStep, so the Back button state is not refreshed here.
		/// </summary>
		public override void StartStepBackTrack()
		{
			//Restore the overlay and image
			myWizard.FireActionRequired("SetOverlay", this.obImagerOverlay, this.Direction);
			myWizard.FireActionRequired("SetImageByteArray", this.obImagerImage, this.Direction);
		}
		#endregion
	}
}
