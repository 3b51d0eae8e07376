namespace Telriria.Programmer.Core.TransportLayer
{
    /// <summary>
    /// All errors that can occur while connecting to a transport peer.
    /// </summary>
    internal enum TransportLayerError
    {
        /// <summary>
        /// The given peer ID is not valid.
        /// </summary>
        InvalidPeerID,
        /// <summary>
        /// The remote connection attempt failed due to unknown reasons.
        /// </summary>
        ConnectionFailedUnknownError
    }
}
