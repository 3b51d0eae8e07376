/*
 * Application exception type for an incomplete write, offering the standard empty, message and
 * inner-exception constructors.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications
{
    public class IncompleteWriteException : ApplicationException
    {
        public IncompleteWriteException()
        {
        }

        public IncompleteWriteException(string message)
            : base(message)
        {
        }

        public IncompleteWriteException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
