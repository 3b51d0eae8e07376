/*
 * Progress steps for restoring factory settings, running contiguously from RebrandingInstrument at
 * zero to WritingToInstrument at 15.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
	public enum RestoreFactorySettingsProgressID
	{
		RebrandingInstrument = 0,
		FinalProgrammingInstrument,
		RestoreFactorySettingsComplete,
		
		RestoreSavedSettings,
		RestoreSavedSettingsComplete,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        CheckingVersionNumbers = 5,
        Configuring = 6,
        Finalizing = 7,
        Initializing = 8,
        ReadStart = 9,
        ReadingAudiologyPage = 10,
        Reconnect = 11,
        Restore = 12,
        Start = 13,
        SwappingReceiver = 14,
        WritingToInstrument = 15
    }
}
