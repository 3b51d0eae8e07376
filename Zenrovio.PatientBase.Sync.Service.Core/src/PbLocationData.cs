using System.Runtime.Serialization;

namespace Zenrovio.PatientBase.Sync.Service
{
    /// <summary>
    /// A data object representing the information a client needs to 
    /// to migrate their data to the cloud
    /// </summary>
    [DataContract(Name = "PbLocationData", 
        Namespace = "http://schemas.datacontract.org/2004/07/PatientBaseLocationService")]
    public class PbLocationData
    {
        /// <summary>
        /// Gets or sets the CompanyId.
        /// </summary>
        /// <value>The CompanyId.</value>
        [DataMember]
        public string CompanyId { get; set; }

        /// <summary>
        /// Gets or sets the ConnectionString.
        /// </summary>
        /// <value>The ConnectionString.</value>
        [DataMember]
        public string ConnectionString { get; set; }

        /// <summary>
        /// Gets or sets the IsEncrypted.
        /// </summary>
        /// <value>The IsEncrypted.</value>
        [DataMember]
        public bool IsEncrypted { get; set; }

        /// <summary>
        /// Gets or sets the LocationType.
        /// </summary>
        /// <value>The LocationType.</value>
        [DataMember]
        public LocationType LocationType { get; set; }

        /// <summary>
        /// Gets or sets the ServerName.
        /// </summary>
        /// <value>The ServerName.</value>
        [DataMember]
        public string ServerName { get; set; }
    }
}
