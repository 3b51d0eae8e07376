/*
 * Packs a feedback canceller result the way the sending side does, then runs the receiving side on
 * it. The packed text goes through SerializationCompression.Decompress and
 * VersionWrappedProtobufDeserializer, which must undo the base64, gzip, version wrapper and
 * protobuf layers in reverse order for the assertions to hold. The entity then goes to
 * InspireCloudServer.OnFeedbackCancellerCompleted, whose static event the test listens to.
 */
using System;
using System.IO;
using System.IO.Compression;
using ProtoBuf;
using Xunit;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.Framework.Remoting.ProtoBufDeserialization;
using Zenrovio.Inspire.Framework.Remoting.ProtoBufDeserialization.FeedbackCanceller;

namespace Zenrovio.Inspire.Framework.Remoting.Tests
{
    public class FeedbackCancellerResultTests
    {
        [Fact]
        public void CompressedVersionedResult_ReachesTheFeedbackCancellerCompletedSubscribers()
        {
            var result = new CombinedFeedbackCancellationResultEntity
            {
                LeftFeedbackCancellationResult = new SingleFeedbackCancellationResultEntity { Successful = true, Side = Side.Left, FeedbackCancellerInitializationState = FeedbackCancellerInitializationState.Initialized },
                RightFeedbackCancellationResult = new SingleFeedbackCancellationResultEntity { Cancelled = true, Side = Side.Right },
            };
            var data = Pack(result);

            RemoteFeedbackCancellerCompleteEventArgs received = null;
            EventHandler<RemoteFeedbackCancellerCompleteEventArgs> handler = (s, e) => received = e;
            // The event is static, so the handler is removed in finally; otherwise it would stay
            // subscribed and catch results raised by later tests.
            InspireCloudServer.FeedbackCancellerCompleted += handler;
            try
            {
                // As the video chat does with the text the far end sends.
                InspireCloudServer.OnFeedbackCancellerCompleted(VersionWrappedProtobufDeserializer.Deserialize<CombinedFeedbackCancellationResultEntity>(SerializationCompression.Decompress(data)));
            }
            finally
            {
                InspireCloudServer.FeedbackCancellerCompleted -= handler;
            }

            Assert.True(received.LeftFeedbackCancellerResult.Successful);
            Assert.Equal(FeedbackCancellerInitializationState.Initialized, received.LeftFeedbackCancellerResult.FeedbackCancellerInitializationState);
            // The right result sets only Cancelled, so Successful is expected to keep its default
            // of false.
            Assert.True(received.RightFeedbackCancellerResult.Cancelled);
            Assert.False(received.RightFeedbackCancellerResult.Successful);
        }

        /// <summary>
        /// The sender's side: protobuf, wrapped in a VersionedEntity, gzip, base64.
        /// </summary>
        private static string Pack(CombinedFeedbackCancellationResultEntity result)
        {
            var inner = new MemoryStream();
            Serializer.Serialize(inner, result);
            var outer = new MemoryStream();
            Serializer.Serialize(outer, new VersionedEntity { MajorVersion = 1, ByteSerialization = inner.ToArray() });
            var zipped = new MemoryStream();
            // The gzip stream is disposed before zipped is read, because disposing writes the
            // final block and the trailer; reading inside the using block would give an incomplete
            // archive.
            using (var zip = new GZipStream(zipped, CompressionMode.Compress))
            {
                zip.Write(outer.ToArray(), 0, (int)outer.Length);
            }
            return Convert.ToBase64String(zipped.ToArray());
        }
    }
}
