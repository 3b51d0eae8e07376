/*
 * Anything read for import that keeps the id it had in its source.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
    public interface IPbDataItem
    {
        string SourceId { get; set; }
    }
}
