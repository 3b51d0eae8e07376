/*
 * Packages a tone sequence request as a synchronous remote programming change: side, frequency and
 * acoustic level, plus tone duration, silence duration and repeat count. All six values are
 * serialized to JSON once in the constructor, alongside the session and patient IDs taken from the
 * context. ToRemoteProgrammingChange wraps that stored payload with the "generateToneSequence"
 * request type. The nested request class fixes the field names the receiver sees, one for each
 * constructor argument.
 */
using Newtonsoft.Json;
using Zenrovio.Hia.Cloud.Data;
using System;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud
{
    [Serializable]
    public class GenerateToneSequenceAction : ISynchronousRemoteProgrammingAction
    {
        private const string _requestType = "generateToneSequence";

        private readonly string _patientId;
        private readonly string _sessionId;
        private readonly string _payload;

        public GenerateToneSequenceAction(string side, int frequency, double acousticLevel, double toneDuration, double silenceDuration, int repeatCount, SynchronousRemoteProgrammingSessionContext context)
        {
            _sessionId = context.SessionID;
            _patientId = context.PatientID;
            // No values are checked here, so a zero or negative repeat count or duration goes out
            // exactly as given.
            _payload = JsonConvert.SerializeObject(new GenerateToneSequenceRequest(
                                                    side,
                                                    frequency,
                                                    acousticLevel,
                                                    toneDuration,
                                                    silenceDuration,
                                                    repeatCount
                                                ));
        }

        public ISynchronousRemoteProgrammingChange ToRemoteProgrammingChange()
        {
            return new SynchronousRemoteProgrammingChange(_requestType, _payload, _sessionId, _patientId);
        }

        [Serializable]
        private class GenerateToneSequenceRequest
        {
            public string Side { get; }

            public int Frequency { get; }

            public double AcousticLevel { get; }

            public double ToneDuration { get; }

            public double SilenceDuration { get; }

            public int RepeatCount { get; }

            /// <summary>
            /// Parameter order matters because the call above passes arguments by position.
            /// Swapping the two durations would still compile and would silently swap their JSON
            /// fields.
            /// </summary>
            public GenerateToneSequenceRequest(string side, int frequency, double acousticLevel, double toneDuration, double silenceDuration, int repeatCount)
            {
                Side = side;
                Frequency = frequency;
                AcousticLevel = acousticLevel;
                ToneDuration = toneDuration;
                SilenceDuration = silenceDuration;
                RepeatCount = repeatCount;
            }
        }
    }
}
