/*
 * Parameterless exception type, internal to this assembly, with no message.
 */
using System;

namespace Zenrovio.Inspire.Framework.MVC
{
    internal class InvalidOrderException : Exception
    {
        public InvalidOrderException()
        {
        }
    }
}
