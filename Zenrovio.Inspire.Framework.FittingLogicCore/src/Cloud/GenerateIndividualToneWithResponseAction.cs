/*
 * Packages a tone request of side, frequency and acoustic level under the
 * "generateIndividualToneWithCompleteSignal" request type. Its payload has the same three fields
 * as the generateTone request, so only the request type string tells the receiver apart. Session
 * and patient IDs come from the context at construction, where the JSON payload is also built
 * once. ToRemoteProgrammingChange returns a new change around these stored strings each time.
 */
using Newtonsoft.Json;
using Zenrovio.Hia.Cloud.Data;
using System;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud
{
    [Serializable]
    public class GenerateIndividualToneWithResponseAction : ISynchronousRemoteProgrammingAction
    {
        /// <summary>
        /// This string, not the payload, is what separates this request from the generateTone one
        /// built with the same three values.
        /// </summary>
        private const string _requestType = "generateIndividualToneWithCompleteSignal";

        private readonly string _patientId;
        private readonly string _sessionId;
        private readonly string _payload;

        public GenerateIndividualToneWithResponseAction(string side, int frequency, double acousticLevel, SynchronousRemoteProgrammingSessionContext context)
        {
            _sessionId = context.SessionID;
            _patientId = context.PatientID;
            _payload = JsonConvert.SerializeObject(new GenerateIndividualToneWithResponseRequest(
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
        private class GenerateIndividualToneWithResponseRequest
        {
            public string Side { get; }

            public int Frequency { get; }

            public double AcousticLevel { get; }

            public GenerateIndividualToneWithResponseRequest(string side, int frequency, double acousticLevel)
            {
                Side = side;
                Frequency = frequency;
                AcousticLevel = acousticLevel;
            }
        }
    }
}
