/*
 * Pairs one left and one right single-side cancellation result in one protobuf message under tags
 * 1 and 2. Either property stays null when its tag is absent.
 */
using ProtoBuf;

namespace Zenrovio.Inspire.Framework.Remoting.ProtoBufDeserialization.FeedbackCanceller
{
    [ProtoContract]
    public class CombinedFeedbackCancellationResultEntity
    {
        [ProtoMember(1)] public SingleFeedbackCancellationResultEntity LeftFeedbackCancellationResult { get; set; }

        [ProtoMember(2)] public SingleFeedbackCancellationResultEntity RightFeedbackCancellationResult { get; set; }

    }
}
