/*
 * Produces a synchronous remote programming change that requests feedback canceller initialization
 * for one side. The constructor captures the session and patient IDs from the context and
 * serializes the JSON payload once. ToRemoteProgrammingChange wraps the fixed request type, the
 * payload and both IDs.
 */
using System;

using Newtonsoft.Json;

using Zenrovio.Hia.Cloud.Data;

#nullable enable

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud
{
    [Serializable]
    public class ResetFeedbackCancellerAction : ISynchronousRemoteProgrammingAction
    {
        private const string _requestType = "runFeedbackCancellerInitialization";

        private readonly string _patientId;
        private readonly string _sessionId;

        private readonly string _payload;

        public ResetFeedbackCancellerAction(string side, SynchronousRemoteProgrammingSessionContext context)
        {
            this._sessionId = context.SessionID;
            this._patientId = context.PatientID;

            // The payload is fixed at construction, so later changes to the side or context don't
            // affect it.
            this._payload = JsonConvert.SerializeObject(new ResetFeedbackCancellerRequest(side));
        }

        public ISynchronousRemoteProgrammingChange ToRemoteProgrammingChange()
        {
            return new SynchronousRemoteProgrammingChange(_requestType, _payload, this._sessionId, this._patientId);
        }

        [Serializable] 
        private class ResetFeedbackCancellerRequest
        {
            /// <summary>
            /// Newtonsoft serializes this public getter, so side "left" yields {"Side":"left"}.
            /// </summary>
            public string Side { get; } = string.Empty;

            public ResetFeedbackCancellerRequest(string side)
            {
                Side = side;
            }
        }
    }
}
