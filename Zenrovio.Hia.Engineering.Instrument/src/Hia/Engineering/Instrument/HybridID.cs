using System;
using System.Runtime.InteropServices;
using System.Globalization;



namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// This structure is going to be an alphanumeric ID with the low order byte in segment A
    /// representing the EI source ID.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)] 
    public struct HybridID
    {
        /// <summary>
        /// Sequential layout keeps the field order A, B, C in memory, as they appear in the printed
        /// form.
        /// </summary>
        private uint    _partA;
        private uint    _partB;
        private ushort  _partC;

        /// <summary>
        /// Class Constructor.  This class represents a part number or upper bound number.  Formatted as 
        /// two 8-digit hexadecimal numbers and a 4-digit hexadecimal number separated by a hyphen.
        /// Example:  00000001-3A580E8E-6E1E 
        /// </summary>
        /// <param name="randomSeed">Random Seed for pseudo random number generator</param>
        public HybridID(int randomSeed)
        {
            Random randomSource;
            Random randomSource1;

            // A seed of 0 means each generator gets its own fresh seed, so IDs created in
            // quick succession still differ.
            if (randomSeed == 0)
            {
                randomSource = new Random(Guid.NewGuid().GetHashCode());
                randomSource1 = new Random(Guid.NewGuid().GetHashCode());
            }
            else
            {
                // With a nonzero seed both generators get the same seed, so PartC equals the low
                // 16 bits of PartA. A given seed always gives the same ID.
                randomSource = new Random(randomSeed);
                randomSource1 = new Random(randomSeed);
            }

            // Random.Next is never negative, so the top bit of PartA and PartB is always clear;
            // the first hex digit is at most 7.
            _partA = (uint)randomSource.Next();
            _partB = (uint)randomSource.Next();
            _partC = (ushort)randomSource1.Next();
        }

        /// <summary>
        /// Alternative class constructor.  I believe there will be a need for increment and decrement
        /// operators for the class and this may act as an avenue to provide the value.  Not sure, but
        /// keep it around.
        /// </summary>
        /// <param name="partA">8-Digit hexadecimal number</param>
        /// <param name="partB">8-Digit hexadecimal number</param>
        /// <param name="partC">4-Digit hexadecimal number</param>
        public HybridID(UInt32 partA, UInt32 partB, UInt16 partC)
        {
            _partA = partA;
            _partB = partB;
            _partC = partC;
        }

        /// <summary>
        /// 8-Digit hexadecimal segment that is prepended first.
        /// </summary>
        public UInt32 PartA
        {
            get
            {
                return _partA;
            }
            set
            {
                _partA = value;
            }
        }

        /// <summary>
        /// 8-Digit hexadecimal segment that is appended second.
        /// </summary>
        public UInt32 PartB
        {
            get
            {
                return _partB;
            }
            set
            {
                _partB = value;
            }
        }

        /// <summary>
        /// 4-Digit hexadecimal segment that is appended third.
        /// </summary>
        public UInt16 PartC
        {
            get
            {
                return _partC;
            }
            set
            {
                _partC = value;
            }
        }

        /// <summary>
        /// Overridden, allows for replacement of stock value equals comparison
        /// </summary>
        /// <param name="obj">Hybrid ID to compare against</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (!(obj is HybridID))
            {
                return false;
            }
            HybridID hybridID = (HybridID)obj;

            if ((PartA == hybridID.PartA) && (PartB == hybridID.PartB) && (PartC == hybridID.PartC))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Overridden, implemented to eliminate compiler warning (comparable to calling GetHashCode() on same int object of concatenation just written. Must be equal).
        /// </summary>
        /// <returns>returns the hash code for the concatenation of the segments.</returns>
        public override int GetHashCode()
        {
            // XOR of the three parts is consistent with Equals, but IDs whose parts are swapped or
            // cancel out will collide.
            return PartA.GetHashCode() ^ PartB.GetHashCode() ^ PartC.GetHashCode();
        }

        /// <summary>
        /// Overridden, allows for conversion of the value of the HybridID structure to a string.
        /// </summary>
        /// <returns>Returns a 22-character string representing this object.</returns>
        public override string ToString()
        {
			// Gives fixed-width uppercase hex with zero padding, 8+1+8+1+4 = 22 characters; for
			// example parts 1, 0x3A580E8E, 0x6E1E give "00000001-3A580E8E-6E1E".
			return string.Format(CultureInfo.InvariantCulture, "{0:X8}-{1:X8}-{2:X4}", this.PartA, this.PartB, this.PartC);
        }

        /// <summary>
        /// This is a helper in case it is desired to have a returned 20 character string representation of the HybridID with
        /// no hyphen characters.
        /// </summary>
        /// <returns>Returns a 20-character string representing this object with no hyphen characters.</returns>
        public string ToStringNoHyphens()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0:X8}{1:X8}{2:X4}", this.PartA, this.PartB, this.PartC);
        }
    }
}
