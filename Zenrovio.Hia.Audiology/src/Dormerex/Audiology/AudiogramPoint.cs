using System;
using System.Globalization;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// Single point in time for an Audiogram
    /// aka Instant
    /// </summary>
    public class AudiogramPoint
    {
        /// <summary>
        /// Audiogram value
        /// </summary>
        public double Value { get; set; }
        /// <summary>
        /// Audiogram marker
        /// </summary>
        public AudiogramPointType AudiogramPointType { get; set; }
        /// <summary>
        /// instantiate new AudiogramPoint
        /// </summary>
        /// <param name="value">value</param>
        public AudiogramPoint(double value) : this(value, AudiogramPointType.Normal)
        {
        }

        /// <summary>
        /// instantiate new AudiogramPoint
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="audiogramPointType"></param>
        public AudiogramPoint(double value, AudiogramPointType audiogramPointType)
        {
            Value = value;
            AudiogramPointType = audiogramPointType;
        }

        /// <summary>
        /// returns true if AudiogramPoint
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null && obj is AudiogramPoint)
            {
                AudiogramPoint other = (AudiogramPoint)obj;
                // Value is compared exactly, so 20.0 and 20.0000001 are different points.
                return Value == other.Value && AudiogramPointType == other.AudiogramPointType;
            }

            return false;
        }

        /// <summary>
        /// returns hash code of AudiogramPoint
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hash comes from the invariant-culture ToString text, so points with the same value
            // and type format alike and give the same hash.
            return ToString().GetHashCode();
        }

        /// <summary>
        /// returns string summary of AudiogramPoint
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Value: [{0}] AudiogramPointType: [{1}]", Value, AudiogramPointType);
        }
    }
}
