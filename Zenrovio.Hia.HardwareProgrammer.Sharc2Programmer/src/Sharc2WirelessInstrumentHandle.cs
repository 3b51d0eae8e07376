// The Sharc2 programmer driver's wireless instrument handle, the same class as Zenrovio.Hia.HardwareProgrammer.USBWirelessProgrammer's WirelessInstrumentHandle
// (WirelessInstrumentHandles.cs) of the USB wireless programmer driver.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Zenrovio.Sharc2SDK;

namespace Zenrovio.Hia.HardwareProgrammer.Sharc2Programmer
{
    /// <summary>
    /// Holds the last known radio details for one wireless instrument. Identity rests only on
    /// Address; the other fields can change without affecting equality or hashing.
    /// </summary>
    public class Sharc2WirelessInstrumentHandle
    {
        private uint m_Address;
        private ChannelID m_WirelessChannel;
        private ChannelID m_AlternateWirelessChannel;
        private ChannelID m_BestDiscoveryWirelessChannel;
        private byte m_SignalLevel;
        private byte m_NoiseLevel;
        private double m_BatteryLevel;
        private byte m_BatteryPercent;
        private byte m_Antenna;
        private ushort m_LastTimeHeardFrom;
        private byte m_ConnectionStatus;

        /// <summary>
        /// All channels start as channel 0 and all levels start at zero until they are filled in.
        /// </summary>
        public Sharc2WirelessInstrumentHandle(uint Address)
        {
            this.Address = Address;
            this.WirelessChannel = new ChannelID(0);
            this.AlternateWirelessChannel = new ChannelID(0);
            this.BestDiscoveryWirelessChannel = new ChannelID(0);
            SignalLevel = 0;
            NoiseLevel = 0;
            BatteryLevel = 0;
            BatteryPercent = 0;
            Antenna = 0;
            LastTimeHeardFrom = 0;
            ConnectionStatus = 0;
        }

        /// <summary>
        /// Default Constructor.
        /// </summary>
        private Sharc2WirelessInstrumentHandle()
        {
        }

        public uint Address
        {
            get
            {
                return m_Address;
            }
            set
            {
                m_Address = value;
            }
        }

        public ChannelID WirelessChannel
        {
            get
            {
                return m_WirelessChannel;
            }
            set
            {
                m_WirelessChannel = value;
            }
        }

        public ChannelID AlternateWirelessChannel
        {
            get
            {
                return m_AlternateWirelessChannel;
            }
            set
            {
                m_AlternateWirelessChannel = value;
            }
        }

        public ChannelID BestDiscoveryWirelessChannel
        {
            get
            {
                return m_BestDiscoveryWirelessChannel;
            }
            set
            {
                m_BestDiscoveryWirelessChannel = value;
            }
        }

        public byte SignalLevel
        {
            get
            {
                return m_SignalLevel;
            }
            set
            {
                m_SignalLevel = value;
            }
        }

        public byte NoiseLevel
        {
            get
            {
                return m_NoiseLevel;
            }
            set
            {
                m_NoiseLevel = value;
            }
        }

        public double BatteryLevel
        {
            get
            {
                return m_BatteryLevel;
            }
            set
            {
                m_BatteryLevel = value;
            }
        }

        public byte BatteryPercent
        {
            get
            {
                return m_BatteryPercent;
            }
            set
            {
                m_BatteryPercent = value;
            }
        }

        public byte Antenna
        {
            get
            {
                return m_Antenna;
            }
            set
            {
                m_Antenna = value;
            }
        }

        public ushort LastTimeHeardFrom
        {
            get
            {
                return m_LastTimeHeardFrom;
            }
            set
            {
                m_LastTimeHeardFrom = value;
            }
        }

        public byte ConnectionStatus
        {
            get
            {
                return m_ConnectionStatus;
            }
            set
            {
                m_ConnectionStatus = value;
            }
        }

        public override string ToString()
        {
            string info = null;

            info = String.Format(CultureInfo.InvariantCulture, "Address -> {0}",
                                  this.Address.ToString(CultureInfo.InvariantCulture));

            return info;
        }
        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A hash code for the current System.Object.</returns>
        public override int GetHashCode()
        {
            // The hash uses Address only, to match Equals, so handles with equal addresses land in
            // the same hash bucket.
            int getHashCode = this.Address.GetHashCode();

            return getHashCode;
        }

        /// <summary>
        /// Compares the supplied headers for equivalent contents.
        /// </summary>
        /// <param name="handle1">The first Sharc2WirelessInstrumentHandle to compare.</param>
        /// <param name="handle2">The second Sharc2WirelessInstrumentHandle to compare.</param>
        /// <returns>True if the <paramref name="handle1"/> contents are equal to the <paramref name="handle2"/> contents.</returns>
        public static bool AreContentsEqual(Sharc2WirelessInstrumentHandle handle1, Sharc2WirelessInstrumentHandle handle2)
        {
            bool equal = false;
            if (handle1.Equals(handle2))
            {
                equal = true;
            }
            return equal;
        }

        /// <summary>
        /// Determines whether the specified <see cref="Sharc2WirelessInstrumentHandle"/> is equal to the
        /// current <see cref="Sharc2WirelessInstrumentHandle"/>. Reference the underlying object for comparison.
        /// Equality or lessThan comparisons should be compared using the CompareTo() function.
        /// </summary>
        /// <param name="obj1">The first <see cref="Sharc2WirelessInstrumentHandle"/> to compare.</param>
        /// <param name="obj2">The second <see cref="Sharc2WirelessInstrumentHandle"/> to compare.</param>
        /// <returns>True if the specified object is equal to the current <see cref="Sharc2WirelessInstrumentHandle"/>; otherwise, false.</returns>
        public static bool operator ==(Sharc2WirelessInstrumentHandle obj1, Sharc2WirelessInstrumentHandle obj2)
        {
            bool equal = false;
            // The null checks go through object.Equals so that this operator does not call itself
            // recursively.
            if (object.Equals(obj1, null))
            {
                if (object.Equals(obj2, null))
                {
                    equal = true;
                }
            }
            else
            {
                equal = obj1.Equals(obj2);
            }
            return equal;
        }

        /// <summary>
        /// Determine if the current <see cref="Sharc2WirelessInstrumentHandle"/> is not equal to the specified object.
        /// </summary>
        /// <param name="obj1">The first <see cref="Sharc2WirelessInstrumentHandle"/> to compare.</param>
        /// <param name="obj2">The second <see cref="Sharc2WirelessInstrumentHandle"/> to compare.</param>
        /// <returns>True if the current <see cref="Sharc2WirelessInstrumentHandle"/> is not equal to the current <see cref="Sharc2WirelessInstrumentHandle"/>.</returns>
        public static bool operator !=(Sharc2WirelessInstrumentHandle obj1, Sharc2WirelessInstrumentHandle obj2)
        {
            bool equal = false;

            // Defined as the negation of ==, so the two operators cannot disagree.
            if (obj1 == obj2)
            {
                equal = false;
            }
            else
            {
                equal = true;
            }

            return equal;
        }

        /// <summary>
        /// Determines whether the specified <see cref="Sharc2WirelessInstrumentHandle"/> is equal to the
        /// current <see cref="Sharc2WirelessInstrumentHandle"/>. This object uses reference equality. Comparisons for equality or lessThan
        /// should be implemented by the CompareTo() method.
        /// </summary>
        /// <param name="wirelessInstrumentHandle">The object to compare with the current <see cref="Sharc2WirelessInstrumentHandle"/>.</param>
        /// <returns>True if the specified object is equal to the current <see cref="Sharc2WirelessInstrumentHandle"/>; otherwise, false.</returns>
        public override bool Equals(object wirelessInstrumentHandle)
        {
            bool equal = false;

            if (object.Equals(wirelessInstrumentHandle, null))
            {
                equal = false;
            }
            // If the references are equal, return true
            else if (base.Equals(wirelessInstrumentHandle))
            {
                equal = true;
            }
            else
            {
                // A non-null argument of another type throws InvalidCastException here instead of
                // returning false.
                Sharc2WirelessInstrumentHandle device = (Sharc2WirelessInstrumentHandle)wirelessInstrumentHandle;

                equal = (this.Address == device.Address);
            }

            return equal;
        }
    }
}
