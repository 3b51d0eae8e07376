/*
 * Event argument types for a remote canceller. One names a side as a string. The other holds the
 * left and right results of a completed run and lets callers pick one of them by Side.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Remoting.ProtoBufDeserialization.FeedbackCanceller;

namespace Zenrovio.Inspire.Framework.Remoting
{

    public class RemoteFeedbackCancellerEventArgs : EventArgs
    {
        public string Side { get; }

        public RemoteFeedbackCancellerEventArgs(string side)
        {
            Side = side;
        }
    }

    public class RemoteFeedbackCancellerCompleteEventArgs : EventArgs
    {
        public SingleFeedbackCancellationResultEntity LeftFeedbackCancellerResult { get; }
        public SingleFeedbackCancellationResultEntity RightFeedbackCancellerResult { get; }

        /// <summary>
        /// Only Side.Left and Side.Right map to a stored result. Any other value throws
        /// ArgumentException, with the message formatted in the invariant culture.
        /// </summary>
        public SingleFeedbackCancellationResultEntity this[Side side]
        {
            get
            {
                switch (side)
                {
                    case Side.Left:
                        return LeftFeedbackCancellerResult;
                    case Side.Right:
                        return RightFeedbackCancellerResult;
                }

                throw new ArgumentException(FormattableString.Invariant($"Cannot return FBCi result for side {side}"));
            }
        }

        /// <summary>
        /// Results are stored as given, so a null argument comes back as null from the matching
        /// property and from the indexer.
        /// </summary>
        public RemoteFeedbackCancellerCompleteEventArgs(SingleFeedbackCancellationResultEntity leftFeedbackCancellerResult, SingleFeedbackCancellationResultEntity rightFeedbackCancellerResult)
        {
            LeftFeedbackCancellerResult = leftFeedbackCancellerResult;
            RightFeedbackCancellerResult = rightFeedbackCancellerResult;
        }
    }
}
