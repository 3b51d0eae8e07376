/*
 * Carries the side and the exception of a failed instrument call; only code inside this assembly
 * can create it.
 */
using System;

using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Communications
{
    public class CommunicationFailureEventArgs : EventArgs
    {
        public readonly Side Side;
        public readonly Exception CommunicationException;
        internal CommunicationFailureEventArgs( Side side, Exception ex)
        {
            this.Side = side;
            this.CommunicationException = ex;
        }
    }
}
