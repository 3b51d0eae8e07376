namespace Zenrovio.Hia.Cloud.Data
{
    /// <summary>
    /// Represents the access keys required to establish a real-time remote programming session
    /// </summary>
    public interface IRealTimeRemoteProgrammingAccessKeys
    {
        /// <summary>
        /// Connection token for PubNub
        /// </summary>
        string ConnectionToken { get; }

        /// <summary>
        /// Session ID for the connection for PubNub
        /// </summary>            
        string SessionID { get; }

        /// <summary>
        /// API key to be used to access PubNub
        /// </summary>
        string APIKey { get; }

    }
}
