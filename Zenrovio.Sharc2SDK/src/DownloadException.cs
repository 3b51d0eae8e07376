using System;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// Root exception for all download based exceptions
    /// </summary>
    public class DownloadException : Sharc2WirelessProgrammerSDKException
    {
        public DownloadException(string message)
            : base(message) 
        {
        }

        public DownloadException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Used when a file required for a download is missing.
    /// </summary>
    public class MissingFileException : DownloadException
    {
        public MissingFileException(string message)
            : base(message) 
        {
        }

        public MissingFileException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Used when an entry within a file required for a download
    /// is missing.
    /// </summary>
    public class MissingEntryException : DownloadException
    {
        public MissingEntryException(string message)
            : base(message) 
        {
        }

        public MissingEntryException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Used when a hash code on a file required for a download doesn't match the 
    /// manifest.
    /// </summary>
    public class HashCodeMismatchException : DownloadException
    {
        public HashCodeMismatchException(string message)
            : base(message) 
        {
        }

        public HashCodeMismatchException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Raised when a Slot ID is invalid.
    /// </summary>
    public class InvalidSlotIDException : DownloadException
    {
        /// <summary>
        /// 99 is the value SlotID reports when the exception was built without a slot ID, so
        /// callers can't tell it apart from a real slot 99.
        /// </summary>
        private byte mSlotID = 99;

        public InvalidSlotIDException(string message)
            : base(message) 
        {
        }

        /// <summary>
        /// Only this overload and the one taking an inner exception record the slot; the others
        /// leave SlotID at 99.
        /// </summary>
        public InvalidSlotIDException(string message, byte SlotID)
            : base(message) 
        {
            mSlotID = SlotID;
        }

        public InvalidSlotIDException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public InvalidSlotIDException(string message, Exception inner, byte SlotID)
            : base(message, inner)
        {
            mSlotID = SlotID;
        }

        /// <summary>
        /// Read-only, so the slot is fixed once the exception is constructed.
        /// </summary>
        public byte SlotID
        {
            get
            {
                return mSlotID;
            }
        }
    }

}
