using System;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Thrown when the user cancels a prompt (save, exit, view change); callers catch it to abort
    /// the operation quietly.
    /// </summary>
    public class CancelException : Exception
    {
        public CancelException()
            : base("The operation was cancelled by the user.")
        {
        }

        public CancelException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
