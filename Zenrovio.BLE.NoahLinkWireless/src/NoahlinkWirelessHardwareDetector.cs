/*
 * Wraps a DeviceEnumerator for detection passes: the constructor creates it, GetEnumeratedDevices
 * clears it and enumerates again, and Dispose releases it.
 */
using System;
using Nibelung.CPD;


namespace BLE.NoahLinkWireless
{
    public class NoahlinkWirelessHardwareDetector : IDisposable
    {
        private readonly DeviceEnumerator _deviceEnumerator;

        public NoahlinkWirelessHardwareDetector()
        {
            _deviceEnumerator = new DeviceEnumerator();
        }

        public IEnumeratedDevice[] GetEnumeratedDevices()
        {
            _deviceEnumerator.Clear();
            return _deviceEnumerator.EnumerateAllDevices(false);
        }

        public void Dispose()
        {
            _deviceEnumerator?.Dispose();
        }
    }
}
