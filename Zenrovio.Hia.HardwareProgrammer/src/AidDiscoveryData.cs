using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// AidDiscoveryData is used to provide information on AID discovery
    /// </summary>
    public class AidDiscoveryData
    {
        /// <summary>
        /// The backing strings start as string.Empty, so the address getters return empty rather
        /// than null until they are set. A setter can still store null.
        /// </summary>
        private string m_ConnectableAddress = string.Empty;
        private string m_DeviceAddress = string.Empty;
        private string m_PairDeviceAddress = string.Empty;
        private string m_HybridCircuitCode = string.Empty;
        /// <summary>
        /// Public constructor for AidDiscoveryData
        /// </summary>
        /// <param name="vendorData"> the vendorData. Can't be null</param>
        /// <param name="applicationId">Application Id for the advertising hearing device. Can be null in which case it won't be sent.</param>
        public AidDiscoveryData(byte[] vendorData, int? applicationId = null)
        {
            // ApplicationId is assigned before the null check on vendorData, but nothing is built
            // if the check throws.
            ApplicationId = applicationId;

            // VendorData is stored and tested in one step. A null array throws here, so every
            // later member can read VendorData.Length without checking for null.
            if ((VendorData = vendorData) == null)
            {
                throw new ArgumentNullException(nameof(vendorData));
            }
        }


        /// <summary>
        /// Get whether we need to connect to the hearing device unsecurely
        /// </summary>
        /// <value>
        /// Whether we need to connect to the hearing device unsecurely
        /// </value>
        public bool MustConnectUnsecure
        {
            // Only two exact payload lengths are recognised, 110 and 118. Any other length returns
            // false without indexing, so a short array can never go out of range here.
            get
            {
                // Bug 53334 Force Unsecure connection for MX1.0 RC1 devices (MiddleSex/Lugato)
                if ((VendorData.Length == 110 && VendorData[102] == 6 && VendorData[103] == 200 )
                    || (VendorData.Length == 110 && VendorData[102] == 7 && VendorData[103] == 200))
                {
                    return true;
                }

                // Bug #53337 Force Unsecure Connection for FP2 rev7x-12x & MX1.0 rev0x-5x
                if ((VendorData.Length == 118 && VendorData[110] == 6 && VendorData[111] == 200)
                    || (VendorData.Length == 118 && VendorData[110] == 7 && VendorData[111] == 200))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Get the flag in the advertising packet to indicate whether the advertising address is of type public.
        /// </summary>
        /// <value>
        ///  A flag in the advertising packet to indicate whether the advertising address is of type public.
        /// </value>
        public bool IsPublicAddress { get; set; }

        /// <summary>
        /// Returns the current Application Id value for the client application. If no Application Id is appended to the Vendor Data then null is returned.
        /// </summary>
        public int? ApplicationId { get; }


        /// <summary>
        /// VendorData
        /// </summary>
        public byte[] VendorData { get; }

        #region Properties

        /// <summary>
        /// ChannelID last operational on
        /// </summary>
        public ushort LastChannelID { get; set; } = 0;

        /// <summary>
        /// Number of discovery responses created from vertical antenna
        /// </summary>
        public byte NumRespOnVertAntenna { get; set; } = 0;

        /// <summary>
        /// Number of discovery responses created from horizontal antenna
        /// </summary>
        public byte NumRespOnHorzAntenna { get; set; } = 0;

        /// <summary>
        /// If is self announced discovery response
        /// </summary>
        public bool SelfAnnounced { get; set; } = false;

        /// <summary>
        /// Average of signal level
        /// </summary>
        public byte AvgSignalLevel { get; set; } = 0;

        /// <summary>
        /// Average of noise level
        /// </summary>
        public byte AvgNoiseLevel { get; set; } = 0;

        /// <summary>
        /// Battery level
        /// 0 to 2.549
        /// </summary>
        public double BatteryLevel { get; set; } = 0;

        /// <summary>
        /// Battery level - percent, 0 = critical
        /// </summary>
        public byte BatteryPercent { get; set; } = 0;

        /// <summary>
        /// If the battery percentage is in critical state
        /// </summary>
        public bool IsBatteryLevelCritical { get; set; } = false;

        /// <summary>
        /// Time in seconds since heard RF from an instrument/device on channel
        /// Since last AID or REM AID unit advertised (foreground or background adv mode)
        /// </summary>
        public ushort TimeSinceHeardFrom { get; set; } = 0;

        /// <summary>
        /// Connectable address used for wireless connection
        /// </summary>
        public string ConnectableAddress
        {
            // There is no validation, so any string, including null, is stored as given.
            set => m_ConnectableAddress = value;
            get => m_ConnectableAddress;
        }

        /// <summary>
        /// The true MAC address of the device.
        /// </summary>
        public string DeviceAddress
        {
            set => m_DeviceAddress = value;
            get => m_DeviceAddress;
        }

        /// <summary>
        /// The True MAC address of the devices paired as a Hybrid set.
        /// </summary>
        public string PairDeviceAddress
        {
            set => m_PairDeviceAddress = value;
            get => m_PairDeviceAddress;
        }

        /// <summary>
        /// The Hybrid CircuitCode.
        /// </summary>
        public string HybridCircuitCode
        {
            set => m_HybridCircuitCode = value;
            get => m_HybridCircuitCode;
        }
        #endregion
    }
}
