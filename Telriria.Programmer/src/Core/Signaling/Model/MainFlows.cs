/*
 * Defines the JSON shapes of the signaling protocol: a generic envelope that carries a message
 * type, target and sender identifiers and a typed payload, plus payload classes for errors,
 * hangup, authentication and room joining. Property names are written exactly as declared, so
 * these lowercase C# names are the wire names.
 */
using System.Text.Json;
using System.Text.Json.Serialization;


namespace Telriria.Programmer.Core.Signaling.Model
{
    /// <summary>
    /// Generic signaling messsage envelope.
    /// </summary>
    /// <typeparam name="T">Message data type.</typeparam>
    internal class SignalingMessage<T>
    {
        public SignalingMessage()
        { }

        public SignalingMessage(string m, T t)
        {
            msgType = m;
            msgData = t;
        }

        public string msgType { get; set; }

        public string targetOtohubrtcid { get; set; }
        public string senderOtohubrtcid { get; set; }

        public T msgData { get; set; }

        /// <summary>
        /// A null naming policy keeps names such as msgType and targetOtohubrtcid unchanged in the
        /// JSON.
        /// </summary>
        internal string Serialize()
        {
            return JsonSerializer.Serialize(this, new JsonSerializerOptions
            {
                PropertyNamingPolicy = null
            });
            
        }

        internal static SignalingMessage<T> ToObject(string s)
        {
            // Null options mean default System.Text.Json settings: property matching is
            // case-sensitive, so JSON names must match the declared names unless an attribute
            // overrides them.
            return JsonSerializer.Deserialize<SignalingMessage<T>>(s, (JsonSerializerOptions)null);
        }

        public bool IsOK()
        {
            // Only the exact type "error" counts as a failure, so a missing or null msgType is
            // treated as OK.
            return msgType != "error";
        }
    }


    /// <summary>
    /// A signaling error message. Can either be produced within the signaling manager itself,
    /// or received as a result of a server failing an operation.
    /// </summary>
    internal class SignalingError
    {
        public string errorCode { get; set; }
        public string errorText { get; set; }

        public SignalingError() { }
    }
    

    /// <summary>
    /// Sent on its own rather than inside a SignalingMessage, so msgType and the target sit at the
    /// top level of the JSON, where the envelope would put them.
    /// </summary>
    internal class Hangup
    {
        public string msgType { get; set; }
        public string targetOtohubrtcid { get; set; }

        public Hangup() { }
    }
       

    internal class Auth
    {
        public string apiVersion { get; set; }
        public string applicationName { get; set; }
        public string username { get; set; }
        /// <summary>
        /// Written and read as "role" on the wire, not "authRole".
        /// </summary>
        [JsonPropertyName("role")]
        public string authRole { get; set; }
    }

    internal class MainRoomJoin
    {
        public RoomJoin roomJoin { get; set; }

        internal class RoomJoin
        {
            /// <summary>
            /// SendRoomJoin swaps this key's text for the room name in the serialized JSON.
            /// </summary>
            public Testuser temporaryUsername { get; set; }
        }
        internal class Testuser
        {
            public string roomName { get; set; }
        }
    }
}
