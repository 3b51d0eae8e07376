using System;
using System.Collections.Generic;
using Xunit;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import.Tests
{
    public class ImportTests
    {
        /// <summary>Source records kept in memory; a client id starting with "bad" cannot be read.</summary>
        private class MemoryProvider : IDataProvider
        {
            public readonly Dictionary<string, List<IPbActionData>> Actions = new Dictionary<string, List<IPbActionData>>();
            public int Fetches;
            public string ConnectionString { get; set; }
            public DatabaseType DatabaseType { get; set; } = DatabaseType.Local;
            public List<object> ClientList { get; set; } = new List<object>();
            public event EventHandler<ImportProgressEventArgs> ImportProgress;

            public void FetchData() { Fetches++; }

            public IPbClient GetClientData(object clientId)
            {
                if (((string)clientId).StartsWith("bad")) throw new InvalidOperationException("unreadable record");
                // The part's own client record (internal to it), as its data providers fill it.
                var client = (IPbClient)Activator.CreateInstance(typeof(ImportEngine).Assembly.GetType("Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import.PbClient"), true);
                ((IPbDataItem)client).SourceId = (string)clientId;
                client.LastModifiedBy = new LastModifiedBy { Id = Guid.NewGuid() };
                return client;
            }

            public List<IPbActionData> GetActionsForClient(IPbClient client)
            {
                List<IPbActionData> actions;
                return Actions.TryGetValue(((IPbDataItem)client).SourceId, out actions) ? actions : null;
            }
        }

        /// <summary>Keeps what the import would store, in place of the target database.</summary>
        private class RecordingImport : LocalImport
        {
            public readonly List<IPbClient> Clients = new List<IPbClient>();
            public readonly List<IPbActionData> Actions = new List<IPbActionData>();
            public readonly List<Guid> ModifiedBy = new List<Guid>();

            protected override void InsertClient(IPbClient client)
            {
                Clients.Add(client);
                ModifiedBy.Add(GetUserIdForTargetDb(client.LastModifiedBy.Id));
            }

            protected override void InsertFittingAction(IPbActionData fittingAction)
            {
                if (fittingAction.Description == "broken") throw new InvalidOperationException("rejected");
                Actions.Add(fittingAction);
            }
        }

        private static RecordingImport NewImport(MemoryProvider provider)
        {
            return new RecordingImport { Provider = provider, ImportErrors = new ImportErrors(), OptimizeDatabaseAfterImport = false };
        }

        [Fact]
        public void LocalImportStoresEachClientWithItsActionsAsTheImportingUser()
        {
            Guid sourceId = Guid.NewGuid();
            var provider = new MemoryProvider();
            provider.ClientList.AddRange(new object[] { sourceId.ToString(), "bad-1", "12" });
            provider.Actions[sourceId.ToString()] = new List<IPbActionData>
            {
                new PbActionData { SourceId = Guid.NewGuid().ToString(), DataTypeCode = ActionType.FittingLeft },
                new PbActionData { SourceId = "x", Description = "broken" },
            };
            RecordingImport import = NewImport(provider);
            var progress = new List<int>();
            import.ImportProgress += (s, e) => { Assert.Equal(3, e.TotalItems); progress.Add(e.ItemCount); };
            Guid user = Guid.NewGuid();

            import.RunImport(user);

            Assert.Equal(1, provider.Fetches);
            Assert.Equal(new[] { 1, 2, 3 }, progress);
            Assert.Equal(2, import.Clients.Count);
            Assert.Equal(sourceId, import.Clients[0].Id);
            Assert.NotEqual(Guid.Empty, import.Clients[1].Id); // "12" is no Guid: a new id
            Assert.Equal(new[] { user, user }, import.ModifiedBy);
            IPbActionData action = Assert.Single(import.Actions);
            Assert.Equal(sourceId, action.ClientId);
            // The import goes on past both failures; the rejected action is kept as an error, while the
            // unreadable client has no record to keep (a null item is not added).
            Assert.Equal(1, import.ImportErrors.ErrorCount);
            Assert.Equal("broken", ((IPbActionData)Assert.Single(import.ImportErrors.ErrorList[typeof(IPbActionData)])).Description);
            Assert.False(import.ImportErrors.ErrorList.ContainsKey(typeof(IPbClient)));
        }

        [Fact]
        public void CancelledOrProviderlessImportStoresNothing()
        {
            var provider = new MemoryProvider();
            provider.ClientList.Add(Guid.NewGuid().ToString());
            RecordingImport import = NewImport(provider);
            import.Cancel();

            import.RunImport(Guid.NewGuid());

            Assert.Equal(0, provider.Fetches);
            Assert.Empty(import.Clients);
            Assert.Equal(0, import.ImportErrors.ErrorCount);
            Assert.Null(import.ImportErrors.ErrorList);
            Assert.Throws<ArgumentException>(() => new RecordingImport().RunImport(Guid.NewGuid()));
        }
    }
}
