namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;

  /// <summary>
  /// Service channel class for wireless ProgrammerFacade that support connection optimizations.
  /// </summary>
  [SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Functionality cannot be cut further." )]
  internal class SessionChannel_WirelessOptimizations : SessionChannel_ChannelOptimizations
  {
    /// <summary>
    /// List of programmer channel addresses.
    /// </summary>
    private Dictionary<ProgrammerChannel, string> _channels = new Dictionary<ProgrammerChannel, string>();

    /// <summary>
    /// Holds cache connection status  retrieved from the host.
    /// </summary>
    private Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_WirelessOptimizations _connectionStatus;

    /// <summary>
    /// Initializes a new instance of the <see cref="SessionChannel_WirelessOptimizations"/> class.
    /// </summary>
    public SessionChannel_WirelessOptimizations()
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
        // Always fetches a fresh status, and GetConnectionStatus then decides whether to cache it.
        return GetConnectionStatus().GetConnectionStatusResponse.IsProgrammerConnected();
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
        // A local copy, so a concurrent reset of the field cannot null it between the check and
        // the use.
        Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_WirelessOptimizations connectionStatus = _connectionStatus;
        if ( connectionStatus == null )
        {
          connectionStatus = GetConnectionStatus();
        }

        return connectionStatus.GetConnectionStatusResponse.IsInstrumentConnected( channel );
      }
      catch ( Exception )
      {
        _connectionStatus = null;
        throw;
      }
    }

    /// <summary>
    /// Gets the programmer channel levels.
    /// </summary>
    /// <param name="Channel">The channel to check.</param>
    /// <param name="SignalLevel">The signal level.</param>
    /// <param name="NoiseLevel">The noise level.</param>
    /// <param name="BatteryLevel">The battery level.</param>
    /// <param name="BatteryPercent">The battery percent.</param>
    /// <param name="WirelessChannel">The wireless channel.</param>
    /// <param name="AlternateChannelID">The alternate channel ID.</param>
    /// <param name="BestDiscChannelID">The best disc channel ID.</param>
    /// <param name="LastTimeHeardFrom">The last time heard from.</param>
    /// <param name="Antenna">The antenna.</param>
    public override void GetProgrammerChannelLevels( ProgrammerChannel Channel, out byte SignalLevel, out byte NoiseLevel, out double BatteryLevel, out byte BatteryPercent, out ushort WirelessChannel, out ushort AlternateChannelID, out ushort BestDiscChannelID, out ushort LastTimeHeardFrom, out byte Antenna )
    {
      try
      {
        Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_WirelessOptimizations connectionStatus = _connectionStatus;
        if ( connectionStatus == null )
        {
          connectionStatus = GetConnectionStatus();
        }

        // The channel value is sent as the status lookup key; the casts below narrow the reply
        // fields to the caller's types.
        Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevelResponse respones = connectionStatus.GetWirelessChannelLevel( ( ulong )Channel );
        SignalLevel = ( byte )respones.SignalLevel;
        NoiseLevel = ( byte )respones.NoiseLevel;
        BatteryLevel = respones.BatteryLevel;
        BatteryPercent = ( byte )respones.BatteryPercent;
        WirelessChannel = ( ushort )respones.WirelessChannel;
        AlternateChannelID = ( ushort )respones.AlternateChannelId;
        BestDiscChannelID = ( ushort )respones.BestDiscChannelId;
        LastTimeHeardFrom = ( ushort )respones.LastTimeHeardFrom;
        Antenna = ( byte )respones.Antenna;
      }
      catch ( Exception )
      {
        _connectionStatus = null;
        throw;
      }
    }

    /// <summary>
    /// Sets the programmer channel.
    /// </summary>
    /// <param name="Channel">The channel.</param>
    /// <param name="Address">The address.</param>
    public override void SetProgrammerChannel( ProgrammerChannel Channel, string Address )
    {
      // The first address for a channel is kept; a later address for the same channel is not
      // stored here.
      if ( !_channels.ContainsKey( Channel ) )
      {
        _channels.Add( Channel, Address );
      }

      // The set of channels has changed, so the cached status may no longer cover it.
      _connectionStatus = null;
      base.SetProgrammerChannel( Channel, Address );
    }

    /// <summary>
    /// Perform required action when a programming error occurs.
    /// </summary>
    /// <param name="ex">The exception that occurred.</param>
    protected override void ProgrammingError( Exception ex )
    {
      _connectionStatus = null;
      base.ProgrammingError( ex );
    }

    /// <summary>
    /// Stops the instrument channel connection.
    /// </summary>
    /// <param name="Address">The address.</param>
    public override void StopOneConnection( string Address )
    {
      // UInt32.MaxValue marks "no channel found", so no real channel may use that value.
      ProgrammerChannel channel = ( ProgrammerChannel )UInt32.MaxValue;

      foreach ( KeyValuePair<ProgrammerChannel, string> item in _channels )
      {
        if ( item.Value == Address )
        {
          channel = item.Key;
          break;
        }
      }

      // Cast to long so the comparison with the unsigned marker is made numerically.
      if ( ( long )channel != UInt32.MaxValue )
      {
        _channels.Remove( channel );
      }

      base.StopOneConnection( Address );
    }

    /// <summary>
    /// Releases the session and frees up the programmers.
    /// </summary>
    public override void StopSession()
    {
      _channels.Clear();
      base.StopSession();
    }

    /// <summary>
    /// Gets the connection status.
    /// </summary>
    /// <returns>Connection status.</returns>
    private Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_WirelessOptimizations GetConnectionStatus()
    {
      // Starts as true, so a status with no registered channels is cached.
      bool success = true;
      Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_WirelessOptimizations result = Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_WirelessOptimizations.ParseFrom( Send( "GetConnectionStatus_WirelessOptimizations", null ) );
      try
      {
        // Ensure all channels are valid if all are not valid fall back to default behavior so the connection can reconnect
        foreach ( ProgrammerChannel channel in _channels.Keys )
        {
          try
          {
            // The loop stops at the first channel that is not connected or that throws.
            success = result.GetConnectionStatusResponse.IsInstrumentConnected( ( ulong )channel );
          }
          catch ( Exception )
          {
            success = false;
          }

          if ( !success )
          {
            break;
          }
        }

        return result;
      }
      finally
      {
        // The status is returned either way, but it is only cached when every registered channel
        // was connected, so a broken link is checked again next time.
        if ( success )
        {
          // Cache for Future use.
          _connectionStatus = result;
        }
        else
        {
          _connectionStatus = null;
        }
      }
    }
  }
}
