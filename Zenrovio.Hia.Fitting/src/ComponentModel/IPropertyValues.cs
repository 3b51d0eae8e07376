using System.Collections;

namespace Zenrovio.Hia.Fitting.ComponentModel
{
    /// <summary>
    /// A collection of property values.
    /// </summary>
    public interface IPropertyValues
    {
        /// <summary>
        /// Gets the property value given the key.
        /// </summary>
        /// <returns>An IPropertyValue value.</returns>
        IPropertyValue this[string key] { get; }

        /// <summary>
        /// Gets the first IPropertyValue instance in the collection.
        /// </summary>
        /// <returns>An IPropertyValue instance.</returns>
        IPropertyValue FirstPropertyValue { get; }

        /// <summary>
        /// Adds a property value with a given key.
        /// </summary>
        void Add(string key, IPropertyValue item);

        /// <summary>
        /// Gets the keys in the collection.
        /// </summary>
        /// <returns>A collection of keys.</returns>
        ICollection Keys { get; }

        /// <summary>
        /// Gets the values in the collection.
        /// </summary>
        /// <returns>A collection of IPropertyValue.</returns>
        ICollection Values { get; }

        /// <summary>
        /// Removes the property value with the given key.
        /// </summary>
        void Remove(string key);
    }
}
