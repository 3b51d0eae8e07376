/*
 * Ordered list of Category objects on CollectionBase, with a sort that keeps the first entry
 * fixed, deep cloning through BinaryFormatter, and element-wise equality. Each Category holds its
 * own Complaints, so cloning or comparing the list reaches down through the complaints to their
 * actions.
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
    public class Categories: CollectionBase, IEquatable<Categories>
    {
        public Category this[int index]
        {
            get { return InnerList[index] as Category; }
        }

        public void Add(Category category)
        {
            InnerList.Add(category);
        }

        public void Remove(Category category)
        {
            InnerList.Remove(category);
        }

        public void Sort()
        {
            // Keeps the first category in place and orders the rest by Text with the default
            // string comparison. For example, [General, Zeta, Alpha] becomes [General, Alpha,
            // Zeta]. An empty or one-item list is left unchanged.
            var categories = InnerList.Cast<Category>();

            // ToArray fixes the sorted order before the loop writes it back. Without it,
            // categories, a lazy view over InnerList, would be read while it is being overwritten.
            var sortedCategories = categories.Take(1).Concat(categories.Skip(1).OrderBy(c => c.Text)).ToArray();

            for(var index = 0; index <InnerList.Count; index++)
            {
                InnerList[index] = sortedCategories.ElementAt(index);
            }
        }

        public int IndexOf(Category category)
        {
            return InnerList.IndexOf(category);
        }

        public Categories Clone()
        {
            // Uses a formatter to create a deep copy of itself
            IFormatter formatter = new BinaryFormatter();
            Stream stream = new MemoryStream();
            // The copy includes every category's complaints and their actions, so all of these
            // must be serializable.
            formatter.Serialize(stream, this);
            stream.Seek(0, SeekOrigin.Begin);
            object result = formatter.Deserialize(stream);
            return result as Categories;
        }

        #region Equality

        public override bool Equals(object other)
        {
            return Equals(other as Categories);
        }

        public override int GetHashCode()
        {
            // Overflow is fine, just wrap
            unchecked
            {
                // The hash is built from count, type and each element's first-match index, so it
                // ignores category text; equal lists still get equal hashes.
                var indexList = new List<object>
                {
                    Count,
                    GetType()
                };

                foreach (object category in this)
                {
                    indexList.Add(IndexOf(category as Category));
                }

                int hash = 17;
                foreach (var index in indexList)
                {
                    hash = hash * 31 + index.GetHashCode();
                }
                return hash;
            }
        }

        public bool Equals(Categories other)
        {
            if (other == null) return false;

            if (ReferenceEquals(other, this)) return true;

            if (other.GetType() != GetType()) return false;

            bool equal = Count == other.Count;
            foreach (object category in this)
            {
                equal = equal && category.Equals(other[IndexOf(category as Category)]);
            }

            return equal;
        }

        public static bool operator ==(Categories left, Categories right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Categories left, Categories right)
        {
            return !(left == right);
        }

        #endregion

    }
}
