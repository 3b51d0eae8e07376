namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
  using Zenrovio.Rpc;

  /// <summary>
  /// Creates Rpc ClientChanne instances.
  /// </summary>
  internal static class ChannelFactory
  {
    /// <summary>
    /// Create a non-channel token client.
    /// </summary>
    /// <param name="channelName">Channel name.</param>
    /// <returns>The client channel.</returns>
    public static ClientChannel CreateClientChannel( string channelName ) 
    {
      // This channel has no address or host; it is only used to register the token channel below.
      return new ClientChannel( channelName );
    }

    /// <summary>
    /// Create a channel token client.
    /// </summary>
    /// <param name="address">The address.</param>
    /// <param name="channelName">Channel name.</param>
    /// <param name="hostName">The hostname.</param>
    /// <returns>The client channel.</returns>
    public static ClientChannel CreateClientChannel( string address, string hostName, string channelName )
    {
      ClientChannel registrationChannel = null;
      try
      {
        // The registration channel is disposed in every case, so the returned channel must not
        // need it after its constructor has run.
        registrationChannel = CreateClientChannel( channelName );
        return new ClientChannel( address, hostName, registrationChannel );
      }
      finally
      {
        if ( registrationChannel != null )
        {
          registrationChannel.Dispose();
        }
      }
    }
  }
}
