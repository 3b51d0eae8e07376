namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Handles the battery low event of a NOAHlink programmer.
    /// </summary>
    /// <param name="source">The object raising the event.</param>
    /// <param name="e">The event data.</param>
    public delegate void BatteryLowEventHandler(object source, BatteryLowEventArgs e);

    /// <summary>
    /// Handles the channel error event of a NOAHlink programmer.
    /// </summary>
    /// <param name="source">The object raising the event.</param>
    /// <param name="e">The event data.</param>
    public delegate void ChannelErrorEventHandler(object source, ChannelErrorEventArgs e);
}
