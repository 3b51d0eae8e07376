/*
 * Wraps a DeviceEnumerator that lives as long as the detector; each enumeration clears the
 * enumerator first, then blocks until the async enumeration completes or the token cancels.
 */
using Nibelung2.CPD;
using Zenrovio.Hia;
using System;
using System.Threading;

namespace BLE.NoahLinkWireless2
{
    internal class NoahlinkWireless2HardwareDetector : IDisposable
    {
        readonly DeviceEnumerator _deviceEnumerator;

        public NoahlinkWireless2HardwareDetector()
        {
            _deviceEnumerator = new DeviceEnumerator();
        }

        public IEnumeratedDevice[] GetEnumeratedDevices(CancellationToken cancellationToken)
        {
            _deviceEnumerator.Clear();
            return _deviceEnumerator.EnumerateAllDevicesAsync(cancellationToken).AwaitSynchronously();
        }

        public void Dispose()
        {
            _deviceEnumerator?.Dispose();
        }
    }
}
