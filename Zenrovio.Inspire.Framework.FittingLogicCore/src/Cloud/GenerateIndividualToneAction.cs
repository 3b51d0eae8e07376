/*
 * Packages a single-tone request carrying side, frequency, acoustic level and duration as a
 * synchronous remote programming change. The session and patient IDs are copied from the context,
 * and the four values are serialized to JSON in the constructor. ToRemoteProgrammingChange wraps
 * that stored text with the "generateIndividualTone" request type and builds a new change object
 * on each call.
 */
using Newtonsoft.Json;
using Zenrovio.Hia.Cloud.Data;
using System;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud
{
    [Serializable]
    public class GenerateIndividualToneAction : ISynchronousRemoteProgrammingAction
    {
        private const string _requestType = "generateIndividualTone";

        private readonly string _patientId;
        private readonly string _sessionId;
        private readonly string _payload;

        public GenerateIndividualToneAction(string side, int frequency, double acousticLevel, double duration, SynchronousRemoteProgrammingSessionContext context)
        {
            _sessionId = context.SessionID;
            _patientId = context.PatientID;
            // The duration is passed through unchecked, so its unit and range are left to whatever
            // reads the payload.
            _payload = JsonConvert.SerializeObject(new GenerateIndividualToneRequest(
                                                    side,
                                                    frequency,
                                                    acousticLevel,
                                                    duration
                                                ));
        }

        public ISynchronousRemoteProgrammingChange ToRemoteProgrammingChange()
        {
            return new SynchronousRemoteProgrammingChange(_requestType, _payload, _sessionId, _patientId);
        }

        /// <summary>
        /// Only this action serializes this class, and its public get-only properties are what
        /// Newtonsoft.Json writes as fields.
        /// </summary>
        [Serializable]
        private class GenerateIndividualToneRequest
        {
            public string Side { get; }

            public int Frequency { get; }

            public double AcousticLevel { get; }

            public double Duration { get; }

            public GenerateIndividualToneRequest(string side, int frequency, double acousticLevel, double duration)
            {
                Side = side;
                Frequency = frequency;
                AcousticLevel = acousticLevel;
                Duration = duration;
            }
        }
    }
}
