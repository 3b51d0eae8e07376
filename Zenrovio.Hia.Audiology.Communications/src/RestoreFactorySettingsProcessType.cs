namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Selects which restore flow a RestoreFactorySettingsStateObject drives.
    /// </summary>
    public enum RestoreFactorySettingsProcessType
    {
        ReceiverGainChange,
        SetToShipSettings,
        // A swap fit that keeps the matrix but changes the acoustic option (TaskSwapFit).
        AcousticOptionChange,
        // Restore kinds named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia).
        Device = 3,
        ResetTherapySettings = 4,
    }
}
