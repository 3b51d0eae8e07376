namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Defines events distributed by NOAHlink programmer implementations.
    /// </summary>
    public interface INOAHlinkEvents
    {
        /// <summary>
        /// Occurs when there is a problem with the batteries.
        /// </summary>
        /// <remarks>
        /// When this occurs, the fitting system should be closed and proper steps taken to correct the problem
        /// before the fitting is complete.
        /// <para>
        /// Reasons for this event occurring include, out of range voltage settings in the NOAHlink, low battery
        /// power condition, and other unspecified problems.
        /// </para>
        /// </remarks>
        event BatteryLowEventHandler BatteryLow;

        /// <summary>
        /// Occurs when there is a problem with a specific communication channel.
        /// </summary>
        /// <remarks>
        /// When this occurs, the fitting system should be closed and proper steps taken to correct the problem
        /// before the fitting is complete.
        /// </remarks>
        event ChannelErrorEventHandler ChannelError;

        /// <summary>
        /// Occurs when the NOAHlink shuts itself down to preserve battery life.
        /// </summary>
        /// <remarks>
        /// This event only occurs in programmers that support USB communications and it is only a warning which
        /// allows the fitting system to cancel an operation or to properly close streams, etc before the NOAHlink
        /// is powered down.
        /// </remarks>
        event PowerOffEventHandler PowerOff;

        /// <summary>
        /// Occurs when an unspecified error within the NOAHlink programmer occurs.
        /// </summary>
        /// <remarks>
        /// When this occurs, the fitting system should be closed and proper steps taken to correct the problem
        /// before the fitting is completed.
        /// </remarks>
        event SystemErrorEventHandler SystemError;
    }
}
