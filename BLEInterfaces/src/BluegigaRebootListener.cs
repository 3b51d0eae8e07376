using System.Collections.Generic;
using System.Management;

namespace BLEInterfaces
{
    /// <summary>
    /// Tells the transceivers that wait for their dongle to come back after a reset whenever a
    /// device is plugged in. The device is named the way Windows names a device interface,
    /// "USB#VID_xxxx&amp;PID_xxxx#serial#", so a transceiver finds its serial number between '#'
    /// signs. Windows is watched only while at least one transceiver listens.
    /// </summary>
    internal static class BluegigaRebootListener
    {
        private const string DeviceArrivalQuery = "SELECT * FROM __InstanceCreationEvent WITHIN 1 WHERE TargetInstance ISA 'Win32_PnPEntity'";

        private static readonly object _lock = new object();
        private static readonly List<BluegigaBLETransceiver> _listeners = new List<BluegigaBLETransceiver>();
        private static ManagementEventWatcher _watcher;

        public static void AddListener(BluegigaBLETransceiver transceiver)
        {
            lock (_lock)
            {
                if (!_listeners.Contains(transceiver))
                {
                    _listeners.Add(transceiver);
                }

                if (_watcher == null)
                {
                    var watcher = new ManagementEventWatcher(new WqlEventQuery(DeviceArrivalQuery));
                    watcher.EventArrived += OnDeviceArrived;
                    watcher.Start();
                    _watcher = watcher;
                }
            }
        }

        public static void RemoveListener(BluegigaBLETransceiver transceiver)
        {
            lock (_lock)
            {
                _listeners.Remove(transceiver);
                if (_listeners.Count == 0 && _watcher != null)
                {
                    _watcher.Stop();
                    _watcher.Dispose();
                    _watcher = null;
                }
            }
        }

        private static void OnDeviceArrived(object sender, EventArrivedEventArgs e)
        {
            var device = e.NewEvent["TargetInstance"] as ManagementBaseObject;
            var deviceId = device?["DeviceID"] as string;
            if (deviceId == null)
            {
                return;
            }

            // A device instance id such as USB\VID_2458&PID_0001\1 becomes USB#VID_2458&PID_0001#1#.
            var deviceName = deviceId.Replace('\\', '#') + "#";

            List<BluegigaBLETransceiver> listeners;
            lock (_lock)
            {
                listeners = new List<BluegigaBLETransceiver>(_listeners);
            }

            foreach (var listener in listeners)
            {
                listener.BluegigaRebootComplete(deviceName);
            }
        }
    }
}
