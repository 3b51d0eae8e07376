// Stand-in for the NoahLink Wireless programmer SDK, which no registry serves: the aid (BLE peripheral) side of its device layer.
using System;
using System.Collections.Generic;
using Nibelung.CPD.GATT;
using Nibelung.Domain;
using Nibelung.Domain.DataTypes;

namespace Nibelung.CPD.Device
{
    public enum BleAddressType
    {
        Public,
        Random,
        /// <summary>
        /// A resolvable private address that the programmer resolved to its public identity.
        /// </summary>
        IdentityAddress,
        ADDR_TYPE_PUBLIC = Public,
        ADDR_TYPE_RPA_PUBLIC = IdentityAddress
    }

    /// <summary>
    /// An aid seen in a scan or connected through the programmer.
    /// </summary>
    public interface IBleDevice : IDisposable
    {
        string Address { get; }

        BleAddressType AddressType { get; }

        /// <summary>
        /// Signal strength in dBm.
        /// </summary>
        int RSSI { get; }

        int AdvertisementsReceived { get; }

        AdvertisementData AdData { get; }

        bool IsConnected { get; }

        int MtuSize { get; }

        ISecurityManager SecurityManager { get; }

        event EventHandler<DisconnectEventArgs> OnDisconnect;

        void Connect(ushort minConnectionInterval, ushort maxConnectionInterval, ushort slaveLatency, bool needsSecurity, ushort supervisionTimeout);

        void Disconnect();

        void CancelConnection();

        /// <summary>
        /// Detaches every handler that callers attached to this device's events.
        /// </summary>
        void ClearAllPublicHandlers();

        void UpdateConnectionParameters(ushort minConnectionInterval, ushort maxConnectionInterval, ushort slaveLatency, ushort supervisionTimeout);

        /// <summary>
        /// Returns the MTU both sides agreed on.
        /// </summary>
        int NegotiateMTU();

        void UpdatePacketLength(int packetLength);

        IEnumerable<IService> DiscoverServices();

        /// <summary>
        /// The service with this UUID, or null when the aid has none.
        /// </summary>
        IService DiscoverService(Uuid uuid);
    }

    public interface ISecurityManager
    {
        /// <summary>
        /// Bonds with the aid; the out-of-band data may be null.
        /// </summary>
        void PerformBonding(byte[] outOfBandData);
    }

    public class DisconnectEventArgs : EventArgs
    {
        public DisconnectEventArgs(int reason, string reasonText, bool terminatedByLocalHost)
        {
            Reason = reason;
            ReasonText = reasonText;
            TerminatedByLocalHost = terminatedByLocalHost;
        }

        /// <summary>
        /// The HCI disconnect reason code.
        /// </summary>
        public int Reason { get; private set; }

        public string ReasonText { get; private set; }

        public bool TerminatedByLocalHost { get; private set; }
    }

    public class USBDisconnectEventArgs : EventArgs
    {
        public USBDisconnectEventArgs(string reason)
        {
            Reason = reason;
        }

        public string Reason { get; private set; }
    }
}
