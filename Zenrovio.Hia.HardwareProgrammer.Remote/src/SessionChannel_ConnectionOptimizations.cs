namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using Zenrovio.Rpc;
  using Zenrovio.RemoteProgrammer.Protocol.Messages;

  /// <summary>
  /// Service channel class for non-wireless ProgrammerFacade that supports connection optimizations.
  /// </summary>
  internal class SessionChannel_ConnectionOptimizations : SessionChannel_ChannelOptimizations
  {
    /// <summary>
    /// Holds cache connection status  retrieved from the host.
    /// </summary>
    private GetConnectionStatusResponse_ConnectionOptimizations _connectionStatus;

    /// <summary>
    /// Initializes a new instance of the <see cref="SessionChannel_ConnectionOptimizations"/> class.
    /// </summary>
    public SessionChannel_ConnectionOptimizations()
      : base()
    {
    }

    /// <summary>
    /// Determines whether programmer connected.
    /// </summary>
    /// <returns>Value indicating if the programmer is connected.</returns>
    public override bool IsProgrammerConnected()
    {
      try
      {
        // Always asks the host again, then refreshes the cache that IsInstrumentConnected reads.
        byte[] data = this.Send( "GetConnectionStatus_ConnectionOptimizations", null );
        _connectionStatus = GetConnectionStatusResponse_ConnectionOptimizations.ParseFrom( data );

        // Any failure, including a parse failure, clears the cache so the next query goes back to
        // the host.
        return _connectionStatus.IsProgrammerConnected();
      }
      catch ( Exception )
      {
        _connectionStatus = null;
        throw;
      }
    }

    /// <summary>
    /// Determines whether instrument connected.
    /// </summary>
    /// <param name="channel">The channel.</param>
    /// <returns>Value indicating if the instrument is connected.</returns>
    public override bool IsInstrumentConnected( UInt64 channel )
    {
      try
      {
        // Uses the status from the last programmer query or fresh fetch; it is only reloaded once
        // cleared.
        if ( _connectionStatus == null )
        {
          byte[] data = Send( "GetConnectionStatus_ConnectionOptimizations", null );
          _connectionStatus = GetConnectionStatusResponse_ConnectionOptimizations.ParseFrom( data );
        }

        return _connectionStatus.IsInstrumentConnected( channel );
      }
      catch ( Exception )
      {
        _connectionStatus = null;
        throw;
      }
    }

    /// <summary>
    /// Perform required action when a programming error occurs.
    /// </summary>
    /// <param name="ex">The exception that occurred.</param>
    protected override void ProgrammingError( Exception ex )
    {
      // After a failed device call the cached status is out of date, so the next connection query
      // asks the host again.
      _connectionStatus = null;
      base.ProgrammingError( ex );
    }
  }
}
