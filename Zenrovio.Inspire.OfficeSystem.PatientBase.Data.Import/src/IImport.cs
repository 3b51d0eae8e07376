/*
 * Contract for one import run from a source connection string into a target database. It can
 * verify the database, import, then commit or cancel, and preview the data, while exposing error
 * and imported-client counts and raising progress events.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
    public interface IImport
    {
        event EventHandler<ImportProgressEventArgs> ImportProgress;

        string SourceDbConnectionString { get; set; }

        string TargetDbConnectionString { get; }

        Guid UserId { get; set; }

        int ErrorCount { get; }

        int ImportedClientCount { get; }

        bool VerifyDatabase();

        void Import();

        void CommitImport();

        void CancelImport();

        ISearchResult GetPreviewData();
    }
}
