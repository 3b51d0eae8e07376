/*
 * Contract for an engine that runs an import for a given user. It takes data from a provider into
 * a connection string, collects import errors and can optimize the database afterwards.
 */
using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
    public interface IImportEngine
    {
        IDataProvider Provider { get; set; }
        string ConnectionString { get; set; }
        ImportErrors ImportErrors { get; set; }
        bool OptimizeDatabaseAfterImport { get; set; }

        void Initialize();
        void RunImport(Guid userId);
        void Cancel();

        event EventHandler<ImportProgressEventArgs> ImportProgress;
    }
}
