/*
 * Typed result of ValidateMachineKey: the ids are parsed into Guids, while the key and version
 * stay as the strings the service sent.
 */
namespace Zenrovio.PatientBase.Sync.Service.gRPC
{
  using System;
  using System.Runtime.Serialization;

  [DataContract]
  public class ValidationData
  {
    [DataMember]
    public Guid CompanyId { get; set; }

    [DataMember]
    public Guid MachineId { get; set; }

    [DataMember]
    public string EncryptionKey { get; set; }

    [DataMember]
    public string DatabaseVersion { get; set; }
  }
}
