using System.Runtime.Serialization;

namespace Telriria.Programmer.Core.Signaling.Model
{
    /// <summary>
    /// The call state reported by the remote peer.
    /// </summary>
    internal enum CallState
    {
        /// <summary>
        /// EnumMember supplies the wire strings for serializers that honour it; the numbers line up
        /// with SerializationCallState.
        /// </summary>
        [EnumMember(Value = "NO_CALL")]
        noCall = 0,
        [EnumMember(Value = "CONNECTING")]
        connecting = 1,
        [EnumMember(Value = "ACTIVE")]
        active = 2,
        [EnumMember(Value = "CLOSE")]
        closed = 3,
    }

    /// <summary>
    /// The call state names used for serialization.
    /// </summary>
    internal enum SerializationCallState
    {
        NO_CALL = 0,
        CONNECTING = 1,
        ACTIVE = 2,
        /// <summary>
        /// The name CLOSED differs from the wire string CLOSE in CallState, so these two enums
        /// cannot be swapped for name-based serialization.
        /// </summary>
        CLOSED = 3,
    }
}
