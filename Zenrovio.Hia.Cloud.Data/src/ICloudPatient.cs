/*
 * Minimal patient contract; PatientDisplayName is get-only, and ConnectedPatient forwards to it.
 */
namespace Zenrovio.Hia.Cloud.Data
{
    public interface ICloudPatient
    {
        string FirstName { get; set; }
        string LastName { get; set; }
        string PatientDisplayName { get; }
        string PatientID { get; set; }
    }
}
