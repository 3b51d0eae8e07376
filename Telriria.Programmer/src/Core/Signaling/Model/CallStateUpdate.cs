/*
 * Reports a call-state change between the two parties named by their RTC ids. The state arrives as
 * the string name of a SerializationCallState value, and State exposes it as a CallState.
 */
namespace Telriria.Programmer.Core.Signaling.Model
{
    using System.Text.Json.Serialization;

    internal class CallStateUpdate
    {
        [JsonPropertyName("patientOtohubrtcid")]
        public string PatientOtohubrtcid { get; set; }

        [JsonPropertyName("doctorOtohubrtcid")]
        public string DoctorOtohubrtcid { get; set; }

        /// <summary>
        /// Derived from state on each read; JsonIgnore keeps it out of the JSON.
        /// </summary>
        [JsonIgnore]
        public CallState State
        {
            get
            {
                switch (state)
                {
                    case SerializationCallState.ACTIVE:
                        return CallState.active;
                    case SerializationCallState.CLOSED:
                        return CallState.closed;
                    case SerializationCallState.CONNECTING:
                        return CallState.connecting;
                    case SerializationCallState.NO_CALL:
                        return CallState.noCall;
                }
                // Any value not matched above falls back to noCall, the same result as NO_CALL.
                return CallState.noCall;
            }
        }

        [JsonConverter(typeof(JsonStringEnumConverter))]
        public SerializationCallState state { get; set; }

    }
}
