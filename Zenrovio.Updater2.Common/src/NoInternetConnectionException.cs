using System;

namespace Zenrovio.Updater2.Common {
    /// <summary>
    /// An Exception to indicate that a Web Service call to an Update Redirector server
    /// encountered a web exception indicating they were not connected to the internet.
    /// </summary>
    [Serializable]
    public class NoInternetConnectionException : ApplicationException {
        #region Constructors
        /// <summary>
        /// Passes an empty message instead of leaving the base class to supply its default text.
        /// </summary>
        public NoInternetConnectionException()
            : base(string.Empty) {
        }

        public NoInternetConnectionException(string message)
            : base(message) { }

        public NoInternetConnectionException(string message, Exception innerException)
            : base(message, innerException) { }

        /// <summary>
        /// Required alongside [Serializable] so the exception can be rebuilt when it is
        /// deserialized.
        /// </summary>
        protected NoInternetConnectionException(System.Runtime.Serialization.SerializationInfo info,
                                                System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
        #endregion
    }
}
