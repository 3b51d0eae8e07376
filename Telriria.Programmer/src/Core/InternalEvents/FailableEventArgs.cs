using System;

namespace Telriria.Programmer.Core.InternalEvents
{
    using Telriria.Programmer.Core.RPC.Model;

    /// <summary>
    /// Base class for EventArgs that can be failed because of an error in the processing.
    /// </summary>
    internal abstract class FailableEventArgs : EventArgs
    {
        /// <summary>
        /// Null, or an ErrorCode of NoError, both mean the operation succeeded.
        /// </summary>
        internal ErrorMessage ErrorMessage;

        public bool IsErrored => ErrorMessage != null && ErrorMessage.ErrorCode != BLEErrorCode.NoError;

        /// <summary>
        /// Gets or sets the error.
        /// </summary>
        internal BLEErrorCode? ErrorCode
        {
            // Returns null rather than NoError when there is no error, so callers can test
            // HasValue.
            get => IsErrored ? ErrorMessage?.ErrorCode : null;
            set
            {
                // Assigning null leaves any existing error untouched; it does not clear it.
                if (value == null) return;
                ErrorMessage ??= new ErrorMessage();
                ErrorMessage.ErrorCode = value.Value;
            }
        }

        public FailableEventArgs(BLEErrorCode errorCode)
        {
            // NoError is stored as null, so IsErrored stays false without allocating a message.
            ErrorMessage = errorCode != BLEErrorCode.NoError ? new ErrorMessage { ErrorCode = errorCode } : null;
        }

        public FailableEventArgs(ErrorMessage errorMessage)
        {
            ErrorMessage = errorMessage;
        }
    }
}
