using System.Collections.Generic;

namespace BLEInterfaces
{
    /// <summary>
    /// Base of the factory each transceiver assembly (Zenrovio.BLE.*.dll) carries.
    /// BLETransceiverDiscovery creates factories through their public parameterless constructor.
    /// </summary>
    public abstract class BLETransceiverFactory
    {
        /// <summary>
        /// The transceivers of this kind attached now.
        /// </summary>
        public abstract List<BLETransceiverInfo> GetConnectedTransceivers();

        public abstract BLETransceiver Create(BLETransceiverInfo info);
    }
}
