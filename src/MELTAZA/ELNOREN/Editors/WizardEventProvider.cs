namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// Used to pass events actions from a host to the wizard
	/// </summary>
	public delegate void ActionOccurred(object sender, ActionOccurredEventArgs e);
	public interface IWizardEventProvider
	{
		event ActionOccurred WizardActionOccurred;
	}


}
