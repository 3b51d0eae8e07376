/*
 * Lists NoahLink Wireless 2 programmers and hands out one transceiver object per serial number.
 * GetConnectedTransceivers first takes the open transceivers from a static cache, then enumerates
 * attached devices and adds each one that qualifies and has a new serial number. Create fills that
 * cache, so a transceiver made earlier is returned again for the same serial number instead of
 * being rebuilt. The cache is static, so every factory instance shares it. When the legacy-library
 * setting is true, discovery is skipped entirely and an empty list is returned.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology;
using BLEInterfaces;
using Nibelung2.CPD;
using log4net;

namespace BLE.NoahLinkWireless2
{
    public class NoahlinkWireless2BLETransceiverFactory : BLETransceiverFactory
    {
        private static readonly ILog m_log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string NLW2_CONFIG_KEY = "UseLegacyLibraryWithNLW2";
        /// <summary>
        /// Keyed by serial number. Nothing in this class removes entries, so a transceiver stays
        /// cached after it closes.
        /// </summary>
        private static ConcurrentDictionary<string, NoahlinkWireless2BLETransceiver> _nlw2Cache = new ConcurrentDictionary<string, NoahlinkWireless2BLETransceiver>();

        public override List<BLETransceiverInfo> GetConnectedTransceivers()
        {
            var bleTransceiverInfos = new List<BLETransceiverInfo>();
            if (SDKAppSettings.GetAppSettingBool(NLW2_CONFIG_KEY) == true)
            {
                return bleTransceiverInfos;
            }

            // One 10 second timeout (10000 ms) covers the whole enumeration and every per-device
            // query, because they all share this token.
            var cts = new CancellationTokenSource(10000);

            try
            {
                // Open cached transceivers go in first, so the serial-number check below skips any
                // enumerated device that is already open.
                bleTransceiverInfos.AddRange(_nlw2Cache.Values.Where(n => n.IsOpen()).Select(n => n.BLETransceiverInfo));

                using (var hardwareDetector = new NoahlinkWireless2HardwareDetector())
                {
                    foreach (var device in hardwareDetector.GetEnumeratedDevices(cts.Token))
                    {
                        using (device)
                        {
                            if (device == null || !device.HasDeviceInfo)
                            {
                                continue;
                            }

                            // Both async queries are blocked on, so this method runs synchronously
                            // on the caller's thread.
                            var isAvailable = device.IsAvailableAsync(cts.Token).AwaitSynchronously();
                            var deviceInfo = device.DeviceInfoAsync(cts.Token).AwaitSynchronously();

                            // Compose the available transceiver information
                            if (isAvailable &&
                                !String.IsNullOrEmpty(deviceInfo?.DeviceTypeName) &&
                                !String.IsNullOrEmpty(deviceInfo?.SerialNumber) &&
                                deviceInfo?.FirmwareVersionNumber != null &&
                                deviceInfo?.FirmwareVersionNumber >= new Version(3, 0))
                            {
                                // Devices below firmware 3.0 never reach this point, but devices
                                // from 3.0 up to LowestSupportedVersion are listed with Valid set
                                // to false. For example, firmware 2.9 is dropped and firmware 3.0
                                // is kept.
                                var transceiverInfo = new BLETransceiverInfo("USB", deviceInfo.DeviceTypeName, deviceInfo.SerialNumber, BLETransceiverType.NoahLinkWireless2)
                                {
                                    Valid = deviceInfo.FirmwareVersionNumber >= BLE.NoahLinkWireless2.NoahlinkWireless2BLETransceiver.LowestSupportedVersion,
                                    UsesComPort = false
                                };

                                // Make sure that we only add the device once, otherwise bad things will happen
                                if (bleTransceiverInfos.FirstOrDefault(x => x.SerialNumber == deviceInfo.SerialNumber) != null)
                                {
                                    continue;
                                }

                                bleTransceiverInfos.Add(transceiverInfo);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception ends the enumeration, yet the entries gathered before it are still
                // returned below.
                var s = String.Format(CultureInfo.InvariantCulture, "{0} - Exception during attempt to identify programmer.",
                                        nameof(NoahlinkWireless2BLETransceiverFactory));
                BLELogging.LogString("{0}: {1}. \n{2}", s, exc.Message, exc.StackTrace);
                m_log.Info(s, exc);
            }

            if (!bleTransceiverInfos.Any())
            {
                var s = String.Format(CultureInfo.InvariantCulture, "{0} - no programmers found that can be opened.",
                        nameof(NoahlinkWireless2BLETransceiverFactory));
                BLELogging.LogString(s, true);
                m_log.Info(s);
            }

            return bleTransceiverInfos;
        }

        /// <summary>
        /// Returns the cached instance for a known serial number. Otherwise it builds a new
        /// transceiver, replaces the firmware-based Valid flag from discovery with
        /// HasRequiredCapabilities, and caches it.
        /// </summary>
        public override BLETransceiver Create(BLETransceiverInfo info)
        {
            // short-circuit creating a transceiver if one with the specified serial number already exists
            if (_nlw2Cache.ContainsKey(info.SerialNumber))
            {
                return _nlw2Cache[info.SerialNumber];
            }

            var nlw2 = new NoahlinkWireless2BLETransceiver(info);
            nlw2.BLETransceiverInfo.Valid = nlw2.HasRequiredCapabilities;
            _nlw2Cache.TryAdd(info.SerialNumber, nlw2);

            return nlw2;
        }
    }
}
