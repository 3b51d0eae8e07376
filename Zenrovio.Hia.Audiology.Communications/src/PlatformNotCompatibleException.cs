/*
 * Exception type derived from CommunicationsException for an aid whose platform does not match the
 * instrument. Its constructors forward to the base, and DefaultErrMsg builds the standard message
 * for a side.
 */
using System;
using System.Globalization;
  
namespace Zenrovio.Hia.Audiology.Communications
{
    public class PlatformNotCompatibleException : CommunicationsException
    {
        private const string _defErrorMsg = "Platform of connected aid on side {0} is not compatible with this instrument";

        public PlatformNotCompatibleException(string message)
            : base(message)
        {
        }

        public PlatformNotCompatibleException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public PlatformNotCompatibleException(Side side, string message)
            : base(side, message)
        {
        }

        public PlatformNotCompatibleException(Side side, string message, Exception inner)
            : base(side, message, inner)
        {
        }

        /// <summary>
        /// Inserts the side's string form into the fixed template using the invariant culture, so
        /// the text does not depend on the machine's locale.
        /// </summary>
        public static string DefaultErrMsg(Side side)
        {
            return string.Format(CultureInfo.InvariantCulture, _defErrorMsg, side);
        }
    }
}
