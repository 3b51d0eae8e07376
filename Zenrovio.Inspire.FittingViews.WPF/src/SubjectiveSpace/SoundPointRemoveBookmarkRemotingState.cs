/*
 * A data-contract message carrying a code byte and two ratio values; each property is marked for
 * data contract serialization.
 */
using System.Runtime.Serialization;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    [DataContract]
    class SoundPointRemoveBookmarkRemotingState
    {
        [DataMember]
        public byte Code { get; set; }
        [DataMember]
        public double RatioX { get; set; }
        [DataMember]
        public double RatioY { get; set; }
    }
}
