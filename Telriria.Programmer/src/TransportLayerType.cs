namespace Telriria.Programmer
{
	/// <summary>
	/// Transport layer types
	/// </summary>
	public enum TransportLayerType
	{
        /// <summary>
        /// The transport layer to be used locally when testing the developed SDK and Host on the same device
        /// </summary>
        LocalMockupTransport,
        /// <summary>
        /// Development Remote WebRTC based Transport Layer
        /// </summary>
        DevelopmentRemoteTransport,
        /// <summary>
        /// Staging Remote WebRTC based Transport Layer
        /// </summary>
        StagingRemoteTransport,
        /// <summary>
        /// Production Remote WebRTC based Transport Layer
        /// </summary>
        ProductionRemoteTransport
    }
}
