using System;

namespace Zenrovio.Framework
{
    /// <summary>
    /// Thrown by the generic data classes when a data reader cannot be obtained; the exception
    /// that was initially thrown is kept as the inner exception.
    /// </summary>
    [Serializable]
    public class DataReaderException : Exception
    {
        public DataReaderException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
