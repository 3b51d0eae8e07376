namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using Zenrovio.RemoteProgrammer.Protocol.Messages;

  /// <summary>
  /// A channel optimized for reducing identical server calls.
  /// </summary>
  [SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Many items are cached; Unable to reduce." )]
  internal class SessionChannel_CachingOptimizations : SessionChannel
  {
    /// <summary>
    /// The initialize protocol data.
    /// </summary>
    private InitializeProtocolResponse_CachingOptimizations _initialization;

    /// <summary>
    /// Holds a cache of the programmer version info.
    /// </summary>
    private Dictionary<string, Version> _programmerVersionInfo;

    /// <summary>
    /// Holds a cache of the supported modes.
    /// </summary>
    private Dictionary<SSI_Modes, bool> _supportedModes;

    /// <summary>
    /// Initializes a new instance of the <see cref="SessionChannel_CachingOptimizations"/> class.
    /// </summary>
    public SessionChannel_CachingOptimizations()
      : base()
    {
    }

    /// <summary>
    /// Initialize the target protocol.
    /// </summary>
    /// <param name="protocol">The target protocol.</param>
    public override void InitializeProtocol( ProtocolIdentifier protocol )
    {
      // The protocol goes as a 4-byte integer in little-endian order on x86, not as a protobuf
      // message.
      byte[] request = BitConverter.GetBytes( ( int )protocol );
      byte[] resp = Send( "InitializeProtocol_CachingOptimizations", request );

      // One call caches every version, serial, mode and length answer for the session; the getters
      // below send no further messages.
      _initialization = InitializeProtocolResponse_CachingOptimizations.ParseFrom( resp );
    }

    /// <summary>
    /// Gets the firmware version.
    /// </summary>
    /// <returns>Firmware version.</returns>
    public override string GetFirmwareVersion()
    {
      // Throws until InitializeProtocol has run, and again after Dispose clears the cache.
      CheckInitialized();
      return _initialization.FirmwareVersion;
    }

    /// <summary>
    /// Gets the hardware version.
    /// </summary>
    /// <returns>Hardware Version.</returns>
    public override string GetHardwareVersion()
    {
      CheckInitialized();
      return _initialization.HardwareVersion;
    }

    /// <summary>
    /// Gets the version infor for each programmer component.
    /// </summary>
    /// <returns>Dictionary of version info keyed by programmer component.</returns>
    public override Dictionary<string, Version> GetProgrammerVersionInfo()
    {
      CheckInitialized();

      // This data is cached to minimize messages
      if ( _programmerVersionInfo == null )
      {
        // Built only once from the cached response. A repeated component name would make Add
        // throw.
        _programmerVersionInfo = new Dictionary<string, Version>();
        foreach ( NameValuePair item in _initialization.ProgrammerVersionInfoList )
        {
          // A value that does not parse as a version throws here, and the cache stays partly
          // filled on later calls.
          _programmerVersionInfo.Add( item.Name, new Version( item.Value ) );
        }
      }
      return _programmerVersionInfo;
    }

    /// <summary>
    /// Gets the programmer's serial number.
    /// </summary>
    /// <returns>Programmer serial number.</returns>
    public override string GetSerialNumber()
    {
      CheckInitialized();
      return _initialization.SerialNumber;
    }

    /// <summary>
    /// Gets the maximum length of a message that the programmer can handle.
    /// </summary>
    /// <returns>The programmer's maximum message length.</returns>
    public override UInt32 MaximumMessageLength()
    {
      CheckInitialized();
      return _initialization.MaxMessageLength;
    }

    /// <summary>
    /// Checks to see of the mode is supported by the programmer.
    /// </summary>
    /// <param name="mode">The mode to check.</param>
    /// <returns>If the mode is supported.</returns>
    public override bool IsModeSupported( SSI_Modes mode )
    {
      CheckInitialized();
      // This data is cached to minimize messages
      if ( _supportedModes == null )
      {
        _supportedModes = new Dictionary<SSI_Modes, bool>();
        foreach ( SupportedMode item in _initialization.SupportedModesList )
        {
          // A repeated mode in the response would make Add throw.
          _supportedModes.Add( ( SSI_Modes )item.Mode, item.Supported );
        }
      }
      // A mode the programmer did not report counts as not supported.
      return _supportedModes.ContainsKey( mode ) && _supportedModes[ mode ];
    }

    /// <summary>
    /// Determines whether wireless SSI (extension) is supported.
    /// </summary>
    /// <returns>Value indicating if wireless SSI (extension) is supported.</returns>
    public override bool IsWirelessSSIExtSupported()
    {
      CheckInitialized();
      return this._initialization.WirelessSSIExtSupported;
    }

    /// <summary>
    /// Checks to see if the session has been initialized.
    /// throw exception if not initialized.
    /// </summary>
    private void CheckInitialized()
    {
      // This is the only guard; it keeps the getters from dereferencing a null response.
      if ( _initialization == null )
      {
        throw new ProgrammerInitializationException( "The programmer has not been initialized." );
      }
    }

    /// <summary>
    /// Releases remote resources and disposes of local resources.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();
      // Cleared after the base Dispose, so any getter called later throws
      // ProgrammerInitializationException.
      _initialization = null;
    }
  }
}
