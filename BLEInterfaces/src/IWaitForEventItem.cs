using System;

namespace BLEInterfaces
{
    /// <summary>
    /// Something waiting for events from the dongle. The transceiver hands it every event it
    /// receives and drops it from its list once it is complete.
    /// </summary>
    public interface IWaitForEventItem : IDisposable
    {
        bool Complete { get; }

        /// <summary>
        /// pHeader points at the event's first header byte; its payload follows the four header
        /// bytes.
        /// </summary>
        void HandleEvent(MessageHeader header, IntPtr pHeader);
    }
}
