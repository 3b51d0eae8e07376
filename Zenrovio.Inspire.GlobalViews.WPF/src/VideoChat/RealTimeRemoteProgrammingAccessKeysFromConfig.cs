using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Cloud.Data;

namespace Zenrovio.Inspire.GlobalViews.WPF.VideoChat
{
    /// <summary>
    /// Credentials for live remote programming.
    /// </summary>
    public class RealTimeRemoteProgrammingAccessKeysFromConfig : IRealTimeRemoteProgrammingAccessKeys
    {
        /// <summary>
        /// Get Real Time Remote Programming properties using values found in the Inspire app.config.
        /// </summary>
        public RealTimeRemoteProgrammingAccessKeysFromConfig()
        {
            // A missing setting becomes an empty string, so consumers never see null.
            this.ConnectionToken = SDKAppSettings.GetAppSettingFromAnywhere("VonageAccessToken") ?? string.Empty;
            this.SessionID = SDKAppSettings.GetAppSettingFromAnywhere("VonageSessionId") ?? string.Empty;
            this.APIKey = SDKAppSettings.GetAppSettingFromAnywhere("VonageApiKey") ?? string.Empty;
        }

        /// <summary>
        /// Live remote programming connection token.
        /// </summary>
        public string ConnectionToken { get; }

        /// <summary>
        /// Live remote programming session ID.
        /// </summary>
        public string SessionID { get; }

        /// <summary>
        /// Live remote programming API key.
        /// </summary>
        public string APIKey { get; }
    }
}
