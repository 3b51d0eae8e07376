/*
 * Outcome of one cancellation attempt for one side, sent as protobuf tags 1 to 6. It holds the
 * initialization state, the success and cancel flags, the resulting curves and any exception
 * summary.
 */
using ProtoBuf;

namespace Zenrovio.Inspire.Framework.Remoting.ProtoBufDeserialization.FeedbackCanceller
{
    [ProtoContract]
    public class SingleFeedbackCancellationResultEntity
    {
        [ProtoMember(1)] public FeedbackCancellerInitializationState FeedbackCancellerInitializationState { get; set; }

        [ProtoMember(2)] public bool Successful { get; set; }

        [ProtoMember(3)] public bool Cancelled { get; set; }

        [ProtoMember(4)] public MsgCurvesEntity MsgCurves;

        [ProtoMember(5)] public SerializableExceptionSummary ExceptionDuringCancellationAttempt;

        /// <summary>
        /// Unknown has the value 0, so this field reads Unknown when the message does not set it.
        /// </summary>
        [ProtoMember(6)] public Side Side;
    }
}
