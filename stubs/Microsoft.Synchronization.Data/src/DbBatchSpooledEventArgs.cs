// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization.Data, which no registry serves: raised when the provider has written a batch of changes to its batching directory.
using System;

namespace Microsoft.Synchronization.Data
{
    public class DbBatchSpooledEventArgs : EventArgs
    {
    }
}
