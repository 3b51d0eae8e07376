/*
 * Records who last changed a record, by id and name, as IClient and IActionData hold it;
 * LastModifiedBy is a plain settable implementation.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    public interface ILastModifiedBy
    {
        System.Guid Id { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
    }

    public class LastModifiedBy : ILastModifiedBy
    {
        public System.Guid Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
