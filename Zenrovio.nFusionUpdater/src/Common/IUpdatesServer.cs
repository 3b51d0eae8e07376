/*
 * Asks an updates server whether an update exists for one application.
 */
using System;

namespace Zenrovio.nFusionUpdater.Common
{
    public interface IUpdatesServer
    {
        UpdateWrapper CheckForUpdates2(Guid clientId, string clientId2, string application, ApplicationProperty[] properties, bool testMode);
    }
}
