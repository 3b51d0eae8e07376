namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Handler for hearing aid firmware upgrade progress notifications
    /// </summary>
    public delegate void HAFirmwareUpgradeProgressEventHandler(object source, HAFirmwareUpgradeProgressEventArgs e);
}
