/*
 * Data-contract record that pairs two Guids, Id and UserId, with a ModuleId string and a string
 * payload; each member is marked for serialization.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
    using System;
    using System.Runtime.Serialization;
    using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;

    [DataContract]
    public class FittingPreference : IFittingPreference
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string ModuleId { get; set; }

        [DataMember]
        public string BlobData { get; set; }

        [DataMember]
        public Guid UserId { get; set; }
    }
}
