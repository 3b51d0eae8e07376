using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using System;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// This exception is thrown when an aid is in test mode.
    /// </summary>
    public class AidInTestModeException : CommunicationsException
    {
        /// <summary>
        /// Reports an aid in test mode; the message is passed through unchanged.
        /// </summary>
        public AidInTestModeException(string message)
            : base(message)
        {

        }

        public AidInTestModeException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
