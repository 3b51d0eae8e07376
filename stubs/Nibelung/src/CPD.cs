// Stand-in for the NoahLink Wireless programmer SDK, which no registry serves: there is no USB driver behind it, so no programmer is ever enumerated or opened.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Nibelung.CPD.Device;

namespace Nibelung.CPD
{
    /// <summary>
    /// Lists the programmers attached over USB. Without the driver it finds none.
    /// </summary>
    public class DeviceEnumerator : IDisposable
    {
        private readonly List<IEnumeratedDevice> _devices = new List<IEnumeratedDevice>();

        /// <summary>
        /// The programmers found since the last Clear: none, as there is no driver to find them.
        /// </summary>
        public IEnumeratedDevice[] EnumerateAllDevices(bool includeDevicesInUse)
        {
            return _devices.Where(d => includeDevicesInUse || d.IsAvailable).ToArray();
        }

        public void Clear()
        {
            _devices.Clear();
        }

        public void Dispose()
        {
            Clear();
        }
    }

    /// <summary>
    /// One programmer found by the enumerator.
    /// </summary>
    public interface IEnumeratedDevice : IDisposable
    {
        /// <summary>
        /// False while another process holds the programmer.
        /// </summary>
        bool IsAvailable { get; }

        bool HasDeviceInfo { get; }

        DeviceInfo DeviceInfo { get; }
    }

    public class DeviceInfo
    {
        public DeviceInfo(string deviceTypeName, string serialNumber, Version firmwareVersionNumber)
        {
            DeviceTypeName = deviceTypeName;
            SerialNumber = serialNumber;
            FirmwareVersionNumber = firmwareVersionNumber;
        }

        public string DeviceTypeName { get; private set; }

        public string SerialNumber { get; private set; }

        public Version FirmwareVersionNumber { get; private set; }

        /// <summary>
        /// True once the programmer behind this info has gone (unplugged).
        /// </summary>
        public bool IsInvalid { get; internal set; }
    }

    /// <summary>
    /// An opened programmer. Opening needs the USB driver, which this stand-in lacks, so the
    /// constructor fails and no instance exists.
    /// </summary>
    public class CPDevice : IDisposable
    {
        public CPDevice(IEnumeratedDevice enumeratedDevice)
        {
            if (enumeratedDevice == null)
            {
                throw new ArgumentNullException(nameof(enumeratedDevice));
            }
            throw NoProgrammer(enumeratedDevice.DeviceInfo?.SerialNumber);
        }

        public event EventHandler<USBDisconnectEventArgs> OnUSBDisconnect;

        public DeviceInfo DeviceInfo
        {
            get { throw NoProgrammer(null); }
        }

        public ILedControl LED
        {
            get { throw NoProgrammer(null); }
        }

        public IEnumerable<IBleDevice> ScannedDevices
        {
            get { throw NoProgrammer(null); }
        }

        /// <summary>
        /// Sets the programmer's identity resolving key (16 bytes).
        /// </summary>
        public void Initialize(byte[] identityResolvingKey)
        {
            throw NoProgrammer(null);
        }

        public void SetConnectionPolicy(ConnectionErrorPolicy errorPolicy, ConnectionErrorPolicy problemPolicy, int maxConnectionAttempts)
        {
            throw NoProgrammer(null);
        }

        public ScanStatus StartScanning(bool activeScan, TimeSpan duration)
        {
            throw NoProgrammer(null);
        }

        public IBleDevice ConnectToBleDevice(string address, BleAddressType addressType, ushort minConnectionInterval, ushort maxConnectionInterval,
            ushort slaveLatency, bool needsSecurity, ushort supervisionTimeout, EventHandler<DisconnectEventArgs> onDisconnect)
        {
            throw NoProgrammer(null);
        }

        public void CancelConnection()
        {
            throw NoProgrammer(null);
        }

        public void Dispose()
        {
            OnUSBDisconnect = null;
        }

        private static IOException NoProgrammer(string serialNumber)
        {
            return new IOException("No NoahLink Wireless driver is installed, so programmer " + (serialNumber ?? string.Empty) + " cannot be opened.");
        }
    }

    /// <summary>
    /// A scan that the programmer runs for a set time.
    /// </summary>
    public class ScanStatus
    {
        private readonly DateTime _endUtc;

        public ScanStatus(TimeSpan duration)
        {
            _endUtc = DateTime.UtcNow + duration;
        }

        /// <summary>
        /// Blocks until the scan time has passed.
        /// </summary>
        public void WaitForScan()
        {
            var left = _endUtc - DateTime.UtcNow;
            if (left > TimeSpan.Zero)
            {
                System.Threading.Thread.Sleep(left);
            }
        }
    }

    public interface ILedControl
    {
        void SetLeds(LedPattern left, LedPattern right);

        void SetLedsOff();
    }

    public enum LedPattern
    {
        /// <summary>
        /// The zero value, which an LED state holds before any pattern is set.
        /// </summary>
        Off = 0,
        SolidOn,
        SlowFlash,
        FastFlash,
        QuickFlash,
        SlowSelfTermFlash,
        FastSelfTermFlash
    }

    public enum ConnectionErrorPolicy
    {
        SendErrorsToClient,
        NoAggregateProblemListener
    }
}
