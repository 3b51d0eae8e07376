/*
 * Names the two kinds of database a data provider can target.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
    public enum DatabaseType
    {
        Cloud,
        Local
    }
}
