/*
 * Signals that an earmold order is not supported. It is an AudiologyException with a message and
 * an optional inner exception, and its Side is assigned after construction rather than passed in.
 */
using Zenrovio.Hia.Audiology;
using System;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
    [Serializable]
    public class EarmoldOrderNotSupportedException : AudiologyException
    {
        public EarmoldOrderNotSupportedException(string message) : base(message) { }
        public EarmoldOrderNotSupportedException(string message, Exception inner) : base(message, inner) { }

        public Side Side { get; set; }

    }
}
