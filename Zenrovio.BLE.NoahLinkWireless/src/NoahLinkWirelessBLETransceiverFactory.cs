/*
 * Finds NoahLink Wireless programmers and creates transceivers for them, keeping one transceiver
 * per serial number in a cache shared by all factory instances. GetConnectedTransceivers starts
 * with cached transceivers that are open, then adds hardware devices from a detector that pass the
 * availability, info and firmware checks. Serial numbers already listed are skipped. Create hands
 * back the cached transceiver for a serial number if one exists, otherwise it builds and caches a
 * new one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BLEInterfaces;
using Nibelung.CPD;
using Zenrovio.Hia.Audiology;
using log4net;

namespace BLE.NoahLinkWireless
{
    public class NoahLinkWirelessBLETransceiverFactory : BLETransceiverFactory
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(NoahLinkWirelessBLETransceiverFactory));
        /// <summary>
        /// The cache is keyed by serial number and is static, so transceivers made by one factory
        /// instance are seen by every other. Open entries are also what GetConnectedTransceivers
        /// lists first.
        /// </summary>
        private static readonly ConcurrentDictionary<string, NoahLinkWirelessBLETransceiver> _nlwCache =
            new ConcurrentDictionary<string, NoahLinkWirelessBLETransceiver>();

        /// <summary>
        /// Name of the application setting that lets firmware above 3.0 be listed.
        /// </summary>
        private const string NLW2_CONFIG_KEY = "UseLegacyLibraryWithNLW2";
        public override List<BLETransceiverInfo> GetConnectedTransceivers()
        {
            List<BLETransceiverInfo> connectedNoahlinkDevices = new List<BLETransceiverInfo>();
            try
            {
                // Cached open transceivers are added first, so the serial-number check below skips
                // a device already held open instead of listing it twice.
                connectedNoahlinkDevices.AddRange(
                    _nlwCache.Values.Where(n => n.IsOpen()).Select(n => n.BLETransceiverInfo));

                using (var detector = new NoahlinkWirelessHardwareDetector())
                {
                    IEnumeratedDevice[] connectedDevices = detector.GetEnumeratedDevices();

                    foreach (var eachDevice in connectedDevices)
                    {
                        // The using statement disposes each enumerated device after it is checked,
                        // including when a continue skips it, and it tolerates a null element.
                        using (eachDevice)
                        {
                            if (eachDevice == null)
                                continue;
                            if (!eachDevice.IsAvailable)
                                continue;
                            if (!eachDevice.HasDeviceInfo)
                                continue;
                            if (string.IsNullOrEmpty(eachDevice.DeviceInfo?.DeviceTypeName))
                                continue;
                            if (string.IsNullOrEmpty(eachDevice.DeviceInfo?.SerialNumber))
                                continue;
                            if (eachDevice.DeviceInfo?.FirmwareVersionNumber == null)
                                continue;
                            // Firmware above 3.0 (NLW2) is only listed when the legacy library setting is enabled
                            if (eachDevice.DeviceInfo?.FirmwareVersionNumber > new Version(3,0))
                            {
                                Boolean? useLegacyLibraryWithNLW2 =
                                    SDKAppSettings.GetAppSettingBool(NLW2_CONFIG_KEY);
                                // A missing setting yields null, which is not true, so such
                                // devices are skipped. For example, firmware 3.0.0 also compares
                                // greater than Version(3,0), because an unset build part ranks
                                // lower.
                                if (useLegacyLibraryWithNLW2 != true)
                                    continue;
                            }

                            var deviceAsInt = new BLETransceiverInfo(
                                "USB",
                                eachDevice.DeviceInfo.DeviceTypeName,
                                eachDevice.DeviceInfo.SerialNumber, 
                                BLETransceiverType.NoahLinkWireless)
                            {
                                Valid = (eachDevice.DeviceInfo.FirmwareVersionNumber >=
                                        NoahLinkWirelessBLETransceiver.LowestSupportedVersion),
                                UsesComPort = false
                            };
                            // A serial number already in the list, whether from the cache or an
                            // earlier device in this loop, keeps the first entry.
                            if (connectedNoahlinkDevices.FirstOrDefault(x => x.SerialNumber ==
                                                                             eachDevice.DeviceInfo.SerialNumber) !=
                                null)
                                continue;

                            connectedNoahlinkDevices.Add(deviceAsInt);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                var msg = string.Format(CultureInfo.InvariantCulture,
                    "{0} - Exception during attempt to identify programmer.", "NoahLinkWirelessBLETransceiverFactory");
                BLELogging.LogString("{0}: {1}. \n{2}", msg, e.Message, e.StackTrace);
                m_log.Info(msg, e);
            }

            // Log if nothing found, as this is going to be a common issue
            if (!connectedNoahlinkDevices.Any())
            {
                var msg = string.Format(CultureInfo.InvariantCulture,
                    "{0} - no programmers found that can be opened.", "NoahLinkWirelessBLETransceiverFactory");
                BLELogging.LogString(msg, true);
                m_log.Info(msg);
            }
            return connectedNoahlinkDevices;
        }

        /// <summary>
        /// Returns the same transceiver object for repeated calls with one serial number. Only the
        /// first call constructs it and sets its validity.
        /// </summary>
        public override BLETransceiver Create(BLETransceiverInfo info)
        {
            // Is the NLW already in the cache?
            if (_nlwCache.ContainsKey(info.SerialNumber))
            {
                return _nlwCache[info.SerialNumber];
            }

            var nlw = new NoahLinkWirelessBLETransceiver(info);
            // Validity here comes from the transceiver's capabilities. This overwrites the
            // firmware-based flag set on the info during listing.
            nlw.BLETransceiverInfo.Valid = nlw.HasRequiredCapabilities;
            _nlwCache.TryAdd(info.SerialNumber, nlw);
            return nlw;
        }
    }
}
