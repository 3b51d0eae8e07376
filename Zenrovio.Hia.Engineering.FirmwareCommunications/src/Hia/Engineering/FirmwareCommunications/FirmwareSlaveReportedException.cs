using System;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    /// <summary>
    /// A slave (device) transfer was refused: the request does not fit what the firmware holds.
    /// </summary>
    [Serializable]
    public class FirmwareSlaveReportedException : InstrumentException
    {
        public FirmwareSlaveReportedException() : base() { }
        public FirmwareSlaveReportedException(string message) : base(message) { }
        public FirmwareSlaveReportedException(string message, Exception inner) : base(message, inner) { }
        protected FirmwareSlaveReportedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
