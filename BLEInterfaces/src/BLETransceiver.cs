using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace BLEInterfaces
{
    /// <summary>
    /// Base of a radio that scans for aids and holds connections to them. It keeps the
    /// transceiver's info and the list of open connections.
    /// </summary>
    public abstract class BLETransceiver
    {
        protected BLETransceiverInfo _info;
        protected List<BLEAidConnection> _connections = new List<BLEAidConnection>();

        protected BLETransceiver(BLETransceiverInfo info, BleScanSettings defaultBleScanSettings)
        {
            _info = info;
            DefaultBleScanSettings = defaultBleScanSettings;
        }

        public BLETransceiverInfo BLETransceiverInfo
        {
            get { return _info; }
        }

        public List<BLEAidConnection> Connections
        {
            get { return _connections; }
        }

        public abstract BleScanSettings DefaultBleScanSettings { get; set; }

        public virtual string SerialNumber
        {
            get { return _info?.SerialNumber; }
        }

        /// <summary>
        /// A transceiver that states no requirements meets them.
        /// </summary>
        public virtual bool HasRequiredCapabilities
        {
            get { return true; }
        }

        public abstract bool IsOpen();

        public abstract void Open(CancellationToken cancellationToken = default(CancellationToken));

        public abstract void Close();

        public abstract bool IsConnected();

        public abstract Version GetFirmwareVersion();

        public abstract int GetMaxAllowedConnections();

        public abstract void SetRSSIFilterValue(int rssiFilterValue);

        public abstract IEnumerable<IBleDiscoveryInfo> ScanForDevices(BleScanSettings bleScanSettingsOverride = null);

        /// <summary>
        /// Runs ScanForDevices for the maker's devices with the given filtering, duration and
        /// address filter, and wraps each result with its discovery record as ExtraData.
        /// </summary>
        [Obsolete("DiscoverDevices is deprecated. Please use ScanForDevices() along with BleScanSettings instead")]
        public virtual List<BLEDiscoveryInfo> DiscoverDevices(bool performRSSIFiltering, int durationMs = 2000, bool returnOnFirstFound = false, List<string> deviceAddressFilter = null)
        {
            var bleScanSettings = new BleScanSettings(DefaultBleScanSettings)
            {
                PerformRssiFiltering = performRSSIFiltering,
                ScanDurationInMilliseconds = durationMs,
                ReturnOnFirstMatchingDeviceFound = returnOnFirstFound,
                DeviceMacAddressFilter = deviceAddressFilter,
                IncludeOnlyZenrovioDevices = true
            };

            return ScanForDevices(bleScanSettings)
                .Select(di => new BLEDiscoveryInfo(di.Address, di.SignalStrength) { ExtraData = di })
                .ToList();
        }

        public abstract BLEAidConnection StartConnection(BLEAddress address, BLEConnectionSettings connectionSettings, bool autoRecoveryEnabled, bool needsSecurity = true, bool connectForDiscovery = false, Side side = Side.Left);

        public abstract void StopConnection(BLEAidConnection connection);

        public abstract void SetTxPower(short powerLevel);

        public abstract byte[] SendData(byte[] data);

        /// <summary>
        /// Measures the noise on each radio channel. A transceiver that cannot do this throws
        /// NotSupportedException.
        /// </summary>
        public virtual int[] PerformWirelessEnvironmentDiagnostics()
        {
            throw new NotSupportedException(GetType().Name + " cannot measure the wireless environment.");
        }

        /// <summary>
        /// Empty while the requirements are met.
        /// </summary>
        public virtual string GetInsufficientCapabilitiesMessage()
        {
            return HasRequiredCapabilities ? string.Empty : GetType().Name + " does not meet the required capabilities.";
        }

        /// <summary>
        /// A transceiver with indicators of its own shows the given side's state on them; the
        /// base has none.
        /// </summary>
        public virtual void UpdateUserInterfaceState(string sideString, string iconStateString)
        {
        }
    }
}
