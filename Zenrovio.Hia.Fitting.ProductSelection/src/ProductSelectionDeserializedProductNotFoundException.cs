/*
 * Signals that a deserialized product could not be found. It is an AudiologyException carrying a
 * message and, optionally, the exception that caused it.
 */
using Zenrovio.Hia.Audiology;
using System;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
    [Serializable]
    public class ProductSelectionDeserializedProductNotFoundException : AudiologyException
    {
        public ProductSelectionDeserializedProductNotFoundException(string message) : base(message) { }
        public ProductSelectionDeserializedProductNotFoundException(string message, Exception inner) : base(message, inner) { }

    }
}
