/*
 * Builds a hearing-aid mute or unmute request for a synchronous remote programming session. The
 * constructor copies the session and patient IDs from the context and serializes a MuteRequest to
 * JSON once; ToRemoteProgrammingChange then wraps that payload with the "updateMuteStatus" request
 * type.
 */
using System;
using Newtonsoft.Json;
using Zenrovio.Hia.Cloud.Data;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud
{
    [Serializable]
    public class MuteRequest
    {
        /// <summary>
        /// The side string is passed through unchanged, and Json.NET writes both get-only
        /// properties as the payload fields.
        /// </summary>
        public MuteRequest(string side, bool mute)
        {
            Side = side;
            Mute = mute;
        }

        public string Side { get; }
        public bool Mute { get; }
    }


    [Serializable]
    public class RequestHearingAidMuteChangeAction : ISynchronousRemoteProgrammingAction
    {
        private const string _requestType = "updateMuteStatus"; 

        private string _sessionId;
        private string _patientId;
        private readonly string _payload;

        public RequestHearingAidMuteChangeAction(string side, bool requestedMuteStatus, SynchronousRemoteProgrammingSessionContext context)
        {
            _sessionId = context.SessionID;
            _patientId = context.PatientID;
            _payload = GetJsonPayloadForRequest(side, requestedMuteStatus);
        }

        private string GetJsonPayloadForRequest(string side, bool muteStatus)
        {
            return JsonConvert.SerializeObject(new MuteRequest(side, muteStatus));
        }

        /// <summary>
        /// Each call builds a new change object from the same stored values.
        /// </summary>
        public ISynchronousRemoteProgrammingChange ToRemoteProgrammingChange()
        {
            return new SynchronousRemoteProgrammingChange(_requestType, _payload, _sessionId, _patientId);
        }
    }
}
