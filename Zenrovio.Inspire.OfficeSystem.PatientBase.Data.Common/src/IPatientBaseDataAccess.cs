/*
 * Connection string plus lookup of a named database setting, returned untyped as object.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    public interface IPatientBaseDataAccess
    {
        string ConnectionString { get; }

        object GetDatabaseSetting(string settingName);
    }
}
