using System;
using Newtonsoft.Json;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Body of the "Update" request of the update web service: who asks, for which application,
    /// with the application's registered properties (Version, targetAudience, locale...).
    /// </summary>
    public class CheckUpdatesModel
    {
        public CheckUpdatesModel(Guid clientId, string clientId2, string application, ApplicationProperty[] properties, bool testMode)
        {
            ClientId = clientId;
            ClientId2 = clientId2;
            Application = application;
            Properties = properties;
            TestMode = testMode;
        }

        public Guid ClientId { get; }

        public string ClientId2 { get; }

        public string Application { get; }

        public ApplicationProperty[] Properties { get; }

        public bool TestMode { get; }
    }
}
