namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using Zenrovio.Rpc;
  using Zenrovio.RemoteProgrammer.Protocol.Messages;

  /// <summary>
  /// Provides a default registration for registering a client with a host.
  /// </summary>
  internal class AdminChannel : IDisposable
  {
    /// <summary>
    /// Client used for instrument manager channel.
    /// </summary>
    private ClientChannel _clientChannel;

    /// <summary>
    /// Initializes a new instance of the <see cref="AdminChannel"/> class.
    /// </summary>
    /// <param name="address">The server address.</param>
    /// <param name="hostName">The host name.</param>
    public AdminChannel( string address, string hostName )
    {
      // "RegistrationChannel" names the channel used to register with the host before the token
      // channel is created.
      _clientChannel = ChannelFactory.CreateClientChannel( address, hostName, "RegistrationChannel" );
    }

    /// <summary>
    /// Send the packet.
    /// </summary>
    /// <param name="operation">The operation.</param>
    /// <param name="data">The data.</param>
    /// <returns>The response.</returns>
    private byte[] Send( string operation, byte[] data )
    {
      return _clientChannel.SendToHost( operation, data );
    }

    /// <summary>
    /// Begins sends the packet.
    /// </summary>
    /// <param name="operation">The operation.</param>
    /// <param name="data">The data.</param>
    /// <param name="callback">The callback.</param>
    /// <param name="state">Callers state.</param>
    private void BeginSend( string operation, byte[] data, AsyncCallback callback, object state ) 
    {
      _clientChannel.BeginSendToHost( operation, data, callback, state );
    }

    /// <summary>
    /// Ends the asynchronous operation.
    /// </summary>
    /// <param name="result">The async results.</param>
    /// <returns>The response.</returns>
    private byte[] EndAsync( IAsyncResult result )
    {
      return _clientChannel.EndSendToHost( result );
    }

    /// <summary>
    /// Gets the list of programmers.
    /// </summary>
    /// <returns>List of available programmers.</returns>
    public IList<ProgrammerInfo> GetProgrammers()
    {
      GetProgrammersRequest request = GetProgrammersRequest.Create();
      // An empty list means the host reported no programmers.
      return GetProgrammersResponse.ParseFrom( Send( "GetProgrammers", request.ToByteArray() ) ).ProgrammerInfosList;
    }

    /// <summary>
    /// Detects the specified programmer.
    /// </summary>
    /// <param name="programmerId">The programmer identifier.</param>
    /// <returns>Detected state.</returns>
    public bool Detect( Guid programmerId )
    {
      DetectRequest request = DetectRequest.Create( programmerId );
      return DetectResponse.ParseFrom( Send( "DetectProgrammer", request.ToByteArray() ) ).IsDetected;
    }

    /// <summary>
    /// Initiates the programming session.
    /// </summary>
    /// <param name="state">The programming session state.</param>
    public void InitiateProgrammingSession( InitiateProgrammingSessionState state )
    {
      InitiateProgrammingSessionRequest request = InitiateProgrammingSessionRequest.Create( state.MachineName, state.ProgrammerId, state.SessionId, state.Password, state.Cancel );
      // Asynchronous, and the reply is handled by the callback; a PENDING reply sends this request
      // again.
      BeginSend( "InitiateProgrammingSession", request.ToByteArray(), InitiateProgrammingSessionCallback, state );
    }

    /// <summary>
    /// Initiates the programming session callback.
    /// </summary>
    /// <param name="result">The result.</param>
    private void InitiateProgrammingSessionCallback( IAsyncResult result ) 
    {
      // The same state object travels through every retry, so its Completed flag is what stops the
      // loop.
      InitiateProgrammingSessionState state = ( InitiateProgrammingSessionState )result.AsyncState;

      try
      {
        InitiateProgrammingSessionResponse response = InitiateProgrammingSessionResponse.ParseFrom( EndAsync( result ) );
        switch ( response.Response )
        {
          // A cancelled session never calls state.Set; the caller has to see the cancellation
          // through its own state.
          case ResponseType.Canceled: // Session was cancelled
            break;
          case ResponseType.Denied: // Session was denied
            state.Set( new RemoteProgrammerException( "The remote programming session was denied.", RemoteProgrammerServerType.ProgrammingServer, RemoteProgrammerError.ProgrammerInUse ) );
            break;
          case ResponseType.BadPassword: // Control failed
            state.Set( new RemoteProgrammerException( "The password provided was incorrect.", RemoteProgrammerServerType.ProgrammingServer, RemoteProgrammerError.BadPassword ) );
            break;
          case ResponseType.Approved: // Session Opened returned the session name
            state.Set( response.ProgrammingSessionChannelName );
            break;
          case ResponseType.Pending:
            // The request is resent with no delay until the host answers something other than
            // PENDING or the state completes.
            if ( !state.Completed )
            {
              // Request the session again while it is still pending
              InitiateProgrammingSession( state );
            }
            break;
        }
      }
      catch ( Exception ex )
      {
        // Transport and parse failures go to the waiter instead of being lost on the callback
        // thread.
        state.Set( ex );
      }
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    public void Dispose()
    {
      if ( _clientChannel != null )
      {
        _clientChannel.Dispose();
      }
    }
  }
}
