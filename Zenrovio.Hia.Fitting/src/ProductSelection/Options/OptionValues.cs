using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using Zenrovio.Hia.Fitting.ComponentModel;

namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
    /// <summary>
    /// The OptionValues class
    /// </summary>
    /// <example> 
    /// This sample shows how to call the OptionValues class for retrieving a selected value if the value was collected by the OptionProperties class.
    /// <code>
    /// object selectedOptionValues =mySelectedProperties["Tubing"];
    /// selectedOptionComboBox.SelectedIndex = (Int32)((OptionValues)selectedOptionValues)["Name"].Value;
    /// </code>
    /// </example>
    /// <seealso cref="Zenrovio.Hia.Fitting.ComponentModel.IPropertyValues"/>
    /// <seealso cref="System.Collections.Specialized.NameObjectCollectionBase"/>
    public class OptionValues : NameObjectCollectionBase, IPropertyValues
    {
        /// <summary>
        /// Gets the IPropertyValue class with the specified key in the selected option
        /// </summary>
        public IPropertyValue this[string key]
        {
            get { return (IPropertyValue)BaseGet(key); }
        }

        /// <summary>
        /// Returns the first OptionValue in the collection.
        /// </summary>
        public IPropertyValue FirstPropertyValue
        {
            get
            {
                // This yields the first value in insertion order, or null when the collection is
                // empty.
                var allValues = BaseGetAllValues();
                foreach (IPropertyValue value in allValues)
                {
                    return value;
                }
                return null;
            }
        }

        /// <summary>
        /// Adds an entry with the specified key and selected value to the Options object. If an existing value already exists with the
        /// the same key and existing value, the existing entry will be replaced by the new value.
        /// </summary>
        public void Add(string key, IPropertyValue item)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key", "The key parameter cannot be null or empty string.");
            }
            // BaseSet replaces the value of an existing entry with the same key, or appends a new
            // entry when the key is not present.
            BaseSet(key, item);
        }

        /// <summary>
        /// Gets the selected values which are the possible values of object type in the Options object
        /// </summary>
        [ SuppressMessage( "AIT.ReservedWords", "RW1001:ConsiderUsingADifferentWord", MessageId = "Values" )]
        public ICollection Values
        {
            get { return BaseGetAllValues(typeof(IPropertyValue)); }
        }

        /// <summary>
        /// Gets the keys in the Options object
        /// </summary>
        [SuppressMessage("AIT.ReservedWords", "RW1001:ConsiderUsingADifferentWord", MessageId = "Keys")]
        public new ICollection Keys
        {
            get { return base.Keys; }
        }

        /// <summary>
        /// Removes the selected value with the specified key from the Options object
        /// </summary>
        public void Remove(string key)
        {
            BaseRemove(key);
        }

        /// <summary>
        /// Counts the number of selected values in the OptionProperty object.
        /// </summary>
        /// <returns>Returns the number of the selected values</returns>
        public int GetNumSelected()
        {
            int numSelected = 0;
            // Every stored value must be an OptionValue, or this cast throws.
            foreach (OptionValue optionValue in Values)
            {
                if (optionValue.Value)
                {
                    numSelected++;
                }
            }
            return numSelected;
        }

        /// <summary>
        /// Determines the number of default values in the OptionProperty object.
        /// </summary>
        /// <returns>Returns the number of the default values</returns>
        public int GetNumDefault()
        {
            int numDefault = 0;
            foreach (OptionValue defaultValue in Values)
            {
                if (defaultValue.DefaultValue)
                {
                    numDefault++;
                }
            }
            return numDefault;
        }

        /// <summary>
        /// Returns a bool indicating the the option values contain a given key.
        /// </summary>
        public bool ContainsKey(string key)
        {
            // A key that is stored with a null value also reports false.
            return BaseGet(key) != null;
        }
    }
}
