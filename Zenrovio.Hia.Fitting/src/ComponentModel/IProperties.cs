using System.Collections;

namespace Zenrovio.Hia.Fitting.ComponentModel
{
    /// <summary>
    /// A collection of properties.
    /// </summary>
    public interface IProperties
    {
        /// <summary>
        /// Gets the property given the key.
        /// </summary>
        /// <returns>An IProperty instance.</returns>
        IProperty this[string key] { get; }

        /// <summary>
        /// Adds a property with a given key.
        /// </summary>
        void Add(string key, IProperty prefilledProperty);

        /// <summary>
        /// Gets the keys in the collection.
        /// </summary>
        /// <returns>A collection of keys.</returns>
        ICollection Keys { get; }

        /// <summary>
        /// Gets the values in the collection.
        /// </summary>
        /// <returns>A collection of IProperty.</returns>
        ICollection Values { get; }
    }
}
