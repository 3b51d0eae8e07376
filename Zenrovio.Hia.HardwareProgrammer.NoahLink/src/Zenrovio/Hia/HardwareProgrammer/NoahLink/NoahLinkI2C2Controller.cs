/*
 * Drives a NOAHlink interface as an I2C master for one hearing-aid side through the HI_I2C2Lib COM
 * driver, turning its asynchronous transfers into blocking calls. Login opens a driver session,
 * checks the kernel version and subscribes for events. Initialize_I2C then configures pins,
 * voltages, the read buffer and timing, and the transfer and reconfiguration methods need an open
 * session until Logout clears the handle. Each transfer resets one AutoResetEvent, starts a driver
 * call tagged with a side-specific user event ID, and waits up to five seconds for the UserEvent
 * callback to store the I2C result and signal. Driver ExternalExceptions keep their code in
 * HIMSAResult and are rethrown as ProgrammerNotRespondingException, while the other callbacks
 * forward battery, channel, power-off and system errors to the owning NoahLinkProgrammer.
 */
using System;
using NOAHlinkDRVLib;
using HI_I2C2Lib;
using System.Globalization;

using Zenrovio.Hia.Engineering;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Hia.HardwareProgrammer.NoahLink
{
  partial class NoahLinkI2C2Controller
  {
    #region I2C2 Interface Enumerations

    /// <summary>
    /// Passed to SetupI2C; both SetupI2C calls here use DoNotAppend.
    /// </summary>
    private enum I2CBufferRead
    {
      DoNotAppend = 0,
      Append = 1,
    };

    private enum I2CByteTimeout
    {
      Disable = 0,                 //Set the I2C Transaction byte timeout to disabled
      Minimum = 10,                //Set the I2C Transaction byte timeout to 10 uSec
      Default = 2314814,           //Set the I2C Transaction byte timeout to 500 mSec (0.5Sec)
      Maximum = 16777215,          //Set the I2C Transaction byte timeout to 3628 mSec (3.623Sec)
    };

    private enum I2CInitialTimeout
    {
      Disable = 0,                  //Set the I2C Transaction initial timeout to disabled
      Minimum = 10,                 //Set the I2C Transaction initial timeout to 10 uSec
      Default = 4629630,            //Set the I2C Transaction initial timeout to 1 Sec
      Maximum = 16777215,           //Set the I2C Transaction initial timeout to 3628 mSec (3.623Sec)
    };

    /// <summary>
    /// Passed to SetupI2C; both SetupI2C calls here use NACK.
    /// </summary>
    private enum I2CLastRead
    {
      ACK = 0,
      NACK = 1,
    };

    /// <summary>
    /// Codes arrive in Param2 of UserEvent and are stored in I2COperationResult. Write and Read map
    /// NACK, TIMEOUT and BUS_NOT_FREE to their own exception types and every other non-ACK code to
    /// ProtocolException. I2C_INVALID is the value the constructor stores before any transfer
    /// completes.
    /// </summary>
    private enum I2CResult
    {
      I2C_ACK = 0,
      I2C_NACK = 1,
      I2C_TIMEOUT = 2,
      I2C_NO_EMPTY_BUFFER = 3,
      I2C_INPUT_OVERFLOW = 4,
      I2C_BUS_NOT_FREE = 5,
      I2C_INVALID = 6,
    };

    /// <summary>
    /// Only FiveSeconds is used, as the wait limit in WaitForResponse, in the milliseconds
    /// WaitHandle.WaitAny takes.
    /// </summary>
    private enum I2CResponseWaitTime
    {
      OneSecond =     1000,
      ThreeSeconds =  3000,
      FiveSeconds =   5000,
      TenSeconds =    10000,
    };

    /// <summary>
    /// Bits is passed to ReceiveData, whose count argument Read gives in bits.
    /// </summary>
    private enum I2CStart
    {
      Bits = 0,
      Bytes = 1,
    }

    /// <summary>
    /// Tag carried by transfer requests and echoed in Param1 of UserEvent. GetUserEventID picks 254
    /// for side 0, 255 for side 1 and 0 for any other side value.
    /// </summary>
    private enum I2CUserEventID
    {
      NoResponseUserEventID = 0,
      LeftSideUserEventID = 254,
      RightSideUserEventID = 255,
    }
    #endregion

    #region NOAHlink Interface Enumerations
    
    /// <summary>
    /// Identifiers given to BeginMultiCmd to group configuration calls into a batch that
    /// EndMultiCmd closes.
    /// </summary>
    private enum MultiCommandIDs
    {
      I2CInitializationConfig = 1,
      ElectricalDetectConfig = 2,
      I2CCommunicationConfig = 3,
    };

    /// <summary>
    /// Cast to byte for the driver's enable flags, such as EnableBattVoltage and EnableIO.
    /// </summary>
    private enum NOAHlinkBoolean
    {
      FALSE = 0,
      TRUE = 1,
    };

    /// <summary>
    /// Pp/Pt pairs that TranslateI2CSpeed hands to SetI2CTiming for both transmit and receive. All
    /// three Pp members share the value 1, which C# enums allow, so only the Pt value differs
    /// between speeds.
    /// </summary>
    private enum NOAHlinkInterfaceSpeed
    {
      SLOW_TRANSMIT_Pp = 1,
      SLOW_TRANSMIT_Pt = 19,
      NORMAL_TRANSMIT_Pp = 1,
      NORMAL_TRANSMIT_Pt = 7,
      HIGH_TRANSMIT_Pp = 1,
      HIGH_TRANSMIT_Pt = 4,
    };

    /// <summary>
    /// Zero is the handle value that LoggedIn treats as no open session.
    /// </summary>
    private enum NOAHlinkLoginHandle
    {
      Invalid = 0,
    }

    private enum NOAHlinkTimeout
    {
      ShortestTimeout = 3000,
      Default =         5000,
    }

    private enum OutputVoltage
    {
      ElectricalDetect = 4,         // Minimum output voltage allowed by the specifications of the NOAHlink interface, set during Electrical Detect
      Default = 106,                //Output voltage is 1.25 V (default value), set during boot and all operations but Electrical Detect
    }
    #endregion

    #region Private Member Varaibles

    /// <summary>
    /// COM driver object created in the constructor and set to null by Logout; WriteToLog checks it
    /// for null, while the other methods use it directly.
    /// </summary>
    private HI_I2C2Lib.I2C2       m_I2C2Handle;
    /// <summary>
    /// Session handle from the driver's Login; every driver call passes it, and a nonzero value
    /// means logged in.
    /// </summary>
    private byte                  m_LoginHandle;
    private uint                  m_I2CDeviceAddress;
    private NoahLinkProgrammer.I2CInterfaceSpeed    m_I2CSpeed;
    private NoahLinkProgrammer    m_programmerHandle;
    /// <summary>
    /// A one-element array because WaitHandle.WaitAny takes an array; its single AutoResetEvent
    /// links the thread that receives UserEvent with the thread waiting in Write or Read.
    /// </summary>
    private System.Threading.AutoResetEvent[] m_ResponseSignal;
    /// <summary>
    /// Last I2C result code stored by UserEvent, read only after the wait completes.
    /// </summary>
    private int m_I2COperationResult;
    /// <summary>
    /// Last driver error code taken from an ExternalException or COMException, readable through
    /// GetHIMSAResult.
    /// </summary>
    private int m_HIMSAResult;
    /// <summary>
    /// Side as an int cast from the SIDE passed to Login; it stays 0 until a login completes, which
    /// GetUserEventID maps to the left-side ID.
    /// </summary>
    private int m_Side;
    private String                m_KernelVersion;
    private int m_FPGAVersion;
    private int m_BootloaderVersion;
    private String m_SerialNo;
    private String                m_FriendlyName;

    #endregion

    #region Public Methods

    /// <summary>
    /// Creates the driver object and the response event and puts every state field at its not-ready
    /// value. If an ExternalException is raised here, its code is kept and a
    /// ProgrammerNotInstalledException is thrown instead.
    /// </summary>
    public NoahLinkI2C2Controller( NoahLinkProgrammer ProgrammerHandle )
    {
      try
      {
        this.I2C2Handle = new I2C2();
        this.m_ResponseSignal = new System.Threading.AutoResetEvent[ 1 ];    
        // Created unsignaled, so no wait can succeed before a response has arrived.
        this.m_ResponseSignal[ 0 ] = new System.Threading.AutoResetEvent( false );
        this.m_programmerHandle = ProgrammerHandle;
        LoginHandle = (byte)NOAHlinkLoginHandle.Invalid;
        KernelVersion = null;
        I2CSpeed = NoahLinkProgrammer.I2CInterfaceSpeed.Invalid;
        I2COperationResult = (int)I2CResult.I2C_INVALID;
        I2CDevAddress = 128;
        HIMSAResult = 0;
      }
      catch (System.Runtime.InteropServices.ExternalException e)
      {
        HIMSAResult = e.ErrorCode;
        ProgrammerNotInstalledException notInstalledException = new ProgrammerNotInstalledException("The HIMSA NOAHLink driver is not installed.", e);
        throw notInstalledException;
      }
    } // End of Function - NoahLinkI2C2Controller

    /// <summary>
    /// Private, so outside code must supply a programmer handle.
    /// </summary>
    private NoahLinkI2C2Controller()
    {
    }

    /// <summary>
    /// Opens a session only when none is open. A second call while logged in returns true without
    /// touching the driver or the ref arguments. The driver fills StartAddress, EntryPointOffset
    /// and LoginHandle. ExternalExceptions become ProgrammerNotRespondingException carrying the
    /// driver's error text under HIMSAError.
    /// </summary>
    public bool Login( SIDE Side, bool NOAHlinkEvents, bool CodeReuse, ref int StartAddress, ref int EntryPointOffset, ref byte LoginHandle )
    {
      try
      {
        if( !LoggedIn() )
        {
           // Converts the flag to the 0 or 1 int that the driver's Login takes.
           int codeReuse;
          if (CodeReuse )
           {
             codeReuse = 1;
           }
           else
           {
             codeReuse = 0; 
           }

           // The LoginHandle parameter shadows the private property, so the next line uses this to
           // copy the driver's value into the property. The handle must be stored first because
           // every following step passes it.
           I2C2Handle.Login( MPEG_Options.MPEG_None, 0, 0, Side, codeReuse, ref StartAddress, ref EntryPointOffset, ref LoginHandle );
           this.LoginHandle = LoginHandle;
           WriteToLog( "  ZENROVIO: Login - Handle -> " + LoginHandle.ToString( CultureInfo.InvariantCulture ) );

           // Failures here are swallowed inside SetNOAHlinkTimeout, so login continues even if the
           // timeout cannot be set.
           SetNOAHlinkTimeout( 3000 );

           //Check Kernel Version of NOAHlink, must be Version 1.4 or greater.
           GetNOAHlinkInfo();
           // Logout runs before the throw, so the rejected session's handle is released, LoggedIn
           // turns false and the driver object is dropped.
           if( !IsKernelVersionValid() )
           {
             WriteToLog( "  ZENROVIO: Kernel Invalid - Version -> " + KernelVersion );
             Logout();
             throw new ProgrammerFirmwareNotSupportedException( "Invalid HIMSA software installed.", KernelVersion, "Version 1.4", null );
           }

           //Clear NOAHlink Event Log on Programmer.
           ClearHIMSAEventLog();

           //Subscribe for user events as this will enable us to moniter the asynchronous response 
           //from the I2C communication call.
           SubscribeForUserEvents();

           //Subscribe for the NOAHlink Events as instructed
           if( NOAHlinkEvents )
           {
             WriteToLog( "  ZENROVIO: Subscribe for NOAHlink Events" );
             SubscribeForNOAHlinkEvents();
           }
           
           // Side is recorded only after every earlier step succeeds; a login that throws leaves
           // the previous value in place.
           this.Side = (int)Side;
        }
        return( true );
      }
      catch( System.Runtime.InteropServices.ExternalException e )
    	{
        WriteToLog( "  ZENROVIO: Login Failure - Error -> " + I2C2Handle.GetErrorString( e.ErrorCode ) );
        HIMSAResult = e.ErrorCode;
        ProgrammerNotRespondingException ex = new ProgrammerNotRespondingException( "NOAHlink Communication Error", e );
        ex.AdditionalInformation.Add( "HIMSAError", I2C2Handle.GetErrorString( e.ErrorCode) );
        throw ex;
      }
    } // End of Function - Login

    /// <summary>
    /// Sends the whole I2C setup as one multi-command batch: battery and output voltage, clock pin
    /// 3 and data pin 4 levels and pulls, the read buffer, timing, the device address, and finally
    /// enabling IO. It needs a login and throws ProgrammerException without one. The speed and
    /// address arguments configure the hardware but are not stored in I2CSpeed or I2CDevAddress.
    /// </summary>
    public bool Initialize_I2C( uint I2CAddress, NoahLinkProgrammer.I2CInterfaceSpeed I2CSpeed, NoahLinkProgrammer.I2CTransferSize I2CMaxSize )
    {
      try
      {
        byte ppTransmit = 0;
        byte ptTransmit = 0;
        byte ppReceive = 0;
        byte ptReceive = 0;

        if( LoggedIn() )
        {
          // Receives the batch result from EndMultiCmd, which replaces this array through its out
          // parameter.
          Array  outArray = Array.CreateInstance( typeof( byte ), 1 );
          I2C2Handle.BeginMultiCmd( (byte)MultiCommandIDs.I2CInitializationConfig );
          I2C2Handle.SetBattVoltage( LoginHandle, VBATT.VBATT_1_35 );
          I2C2Handle.EnableBattVoltage( LoginHandle, (byte)NOAHlinkBoolean.TRUE );
          I2C2Handle.SetOutputVoltage( LoginHandle, (byte)OutputVoltage.Default );

		  //Set up the clock line
          I2C2Handle.SetIOSpecification( LoginHandle, IOState.Pin3LowLevel, LevelSelect.GND, Pull.HighImpedance );
          I2C2Handle.SetIOSpecification( LoginHandle, IOState.Pin3HighLevel, LevelSelect.PullUpDownResistor, Pull.PullUpVo500 );
          I2C2Handle.SetClockSpecification( LoginHandle, PIN.PIN3, CLOCK_TYPE.CLK_LH_TRANS, CLOCK_TERMINATION.EVEN );
          I2C2Handle.SetOutputDataLines( LoginHandle, PIN.PIN3, LEVEL.HIGH_LEVEL );

          //Set up the data line
          I2C2Handle.SetIOSpecification( LoginHandle, IOState.Pin4LowLevel, LevelSelect.GND, Pull.HighImpedance );
          I2C2Handle.SetIOSpecification( LoginHandle, IOState.Pin4HighLevel, LevelSelect.PullUpDownResistor, Pull.PullUpVo500 );
          I2C2Handle.SetIOSpecification( LoginHandle, IOState.Pin4DataInput, LevelSelect.PullUpDownResistor, Pull.HighImpedance );
          I2C2Handle.SetOutputDataLines( LoginHandle, PIN.PIN4, LEVEL.HIGH_LEVEL );

          //Allocate buffer for I2C Read operations
          I2C2Handle.AllocateInputBuffer( LoginHandle, NOAHlinkNumberOfWords((int)I2CMaxSize) );

          //Setup I2C Timing
          TranslateI2CSpeed( I2CSpeed, ref ppTransmit, ref ptTransmit, ref ppReceive, ref ptReceive );
          // Both byte timeouts use I2CByteTimeout.Default and the initial timeout uses
          // I2CInitialTimeout.Default. Transmit and receive get the same Pp/Pt pair from
          // TranslateI2CSpeed.
          I2C2Handle.SetI2CTiming( LoginHandle, ppTransmit, ptTransmit, (uint)I2CByteTimeout.Default, 
                                                ppReceive, ptReceive, (uint)I2CByteTimeout.Default,
                                                (uint)I2CInitialTimeout.Default);

          //Setup I2C Communication
          I2C2Handle.SetupI2C( LoginHandle, (byte)I2CBufferRead.DoNotAppend, (byte)I2CLastRead.NACK, (byte)I2CAddress );

          //Enable I2C Hardware
          I2C2Handle.EnableIO( LoginHandle, (byte)NOAHlinkBoolean.TRUE );
          // EnableIO sits inside the batch before this call, so switching the lines on is the last
          // configured step.
          I2C2Handle.EndMultiCmd( LoginHandle, 1, out outArray );
          WriteToLog( "  ZENROVIO: I2C Configuration Successful." );
          return( true );
        }
        else
        {
          throw new ProgrammerException( "Programmer is not open." );
        }
      }
      catch( System.Runtime.InteropServices.ExternalException e )
      {
        WriteToLog( "  ZENROVIO: I2C Configuration Failure - Error -> " + I2C2Handle.GetErrorString( e.ErrorCode ) );
        HIMSAResult = e.ErrorCode;
        ProgrammerNotRespondingException ex = new ProgrammerNotRespondingException( "NOAHlink Communication Error", e );
        ex.AdditionalInformation.Add( "HIMSAError", I2C2Handle.GetErrorString( e.ErrorCode) );
        throw ex;
      }
    } // End of Function - Initialize_I2C

    /// <summary>
    /// Ends the session if one is open, then resets the handle to Invalid and drops the driver
    /// object. The log line is written before the reset, so it shows the old handle. From then on
    /// WriteToLog does nothing because the driver object is null. With no session the method
    /// returns true without any driver call.
    /// </summary>
    public bool Logout()
    {
      try
      {
        if( LoggedIn() )
        {
          I2C2Handle.Logout( LoginHandle );
          WriteToLog( "  ZENROVIO: Logout - Handle -> " + LoginHandle.ToString( CultureInfo.InvariantCulture ) );
          LoginHandle = (byte)NOAHlinkLoginHandle.Invalid;
          I2C2Handle = null;
        }
        return( true );
      }
      catch( System.Runtime.InteropServices.ExternalException e )
      {
        WriteToLog( "  ZENROVIO: Logout Failure - Error -> " + I2C2Handle.GetErrorString( e.ErrorCode ) );
        HIMSAResult = e.ErrorCode;
        ProgrammerNotRespondingException ex = new ProgrammerNotRespondingException( "NOAHlink Communication Error", e );
        ex.AdditionalInformation.Add( "HIMSAError", I2C2Handle.GetErrorString( e.ErrorCode ) );
        throw ex;
      }
    } // End of Function - Logout

    /// <summary>
    /// Sends length bytes starting at data[sourceOffset] and blocks until the callback reports a
    /// result or five seconds pass. It returns true only on ACK; any other result code throws an
    /// exception chosen by code, and no response throws ProgrammerNotRespondingException.
    /// Array.Copy raises ArgumentNullException or ArgumentException for a null array or a range
    /// past the end of data, and these pass the ExternalException handler unchanged.
    /// </summary>
    public bool Write( int sourceOffset, int length, byte[] data )
    {
      try
      {
        if( LoggedIn() )
        {
          // The driver counts in bits, so 4 bytes go out as 32 bits.
          int numberOfBits = length * 8;
          //outArray is a byte[] associated with the NOAHlink DLL it is an odd implementation but 
          //for better or worse this is how the DLL Provider implemented the interface.
          Array outArray = Array.CreateInstance( typeof( byte ), length );
          Array.Copy( data, sourceOffset, outArray, 0, length );
          // The event is reset before SendData rather than after. A reset after the send could
          // erase a response that arrives at once, and a stale signal from an earlier transfer
          // could end the wait early.
          ClearResponsAvailable();
          I2C2Handle.SendData( LoginHandle, GetUserEventID(), numberOfBits, ref outArray );
          bool responseAvailable = WaitForResponse();
          if( responseAvailable )
          {
            // Safe to read here because UserEvent stores the result before it signals the event.
            if( I2COperationResult == (int)I2CResult.I2C_ACK )
            {
              WriteToLog( "  ZENROVIO: I2C SendData Result -> " + TranslateI2CError( I2COperationResult ) );
            }
            else
            { 
              WriteToLog( "  ZENROVIO: I2C SendData Communication Failure - Error -> " + TranslateI2CError( I2COperationResult ) );
              switch( I2COperationResult )
              {
                case (int)I2CResult.I2C_NACK:
                  NoAcknowledgementException naex =  new NoAcknowledgementException( (ulong)this.Side, "Aid Write Communication Error", null ); 
                  naex.AdditionalInformation.Add( "ProtocolError", TranslateI2CError( I2COperationResult ) );
                  throw naex;
                case (int)I2CResult.I2C_TIMEOUT:
                  TimeoutException tex = new TimeoutException( (ulong)this.Side, "Aid Write Communication Error", null );
                  tex.AdditionalInformation.Add( "ProtocolError", TranslateI2CError( I2COperationResult ) );
                  throw tex;
                case (int)I2CResult.I2C_BUS_NOT_FREE:
                  BusErrorException bex = new BusErrorException( (ulong)this.Side, "Aid Write Communication Error", null ); 
                  bex.AdditionalInformation.Add( "ProtocolError", TranslateI2CError( I2COperationResult ) );
                  throw bex;
                // INPUT_OVERFLOW, NO_EMPTY_BUFFER, INVALID and any unknown code all become
                // ProtocolException.
                default:
                  ProtocolException pex = new ProtocolException( (ulong)this.Side, "Aid Write Communication Error", null );
                  pex.AdditionalInformation.Add( "ProtocolError", TranslateI2CError( I2COperationResult ) );
                  throw pex;
              }
            }
            return( true );
          }
          else
          {
            WriteToLog( "  ZENROVIO: I2C SendData Communication Timeout." );
            ProgrammerNotRespondingException pnrex = new ProgrammerNotRespondingException( "NOAHlink Timeout Error", null );
            pnrex.AdditionalInformation.Add( "TimoutError", "No response received from the NOAHlink within the timeout period." );
            throw pnrex;
          }
        }
        else
        {
          throw new ProgrammerException( "Programmer is not open." );
        }
      }
      catch( System.Runtime.InteropServices.ExternalException e )
      {
        WriteToLog( "  ZENROVIO: Write Failure - Error -> " + I2C2Handle.GetErrorString( e.ErrorCode ) );
        HIMSAResult = e.ErrorCode;
        ProgrammerNotRespondingException ex = new ProgrammerNotRespondingException( "NOAHlink Communication Error", e );
        ex.AdditionalInformation.Add( "HIMSAError", I2C2Handle.GetErrorString( e.ErrorCode ) );
        throw ex;
      }
    } // End of Function - Write

    /// <summary>
    /// Requests length bytes from the device into data starting at destOffset, using the same
    /// reset, send, wait and error mapping as Write. On ACK the driver's input buffer is fetched
    /// and copied without its first three bytes; for example, length 2 copies buffer bytes 3 and 4
    /// into data[destOffset] and data[destOffset + 1].
    /// </summary>
    public bool Read( int destOffset, int length, byte[] data )
    {
      try
      {
        if( LoggedIn() )
        {
          Array inArray;
          ClearResponsAvailable();
          int numberOfBits = length * 8;
          // The count is given in bits, so length 2 requests 16 bits.
          I2C2Handle.ReceiveData( LoginHandle, GetUserEventID(), numberOfBits, (byte)I2CStart.Bits );
          bool responseAvailable = WaitForResponse();
          if( responseAvailable )
          {
            if( I2COperationResult == (int)I2CResult.I2C_ACK )
            {
              inArray = Array.CreateInstance( typeof( byte ), length );
              // The out parameter replaces inArray with the driver's buffer.
              I2C2Handle.GetInputBuffer( LoginHandle, out inArray );
              Array.Copy( inArray, 3, data, destOffset, length );
              WriteToLog( "  ZENROVIO: I2C ReceiveData Result -> " + TranslateI2CError( I2COperationResult ) );
              return( true );
            }
            else
            {
              WriteToLog( "  ZENROVIO: I2C ReceiveData Communication Failure - Error -> " + TranslateI2CError( I2COperationResult ) );
              switch( I2COperationResult )
              {
                case (int)I2CResult.I2C_NACK:
                  NoAcknowledgementException naex =  new NoAcknowledgementException( (ulong)this.Side, "Aid Read Communication Error", null ); 
                  naex.AdditionalInformation.Add( "ProtocolError", TranslateI2CError( I2COperationResult ) );
                  throw naex;
                case (int)I2CResult.I2C_TIMEOUT:
                  TimeoutException tex = new TimeoutException( (ulong)this.Side, "Aid Read Communication Error", null ); 
                  tex.AdditionalInformation.Add( "ProtocolError", TranslateI2CError( I2COperationResult ) );
                  throw tex;
                case (int)I2CResult.I2C_BUS_NOT_FREE:
                  BusErrorException bex = new BusErrorException( (ulong)this.Side, "Aid Read Communication Error", null ); 
                  bex.AdditionalInformation.Add( "ProtocolError", TranslateI2CError( I2COperationResult ) );
                  throw bex;
                default:
                  ProtocolException pex = new ProtocolException( (ulong)this.Side, "Aid Read Communication Error", null ); 
                  pex.AdditionalInformation.Add( "ProtocolError", TranslateI2CError( I2COperationResult ) );
                  throw pex;
              }
            }
          }
          else
          {
            WriteToLog( "  ZENROVIO: I2C ReceiveData Communication Timeout." );
            ProgrammerNotRespondingException pnrex = new ProgrammerNotRespondingException( "NOAHlink Timeout Error", null );
            pnrex.AdditionalInformation.Add( "TimoutError", "No response received from the NOAHlink within the timeout period." );
            throw pnrex;
          }
        }
        else
        {
          throw new ProgrammerException( "Programmer is not open." );
        }
      }
      catch( System.Runtime.InteropServices.ExternalException e )
      {
        WriteToLog( "  ZENROVIO: Read Failure - Error -> " + I2C2Handle.GetErrorString( e.ErrorCode ) );
        HIMSAResult = e.ErrorCode;
        ProgrammerNotRespondingException ex = new ProgrammerNotRespondingException( "NOAHlink Communication Error", e );
        ex.AdditionalInformation.Add( "HIMSAError", I2C2Handle.GetErrorString( e.ErrorCode) );
        throw ex;
      }
    } // End of Function - Read

    /// <summary>
    /// Reprograms only the device address, with the same buffer and last-read options as
    /// Initialize_I2C and outside any multi-command batch. I2CDevAddress is updated only after the
    /// driver call returns. The byte cast keeps the low eight bits, so 0x1A0 is sent as 0xA0.
    /// </summary>
    public bool SetI2CAddress( uint DeviceAddress )
    {
      try
      {
        if( LoggedIn() )
        {
          I2C2Handle.SetupI2C( LoginHandle, (byte)I2CBufferRead.DoNotAppend, (byte)I2CLastRead.NACK, (byte)DeviceAddress );
          I2CDevAddress = DeviceAddress;
          return( true );
        }
        else
        {
          throw new ProgrammerException( "Programmer is not open." );
        }
      }
      catch( System.Runtime.InteropServices.ExternalException e )
      {
        WriteToLog( "  ZENROVIO: Set I2C Address Failure - Error -> " + I2C2Handle.GetErrorString( e.ErrorCode ) );
        HIMSAResult = e.ErrorCode;
        ProgrammerNotRespondingException ex = new ProgrammerNotRespondingException( "NOAHlink Communication Error", e );
        ex.AdditionalInformation.Add( "HIMSAError", I2C2Handle.GetErrorString( e.ErrorCode) );
        throw ex;
      }
    } // End of Function - SetI2CAddress

    /// <summary>
    /// Reapplies timing with the same default timeouts that Initialize_I2C uses; the chosen speed
    /// is not stored in I2CSpeed. Speeds other than the three named ones fall back to the 100 kbps
    /// values.
    /// </summary>
    public bool SetI2CInterfaceSpeed( NoahLinkProgrammer.I2CInterfaceSpeed I2CSpeed )
    {
      try
      {
        byte ppTransmit = 0;
        byte ptTransmit = 0;
        byte ppReceive = 0;
        byte ptReceive = 0;

        if( LoggedIn() )
        {
          //Setup I2C Timing
          TranslateI2CSpeed( I2CSpeed, ref ppTransmit, ref ptTransmit, ref ppReceive, ref ptReceive );
          I2C2Handle.SetI2CTiming( LoginHandle, ppTransmit, ptTransmit, (uint)I2CByteTimeout.Default,
                                                ppReceive, ptReceive, (uint)I2CByteTimeout.Default, (uint)I2CInitialTimeout.Default );
          return( true );
        }
        else
        {
          throw new ProgrammerException( "Programmer is not open." );
        }
      }
      catch( System.Runtime.InteropServices.ExternalException e )
      {
        WriteToLog( "  ZENROVIO: Set I2C Interface Speed Failure - Error -> " + I2C2Handle.GetErrorString( e.ErrorCode ) );
        HIMSAResult = e.ErrorCode;
        ProgrammerNotRespondingException ex = new ProgrammerNotRespondingException( "NOAHlink Communication Error", e );
        ex.AdditionalInformation.Add( "HIMSAError", I2C2Handle.GetErrorString( e.ErrorCode) );
        throw ex;
      }
    } // End of Function - SetI2CInterfaceSpeed

    /// <summary>
    /// Reconfigures data pin 4 as a pulled-down input at the ElectricalDetect output voltage,
    /// samples the input lines, then restores the pin and voltage settings of Initialize_I2C before
    /// deciding. A device counts as connected only when the second input value equals 1. It needs a
    /// login and throws ProgrammerException without one.
    /// </summary>
    public bool IsDeviceConnected()
    {
      try
      {
        //Electrical Detect Response Value
        bool isDeviceConnected = false;
        if( LoggedIn() )
        {
          this.WriteToLog( "  ZENROVIO: IsDeviceConnected on side -> " + this.Side );
          byte input1;
          byte input2;
          // Filled by EndMultiCmd through its out parameter.
          Array outArray = Array.CreateInstance( typeof( byte ), (byte)1 );

          I2C2Handle.BeginMultiCmd( (byte)MultiCommandIDs.ElectricalDetectConfig );
          I2C2Handle.SetIOSpecification( LoginHandle, IOState.Pin4HighLevel, LevelSelect.PullUpDownResistor, Pull.HighImpedance );
          I2C2Handle.SetOutputDataLines( LoginHandle, PIN.PIN4, LEVEL.LOW_LEVEL );
          I2C2Handle.SetIOSpecification( LoginHandle, IOState.Pin4DataInput, LevelSelect.PullUpDownResistor, Pull.PullDownGND20 );
          I2C2Handle.SetOutputVoltage( LoginHandle, (byte)OutputVoltage.ElectricalDetect );
          I2C2Handle.EndMultiCmd( LoginHandle, 1, out outArray );

          // The lines are read twice in a row; the second call overwrites both outputs, so only
          // its values decide the result.
          I2C2Handle.GetInputDataLines( LoginHandle, out input1, out input2 );
          I2C2Handle.GetInputDataLines( LoginHandle, out input1, out input2 );

          // Restores pin 4 and the default voltage in a separate batch before the check, so the
          // line is left set for I2C whether or not a device is found.
          I2C2Handle.BeginMultiCmd( (byte)MultiCommandIDs.I2CCommunicationConfig );
          I2C2Handle.SetOutputVoltage( LoginHandle, (byte)OutputVoltage.Default );
          I2C2Handle.SetIOSpecification( LoginHandle, IOState.Pin4HighLevel, LevelSelect.PullUpDownResistor, Pull.PullUpVo500 );
          I2C2Handle.SetOutputDataLines( LoginHandle, PIN.PIN4, LEVEL.HIGH_LEVEL );
          I2C2Handle.SetIOSpecification( LoginHandle, IOState.Pin4DataInput, LevelSelect.PullUpDownResistor, Pull.HighImpedance );
          I2C2Handle.EndMultiCmd( LoginHandle, 1, out outArray );
          if( input2 == 1 ) 
          {
            isDeviceConnected = true;
          }
        }
        else
        {
          throw new ProgrammerException( "Programmer is not open." );
        }
        return( isDeviceConnected );
      }
      catch( System.Runtime.InteropServices.ExternalException e )
      {
        WriteToLog( "  ZENROVIO: IsDeviceConnected Failure - Error -> " + I2C2Handle.GetErrorString( e.ErrorCode ) );
        HIMSAResult = e.ErrorCode;
        ProgrammerNotRespondingException ex = new ProgrammerNotRespondingException( "NOAHlink Communication Error", e );
        ex.AdditionalInformation.Add( "HIMSAError", I2C2Handle.GetErrorString( e.ErrorCode ) );
        throw ex;
      }
    } // End of Function - IsDeviceConnected

    /// <summary>
    /// Checks the link by issuing EnableIO and returns true whenever that call completes, so the
    /// method never returns false. With no session, or on a driver error, it throws
    /// ProgrammerNotRespondingException; the driver-error case adds no HIMSAError detail.
    /// </summary>
    public bool PingNOAHlink()
    {
      try
      {
        bool isNOAHlinkConnected = false;
        this.WriteToLog( "  ZENROVIO: PingNOAHlink Enter.");
        if( LoggedIn() )
        {
          //Send Simple I2C Command to NOAHlink
          I2C2Handle.EnableIO( LoginHandle, (byte)NOAHlinkBoolean.TRUE );
          isNOAHlinkConnected = true;
        }
        else
        {
          this.WriteToLog( "  ZENROVIO: PingNOAHlink Exit - VIA EXCEPTION.");
          ProgrammerNotRespondingException pex = new ProgrammerNotRespondingException( "Programmer Not Open.", null );
          throw pex;
        }
        this.WriteToLog( "  ZENROVIO: PingNOAHlink Exit." );
        return( isNOAHlinkConnected );
      }
      catch( System.Runtime.InteropServices.ExternalException e )
      {
        WriteToLog( "  ZENROVIO: PingNOAHlink Failure - Error -> " + I2C2Handle.GetErrorString( e.ErrorCode ) );
        HIMSAResult = e.ErrorCode;
        this.WriteToLog( "  ZENROVIO: PingNOAHlink Exit - VIA EXCEPTION.");
        ProgrammerNotRespondingException ex = new ProgrammerNotRespondingException( "Programmer Communication Error.", e );
        throw ex;
      }
    } // End of Function - PingNOAHlink

    /// <summary>
    /// Rounds a byte count up to whole three-byte words: 9 gives 3, 10 gives 3 plus one for the
    /// remainder, which is 4, and 0 gives 0.
    /// </summary>
    public int NOAHlinkNumberOfWords( int NumberOfBytes )
    {
      int numberOfWords = NumberOfBytes / 3;
      if( NumberOfBytes % 3 != 0 )
        numberOfWords++;
      return( numberOfWords );
    }

    /// <summary>
    /// Describes the last transfer result. Before any transfer it gives the invalid-code text,
    /// because the constructor stores I2C_INVALID.
    /// </summary>
    public String GetI2CResult()
    {
      return( TranslateI2CError( I2COperationResult ) );
    }
    
    /// <summary>
    /// Uses the driver to turn the stored HIMSAResult code into text.
    /// </summary>
    public String GetHIMSAResultString()
    {
      return( I2C2Handle.GetErrorString( HIMSAResult ) );
    }
    
    public int GetHIMSAResult()
    {
      return( HIMSAResult );
    }
    
    /// <summary>
    /// Forwards the text to the driver's log; messages are dropped once Logout has cleared the
    /// driver object.
    /// </summary>
    public void WriteToLog( string Data )
    {
      if( I2C2Handle != null )
        I2C2Handle.WriteToLog( Data );
    }
    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Sets the driver timeout for the current session through the NOAHlink indexer keyed by the
    /// login handle. A COMException is logged and kept in HIMSAResult but not rethrown, so the
    /// caller carries on. With no session nothing happens.
    /// </summary>
    private void SetNOAHlinkTimeout( int Timeout )
    {
      try
      {
        if( LoggedIn() )
        {
          NOAHlink lib = new NOAHlink();
          lib[ LoginHandle ] = Timeout;
        }
      }
      catch( System.Runtime.InteropServices.COMException e )
      {
        BasicLogManager.GetLogger( GetType() ).SwallowedExceptionDebug( 1, "", e ); 
        WriteToLog( "  ZENROVIO: SetNOAHlinkTimeout Failure - Error -> " + I2C2Handle.GetErrorString( e.ErrorCode ) );
        HIMSAResult = e.ErrorCode;
      }
    } // End of Function - SetNOAHlinkTimeout

    /// <summary>
    /// Reads the NOAHlink event log text and copies it into the driver log after a heading line,
    /// without checking for a login. ExternalExceptions become ProgrammerNotRespondingException.
    /// </summary>
    private void ClearHIMSAEventLog()
    {
      try
      {
        String logData;
        NOAHlink lib = new NOAHlink();
        logData = lib.EventLog;
        WriteToLog( "  ZENROVIO: ClearHIMSAEventLog ** NOAHlink Event Log" );
        WriteToLog( logData );
      }
      catch( System.Runtime.InteropServices.ExternalException e )
    	{
        WriteToLog( "  ZENROVIO: Clear HIMSA Event Log Failure - Error -> " + I2C2Handle.GetErrorString( e.ErrorCode ) );
        HIMSAResult = e.ErrorCode;
        ProgrammerNotRespondingException ex = new ProgrammerNotRespondingException( "NOAHlink Communication Error", e );
        ex.AdditionalInformation.Add( "HIMSAError", I2C2Handle.GetErrorString( e.ErrorCode) );
        throw ex;
      }
    } // End of Function - ClearHIMSAEventLog

    /// <summary>
    /// Queries system and hardware information and keeps the kernel version, serial number,
    /// friendly name, FPGA version and bootloader version in the public properties; the other
    /// returned values are not stored. Login checks the KernelVersion set here with
    /// IsKernelVersionValid right afterwards.
    /// </summary>
    private void GetNOAHlinkInfo()
    {
      try
      {
        String kv;
        String psv;
        String serialNumber;
        String friendlyName;
        ConnectStatusEnum connectStatus;
        NOAHlink lib = new NOAHlink();
        lib.GetSystemInfo( LoginHandle, out kv, out psv, out serialNumber, out friendlyName, out connectStatus );
        this.KernelVersion = kv;
        this.SerialNumber = serialNumber;
        this.FriendlyName = friendlyName;

        int fpgaVersion;
        int bootloaderVersion;
        string softDeviceSV;
        int buildNumber;
        lib.GetHardwareInfo( out fpgaVersion, out bootloaderVersion, out softDeviceSV, out buildNumber );
        FPGAVersion = fpgaVersion;
        BootloaderVersion = bootloaderVersion; 
      }
      catch( System.Runtime.InteropServices.ExternalException e )
      {
        WriteToLog( "  ZENROVIO: Get NOAHlink Information Failure - Error -> " + I2C2Handle.GetErrorString( e.ErrorCode ) );
        HIMSAResult = e.ErrorCode;
        ProgrammerNotRespondingException ex = new ProgrammerNotRespondingException( "NOAHlink Communication Error", e );
        ex.AdditionalInformation.Add( "HIMSAError", I2C2Handle.GetErrorString( e.ErrorCode) );
        throw ex;
      }
    } // End of Function - GetNOAHlinkInfo

    /// <summary>
    /// Fills all four timing bytes for a speed, and transmit and receive always get the same pair.
    /// Any speed other than the three named ones, including Invalid, gets the 100 kbps values.
    /// </summary>
    private void TranslateI2CSpeed( NoahLinkProgrammer.I2CInterfaceSpeed I2CSpeed, ref byte PpTransmit, ref byte PtTransmit,
                                                                                   ref byte PpReceive, ref byte PtReceive )
    {
      //Set Virtual Prescalar and Virtual Timer to the HIMSA Default Values
      switch ( I2CSpeed )
      {
        case NoahLinkProgrammer.I2CInterfaceSpeed.Speed_100Kbps:
          PpTransmit = (byte)NOAHlinkInterfaceSpeed.SLOW_TRANSMIT_Pp;
          PtTransmit = (byte)NOAHlinkInterfaceSpeed.SLOW_TRANSMIT_Pt;
          PpReceive = (byte)NOAHlinkInterfaceSpeed.SLOW_TRANSMIT_Pp;
          PtReceive = (byte)NOAHlinkInterfaceSpeed.SLOW_TRANSMIT_Pt;
          break;
        case NoahLinkProgrammer.I2CInterfaceSpeed.Speed_250Kbps:
          PpTransmit = (byte)NOAHlinkInterfaceSpeed.NORMAL_TRANSMIT_Pp;
          PtTransmit = (byte)NOAHlinkInterfaceSpeed.NORMAL_TRANSMIT_Pt;
          PpReceive = (byte)NOAHlinkInterfaceSpeed.NORMAL_TRANSMIT_Pp;
          PtReceive = (byte)NOAHlinkInterfaceSpeed.NORMAL_TRANSMIT_Pt;
          break;
        case NoahLinkProgrammer.I2CInterfaceSpeed.Speed_400Kbps:
          PpTransmit = (byte)NOAHlinkInterfaceSpeed.HIGH_TRANSMIT_Pp;
          PtTransmit = (byte)NOAHlinkInterfaceSpeed.HIGH_TRANSMIT_Pt;
          PpReceive = (byte)NOAHlinkInterfaceSpeed.HIGH_TRANSMIT_Pp;
          PtReceive = (byte)NOAHlinkInterfaceSpeed.HIGH_TRANSMIT_Pt;
          break;
        default:
          PpTransmit = (byte)NOAHlinkInterfaceSpeed.SLOW_TRANSMIT_Pp;
          PtTransmit = (byte)NOAHlinkInterfaceSpeed.SLOW_TRANSMIT_Pt;
          PpReceive = (byte)NOAHlinkInterfaceSpeed.SLOW_TRANSMIT_Pp;
          PtReceive = (byte)NOAHlinkInterfaceSpeed.SLOW_TRANSMIT_Pt;
          break;
      }
    } // End of Function - TranslateI2CSpeed

    /// <summary>
    /// Turns a result code into text for logs and exception details; I2C_INVALID and any unlisted
    /// code give the invalid-code text.
    /// </summary>
    private String TranslateI2CError( int I2CError )
    {
      switch ( I2CError )
      {
        case (int)I2CResult.I2C_ACK:
          return( "Transmission/Reception succeeded." );
        case (int)I2CResult.I2C_BUS_NOT_FREE:
          return( "I2C bus was not ready (SCL or SDA was kept low by the slave) when the transmission started." );
        case (int)I2CResult.I2C_INPUT_OVERFLOW:
          return( "Input buffer overflow." );
        case (int)I2CResult.I2C_NACK:
          return( "NACK was observed on the I2C bus (At least one ACK bit was high)." );
        case (int)I2CResult.I2C_NO_EMPTY_BUFFER:
          return( "The input buffer is full." );
        case (int)I2CResult.I2C_TIMEOUT:
          return( "A timeout has occurred." );
        default:
          return( "Invalid I2C Error Code." );
      }
    } // End of Function - TranslateI2CError
    
    /// <summary>
    /// Maps Side to the user event ID that transfers carry and UserEvent matches; for example, Side
    /// 1 gives 255.
    /// </summary>
    private byte GetUserEventID()
    {
      if (Side == 0)
      {
        return ( (byte)I2CUserEventID.LeftSideUserEventID );
      }
      else if (Side == 1)
      {
        return ( (byte)I2CUserEventID.RightSideUserEventID );
      }
      else
      {
        return ( (byte)I2CUserEventID.NoResponseUserEventID );
      }
    } // End of Function - GetUserEventID
    
    /// <summary>
    /// Rejects a null version, and any version whose first character is '1' and whose third
    /// character is '1', '2' or '3'; everything else passes. For example, "1.3" fails, while "1.4"
    /// and "2.1" pass.
    /// </summary>
    private bool IsKernelVersionValid()
    {
      if( KernelVersion != null )
      {
        if( KernelVersion[ 0 ] == '1' )
        {
          if( KernelVersion[ 2 ] == '1' || KernelVersion[ 2 ] == '2' || KernelVersion[ 2 ] == '3' )
            return( false );
        }     
        return( true );
      }
      else
      {
        return( false );
      }
    } // End of Function - IsKernelVersionValid

    /// <summary>
    /// Session test used before driver work: a handle of 0 means not logged in.
    /// </summary>
    private bool LoggedIn()
    {
      if( LoginHandle == (byte)NOAHlinkLoginHandle.Invalid )
        return( false );
      else
        return( true );
    } // End of Function - LoggedIn
    
    private void ClearResponsAvailable()
    {
      m_ResponseSignal[ 0 ].Reset();
    } // End of Function - ClearResponsAvailable
    
    private void SetResponseAvailable()
    {
      m_ResponseSignal[ 0 ].Set();
    } // End of Function - SetResponseAvailable
    
    /// <summary>
    /// Blocks the calling thread for up to 5000 ms and returns false when WaitAny reports
    /// WaitTimeout. A successful wait resets the AutoResetEvent by itself, so it does not stay
    /// signaled for the next wait.
    /// </summary>
    private bool WaitForResponse()
    {
      int result;
      result = System.Threading.WaitHandle.WaitAny( m_ResponseSignal, (int)I2CResponseWaitTime.FiveSeconds, false );
      if( result == System.Threading.WaitHandle.WaitTimeout )
      {
        return ( false );
      }
      else
      {
        return( true );
      }
    }
    #endregion Private Methods

    #region Private Properties

    private HI_I2C2Lib.I2C2 I2C2Handle
    {
      set{ m_I2C2Handle = value; }
      get{ return( m_I2C2Handle ); }
    }
    private byte LoginHandle
    {
      set{ m_LoginHandle = value; }
      get{ return( m_LoginHandle ); }
    }
    private uint I2CDevAddress
    {
      set{ m_I2CDeviceAddress = value; }
      get{ return( m_I2CDeviceAddress ); }
    }
    private NoahLinkProgrammer.I2CInterfaceSpeed I2CSpeed
    {
      set{ m_I2CSpeed = value; }
      get{ return( m_I2CSpeed ); }
    }
    private NoahLinkProgrammer ProgrammerHandle
    {
      set{ m_programmerHandle = value; }
      get{ return( m_programmerHandle ); }
    }
    private int I2COperationResult
    {
      set{ m_I2COperationResult = value; }
      get{ return( m_I2COperationResult ); }
    }
    private int HIMSAResult
    {
      set{ m_HIMSAResult = value; }
      get{ return( m_HIMSAResult ); }
    }
    private int Side
    {
      set{ m_Side = value; }
      get{ return( m_Side ); }
    }
    /// <summary>
    /// This property and the four after it are filled by GetNOAHlinkInfo during Login and hold null
    /// or zero until then.
    /// </summary>
    public String KernelVersion
    {
      set{ m_KernelVersion = value; }
      get{ return( m_KernelVersion ); }
    }
    public int FPGAVersion
    {
      set{ m_FPGAVersion = value; }
      get{ return( m_FPGAVersion ); }
    }
    public int BootloaderVersion
    {
      set{ m_BootloaderVersion = value; }
      get{ return( m_BootloaderVersion ); }
    }
    public String SerialNumber
    {
      set{ m_SerialNo = value; }
      get{ return( m_SerialNo ); }
    }
    public String FriendlyName
    {
      set{ m_FriendlyName = value; }
      get{ return( m_FriendlyName ); }
    }
    #endregion Private Properties

    #region Private Callback Methods
 
    
    /// <summary>
    /// Driver callback for user events; it takes an event only when Param1 equals the current
    /// side's ID, and Param2 then holds the I2C result. The result is stored before the event is
    /// set, so the waiting thread reads this transfer's code when it wakes. Events with any other
    /// ID are ignored.
    /// </summary>
    private void UserEvent( byte SenderTask, int Param1, int Param2, int Param3, int Param4 )
    {
      if( GetUserEventID() == Param1 )
      {
        I2COperationResult = Param2;
        SetResponseAvailable();
      }
    }

    /// <summary>
    /// Publishes a BatteryLowEventArgs carrying only the message when BatteryLow equals 1; other
    /// values, the reminder minutes and the message-box flag are ignored.
    /// </summary>
    private void BatteryStatus( int BatteryLow, int ReminderMinutes, int ShowMessageBox, String Message )
    {
      if( BatteryLow == 1 )
      {
        BatteryLowEventArgs e = new BatteryLowEventArgs( Message );
        this.ProgrammerHandle.PublishBatteryEvent( e );
      }
    }

    /// <summary>
    /// Forwards only the message to the programmer; the hr code is not passed on.
    /// </summary>
    private void ChannelError( int hr, String Message )
    {
      ChannelErrorEventArgs e = new ChannelErrorEventArgs( Message );
      this.ProgrammerHandle.PublishChannelErrorEvent( e );
    }

    /// <summary>
    /// Maps each driver power-off source to a reason text and a PowerOffReason, falls back to
    /// Unknown for any other source, and publishes the pair through the programmer.
    /// </summary>
    private void PowerOff( HI_I2C2Lib.PowerOffSource p )
    {
      String reasonString;
      PowerOffReason reason;

      switch (p)
      {
        case PowerOffSource.ByIdleTimeElapsed : reasonString = "Idle time elapsed"; reason = PowerOffReason.IdleTimeElapsed; break;
        case PowerOffSource.ByInsertedInCharger : reasonString = "NOAHlink inserted into changer"; reason = PowerOffReason.InsertedInCharger; break;
        case PowerOffSource.ByPowerKeyPressed : reasonString ="NOAHlink powered down."; reason = PowerOffReason.PowerKeyPressed; break;
        case PowerOffSource.BySystemPowerOffCalled : reasonString = "System Power off called."; reason = PowerOffReason.SystemPowerOffCalled; break;
        default: reasonString = "NOAHlink powered off -- reason unknown!"; reason = PowerOffReason.Unknown; break;
      }

      PowerOffEventArgs e = new PowerOffEventArgs( reasonString, reason );
      this.ProgrammerHandle.PublishPowerOffEvent( e );
    }    

    /// <summary>
    /// Forwards only the message to the programmer; the event kind and location are not passed on.
    /// </summary>
    private void SysError( HI_I2C2Lib.NOAHlinkEvents NOAHlinkEvent, int Location, String Message )
    {
      SystemErrorEventArgs e = new SystemErrorEventArgs( Message );
      this.ProgrammerHandle.PublishSystemErrorEvent( e );
    }
    #endregion Private Callback Methods
  }
}
