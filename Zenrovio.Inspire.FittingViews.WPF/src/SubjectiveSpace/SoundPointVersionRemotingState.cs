/*
 * A data-contract message carrying a code byte with major and minor version numbers; each property
 * is marked for data contract serialization.
 */
using System.Runtime.Serialization;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    [DataContract]
    class SoundPointVersionRemotingState
    {
        [DataMember]
        public byte Code { get; set; }
        [DataMember]
        public int MajorVersion { get; set; }
        [DataMember]
        public int MinorVersion { get; set; }
    }
}
