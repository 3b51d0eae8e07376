/*
 * Keeps an ordered list of Action objects on CollectionBase and adds lookup, deep cloning and
 * list-wide equality. Clone round-trips the whole list through a BinaryFormatter, so every action
 * and all it references, including its parent complaint, must be serializable. Equality compares
 * the lists element by element. The hash depends only on count, type and element positions, not on
 * text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Zenrovio.Hia.Fitting.ExpertAssistant
{
    [Serializable]
    public class Actions: CollectionBase, IEquatable<Actions>
    {
        public Action this[int index]
        {
            get { return InnerList[index] as Action; }
        }

        public void Add(Action action)
        {
            InnerList.Add(action);
        }

        public void Remove(Action action)
        {
            InnerList.Remove(action);
        }

        public void Sort()
        {
            InnerList.Sort();
        }

        public bool Contains(Action action)
        {
            return InnerList.Contains(action);
        }

        public Actions Clone()
        {
            // Uses a formatter to create a deep copy of itself
            IFormatter formatter = new BinaryFormatter();
            Stream stream = new MemoryStream();
            // Serializing the list also serializes each action's ParentComplaint and that
            // complaint's own actions. The formatter keeps shared references shared in the copy.
            formatter.Serialize(stream, this);
            // Rewinds to the start; otherwise Deserialize would begin reading at the end of the
            // written data.
            stream.Seek(0, SeekOrigin.Begin);
            object result = formatter.Deserialize(stream);
            return result as Actions;
        }

        public int IndexOf(Action action)
        {
            return InnerList.IndexOf(action);
        }

        #region Equality

        public override bool Equals(object other)
        {
            return Equals(other as Actions);
        }

        public override int GetHashCode()
        {
            // Overflow is fine, just wrap
            unchecked
            {
                // For two distinct actions the hash is ((((17*31+2)*31+typeHash)*31+0)*31+1). So
                // lists of the same type and length with distinct elements all hash alike, which
                // still agrees with Equals.
                var indexList = new List<object>
                {
                    Count,
                    GetType()
                };

                foreach (object action in this)
                {
                    indexList.Add(IndexOf(action as Action));
                }

                int hash = 17;
                foreach (var index in indexList)
                {
                    hash = hash * 31 + index.GetHashCode();
                }
                return hash;
            }
        }

        public bool Equals(Actions other)
        {
            if (other == null) return false;

            if (ReferenceEquals(other, this)) return true;

            if (other.GetType() != GetType()) return false;

            bool equal = Count == other.Count;
            foreach (object action in this)
            {
                // IndexOf uses Action.Equals, so it finds the first equal element in this list,
                // and that position is then read from other. Once equal is false, the && skips the
                // lookup, so a shorter other is never indexed.
                equal = equal && action.Equals(other[IndexOf(action as Action)]);
            }

            return equal;
        }

        public static bool operator ==(Actions left, Actions right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Actions left, Actions right)
        {
            return !(left == right);
        }

        #endregion
    }
}
