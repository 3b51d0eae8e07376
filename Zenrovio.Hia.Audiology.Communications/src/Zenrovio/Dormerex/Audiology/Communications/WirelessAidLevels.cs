namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// levels returned from an aid
    /// </summary>
    public class WirelessAidLevels
    {

        public WirelessAidLevels()
        {
            _Side = Side.Left;
            _SignalLevel = 0;
            _NoiseLevel = 0;
            // MinValue marks a battery level that has not been read yet, distinct from a real
            // reading of 0.
            _BatteryLevel = double.MinValue;
            _BatteryPercent = 0;
            _WirelessChannel = 0;
            _Antenna = 0;
        }

        private Side _Side;                 // LEFT or RIGHT
        private byte _SignalLevel;          // 00-15
        private byte _NoiseLevel;           // 00-15
        private double _BatteryLevel;       // aid battery level
        private byte _BatteryPercent;
        /// <summary>
        /// The channel value also carries the selected antenna, so it cannot be compared as a plain
        /// channel number without that in mind.
        /// </summary>
        private ushort _WirelessChannel;    // wireless channel - includes which antenna is currently selected
        private byte _Antenna;              // the antenna currently selected

        public Side Side
        {   // LEFT or RIGHT
            get { return _Side; }
            set { _Side = value; }
        }

        public byte SignalLevel
        {   // 00-15
            get { return _SignalLevel; }
            set { _SignalLevel = value; }
        }

        public byte NoiseLevel
        {   // 00-15
            get { return _NoiseLevel; }
            set { _NoiseLevel = value; }
        }

        public double BatteryLevel
        {   // aid battery level
            get { return _BatteryLevel; }
            set { _BatteryLevel = value; }
        }

        public byte BatteryPercent
        {
            get { return _BatteryPercent; }
            set { _BatteryPercent = value; }
        }

        public ushort WirelessChannel
        {   // wireless channel - includes which antenna is currently selected
            get { return _WirelessChannel; }
            set { _WirelessChannel = value; }
        }

        public byte Antenna
        {   // the antenna currently selected
            get { return _Antenna; }
            set { _Antenna = value; }
        }

    }
}
