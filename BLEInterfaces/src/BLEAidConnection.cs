using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace BLEInterfaces
{
    /// <summary>
    /// Base of one connection from a transceiver to one aid. It keeps the aid's address, the
    /// requested settings and side, and whether the link is for a fitting and needs security.
    /// </summary>
    public abstract class BLEAidConnection
    {
        protected BLETransceiver _bleTransceiver;
        protected BLEAddress _address;
        protected BLEConnectionSettings _connectionSettings;
        protected Side _side;
        protected bool _needsSecurity;

        /// <summary>
        /// autoRecoveryEnabled is handed to the AutoRecoveryEnabled property of the derived class.
        /// </summary>
        protected BLEAidConnection(BLETransceiver bleTransceiver, BLEAddress address, BLEConnectionSettings connectionSettings, bool autoRecoveryEnabled, Side side)
        {
            _bleTransceiver = bleTransceiver;
            _address = address;
            _connectionSettings = connectionSettings;
            _side = side;
            AutoRecoveryEnabled = autoRecoveryEnabled;
        }

        public BLEAddress Address
        {
            get { return _address; }
        }

        public Side Side
        {
            get { return _side; }
        }

        public bool NeedsSecurity
        {
            get { return _needsSecurity; }
            protected set { _needsSecurity = value; }
        }

        /// <summary>
        /// True when the last Connect was for a fitting rather than for discovery.
        /// </summary>
        public bool ConnectedForFitting { get; protected set; }

        public abstract bool AutoRecoveryEnabled { get; set; }

        public abstract ConnectionState ConnectionState { get; }

        public virtual bool IsConnected()
        {
            return ConnectionState == ConnectionState.Connected;
        }

        /// <summary>
        /// True once the link is up, even before it is secured and its services are found.
        /// </summary>
        public virtual bool IsPartiallyConnected()
        {
            return ConnectionState == ConnectionState.PartiallyConnected || ConnectionState == ConnectionState.Connected;
        }

        public abstract void Connect(bool needsSecurity = true, bool connectForDiscovery = false);

        public abstract void Disconnect();

        public abstract void ResetConnection();

        public abstract void Update(BLEConnectionSettings connectionSettings);

        public abstract void UpdateConnectionSettingsFromInputs(BLEConnectionSettings connectionSettings);

        public abstract int GetConnectionStrength();

        public abstract byte[] ExchangeHearingAidData(BLECharacteristic<byte[]> next, BLECharacteristic<byte[]> last, byte[] dataOut, bool expectResponse = true);

        public abstract byte[] GetWirelessDiscoveryInfo(BLECharacteristic<byte[]> characteristic, byte[] dataOut);

        public abstract bool ReadCharacteristic<T>(BLECharacteristic<T> characteristic);

        public abstract bool WriteCharacteristic<T>(BLECharacteristic<T> characteristic);

        public abstract List<BLEUUID> DiscoverServices();

        public abstract bool IsServiceAvailable(BLEUUID uuidService);

        /// <summary>
        /// Waits up to timeout milliseconds for the connection state to become Disconnected and
        /// tells whether it did.
        /// </summary>
        public virtual bool WaitForDisconnection(double timeout)
        {
            var watch = Stopwatch.StartNew();
            while (ConnectionState != ConnectionState.Disconnected)
            {
                if (watch.Elapsed.TotalMilliseconds >= timeout)
                {
                    return false;
                }

                Thread.Sleep(10);
            }

            return true;
        }
    }
}
