/*
 * Named database setting with an optional string value, an optional integer value and a
 * description.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
    public interface IPbDatabaseSetting
    {
        string SettingName { get; set; }
        string StringValue { get; set; }
        int? IntValue { get; set; }
        string Description { get; set; }
    }
}
