/*
 * The results of four component checks, stored per string key in a request's SelfCheckResults.
 */
using System;

namespace Zenrovio.Hia.Cloud.Data
{
    [Serializable]
    public class SelfCheckStatus
    {
        public RemoteProgrammingRequestSelfCheckStatus Microphone { get; set; }
        public RemoteProgrammingRequestSelfCheckStatus Receiver { get; set; }
        public RemoteProgrammingRequestSelfCheckStatus Circuit { get; set; }
        public RemoteProgrammingRequestSelfCheckStatus HRSensor { get; set; }
    }
}
