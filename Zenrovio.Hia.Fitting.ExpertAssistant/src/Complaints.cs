/*
 * Ordered list of Complaint objects on CollectionBase, with text-based sorting and positional
 * equality; Sort depends on Complaint.CompareTo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

namespace Zenrovio.Hia.Fitting.ExpertAssistant
{
    [Serializable]
    public class Complaints: CollectionBase, IEquatable<Complaints>
    {
        public Complaint this[int index]
        {
            get { return InnerList[index] as Complaint; }
        }

        public void Add(Complaint complaint)
        {
            InnerList.Add(complaint);
        }

        public void Remove(Complaint complaint)
        {
            InnerList.Remove(complaint);
        }

        public void Sort()
        {
            // ArrayList.Sort calls Complaint.CompareTo, which puts complaints in culture-sensitive
            // text order. The sort is not stable, so complaints with equal text may change places.
            InnerList.Sort();
        }

        public int IndexOf(Complaint complaint)
        {
            return InnerList.IndexOf(complaint);
        }

        #region Equality

        public override int GetHashCode()
        {
            // Overflow is fine, just wrap
            unchecked
            {
                // Only count, type and positions feed the hash. With three distinct complaints,
                // the indices 0, 1 and 2 are mixed in after Count and the type hash.
                var indexList = new List<object>
                {
                    Count,
                    GetType()
                };

                foreach (object complaint in this)
                {
                    indexList.Add(IndexOf(complaint as Complaint));
                }

                int hash = 17;
                foreach (var index in indexList)
                {
                    hash = hash * 31 + index.GetHashCode();
                }
                return hash;
            }
        }

        public override bool Equals(object other)
        {
            return Equals(other as Complaints);
        }

        public bool Equals(Complaints other)
        {
            if (other == null) return false;

            if (ReferenceEquals(other, this)) return true;

            if (other.GetType() != GetType()) return false;

            bool equal = Count == other.Count;
            // Compares complaints at matching positions, so the same complaints in a different
            // order are unequal. Once a mismatch is found, including a shorter other, the && stops
            // indexing other.
            for (int i = 0; i < Count; i++)
            {
                equal = equal && InnerList[i].Equals(other[i]);
            }

            return equal;
        }

        public static bool operator ==(Complaints left, Complaints right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Complaints left, Complaints right)
        {
            return !(left == right);
        }

        #endregion
    }
}
