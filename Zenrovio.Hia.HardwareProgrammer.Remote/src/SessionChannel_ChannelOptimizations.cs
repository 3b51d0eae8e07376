namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
  using System;
  using Zenrovio.RemoteProgrammer.Protocol.Messages;

  /// <summary>
  /// Service channel class for non-wireless ProgrammerFacade.
  /// </summary>
  [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Current functionality cannot be reduced" )]
  internal class SessionChannel_ChannelOptimizations : SessionChannel_CachingOptimizations
  {
    /// <summary>
    /// The modified device address (used to configure an unpowered instrument with all functions using a single address)
    /// </summary>
    private Int32 _deviceAddress;

    /// <summary>
    /// The active channel
    /// </summary>
    private UInt64 _activeChannel;

    /// <summary>
    /// Initializes a new instance of the <see cref="SessionChannel_ChannelOptimizations"/> class.
    /// </summary>
    public SessionChannel_ChannelOptimizations()
      : base()
    {
    }

    /// <summary>
    /// Set the active channel.
    /// </summary>
    /// <param name="channel">Active channel.</param>
    public override void SetActiveChannel( ulong channel )
    {
      // Every later request sends this channel, so it must be set before the reads and writes it
      // targets; it stays until set again.
      _activeChannel = channel;
    }

    /// <summary>
    /// Set the device address.
    /// </summary>
    /// <param name="address">The device address.</param>
    public override void SetDeviceAddress( int address )
    {
      // Sent with every later request in place of a per-call address, so one address serves all
      // functions until it is changed.
      _deviceAddress = address;
    }

    /// <summary>
    /// Get device input data.
    /// </summary>
    /// <param name="bufferOffset">Offset to the requested data.</param>
    /// <param name="length">The amount of data requested.</param>
    /// <param name="data">Buffer for the data.</param>
    /// <returns>Success.</returns>
    public override bool GetInputData( int bufferOffset, int length, ref byte[] data )
    {
      byte[] resp = null;
      // Only the buffer length is sent, not its contents; the host needs it to size the data it
      // returns.
      GetInputDataParams_ChannelOptimizations request = GetInputDataParams_ChannelOptimizations.Create( _deviceAddress, _activeChannel, bufferOffset, length, data.Length );
      try
      {
        resp = Send( "GetInputData_ChannelOptimizations", request.ToByteArray() );
      }
      catch ( Exception ex )
      {
        // Lets subclasses drop cached state before the exception goes on to the caller unchanged.
        ProgrammingError( ex );
        throw;
      }
      ReadResponse response = ReadResponse.ParseFrom( resp );
      // The returned data uses the same layout as the caller's buffer, so the source and
      // destination offsets are the same. For example, offset 4 and length 8 fill data[4..11] from
      // response bytes 4..11.
      Array.Copy( response.Data.ToByteArray(), bufferOffset, data, bufferOffset, length );
      return response.ReturnValue;
    }

    /// <summary>
    /// Set the output data.
    /// </summary>
    /// <param name="bufferOffset">The offset to the data.</param>
    /// <param name="length">Length of the data to set.</param>
    /// <param name="data">Data to set.</param>
    /// <returns>Success.</returns>
    public override bool SetOutputData( int bufferOffset, int length, byte[] data )
    {
      byte[] resp = null;
      SetOutputDataParams_ChannelOptimizations request = SetOutputDataParams_ChannelOptimizations.Create( _deviceAddress, _activeChannel, bufferOffset, length, data );
      try
      {
        resp = Send( "SetOutputData_ChannelOptimizations", request.ToByteArray() );
      }
      catch ( Exception ex )
      {
        ProgrammingError( ex );
        throw;
      }
      // The host replies with a bare boolean, not a protobuf message, so only the first byte is
      // read.
      return BitConverter.ToBoolean( resp, 0 );
    }

    /// <summary>
    /// Read data at an address.
    /// </summary>
    /// <param name="address">The address to read from.</param>
    /// <param name="length">The length to read.</param>
    /// <param name="destOffset">The destination offset</param>
    /// <param name="data">The data to receive the read data.</param>
    /// <returns>Success</returns>
    public override bool Read( int address, int length, int destOffset, ref byte[] data )
    {
      byte[] resp = null;
      // data.Length is sent so the host can return a buffer of the same size, which the copy below
      // indexes at destOffset.
      ReadParams_ChannelOptimizations request = ReadParams_ChannelOptimizations.Create( _deviceAddress, _activeChannel, address, length, destOffset, data.Length );
      try
      {
        resp = Send( "Read_ChannelOptimizations", request.ToByteArray() );
      }
      catch ( Exception ex )
      {
        ProgrammingError( ex );
        throw;
      }
      ReadResponse response = ReadResponse.ParseFrom( resp );
      // The copy fails if the response is shorter than destOffset + length, and the caller's
      // buffer keeps whatever it held before.
      Array.Copy( response.Data.ToByteArray(), destOffset, data, destOffset, length );
      return response.ReturnValue;
    }

    /// <summary>
    /// Read more.
    /// </summary>
    /// <param name="length">The length to read.</param>
    /// <param name="destOffset">The destination offset</param>
    /// <param name="data">The data to receive the read data.</param>
    /// <returns>Success</returns>
    public override bool ReadMore( int length, int destOffset, ref byte[] data )
    {
      byte[] resp = null;
      // There is no address here; the host carries on from where the last read stopped on this
      // channel.
      ReadMoreParams_ChannelOptimizations request = ReadMoreParams_ChannelOptimizations.Create( _deviceAddress, _activeChannel, length, destOffset, data.Length );
      try
      {
        resp = Send( "ReadMore_ChannelOptimizations", request.ToByteArray() );
      }
      catch ( Exception ex )
      {
        ProgrammingError( ex );
        throw;
      }
      ReadResponse response = ReadResponse.ParseFrom( resp );
      Array.Copy( response.Data.ToByteArray(), destOffset, data, destOffset, length );
      return response.ReturnValue;
    }

    /// <summary>
    /// Sends a command.
    /// </summary>
    /// <param name="commandType">Command type.</param>
    /// <returns>Success.</returns>
    public override bool SendCommand( int commandType )
    {
      byte[] resp = null;
      SendCommandParams_ChannelOptimizations request = SendCommandParams_ChannelOptimizations.Create( _deviceAddress, _activeChannel, commandType );
      try
      {
        resp = Send( "SendCommand_ChannelOptimizations", request.ToByteArray() );
      }
      catch ( Exception ex )
      {
        ProgrammingError( ex );
        throw;
      }
      // Same bare boolean reply as SetOutputData.
      return BitConverter.ToBoolean( resp, 0 );
    }

    /// <summary>
    /// Writes data.
    /// </summary>
    /// <param name="address">The address.</param>
    /// <param name="length">The length.</param>
    /// <param name="sourceOffset">The source offset.</param>
    /// <param name="data">The data.</param>
    /// <returns>Success.</returns>
    public override bool Write( int address, int length, int sourceOffset, byte[] data )
    {
      byte[] resp = null;
      WriteParams_ChannelOptimizations request = WriteParams_ChannelOptimizations.Create( _deviceAddress, _activeChannel, address, length, sourceOffset, data );
      try
      {
        resp = Send( "Write_ChannelOptimizations", request.ToByteArray() );
      }
      catch ( Exception ex )
      {
        ProgrammingError( ex );
        throw;
      }
      return BitConverter.ToBoolean( resp, 0 );
    }

    /// <summary>
    /// Writes data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns>Success</returns>
    public override bool WriteData( byte[] data )
    {
      byte[] resp = null;
      WriteDataParams_ChannelOptimizations request = WriteDataParams_ChannelOptimizations.Create( _deviceAddress, _activeChannel, data );
      try
      {
        resp = Send( "WriteData_ChannelOptimizations", request.ToByteArray() );
      }
      catch ( Exception ex )
      {
        ProgrammingError( ex );
        throw;
      }
      return BitConverter.ToBoolean( resp, 0 );
    }

    /// <summary>
    /// Writes data.
    /// </summary>
    /// <param name="writeAddress">The address to write the data.</param>
    /// <param name="reqLength">The length of the data to write.</param>
    /// <param name="reqDataOffset">The data offset.</param>
    /// <param name="reqData">The data to write.</param>
    /// <param name="respLength">The length of data to read at the readAddress.</param>
    /// <param name="respDataOffset">The resp data offset</param>
    /// <param name="respData">The resp data.</param>
    /// <returns>Success.</returns>
    public override bool WriteWithRead( int writeAddress, int reqLength, int reqDataOffset, byte[] reqData, int respLength, int respDataOffset, ref byte[] respData )
    {
      byte[] resp = null;
      // This overload has no read address, so the host picks where the response comes from.
      WriteWithReadParams1_ChannelOptimizations request = WriteWithReadParams1_ChannelOptimizations.Create( _deviceAddress, _activeChannel, writeAddress, reqLength, reqDataOffset, reqData, respLength, respDataOffset, respData.Length );
      try
      {
        resp = Send( "WriteWithRead1_ChannelOptimizations", request.ToByteArray() );
      }
      catch ( Exception ex )
      {
        ProgrammingError( ex );
        throw;
      }
      ReadResponse response = ReadResponse.ParseFrom( resp );
      // Only respLength bytes from respDataOffset are copied back; the rest of respData is left as
      // it was.
      Array.Copy( response.Data.ToByteArray(), respDataOffset, respData, respDataOffset, respLength );
      return response.ReturnValue;
    }

    /// <summary>
    /// Writes data and reads data as a result.
    /// </summary>
    /// <param name="writeAddress">The address to write the data.</param>
    /// <param name="reqLength">The length of the data to write.</param>
    /// <param name="reqDataOffset">The data offset.</param>
    /// <param name="reqData">The data to write.</param>
    /// <param name="readAddress">The read address.</param>
    /// <param name="respLength">The length of data to read at the readAddress.</param>
    /// <param name="respDataOffset">The resp data offset</param>
    /// <param name="respData">The resp data.</param>
    /// <returns>Success.</returns>
    public override bool WriteWithRead( int writeAddress, int reqLength, int reqDataOffset, byte[] reqData, int readAddress, int respLength, int respDataOffset, ref byte[] respData )
    {
      byte[] resp = null;
      WriteWithReadParams2_ChannelOptimizations request = WriteWithReadParams2_ChannelOptimizations.Create( _deviceAddress, _activeChannel, writeAddress, reqLength, reqDataOffset, reqData, readAddress, respLength, respDataOffset, respData.Length );
      try
      {
        resp = Send( "WriteWithRead2_ChannelOptimizations", request.ToByteArray() );
      }
      catch ( Exception ex )
      {
        ProgrammingError( ex );
        throw;
      }
      ReadResponse response = ReadResponse.ParseFrom( resp );
      Array.Copy( response.Data.ToByteArray(), respDataOffset, respData, respDataOffset, respLength );
      return response.ReturnValue;
    }

    /// <summary>
    /// Writes data with a status response.
    /// </summary>
    /// <param name="writeAddress">The address to write the data.</param>
    /// <param name="reqLength">The length of the data to write.</param>
    /// <param name="reqDataOffset">The data offset.</param>
    /// <param name="reqData">The data to write.</param>
    /// <param name="respDataOffset">The resp data buffer start offset.</param>
    /// <param name="respData">The resp data buffer that receives the results.</param>
    /// <returns>Success.</returns>
    public override bool WriteWithStatus( int writeAddress, int reqLength, int reqDataOffset, byte[] reqData, int respDataOffset, ref byte[] respData )
    {
      byte[] resp = null;
      WriteWithStatusParams_ChannelOptimizations request = WriteWithStatusParams_ChannelOptimizations.Create( _deviceAddress, _activeChannel, writeAddress, reqLength, reqDataOffset, reqData, respDataOffset, respData.Length );
      try
      {
        resp = Send( "WriteWithStatus_ChannelOptimizations", request.ToByteArray() );
      }
      catch ( Exception ex )
      {
        ProgrammingError( ex );
        throw;
      }
      ReadResponse response = ReadResponse.ParseFrom( resp );
      // Unlike the other reads, this copies everything from respDataOffset to the end of the
      // buffer, so the response must be at least respData.Length bytes long.
      Array.Copy( response.Data.ToByteArray(), respDataOffset, respData, respDataOffset, respData.Length - respDataOffset );
      return response.ReturnValue;
    }

    /// <summary>
    /// Sends the status command with read.
    /// </summary>
    /// <returns>The resposne data read.</returns>
    public override byte[] SendStatusCommandWithRead()
    {
      byte[] resp = null;
      SendStatusCommandWithReadParams_ChannelOptimizations request = SendStatusCommandWithReadParams_ChannelOptimizations.Create( _deviceAddress, _activeChannel );
      try
      {
        resp = Send( "SendStatusCommandWithRead_ChannelOptimizations", request.ToByteArray() );
      }
      catch ( Exception ex )
      {
        ProgrammingError( ex );
        throw;
      }
      // The raw reply is returned without being parsed, so the caller has to interpret its layout.
      return resp;
    }

    /// <summary>
    /// Perform required action when a programming error occurs.
    /// </summary>
    /// <param name="ex">The exception that occurred.</param>
    protected virtual void ProgrammingError( Exception ex )
    {
    }
  }
}
