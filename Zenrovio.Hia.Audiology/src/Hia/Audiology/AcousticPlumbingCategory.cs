/*
 * Describes one category of plumbing items. The constructor translates the string key into a
 * display name and takes from a shared item array every item whose category id matches. It also
 * remembers the default item and whether the category counts as the fitting default. After
 * construction the name and default flags are fixed, while Id, StringKey and the item list stay
 * open to change; equality and hashing combine all of these.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Zenrovio.Hia.Audiology
{
    public class AcousticPlumbingCategory
    {
        public AcousticPlumbingCategory(int id, string stringKey, AcousticPlumbingItem[] itemsArray)
        {
            Id = id;
            StringKey = stringKey;
            // Starts false and can only turn true inside the loop below.
            m_isDefaultCategory = false;

            // Formatting with {0} passes StringKey through unchanged, or as an empty string when
            // it is null, before the translation lookup.
            m_sName = PCTranslator.GetString(string.Format(CultureInfo.InvariantCulture, "{0}", StringKey));

//			Populate the list of items that fit this category
            for (int j = 0; j < itemsArray.Length; j++)
            {
                if (itemsArray[j].AcousticPlumbingItemCategory == id)
                {
                    m_applicableItems.Add(itemsArray[j]);

                    // Given matching items A (category default and fitting default) then B
                    // (category default only), DefaultItem ends as B but Default stays true from
                    // A, since the flag is never reset.
                    if (itemsArray[j].IsCategoryDefault)
                    {
                        m_defaultItem = itemsArray[j];
                        if (itemsArray[j].IsFittingDefault)
                        {
                            m_isDefaultCategory = true;
                        }
                    }
                }
            }
        }

        private readonly string m_sName;
        public string Name
        {
            get
            {
                return m_sName;
            }
        }

        private readonly List<AcousticPlumbingItem> m_applicableItems = new List<AcousticPlumbingItem>();
        /// <summary>
        /// Returns the live list, so changes made by callers alter this category and its hash.
        /// </summary>
        public List<AcousticPlumbingItem> AcousticPlumbingItems
        {
            get
            {
                return m_applicableItems;
            }
        }

        private readonly AcousticPlumbingItem m_defaultItem;
        private readonly bool m_isDefaultCategory;

        public bool Default
        {
            get { return m_isDefaultCategory; }
        }

        public AcousticPlumbingItem DefaultItem
        {
            get { return m_defaultItem; }
        }

        /// <summary>
        /// Public mutable fields that feed equality and hashing; changing them while the object
        /// sits in a hash-based collection leaves it under a stale hash.
        /// </summary>
        public int Id;
        public string StringKey;
        
        public override string ToString()
        {
            return m_sName;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact-type check means an instance of a subclass is never equal to this class.
            if (obj.GetType() != typeof(AcousticPlumbingCategory))
            {
                return false;
            }

            return Equals((AcousticPlumbingCategory)obj);
        }

        public bool Equals(AcousticPlumbingCategory obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return Equals(obj.m_sName, m_sName) &&
                   Equals(obj.m_applicableItems, m_applicableItems) &&
                   Equals(obj.m_defaultItem, m_defaultItem) &&
                   obj.m_isDefaultCategory.Equals(m_isDefaultCategory) &&
                   obj.Id == Id &&
                   Equals(obj.StringKey, StringKey);
        }

        public override int GetHashCode()
        {
	        // Combines field hashes by multiplying by 397 and XOR-ing in the next, wrapping on
	        // overflow; e.g. a name hash of 2 and a list hash of 5 give 2*397 ^ 5 = 794 ^ 5 = 799.
	        unchecked
	        {
		        int result = (m_sName != null ? m_sName.GetHashCode() : 0);
		        result = (result*397) ^ (m_applicableItems != null ? m_applicableItems.GetHashCode() : 0);
		        result = (result*397) ^ (m_defaultItem != null ? m_defaultItem.GetHashCode() : 0);
		        result = (result*397) ^ m_isDefaultCategory.GetHashCode();
		        result = (result*397) ^ Id;
		        result = (result*397) ^ (StringKey != null ? StringKey.GetHashCode() : 0);
		        return result;
	        }
        }
    }
}
