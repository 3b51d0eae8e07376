namespace Zenrovio.Hia.Audiology.Communications
{
	/// <summary>
	/// Progress values run in step order; the two saved-settings steps follow completion.
	/// </summary>
	public enum RestoreFactorySettingsProgressID
	{
		RebrandingInstrument = 0,
		FinalProgrammingInstrument,
		RestoreFactorySettingsComplete,
		
		RestoreSavedSettings,
		RestoreSavedSettingsComplete,
	}
}
