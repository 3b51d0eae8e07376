// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization, which no registry serves: a provider the orchestrator opens a session with.
namespace Microsoft.Synchronization
{
    public abstract class SyncProvider
    {
        /// <summary>Connects the provider to its replica for a session.</summary>
        public abstract void BeginSession(SyncProviderPosition position);

        /// <summary>Releases what BeginSession took.</summary>
        public abstract void EndSession();
    }
}
