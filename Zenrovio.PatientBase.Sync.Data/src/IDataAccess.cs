/*
 * Exposes the connection string that each sync data provider is built on.
 */
namespace Zenrovio.PatientBase.Sync.Data
{
    public interface IDataAccess
    {
        string ConnectionString { get; }
    }
}
