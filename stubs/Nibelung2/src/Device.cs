// Stand-in for the NoahLink Wireless 2 programmer SDK, which no registry serves: the aid (BLE peripheral) side of its device layer.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Nibelung2.Communication.Base;
using Nibelung2.Communication.Base.HCI;
using Nibelung2.CPD.GATT;
using Nibelung2.Domain;
using Nibelung2.Domain.DataTypes;
using Nibelung2.GATT.Domain;

namespace Nibelung2.CPD.Device
{
    public enum BleAddressType
    {
        PublicAddress,
        RandomStaticAddress,
        /// <summary>
        /// A resolvable private address that the programmer resolved to its public identity.
        /// </summary>
        PublicIdentityAddress,
        /// <summary>
        /// A classic (BR/EDR) device address, which is always public.
        /// </summary>
        BR_Edr,
        Public = PublicAddress
    }

    /// <summary>
    /// An aid seen in a scan or connected through the programmer.
    /// </summary>
    public interface IBleDevice : IDisposable
    {
        string Address { get; }

        BleAddressType AddressType { get; }

        AdvertisingDataStore AdvertisingDataStore { get; }

        bool IsConnected { get; }

        int MtuSize { get; }

        ISecurityManager SecurityManager { get; }

        event AsyncEventHandler<DisconnectEventArgs> OnDisconnect;

        event AsyncEventHandler<NotificationEventArgs> OnNotification;

        /// <summary>
        /// Signal strength in dBm.
        /// </summary>
        Task<int> GetRSSIAsync();

        Task ConnectAsync(double minConnectionIntervalMs, double maxConnectionIntervalMs, ushort slaveLatency, bool needsSecurity, ushort supervisionTimeout, CancellationToken cancellationToken);

        Task DisconnectAsync();

        Task CancelConnectionAsync();

        /// <summary>
        /// Detaches every handler that callers attached to this device's events.
        /// </summary>
        void ClearAllPublicHandlers();

        Task SetPhyAsync(LeAllPhys allPhys, LeTxPhys txPhys, LeRxPhys rxPhys);

        Task UpdateConnectionParametersMsAsync(double minConnectionIntervalMs, double maxConnectionIntervalMs, ushort slaveLatency, ushort supervisionTimeout);

        /// <summary>
        /// Asks for the given MTU and returns the one both sides agreed on.
        /// </summary>
        Task<int> NegotiateMTUAsync(int requestedMtu);

        Task UpdatePacketLengthAsync(int packetLength);

        Task<IEnumerable<IService>> DiscoverServicesAsync();

        /// <summary>
        /// The service with this UUID, or null when the aid has none.
        /// </summary>
        Task<IService> DiscoverServiceAsync(Uuid uuid);

        Task DiscoverAllCharacteristicsAsync(IService service);

        Task DiscoverAllDescriptorsAsync(ICharacteristic characteristic);

        Task EnableNotificationsAsync(ICharacteristic characteristic);

        Task<CharacteristicValue> ReadCharacteristicValueAsync(ICharacteristic characteristic);

        Task WriteValueWithoutResponseAsync(ICharacteristic characteristic, byte[] value);
    }

    public interface ISecurityManager
    {
        /// <summary>
        /// True when the programmer holds keys from an earlier bond with this aid.
        /// </summary>
        bool IsKnown { get; }

        DeviceIdentity DeviceIdentity { get; }

        /// <summary>
        /// Forgets the aid's identity and long-term keys.
        /// </summary>
        void ClearIdentity();

        Task PerformBondingAsync(LePrivacyMode privacyMode);
    }

    /// <summary>
    /// The identity an aid gave when bonding.
    /// </summary>
    public class DeviceIdentity
    {
        public DeviceIdentity(string identityAddress)
        {
            IdentityAddress = identityAddress;
        }

        public string IdentityAddress { get; private set; }
    }

    /// <summary>
    /// What the programmer gathered from an aid's advertisements.
    /// </summary>
    public class AdvertisingDataStore
    {
        public AdvertisingDataStore(int advertisementsReceived, AdvertisementData adData)
        {
            AdvertisementsReceived = advertisementsReceived;
            AdData = adData;
        }

        public int AdvertisementsReceived { get; private set; }

        public AdvertisementData AdData { get; private set; }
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
