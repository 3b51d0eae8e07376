/*
 * Exception type derived from SelfDiagnosticsException; its constructors forward the message, the
 * inner exception and an optional Side to the base unchanged.
 */
using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    public class SelfDiagnosticsTooMuchNoiseException : SelfDiagnosticsException 
    {
        public SelfDiagnosticsTooMuchNoiseException(string message)
            : base(message)
        {
        }

        public SelfDiagnosticsTooMuchNoiseException(string message, Exception inner)
            : base(message,inner)
        {
        }

        public SelfDiagnosticsTooMuchNoiseException(Side side, string message, Exception inner)
            : base(side, message, inner)
        {
        }  
    }
}
