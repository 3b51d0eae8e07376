/*
 * Communications exception for an aid that is not ready to be fit, carrying an optional message
 * and inner exception.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using System;

namespace Zenrovio.Inspire.Framework.Communications
{
    public class AidNotReadyToBeFitException : CommunicationsException
    {
        public AidNotReadyToBeFitException()
            : base(string.Empty)
        {
        }

        /// <summary>
        /// The message goes through AudiologyException.MessageAppend with an empty leading part
        /// before it reaches the base constructor.
        /// </summary>
        public AidNotReadyToBeFitException(string message)
            : base(AudiologyException.MessageAppend(string.Empty, message))
        {
        }

        public AidNotReadyToBeFitException(string message, Exception inner)
            : base(AudiologyException.MessageAppend(string.Empty, message), inner)
        {
        }
    }
}
