/*
 * User record that GetUserConflicts fills from the wire message, with ids already parsed into
 * Guids. DataMember makes DataContractSerializer include each property.
 */
namespace Zenrovio.PatientBase.Sync.Service.gRPC
{
  using System;
  using System.Runtime.Serialization;

  [DataContract]
  public class UserData
  {
    [DataMember]
    public Guid Id { get; set; }

    [DataMember]
    public Guid CompanyId { get; set; }

    [DataMember]
    public string Username { get; set; }

    [DataMember]
    public string Password { get; set; }

    [DataMember]
    public string FirstName { get; set; }

    [DataMember]
    public string LastName { get; set; }

    /// <summary>
    /// Copied as the raw integer from the wire message, with no enum mapping.
    /// </summary>
    [DataMember]
    public int Role { get; set; }

    [DataMember]
    public bool Active { get; set; }
  }
}
