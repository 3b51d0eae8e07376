/*
 * Signals that deserialized data named an invalid catalog. Neither constructor takes the catalog
 * ID, so the thrower sets CatalogIDInDeserializedData after construction.
 */
using Zenrovio.Hia.Audiology;
using System;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
    [Serializable]
    public class ProductSelectionInvalidCatalogDeserializedException : AudiologyException
    {
        public ProductSelectionInvalidCatalogDeserializedException(string message) : base(message) { }
        public ProductSelectionInvalidCatalogDeserializedException(string message, Exception inner) : base(message, inner) { }

        public int CatalogIDInDeserializedData { get; set; }

    }
}
