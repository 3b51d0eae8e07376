namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Selects which restore flow a RestoreFactorySettingsStateObject drives.
    /// </summary>
    public enum RestoreFactorySettingsProcessType
    {
        ReceiverGainChange,
        SetToShipSettings
    }
}
