using System.Runtime.Serialization;

namespace Zenrovio.PatientBase.Sync.Service
{
    /// <summary>
    /// How a <see cref="PbLocationData"/> gives the database: a server name for the configured
    /// connection string template, or a whole connection string.
    /// </summary>
    [DataContract(Name = "LocationType",
        Namespace = "http://schemas.datacontract.org/2004/07/PatientBaseLocationService")]
    public enum LocationType
    {
        [EnumMember]
        ServerName,

        [EnumMember]
        ConnectionString
    }
}
