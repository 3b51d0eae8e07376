using System;

using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// This is an implementation of IWirelessEvents.
    /// It bridges an implementation of INOAHlinkEvents to the a clinical application.
    /// </summary>
    public class WirelessEvents : IWirelessEvents, IDisposable
    {
        #region Events ...

        /// <summary>
        /// When this event is raised
        /// the wireless device has detected low battery charge.
        /// </summary>
        public event Communications.BatteryLowEventHandler BatteryLow;
        /// <summary>
        /// When this event is raised
        /// the wireless device has detected a channel error.
        /// </summary>
        public event Communications.ChannelErrorEventHandler ChannelError;
        /// <summary>
        /// When this event is raised
        /// the wireless device has detected a turn off request.
        /// </summary>
        public event Communications.PowerOffEventHandler PowerOff;
        /// <summary>
        /// When this event is raised
        /// the wireless device has detected a system error.
        /// </summary>
        public event Communications.SystemErrorEventHandler SystemError;

        #endregion
        #region Implement IWirelessEvents ...

        #region Implement IDisposable ...

        /// <summary>
        /// Use this method to stop listening to connected wireless device events.
        /// </summary>
        public void Dispose()
        {
            // Guards against a null field even though the constructor rejects null, so Dispose
            // does nothing harmful however the object ends up.
            if (_wirelessProgrammer != null)
            {
                // Stop listening to events from the wireless programmer.
                _wirelessProgrammer.BatteryLow -= FireBatteryLowEvent;
                // Each removal must name the same handler added in the constructor, or the
                // wireless programmer keeps a reference to this object and keeps raising events
                // into it after disposal. Calling Dispose twice only repeats removals that no
                // longer match and has no further effect.
                _wirelessProgrammer.ChannelError -= FireChannelErrorEvent;
                _wirelessProgrammer.PowerOff -= FirePowerOffEvent;
                _wirelessProgrammer.SystemError -= FireSystemErrorEvent;
            }
        }

        #endregion

        #endregion
        #region Implementation Members ...

        /// <summary>
        /// Construct an instance of a wireless events implementaion class.
        /// </summary>
        /// <param name="wirelessProgrammer"></param>The connected wireless device.
        public WirelessEvents(INOAHlinkEvents wirelessProgrammer)
        {
            // Rejecting null here is what lets the handler subscriptions below run without checks.
            if (wirelessProgrammer == null)
                throw new ArgumentNullException("wirelessProgrammer");

            // Stored so Dispose can later unsubscribe from the same source.
            _wirelessProgrammer = wirelessProgrammer;

            // Start listening to events from the wireless programmer.
            _wirelessProgrammer.BatteryLow += FireBatteryLowEvent;
            // Subscribing in the constructor means events can arrive as soon as construction
            // finishes, before any client has attached to this object's events; those arrivals are
            // dropped by the null-conditional invoke.
            _wirelessProgrammer.ChannelError += FireChannelErrorEvent;
            _wirelessProgrammer.PowerOff += FirePowerOffEvent;
            _wirelessProgrammer.SystemError += FireSystemErrorEvent;
        }
        /// <summary>
        /// Reflect a wireless device battery low event.
        /// </summary>
        /// <param name="sender"></param>By whom.
        /// <param name="e"></param>With the additional data.
        private void FireBatteryLowEvent(object sender, HardwareProgrammer.BatteryLowEventArgs e)
        {
            // Builds a Communications argument from the HardwareProgrammer one so clients never
            // see hardware-layer types; only Message is carried across.
            var eventArgs = new Communications.BatteryLowEventArgs(e.Message);
            // The original sender is passed through unchanged, so handlers see the wireless
            // programmer, not this bridge, as the sender. The null-conditional call makes a notice
            // with no subscribers a no-op.
            this.BatteryLow?.Invoke(sender, eventArgs);
        }
        /// <summary>
        /// Reflect a wireless device channel error event.
        /// </summary>
        /// <param name="sender"></param>By whom.
        /// <param name="e"></param>With the additional data.
        private void FireChannelErrorEvent(object sender, HardwareProgrammer.ChannelErrorEventArgs e)
        {
            var eventArgs = new Communications.ChannelErrorEventArgs(e.Message);
            // Same forwarding rule as battery low: the sender is passed through and nothing is
            // raised when there are no subscribers.
            this.ChannelError?.Invoke(sender, eventArgs);
        }
        /// <summary>
        /// Reflect a wireless device power down request event.
        /// </summary>
        /// <param name="sender"></param>By whom.
        /// <param name="e"></param>With the additional data.
        private void FirePowerOffEvent(object sender, HardwareProgrammer.PowerOffEventArgs e)
        {
            // Power off is the only notice that carries a reason along with the message, and both
            // must be copied into the new argument.
            var eventReason = e.Reason;
            var eventArgs = new Communications.PowerOffEventArgs(e.Message, (Communications.PowerOffReason)eventReason);
            this.PowerOff?.Invoke(sender, eventArgs);
        }
        /// <summary>
        /// Reflect a wireless device system error event.
        /// </summary>
        /// <param name="sender"></param>By whom.
        /// <param name="e"></param>With the additional data.
        private void FireSystemErrorEvent(object sender, HardwareProgrammer.SystemErrorEventArgs e)
        {
            var eventArgs = new Communications.SystemErrorEventArgs(e.Message);
            // Same forwarding rule as the other notices.
            this.SystemError?.Invoke(sender, eventArgs);
        }

        #endregion
        #region Member Variables ...

        /// <summary>
        /// The only link to the event source; it is set once in the constructor and used again only
        /// by Dispose.
        /// </summary>
        private INOAHlinkEvents _wirelessProgrammer = null;

        #endregion
    }
}
