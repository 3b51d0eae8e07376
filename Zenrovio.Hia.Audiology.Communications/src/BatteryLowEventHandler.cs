namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Handler for a low battery notification
    /// </summary>
    public delegate void BatteryLowEventHandler(object source, BatteryLowEventArgs e);
}
