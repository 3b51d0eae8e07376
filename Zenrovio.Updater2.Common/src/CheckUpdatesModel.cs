using System;

namespace Zenrovio.Updater2.Common
{
    /// <summary>
    /// Body of the "Update" request of the update web service: who asks, for which application,
    /// with the application's properties (Version, targetAudience, locale...).
    /// </summary>
    public class CheckUpdatesModel
    {
        public CheckUpdatesModel(string clientId, string clientId2, string application, ApplicationProperty[] properties, bool testMode)
        {
            ClientId = clientId;
            ClientId2 = clientId2;
            Application = application;
            Properties = properties;
            TestMode = testMode;
        }

        public string ClientId { get; }

        public string ClientId2 { get; }

        public string Application { get; }

        public ApplicationProperty[] Properties { get; }

        public bool TestMode { get; }
    }
}
