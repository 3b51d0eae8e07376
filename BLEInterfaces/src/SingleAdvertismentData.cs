/*
 * Base for one advertisement entry, holding a data type and a byte list that derived classes fill
 * in. Equals, GetHashCode and the == operator all compare the type plus the bytes, so two entries
 * with the same content count as equal and share a hash.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BLEInterfaces
{
    public abstract class SingleAdvertismentData : ISingleAdvertisementData
    {
        public AdvertismentDataType AdvertismentDataType { get; protected set; }

        protected List<byte> _rawData = new List<byte>();

        public ReadOnlyCollection<byte> RawValue
        {
            get
            {
                return _rawData.AsReadOnly();
            }
        }

        protected SingleAdvertismentData()
        {
        }

        /// <summary>
        /// Only other SingleAdvertismentData instances can be equal, and the check goes through the
        /// == operator.
        /// </summary>
        public override bool Equals(object obj)
        {
            return ((obj is SingleAdvertismentData) && (this == (SingleAdvertismentData)obj));

        }

        public override int GetHashCode()
        {
            // Example: bytes {1,2} give (17*31+1)*31+2 = 16370, which is then XORed with the type
            // value.
            int hash = 17;
            foreach (var b in this._rawData)
                hash = hash * 31 + b;
            return (hash ^ ((int)this.AdvertismentDataType));
        }

        public static bool operator ==(SingleAdvertismentData a, SingleAdvertismentData b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return (a.AdvertismentDataType == b.AdvertismentDataType && a._rawData.SequenceEqual(b._rawData));
        }

        public static bool operator !=(SingleAdvertismentData a, SingleAdvertismentData b)
        {
            return !(a == b);
        }
    }
}
