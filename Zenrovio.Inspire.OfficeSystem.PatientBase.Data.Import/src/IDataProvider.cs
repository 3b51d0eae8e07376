/*
 * Contract for a client source: it lists client ids, reads one client by id and that client's
 * actions, and reports fetch progress. It holds its own connection string and database type.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
    public interface IDataProvider
    {
        string ConnectionString { get; set; }

        DatabaseType DatabaseType { get; set; }

        List<object> ClientList { get; set; }

        IPbClient GetClientData(object clientId);

        List<IPbActionData> GetActionsForClient(IPbClient client);

        void FetchData();

        event EventHandler<ImportProgressEventArgs> ImportProgress;
    }
}
