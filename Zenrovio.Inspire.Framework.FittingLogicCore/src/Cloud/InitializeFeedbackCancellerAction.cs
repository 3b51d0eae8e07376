using System;
using Zenrovio.Hia.Cloud.Data;
using Newtonsoft.Json;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud
{
    [Serializable]
    public class InitializeFeedbackCancellerAction : ISynchronousRemoteProgrammingAction
    {
        [Serializable]
        private class InitializeFeedbackCancellerRequest
        {
            public string Side { get; }
            public bool IsBinaural { get; }
            public InitializeFeedbackCancellerRequest(string side)
            {
                // Exactly "Binaural" selects the binaural path; any other value, including null,
                // is passed through unchanged as the side.
                IsBinaural = (side == "Binaural");
                // A binaural request still names one side, "Left", with IsBinaural set to true.
                Side = IsBinaural ? "Left" : side; // left if binaural else side passed into InitializeFeedbackCancellerAction
            }
        }

        private const string _requestType = "runFeedbackCancellerInitialization";

        private readonly string _patientId;
        private readonly string _sessionId;

        // this is the payload that is placed into the change created by ToRemoteProgrammingChange
        private readonly string _payload;

        // Constructor for the request - creates the string based on the <side> constructor parameter.
        public InitializeFeedbackCancellerAction(string side, SynchronousRemoteProgrammingSessionContext context)
        {
            _sessionId = context.SessionID;
            _patientId = context.PatientID;
            // The payload is serialized once here, so later changes to the session context do not
            // alter it.
            _payload = JsonConvert.SerializeObject(new InitializeFeedbackCancellerRequest(side));
            Console.WriteLine(_payload);
        }

        // Create the data instance that describes this remote programming change
        public ISynchronousRemoteProgrammingChange ToRemoteProgrammingChange() =>
            new SynchronousRemoteProgrammingChange(_requestType, _payload, _sessionId, _patientId);
    }
}
