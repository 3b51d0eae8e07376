using System.Runtime.Serialization;

namespace Zenrovio.PatientBase.Sync.Service
{
    /// <summary>
    /// A Location Service Fault
    /// </summary>
    [DataContract(Name = "LocationServiceFault", 
        Namespace = "http://schemas.datacontract.org/2004/07/PatientBaseLocationService")]
    public class LocationServiceFault
    {
        /// <summary>
        /// Gets or sets the Operation.
        /// </summary>
        /// <value>The Operation.</value>
        [DataMember]
        public string Operation { get; set; }

        /// <summary>
        /// Gets or sets the Message.
        /// </summary>
        /// <value>The Message.</value>
        [DataMember]
        public string Message { get; set; }
    }
}
