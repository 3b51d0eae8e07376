/*
 * Groups an item array into one category per distinct category id, kept in order of first
 * appearance and exposed as an observable collection. Each category receives the whole array and
 * picks its own items; this constructor only decides which ids get a category and which category
 * becomes the default. The == operator compares categories by id in order, whereas Equals and
 * GetHashCode look only at the default category, so the two can disagree.
 */
using System;
using System.Collections.ObjectModel;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// Container class for a collection of AcousticPlumbingCategory items
    /// </summary>
    public class AcousticPlumbingCategories : ObservableCollection<AcousticPlumbingCategory>, IEquatable<AcousticPlumbingCategories>
    {
        /// <summary>
        /// Stays null unless the item that opens some category is flagged IsCategoryDefault; if
        /// several such items exist, the last one wins.
        /// </summary>
        private readonly AcousticPlumbingCategory m_defaultCategory;

        public AcousticPlumbingCategories(AcousticPlumbingItem[] itemsArray)
        {
            // Items with category ids 3, 5, 3 give two categories, 3 then 5; the third item
            // matches the existing category and is skipped. The inner scan makes this quadratic in
            // the item count.
            for (int j = 0; j < itemsArray.Length; j++)
            {
                bool alreadyDone = false;
				// make certain category is not duplicated
                foreach (AcousticPlumbingCategory existingCategory in this)
                {
                    if (itemsArray[j].AcousticPlumbingItemCategory == existingCategory.Id)
                    {
                        alreadyDone = true;
                    }
                }
                if (!alreadyDone)
                {
                    AcousticPlumbingCategory category = new AcousticPlumbingCategory(itemsArray[j].AcousticPlumbingItemCategory, itemsArray[j].CategoryStringKey, itemsArray);
                    Add(category);

                    // Only the first item of each category is checked here, so a default flag on a
                    // later item of the same category does not make that category the collection
                    // default.
                    if (itemsArray[j].IsCategoryDefault)
                    {
                        m_defaultCategory = category;
                    }
                }
            }
        }

		/// <summary>
        /// Default category
        /// </summary>
        public AcousticPlumbingCategory DefaultCategory
        {
            get { return m_defaultCategory; }
        }

		/// <summary>
        /// Equivalence operator
        /// </summary>
        /// <param name="a">Left side</param>
        /// <param name="b">Right side</param>
        public static bool operator ==(AcousticPlumbingCategories a, AcousticPlumbingCategories b)
        {
            if (ReferenceEquals(a, null) && (ReferenceEquals(b, null)))
            {
                return true;
            }
            if (ReferenceEquals(a, null))
            {
                return false;
            }
            if (ReferenceEquals(b, null))
            {
                return false;
            }

            if (a.Count != b.Count)
            {
                return false;
            }
            // Order matters: collections holding categories 3, 5 and 5, 3 are unequal here.
            for (int j = 0; j < a.Count; j++)
            {
                if (a[j].Id != b[j].Id)
                {
                    return false;
                }
            }

            return true;
        }

		/// <summary>
        /// Inequality operator
        /// </summary>
        /// <param name="a">Left side</param>
        /// <param name="b">Right side</param>
        public static bool operator !=(AcousticPlumbingCategories a, AcousticPlumbingCategories b)
        {
            return !(a == b);
        }

        public bool Equals(AcousticPlumbingCategories acousticPlumbingCategories)
        {
            // Uses the overloaded == above, which handles null through ReferenceEquals without
            // recursing.
            if (acousticPlumbingCategories == null)
            {
                return false;
            }

            // Compares only the two default categories through AcousticPlumbingCategory.Equals;
            // two null defaults count as equal.
            return  Equals(m_defaultCategory, acousticPlumbingCategories.m_defaultCategory);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            return Equals(obj as AcousticPlumbingCategories);
        }

        public override int GetHashCode()
        {
            // Hashes the single field Equals compares, so objects equal by Equals share a hash.
            return m_defaultCategory == null ? 0 : m_defaultCategory.GetHashCode();
        }

    }
}
