/*
 * Packages a tone request for one side, at a given frequency and acoustic level, as a synchronous
 * remote programming change. The constructor copies the session and patient IDs from the context
 * and serializes the three tone values to a JSON string once, so the action holds only strings.
 * ToRemoteProgrammingChange then pairs that fixed payload with the "generateTone" request type and
 * the two IDs.
 */
using Newtonsoft.Json;
using Zenrovio.Hia.Cloud.Data;
using System;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud
{
    [Serializable]
    public class GenerateContinuousToneAction : ISynchronousRemoteProgrammingAction
    {
        private const string _requestType = "generateTone";

        private readonly string _patientId;
        private readonly string _sessionId;
        private readonly string _payload;

        public GenerateContinuousToneAction(string side, int frequency, double acousticLevel, SynchronousRemoteProgrammingSessionContext context)
        {
            _sessionId = context.SessionID;
            _patientId = context.PatientID;
            // The payload is serialized here rather than when sent. The nested request's get-only
            // properties become the JSON fields, and every later call reuses this exact text.
            _payload = JsonConvert.SerializeObject(new ToneFrequencyAndLevelRequest(
                                                    side,
                                                    frequency,
                                                    acousticLevel
                                                ));
        }

        public ISynchronousRemoteProgrammingChange ToRemoteProgrammingChange()
        {
            return new SynchronousRemoteProgrammingChange(_requestType, _payload, _sessionId, _patientId);
        }

        [Serializable]
        public class ToneFrequencyAndLevelRequest
        {
            public string Side { get; }

            public int Frequency { get; }

            public double AcousticLevel { get; }

            public ToneFrequencyAndLevelRequest(string side, int frequency, double acousticLevel)
            {
                Side = side;
                Frequency = frequency;
                AcousticLevel = acousticLevel;
            }
        }
    }
}
