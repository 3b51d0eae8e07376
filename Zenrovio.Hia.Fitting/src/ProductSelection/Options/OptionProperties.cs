using System;
using System.Collections;
using System.Collections.Specialized;
using Zenrovio.Hia.Fitting.ComponentModel;

namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
    /// <summary>
    /// A list of Option Properties
    /// </summary>
    /// <seealso cref="Zenrovio.Hia.Fitting.ComponentModel.IProperties"/>
    /// <seealso cref="System.Collections.Specialized.NameObjectCollectionBase"/>
    public class OptionProperties : NameObjectCollectionBase, IProperties
    {
        /// <summary>
        /// Gets the IProperty class with the specified key in the collected property
        /// </summary>
        public IProperty this[string key]
        {
            get { return (IProperty)this.BaseGet(key); }
        }

        /// <summary>
        /// Adds an entry with the specified key and value to the collected property
        /// </summary>
        public void Add(string key, IProperty item)
        {
            if (string.IsNullOrEmpty(key))
            {
                // Rejecting empty keys here keeps every option group reachable by name through the
                // string indexer.
                throw new ArgumentNullException("key", "The key parameter cannot be null or empty string.");
            }
            // BaseAdd does not replace an existing entry, so a second Add with the same key keeps
            // both entries and the indexer returns only the first.
            this.BaseAdd(key, item);
        }

        /// <summary>
        /// Gets all the values in the collected property
        /// </summary>
        public ICollection Values
        {
            // Passing typeof(IProperty) returns a typed array that can be enumerated as IProperty
            // without casting each element.
            get { return this.BaseGetAllValues(typeof(IProperty)); }
        }

        /// <summary>
        /// Gets all the keys in the collected property
        /// </summary>
        public new ICollection Keys
        {
            get { return base.Keys; }
        }
    }
}
