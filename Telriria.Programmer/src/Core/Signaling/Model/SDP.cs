/*
 * JSON shapes for sending a local SDP offer or answer, and receiving an answer.
 */
namespace Telriria.Programmer.Core.Signaling.Model
{
    internal class SendLocalOfferAnswer
    {
        public string type { get; set; }
        public string sdp { get; set; }
    }

    internal sealed class Answer
    {
        public string sdp { get; set; }
    }
}
