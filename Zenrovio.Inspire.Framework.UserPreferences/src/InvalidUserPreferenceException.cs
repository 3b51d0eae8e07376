/*
 * Defines the exception UserPreferencesData throws when a preference node, its value attribute or
 * its element is not found. The protected constructor rebuilds an instance during serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Zenrovio.Inspire.Framework.UserPreferences
{
    public class InvalidUserPreferenceException : ApplicationException
    {
        protected InvalidUserPreferenceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public InvalidUserPreferenceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public InvalidUserPreferenceException(string message)
            : base(message)
        {
        }

        public InvalidUserPreferenceException()
            : base()
        {
        }
    }
}
