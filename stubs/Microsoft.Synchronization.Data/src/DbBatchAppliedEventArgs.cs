// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization.Data, which no registry serves: raised when the provider has applied one batch of changes.
using System;

namespace Microsoft.Synchronization.Data
{
    public class DbBatchAppliedEventArgs : EventArgs
    {
    }
}
