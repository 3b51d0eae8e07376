/*
 * Values are 0, 1 and 2 in this order, and protobuf carries these numbers, so reordering changes
 * what received data means.
 */
namespace Zenrovio.Inspire.Framework.Remoting.ProtoBufDeserialization.FeedbackCanceller
{
    public enum FeedbackCancellerInitializationState
    {
        NotInitialized, Attempted, Initialized
    }
}
