/*
 * Packages a "stopToneSequence" request that carries only a side, with the session and patient IDs
 * taken from the context. The side is serialized to a one-field JSON payload in the constructor.
 * ToRemoteProgrammingChange wraps that stored payload in a new change on each call.
 */
using Newtonsoft.Json;
using Zenrovio.Hia.Cloud.Data;
using System;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud
{

    [Serializable]
    public class StopToneAction : ISynchronousRemoteProgrammingAction
    {
        private const string _requestType = "stopToneSequence";

        private readonly string _patientId;
        private readonly string _sessionId;
        private readonly string _payload;

        public StopToneAction(string side, SynchronousRemoteProgrammingSessionContext context)
        {
            _sessionId = context.SessionID;
            _patientId = context.PatientID;
            _payload = JsonConvert.SerializeObject(new StopToneRequest(side));
        }

        public ISynchronousRemoteProgrammingChange ToRemoteProgrammingChange()
        {
            return new SynchronousRemoteProgrammingChange(_requestType, _payload, _sessionId, _patientId);
        }

        [Serializable]
        private class StopToneRequest
        {
            public string Side { get; }

            public StopToneRequest(string side)
            {
                Side = side;
            }
        }
    }
}
