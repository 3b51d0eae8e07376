using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Raised when an instrument's self diagnostics fail (e.g. its RAM and EEPROM blocks differ).
    /// </summary>
    public class SelfDiagnosticsException : CommunicationsException
    {
        public SelfDiagnosticsException(string message)
            : base(message)
        {
        }

        public SelfDiagnosticsException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public SelfDiagnosticsException(Side side, string message)
            : base(side, message)
        {
        }

        public SelfDiagnosticsException(Side side, string message, Exception inner)
            : base(side, message, inner)
        {
        }
    }
}
