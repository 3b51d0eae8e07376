/*
 * Typed fault detail that every sync operation declares. It names the failing operation and
 * carries a message.
 */
using System.Runtime.Serialization;

namespace Zenrovio.PatientBase.Sync.Contract
{
	[DataContract]
	public class SyncServiceFault
	{
		[DataMember]
		public string Operation { get; set; }

		[DataMember]
		public string Message { get; set; }
	}
}
