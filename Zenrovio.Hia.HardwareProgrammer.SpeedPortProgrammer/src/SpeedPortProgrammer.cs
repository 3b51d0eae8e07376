/*
 * Wraps an SDK programmer singleton so the host's generic programmer API can log in, keep the
 * device firmware current, set up the I2C bus and move data between host buffers and an instrument
 * on one of two channels. Call Configure first to store the device handle, then Open, which logs
 * in, may download firmware and reset, and then applies the I2C settings. After that,
 * InitializeProtocol creates the SSI protocol driver that most operations also require. The login
 * handle, the open flag and the active channel are shared by every call. Close or SystemReset
 * returns the object to the unopened state.
 */
using System;
using System.Threading;
using System.Reflection;
using System.Collections.Generic;
using System.Text;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.SpeedPortProgrammerSDK;
using Zenrovio.Hia.Engineering;
using Zenrovio.Framework.Logging;
using Version = System.Version;

namespace Zenrovio.Hia.HardwareProgrammer.SpeedPortProgrammer
{
  /// <summary>
  /// A class that extends the ProgrammerBase class.
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true,
                                         ApplyToMembers = false)]
  public class SpeedPortProgrammer : ProgrammerBase, IProgrammer
  {
    /// <summary>
    /// Singleton intance of the log manager object.
    /// </summary>
    private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(SpeedPortProgrammer));   

    /// <summary>
    /// Supplies the millisecond snapshot that appears in every log line's preamble, so entries from
    /// one instance can be ordered by elapsed time.
    /// </summary>
    private HiPerfTimer m_Timer = new HiPerfTimer();
    /// <summary>
    /// Set by Open once login and any firmware update have finished; cleared by Close, SystemReset
    /// and a failed Open. Most operations test this flag together with ProtocolDriver before they
    /// touch the SDK.
    /// </summary>
    private bool m_programmerOpen;
    /// <summary>
    /// Stored by Configure and exposed through Handle. Its DevicePath is passed to every SDK call
    /// that works before login, such as Login, Reset and the version queries.
    /// </summary>
    private SpeedPortProgrammerHandle m_programmerHandle;
    private SpeedPortProgrammer m_speedPortInterface;
    /// <summary>
    /// SDK session token; zero means no session is held. The catch in Open relies on this, logging
    /// out only when the value is nonzero.
    /// </summary>
    private uint m_loginHandle;
    /// <summary>
    /// Reset to zero on close and reset, and returned unchanged by ErrorCode and GetError.
    /// </summary>
    private int m_errorCode;

    /// <summary>
    /// Both this field and the I2C one below are set to the same SDK singleton in the constructor,
    /// so general and I2C calls share one session and one LoginHandle.
    /// </summary>
    private Zenrovio.SpeedPortProgrammerSDK.IProgrammer m_programmerInterface;
    private Zenrovio.SpeedPortProgrammerSDK.II2CProtocol m_I2CInterface;

    protected IProtocolDriver ProtocolDriver
    {
      get { return m_ProtocolDriver; }
      set { m_ProtocolDriver = value; }
    }

    private bool ProgrammerOpen
    {
      get { return m_programmerOpen; }
      set { m_programmerOpen = value; }
    }

    private Zenrovio.SpeedPortProgrammerSDK.IProgrammer ProgrammerInterface
    {
      get { return m_programmerInterface; }
      set { m_programmerInterface = value; }
    }

    private Zenrovio.SpeedPortProgrammerSDK.II2CProtocol I2CInterface
    {
      get { return m_I2CInterface; }
      set { m_I2CInterface = value; }
    }

    private SpeedPortProgrammer SpeedPortInterface
    {
      get { return m_speedPortInterface; }
      set { m_speedPortInterface = value; }
    }

    /// <summary>
    /// Starts in the closed, logged-out state with no handle. Configure must supply a handle before
    /// Open or any DevicePath-based call will work.
    /// </summary>
    public SpeedPortProgrammer()
        : base(ProgrammerType.SpeedPortProgrammer)
    {
      LogDebugEntry("SpeedPortProgrammer::SpeedPortProgrammer - ENTER");

      m_programmerHandle = null;
      m_errorCode = 0;
      ProgrammerOpen = false;

      // Fixes the device address used for I2C transfers at construction. The transfers later read
      // it back through DeviceId.
      SetDeviceAddress(64);
      LoginHandle = 0;

      // The SDK exposes a single Instance, so every SpeedPortProgrammer created in the process
      // talks through the same SDK object.
      Zenrovio.SpeedPortProgrammerSDK.SpeedPortProgrammer programmer = Zenrovio.SpeedPortProgrammerSDK.SpeedPortProgrammer.Instance;
      ProgrammerInterface = programmer;
      I2CInterface = programmer;

      LogDebugEntry("SpeedPortProgrammer::SpeedPortProgrammer - EXIT");
    }

    /// <summary>
    /// Asks the SDK for the largest message it accepts on this device path. There is no open check,
    /// but the cast on Handle means Configure must have been called first.
    /// </summary>
    public uint MaxMessageSize()
    {
      uint MaxMsgSize = 0;

      MaxMsgSize = ProgrammerInterface.GetMaxMsgSize(((SpeedPortProgrammerHandle)Handle).DevicePath);

      return MaxMsgSize;
    }

    private void GetProgrammerSettings()
    {
    }

    /// <summary>
    /// Writes a new serial number under the given password in the current session. It returns false
    /// when the SDK raises an EngineeringException and throws ProgrammerException when the protocol
    /// driver or the open session is missing.
    /// </summary>
    public bool SetSerialNumber(ushort password, byte[] serialNumber)
    {
      bool returnValue = false;

      LogDebugEntry("SpeedPortProgrammer::SetSerialNumer - ENTER");
      if ((ProtocolDriver != null) && (ProgrammerOpen))
      {
        try
        {
          ProgrammerInterface.SetSerialNumber(LoginHandle, password, serialNumber);
          returnValue = true;
        }
        catch (EngineeringException)
        {
          returnValue = false;
        }
      }
      else
      {
        ProgrammerException ex = new ProgrammerException("Protocol Driver or Programmer have not been initialized.");
        throw ex;
      }
      LogDebugEntry("SpeedPortProgrammer::SetSerialNumer - EXIT");

      return returnValue;
    }

    /// <summary>
    /// Unlike most guarded members, this returns an empty string instead of throwing when the
    /// programmer is not open or no protocol driver exists.
    /// </summary>
    public string GetSoftwareVersion()
    {
      string softwareVersion = "";

      if ((ProtocolDriver != null) && (ProgrammerOpen))
      {
        softwareVersion = ProgrammerInterface.GetEmbeddedSoftwareVersion(((SpeedPortProgrammerHandle)Handle).DevicePath);
      }

      return softwareVersion;
    }

    /// <summary>
    /// Passes the file path straight to the SDK and returns its result. EngineeringException
    /// becomes false, and calling before Open and InitializeProtocol throws ProgrammerException.
    /// </summary>
    public bool UpgradeFirmware(string filePath)
    {
      bool returnValue = false;

      LogDebugEntry("SpeedPortProgrammer::UpgradeFirmware - ENTER");
      if ((ProtocolDriver != null) && (ProgrammerOpen))
      {
        try
        {
          returnValue = ProgrammerInterface.UpgradeFirmware(LoginHandle, filePath);
        }
        catch (EngineeringException)
        {
          returnValue = false;
        }
      }
      else
      {
        ProgrammerException ex = new ProgrammerException("Protocol Driver or Programmer have not been initialized.");
        throw ex;
      }
      LogDebugEntry("SpeedPortProgrammer::UpgradeFirmware - EXIT");

      return returnValue;
    }

    /// <summary>
    /// Sends a signed calibration offset through the I2C interface. The result is true only if the
    /// SDK call returns without an EngineeringException.
    /// </summary>
    public bool SetVoltageCalibrationOffset(ushort password, sbyte voltageCalOffset)
    {
      bool returnValue = false;

      LogDebugEntry("SpeedPortProgrammer::SetVoltageCalibrationOffset - ENTER");
      if ((ProtocolDriver != null) && (ProgrammerOpen))
      {
        try
        {
          I2CInterface.SetVoltageCalOffset(LoginHandle, password, voltageCalOffset);
          returnValue = true;
        }
        catch (EngineeringException)
        {
          returnValue = false;
        }
      }
      else
      {
        ProgrammerException ex = new ProgrammerException("Protocol Driver or Programmer have not been initialized.");
        throw ex;
      }
      LogDebugEntry("SpeedPortProgrammer::SetVoltageCalibrationOffset - EXIT");

      return returnValue;
    }

    /// <summary>
    /// A zero result is ambiguous: it can be a real offset of zero or an EngineeringException that
    /// was swallowed.
    /// </summary>
    public sbyte GetVoltageCalibrationOffset()
    {
      sbyte returnValue = 0;

      LogDebugEntry("SpeedPortProgrammer::GetVoltageCalibrationOffset - ENTER");
      if ((ProtocolDriver != null) && (ProgrammerOpen))
      {
        try
        {
          returnValue = I2CInterface.GetVoltageCalOffset(LoginHandle);
        }
        catch (EngineeringException)
        {
          returnValue = 0;
        }
      }
      else
      {
        ProgrammerException ex = new ProgrammerException("Protocol Driver or Programmer have not been initialized.");
        throw ex;
      }
      LogDebugEntry("SpeedPortProgrammer::GetVoltageCalibrationOffset - EXIT");

      return returnValue;
    }

    /// <summary>
    /// The three LED methods differ only in the LED_ACTIONS value. SDK EngineeringExceptions are
    /// deliberately ignored, so the caller gets no signal that the LED change failed.
    /// </summary>
    public void TurnOnBothLEDs()
    {
      LogDebugEntry("SpeedPortProgrammer::TurnOnBothLEDs - ENTER");
      if ((ProtocolDriver != null) && (ProgrammerOpen))
      {
        try
        {
          ProgrammerInterface.LedAction(LoginHandle, LED_SIDE.BOTH_LEDS, LED_ACTIONS.TURN_ON);
        }
        catch (EngineeringException)
        {
          // This is expected behaviour
        }
      }
      else
      {
        ProgrammerException ex = new ProgrammerException("Protocol Driver or Programmer have not been initialized.");
        throw ex;
      }
      LogDebugEntry("SpeedPortProgrammer::TurnOnBothLEDs - EXIT");
    }

    public void TurnOffBothLEDs()
    {
      LogDebugEntry("SpeedPortProgrammer::TurnOffBothLEDs - ENTER");
      if ((ProtocolDriver != null) && (ProgrammerOpen))
      {
        try
        {
          ProgrammerInterface.LedAction(LoginHandle, LED_SIDE.BOTH_LEDS, LED_ACTIONS.TURN_OFF);
        }
        catch (EngineeringException)
        {
          // This is expected behaviour
        }
      }
      else
      {
        ProgrammerException ex = new ProgrammerException("Protocol Driver or Programmer have not been initialized.");
        throw ex;
      }
      LogDebugEntry("SpeedPortProgrammer::TurnOffBothLEDs - EXIT");
    }

    public void FlashOnBothLEDs()
    {
      LogDebugEntry("SpeedPortProgrammer::FlashOnBothLEDs - ENTER");
      if ((ProtocolDriver != null) && (ProgrammerOpen))
      {
        try
        {
          ProgrammerInterface.LedAction(LoginHandle, LED_SIDE.BOTH_LEDS, LED_ACTIONS.FLICKER);
        }
        catch (EngineeringException)
        {
          // This is expected behaviour
        }
      }
      else
      {
        ProgrammerException ex = new ProgrammerException("Protocol Driver or Programmer have not been initialized.");
        throw ex;
      }
      LogDebugEntry("SpeedPortProgrammer::FlashOnBothLEDs - EXIT");
    }

    /// <summary>
    /// Returns the SDK's own success flag; any EngineeringException is turned into false.
    /// </summary>
    public bool InitializeEEPROM()
    {
      bool returnValue = false;

      LogDebugEntry("SpeedPortProgrammer::InitializeEEPROM - ENTER");
      if ((ProtocolDriver != null) && (ProgrammerOpen))
      {
        try
        {
          returnValue = ProgrammerInterface.InitializeEEPROM(LoginHandle);
        }
        catch (EngineeringException)
        {
          returnValue = false;
        }
      }
      else
      {
        ProgrammerException ex = new ProgrammerException("Protocol Driver or Programmer have not been initialized.");
        throw ex;
      }
      LogDebugEntry("SpeedPortProgrammer::InitializeEEPROM - EXIT");

      return returnValue;
    }

    /// <summary>
    /// Same guard and error mapping as InitializeEEPROM: a missing driver or closed session throws,
    /// and EngineeringException becomes false.
    /// </summary>
    public bool EnableBootloaderUpgrade()
    {
      bool returnValue = false;

      LogDebugEntry("SpeedPortProgrammer::EnableBootloaderUpgrade - ENTER");
      if ((ProtocolDriver != null) && (ProgrammerOpen))
      {
        try
        {
          returnValue = ProgrammerInterface.EnableBootloaderUpgrade(LoginHandle);
        }
        catch (EngineeringException)
        {
          returnValue = false;
        }
      }
      else
      {
        ProgrammerException ex = new ProgrammerException("Protocol Driver or Programmer have not been initialized.");
        throw ex;
      }
      LogDebugEntry("SpeedPortProgrammer::EnableBootloaderUpgrade - EXIT");

      return returnValue;
    }

    #region Logging Related Methods
    /// <summary>
    /// Thread.Name is null for unnamed threads; the string concatenation in getPreamble treats that
    /// as empty, giving a preamble such as " - 1234 - ".
    /// </summary>
    private string getThreadName()
    {
      System.Threading.Thread curThread = System.Threading.Thread.CurrentThread;
      return curThread.Name;
    }

    private string getHiPerfTimer()
    {
      // Invariant culture keeps the millisecond count free of culture-specific group separators,
      // so log timestamps look the same on every machine.
      return Convert.ToString(m_Timer.SnapShotInWholeMs, System.Globalization.CultureInfo.InvariantCulture);
    }

    private string getPreamble()
    {
      string preamble = getThreadName() + " - " + getHiPerfTimer() + " - ";
      return preamble;
    }

    private void LogInfoEntry(string message)
    {
      if (m_log.IsInfoEnabled)
      {
        m_log.Info(getPreamble() + message);
      }
    }

    private void LogInfoEntry(string message, Exception e)
    {
      if (m_log.IsInfoEnabled)
      {
        m_log.Info(getPreamble() + message, e);
      }
    }

    /// <summary>
    /// Formats the first dataLength bytes as comma-separated hex. For example, {0x0A, 0xFF} with
    /// length 2 logs "... - Length -&gt; 2 Data -&gt; 0x0A,FF". The 0x prefix appears once, before
    /// the whole list.
    /// </summary>
    private void LogInfoArray(string sText, int dataLength, byte[] theArray)
    {
      if (m_log.IsInfoEnabled)
      {
        StringBuilder bytesAsString = new StringBuilder();
        for (int i = 0; i < dataLength; i++)
        {
          bytesAsString.Append(theArray[i].ToString("X2", System.Globalization.CultureInfo.InvariantCulture));
          // Skipping the comma after the last byte avoids a trailing separator. With dataLength 0
          // the loop does not run and the list is empty.
          if (i != (dataLength - 1))
          {
            bytesAsString.Append(",");
          }
        }

        m_log.Info(getPreamble() + sText + " - Length -> " + dataLength.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    " Data -> 0x" + bytesAsString);
      }
    }

    private void LogDebugEntry(string message)
    {
      if (m_log.IsDebugEnabled)
      {
        m_log.Debug(getPreamble() + message);
      }
    }

    private void LogDebugEntry(string message, Exception e)
    {
      if (m_log.IsDebugEnabled)
      {
        m_log.Debug(getPreamble() + message, e);
      }
    }

    /// <summary>
    /// Debug-level copy of LogInfoArray, used by the data transfer methods. Formatting is skipped
    /// entirely when debug logging is off, so large buffers cost nothing then.
    /// </summary>
    private void LogDebugArray(string sText, int dataLength, byte[] theArray)
    {
      if (m_log.IsDebugEnabled)
      {
        StringBuilder bytesAsString = new StringBuilder();
        for (int i = 0; i < dataLength; i++)
        {
          bytesAsString.Append(theArray[i].ToString("X2", System.Globalization.CultureInfo.InvariantCulture));
          if (i != (dataLength - 1))
          {
            bytesAsString.Append(",");
          }
        }

        m_log.Debug(getPreamble() + sText + " - Length -> " + dataLength.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    " Data -> 0x" + bytesAsString);
      }
    }

    private void LogErrorEntry(string message)
    {
      if (m_log.IsErrorEnabled)
      {
        m_log.Error(getPreamble() + message);
      }
    }

    private void LogErrorEntry(string message, Exception e)
    {
      if (m_log.IsErrorEnabled)
      {
        m_log.Error(getPreamble() + message, e);
      }
    }
    #endregion

    #region IProgrammer Members

    /// <summary>
    /// Does nothing if the object is already open. Otherwise it logs in, updates firmware for
    /// device paths without "PID_0004", and then configures I2C. Any SDK exception logs out, clears
    /// the flag and is rethrown as ProgrammerNotRespondingException. The cancellation token is not
    /// consulted here.
    /// </summary>
    public override void Open(CancellationToken cancellationToken = default(CancellationToken))
    {
      LogDebugEntry("SpeedPortProgrammer::Open - ENTER");
      try
      {
        if (!ProgrammerOpen)
        {
          if (Handle != null)
          {
            // Log into the programmer
            LogDebugEntry("SpeedPortProgrammer::Open - Login to the speed port programmer");
            // This first login is needed before the firmware check, because
            // DownloadEmbeddedSoftware takes the login handle, not the device path.
            LoginHandle = ProgrammerInterface.Login(((SpeedPortProgrammerHandle)Handle).DevicePath);
            LogInfoEntry("SpeedPortProgrammer::Open - Programmer firmware version -> " + ProgrammerInterface.GetEmbeddedSoftwareVersion(((SpeedPortProgrammerHandle)Handle).DevicePath));

            // Device paths that contain this text skip the firmware download and reset entirely
            // and go straight to I2C configuration.
            if (!((SpeedPortProgrammerHandle)Handle).DevicePath.Contains("PID_0004"))
            {
              // Download firmware to the SpeedPort programmer
              if (ProgrammerInterface.DownloadEmbeddedSoftware(LoginHandle))
              {
                LogInfoEntry("SpeedPortProgrammer::Open - Downloaded new firmware to the Speed Port programmer");

                // Reset the programmer
                ProgrammerInterface.Reset(((SpeedPortProgrammerHandle)Handle).DevicePath);
                // The reset ends the old session, so the handle is cleared. This also keeps the
                // failure path in the catch from logging out a stale session.
                LoginHandle = 0;                

                // Time needed for the programmer to reset
                Thread.Sleep((int)SpeedPortParameters.GetUInt32ParameterValue("SpeedPortParameters/Programmer/ResetTime"));

                // Each failed re-login costs one padding sleep. On the tenth consecutive failure
                // the loop gives up with ProgrammerNotRespondingException, so the worst case is
                // the reset time plus ten padding sleeps.
                int loopCnt = 0;
                bool loginNotSuccessful = true;
                while (loginNotSuccessful)
                {
                  try
                  {
                    // Log back into the programmer after a successful firmware download
                    LoginHandle = ProgrammerInterface.Login(((SpeedPortProgrammerHandle)Handle).DevicePath);
                    // Cleared only after Login returns, so an exception from the following version
                    // query still leaves this flag false and the login is retried.
                    loginNotSuccessful = false;

                    LogInfoEntry("SpeedPortProgrammer::Open - Re-logged into the speed port programmer");
                    LogInfoEntry("SpeedPortProgrammer::Open - Programmer firmware version -> " + ProgrammerInterface.GetEmbeddedSoftwareVersion(((SpeedPortProgrammerHandle)Handle).DevicePath));
                  }
                  catch (SpeedPortProgrammerSDKException)
                  {
                    // Counts failed attempts. It is checked after the sleep, so the tenth failure
                    // still waits once before the exception is thrown.
                    loopCnt++;
                    LoginHandle = 0;

                    // This is needed for bootloader code upgrades
                    Thread.Sleep((int)SpeedPortParameters.GetUInt32ParameterValue("SpeedPortParameters/Programmer/ResetExtraPaddingTimeIteratedTenTimes"));

                    // Something's wrong - throw an exception
                    if (loopCnt == 10)
                    {
                      LogDebugEntry("SpeedPortProgrammer::Open - Re-login limit reached - Unable to re-login to the programmer.");
                      throw new ProgrammerNotRespondingException("SpeedPortProgrammer::Open - Re-login FAILURE");
                    }
                  }
                }
              }
              else
              {
                // Programmer firmware is up to date
                LogInfoEntry("SpeedPortProgrammer::Open - Speed Port programmer firmware is up to date - no firmware download performed.");
              }
            }

            // ProgrammerOpen is set before the I2C configuration runs, so if ConfigureI2CSettings
            // throws an SDK exception the catch logs out and marks the object closed again.
            ProgrammerOpen = true;

            ProgrammerOpen = true;

            // Runs between marking the object open and applying the I2C settings.
            GetProgrammerSettings();

            ConfigureSpeedPortProgrammer();
          }
          else
          {
            throw new ProgrammerInitializationException("Programmer handle invalid.");
          }
        }
      }
      catch (SpeedPortProgrammerSDKException ex)
      {
        // Runs for SDK failures anywhere in Open, including during login or I2C setup. Clearing
        // the flag lets a later Open start again from login.
        ProgrammerOpen = false;
        if (LoginHandle != 0)
        {
          ProgrammerInterface.Logout(LoginHandle);
          LoginHandle = 0;
        }

        LogErrorEntry("Login Error: ", ex);
        throw new ProgrammerNotRespondingException("SpeedPortProgrammer::Open - FAILURE", ex);
      }
      LogDebugEntry("SpeedPortProgrammer::Open - EXIT");
    }

    /// <summary>
    /// The only configuration step is the I2C setup, which needs the login handle produced by Open.
    /// </summary>
    private void ConfigureSpeedPortProgrammer()
    {
      ConfigureI2CSettings();
    }

    /// <summary>
    /// Order matters: voltage, then pull-ups, then bit rate and timeouts, all read from
    /// SpeedPortParameters. Each value is narrowed to the SDK's parameter type; the two casts to
    /// ushort keep only the low 16 bits of the stored value.
    /// </summary>
    private void ConfigureI2CSettings()
    {
      I2CInterface.SetVoltage(LoginHandle, (ushort)SpeedPortParameters.GetUInt32ParameterValue("SpeedPortParameters/I2C/Voltage"));
      I2CInterface.SetPullups(LoginHandle, (ushort)SpeedPortParameters.GetUInt32ParameterValue("SpeedPortParameters/I2C/Pullups"));
      I2CInterface.I2CSetup(LoginHandle, SpeedPortParameters.GetByteParameterValue("SpeedPortParameters/I2C/BitRate"),
                            SpeedPortParameters.GetByteParameterValue("SpeedPortParameters/I2C/WriteTimeout"),
                            SpeedPortParameters.GetByteParameterValue("SpeedPortParameters/I2C/ReadTimeout"));
    }

    /// <summary>
    /// Logs out only if open, but always resets the active channel. On an SDK logout failure, the
    /// catch still clears the local state, so Close leaves the object closed either way.
    /// </summary>
    public override void Close()
    {
      LogDebugEntry("SpeedPortProgrammer::Close - ENTER");
      try
      {
        if (ProgrammerOpen)
        {
          LogDebugEntry("SpeedPortProgrammer::Close - Logging out from the Speed Port programmer");
          ProgrammerInterface.Logout(LoginHandle);

          LogDebugEntry("SpeedPortProgrammer::Close - Clearing internal member variables");
          ProgrammerOpen = false;
          m_errorCode = 0;
          LoginHandle = 0;
        }
        // Calls the base method directly because this class's SetActiveChannel override accepts
        // only 0 or 1 and would throw for uint.MaxValue.
        base.SetActiveChannel(uint.MaxValue);
      }
      catch (SpeedPortProgrammerSDKException ex)
      {
        LogErrorEntry("Logout Error: ", ex);

        ProgrammerOpen = false;
        m_errorCode = 0;
        LoginHandle = 0;
      }
      LogDebugEntry("SpeedPortProgrammer::Close - EXIT");
    }

    /// <summary>
    /// Stores the handle only when it is a SpeedPortProgrammerHandle. A null handle fails the type
    /// test and then causes a NullReferenceException when its ToString is called for the message.
    /// </summary>
    public override void Configure(ProgrammerHandle handle)
    {
      LogDebugEntry("SpeedPortProgrammer::Configure - ENTER");
      if (handle is SpeedPortProgrammerHandle)
      {
        m_programmerHandle = (SpeedPortProgrammerHandle)handle;
      }
      else
      {
        string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Expected type SpeedPortProgrammerHandle. Received {0}", handle.ToString());
        ArgumentOutOfRangeException ex = new ArgumentOutOfRangeException(message); ;
        throw ex;
      }
      LogDebugEntry("SpeedPortProgrammer::Configure - EXIT");
    }

    /// <summary>
    /// Only the SSI protocol is accepted; any other identifier throws. If a driver already exists,
    /// the stored protocol id is cleared first, so it reads zero until the new driver has
    /// initialized.
    /// </summary>
    public override void InitializeProtocol(ProtocolIdentifier protocolId)
    {
      LogDebugEntry("SpeedPortProgrammer::InitializeProtocol - ENTER");
      if (ProtocolDriver != null)
      {
        m_ProtocolId = 0;
      }

      if (protocolId == ProtocolIdentifier.Protocol_SSI)
      {
        ProtocolDriver = new SpeedPortProgrammerSSI(this);

        if (ProtocolDriver == null)
        {
          throw new ProgrammerException("SpeedPortProgrammer SSI Protocol Creation Failed", null);
        }

        // When initialization fails, the driver is discarded so that the ProtocolDriver checks in
        // the other members keep rejecting calls.
        if (!ProtocolDriver.Initialize())
        {
          ProtocolDriver = null;
          throw new ProgrammerException("SpeedPortProgrammer SSI Protocol Initialization Failed", null);
        }

        m_ProtocolId = ProtocolIdentifier.Protocol_SSI;
      }
      else
      {
        throw new ProgrammerException("Unsupported Protocol ID: " + protocolId.ToString(), null);
      }
      LogDebugEntry("SpeedPortProgrammer::InitializeProtocol - EXIT");
    }

    /// <summary>
    /// Always returns channels 0 and 1, matching the only values SetActiveChannel accepts.
    /// </summary>
    public override ulong[] GetActiveChannels()
    {
      LogDebugEntry("SpeedPortProgrammer::GetActiveChannels - ENTER");
      ulong[] activeChannels = new ulong[] { 0, 1 }; // Two channels active 
      LogDebugEntry("SpeedPortProgrammer::GetActiveChannels - EXIT");
      return activeChannels;
    }

    public override ProgrammerHandle Handle
    {
      get { return m_programmerHandle; }
    }

    /// <summary>
    /// Accepts only channels 0 and 1; anything else throws ArgumentOutOfRangeException. Selecting
    /// the channel that is already active is a no-op and does not call the base class.
    /// </summary>
    public override void SetActiveChannel(ulong channel)
    {
      // Validate the incoming channel
      if ((channel == 0) ||
          (channel == 1))
      {
        if (channel != ActiveChannel)
        {
          base.SetActiveChannel(channel);
          LogDebugEntry("SpeedPortProgrammer::SetActiveChannel - Channel set to -> " + channel.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        else
        {
          // Already set to this channel - nothing to do
        }
      }
      else
      {
        throw new ArgumentOutOfRangeException("ActiveChannel = " + channel.ToString(System.Globalization.CultureInfo.InvariantCulture));
      }
    }

    /// <summary>
    /// Returns true when the active protocol driver identifies a nonzero device id on the channel.
    /// A zero id or an EngineeringException both yield false.
    /// </summary>
    public override bool IsInstrumentConnected(ulong channel)
    {
      bool returnValue = false;

      LogDebugEntry("SpeedPortProgrammer::IsInstrumentConnected - ENTER");
      if ((ProtocolDriver != null) && (ProgrammerOpen))
      {
        // Get ProtocolDriver
        IProtocolDriver driver = GetActiveProtocolDriver();

        try
        {
          int deviceId = 0;

          // Try to identify the device id we expect
          deviceId = driver.Identify(channel);

          if (deviceId != 0)
          {
            LogInfoEntry("SpeedPprtProgrammer::IsInstrumentConnected - Aid Present on channel - " + channel.ToString(System.Globalization.CultureInfo.InvariantCulture));
            returnValue = true;
          }
        }
        catch (EngineeringException)
        {
          returnValue = false;
        }
      }
      else
      {
        ProgrammerException ex = new ProgrammerException("Protocol Driver or Programmer have not been initialized.");
        throw ex;
      }
      LogDebugEntry("SpeedPortProgrammer::IsInstrumentConnected - EXIT");

      return returnValue;
    }

    /// <summary>
    /// The result is either true or an exception. A false ping, an SDK failure and a closed or
    /// uninitialized programmer all throw ProgrammerNotRespondingException.
    /// </summary>
    public override bool IsProgrammerConnected()
    {
      bool returnValue = false;

      if ((ProtocolDriver != null) && (ProgrammerOpen))
      {
        try
        {
          returnValue = ProgrammerInterface.Ping(LoginHandle);

          if (!returnValue)
          {
            ProgrammerNotRespondingException ex = new ProgrammerNotRespondingException("Programmer not responding.", null);
            throw ex;
          }
        }
        catch (SpeedPortProgrammerSDKException ex)
        {
          LogErrorEntry("Ping Error: ", ex);
          ProgrammerNotRespondingException atx = new ProgrammerNotRespondingException("Programmer not responding.", ex);
          throw atx;
        }
      }
      else
      {
        ProgrammerNotRespondingException ex = new ProgrammerNotRespondingException("Programmer Not Open/Initialized.", null);
        throw ex;
      }
      return returnValue;
    }

    /// <summary>
    /// Takes the third '#'-separated field of the device path. For "x#y#ABC123#z" it returns
    /// "ABC123". A path with fewer than three fields throws IndexOutOfRangeException, which the
    /// EngineeringException catch does not handle.
    /// </summary>
    public override string GetSerialNumber()
    {
      string serialNumber = null;
      LogDebugEntry("SpeedPortProgrammer::GetSerialNumber - ENTER");
      try
      {
        if (Handle != null)
        {
          char[] delimiters = new char[] { '#' };
          string[] result = ((SpeedPortProgrammerHandle)Handle).DevicePath.Split(delimiters);
          serialNumber = result[2];
        }
        else
        {
          throw new ProgrammerInitializationException("Programmer handle invalid.");
        }
      }
      catch (EngineeringException)
      {
      }
      LogDebugEntry("SpeedPortProgrammer::SetSerialNumer - EXIT");
      return serialNumber;
    }

    /// <summary>
    /// Needs only a configured handle, not an open session, because the SDK queries by device path.
    /// SDK failures are rethrown as ProgrammerException.
    /// </summary>
    public override string GetFirmwareVersion()
    {
      string firmwareVersion = string.Empty;
      LogDebugEntry("SpeedPortProgrammer::GetFirmwareVersion - ENTER");
      try
      {
        if (Handle != null)
        {
          firmwareVersion = ProgrammerInterface.GetEmbeddedSoftwareVersion(((SpeedPortProgrammerHandle)Handle).DevicePath);
        }
        else
        {
          throw new ProgrammerInitializationException("Programmer handle invalid.");
        }
      }
      catch (SpeedPortProgrammerSDKException ex)
      {
        LogErrorEntry("GetFirmwareVersion Error: ", ex);
        throw new ProgrammerException("SpeedPortProgrammer::GetFirmwareVersion - FAILURE", ex);
      }
      LogDebugEntry("SpeedPortProgrammer::GetFirmwareVersion - EXIT");

      return firmwareVersion;
    }

    /// <summary>
    /// Same pattern as GetFirmwareVersion, but reads the hardware version string by device path.
    /// </summary>
    public override string GetHardwareVersion()
    {
      string hardwareVersion = string.Empty;
      LogDebugEntry("SpeedPortProgrammer::GetHardwareVersion - ENTER");
      try
      {
        if (Handle != null)
        {
          hardwareVersion = ProgrammerInterface.GetHardwareVersion(((SpeedPortProgrammerHandle)Handle).DevicePath);
        }
        else
        {
          throw new ProgrammerInitializationException("Programmer handle invalid.");
        }
      }
      catch (SpeedPortProgrammerSDKException ex)
      {
        LogErrorEntry("GetHardwareVersion Error: ", ex);
        throw new ProgrammerException("SpeedPortProgrammer::GetHardwareVersion - FAILURE", ex);
      }
      LogDebugEntry("SpeedPortProgrammer::GetHardwareVersion - EXIT");

      return hardwareVersion;
    }

    /// <summary>
    /// Builds a dictionary with the keys "Application", "BootLoader" and "Hardware". Each value
    /// comes from parsing an SDK version string with System.Version. A string it cannot parse
    /// throws an exception that the SDK-only catch does not wrap.
    /// </summary>
    public override Dictionary<string, Version> GetProgrammerVersionInfo()
    {
      Dictionary<string, Version> programmerVersionInfo = new Dictionary<string, Version>();

      LogDebugEntry("SpeedPortProgrammer::GetProgrammerVersionInfo - ENTER");
      try
      {
        if (Handle != null)
        {
          Version appVersion = new Version(ProgrammerInterface.GetEmbeddedSoftwareVersion(((SpeedPortProgrammerHandle)Handle).DevicePath));
          Version bootVersion = new Version(ProgrammerInterface.GetEmbeddedSoftwareVersion(((SpeedPortProgrammerHandle)Handle).DevicePath));
          Version hwVersion = new Version(ProgrammerInterface.GetHardwareVersion(((SpeedPortProgrammerHandle)Handle).DevicePath));

          programmerVersionInfo.Add("Application", appVersion);
          programmerVersionInfo.Add("BootLoader", bootVersion);
          programmerVersionInfo.Add("Hardware", hwVersion);
        }
        else
        {
          throw new ProgrammerInitializationException("Programmer handle invalid.");
        }
      }
      catch (SpeedPortProgrammerSDKException ex)
      {
        LogErrorEntry("GetProgrammerVersionInfo Error: ", ex);
        throw new ProgrammerException("SpeedPortProgrammer::GetProgrammerVersionInfo - FAILURE", ex);
      }
      LogDebugEntry("SpeedPortProgrammer::GetProgrammerVersionInfo - EXIT");

      return programmerVersionInfo;
    }

    /// <summary>
    /// SetActiveChannel is called first, so an invalid channel throws ArgumentOutOfRangeException
    /// before any voltage change. The supply is then set to the fixed value 100 and restored to the
    /// configured I2C voltage, in that order.
    /// </summary>
    public override void PowerCycleInstrument(ulong channel)
    {
      LogDebugEntry("SpeedPortProgrammer::PowerCycleInstrument - ENTER");
      try
      {
        if (ProgrammerOpen)
        {
          // Validate the programmer channel
          SetActiveChannel(channel);

          LogDebugEntry("SpeedPortProgrammer::PowerCycleInstrument - Removing voltage from VBAT");
          I2CInterface.SetVoltage(LoginHandle, 100);

          LogDebugEntry("SpeedPortProgrammer::PowerCycleInstrument - Setting voltage on VBAT to config file value");
          I2CInterface.SetVoltage(LoginHandle, (ushort)SpeedPortParameters.GetUInt32ParameterValue("SpeedPortParameters/I2C/Voltage"));
        }
        else
        {
          ProgrammerException ex = new ProgrammerException("Programmer not open.");
          throw ex;
        }
      }
      catch (SpeedPortProgrammerSDKException ex)
      {
        LogErrorEntry("PowerCycleInstrument Error: ", ex);
        throw new ProgrammerNotRespondingException("SpeedPortProgrammer::PowerCycleInstrument - FAILURE", ex);
      }
      LogDebugEntry("SpeedPortProgrammer::PowerCycleInstrument - EXIT");
    }

    /// <summary>
    /// HIGH maps to bit rate 0 and every other speed maps to 1. The timeouts are re-read from
    /// SpeedPortParameters, so only the bit rate differs from the setup done during Open.
    /// </summary>
    public override void SetCommunicationSpeed(ProgrammerCommunicationsSpeed commSpeed)
    {
      LogDebugEntry("SpeedPortProgrammer::SetCommunicationSpeed - ENTER");
      try
      {
        if (ProgrammerOpen)
        {
          byte bitRate = 0;

          LogDebugEntry("SpeedPortProgrammer::SetCommunicationSpeed - Setting communciation speed -> " + commSpeed.ToString());
          if (commSpeed == ProgrammerCommunicationsSpeed.HIGH)
          {
            bitRate = 0;
          }
          else
          {
            bitRate = 1;
          }

          I2CInterface.I2CSetup(LoginHandle, bitRate,
                                SpeedPortParameters.GetByteParameterValue("SpeedPortParameters/I2C/WriteTimeout"),
                                SpeedPortParameters.GetByteParameterValue("SpeedPortParameters/I2C/ReadTimeout"));
        }
        else
        {
          ProgrammerException ex = new ProgrammerException("Programmer not open.");
          throw ex;
        }
      }
      catch (SpeedPortProgrammerSDKException ex)
      {
        LogErrorEntry("SetCommunicationSpeed Error: ", ex);
        throw new ProgrammerNotRespondingException("SpeedPortProgrammer::SetCommunicationSpeed - FAILURE", ex);
      }
      LogDebugEntry("SpeedPortProgrammer::SetCommunicationSpeed - EXIT");
    }

    /// <summary>
    /// Public for reading, but only this class changes it: it is set by Login and cleared on close,
    /// reset and failure paths.
    /// </summary>
    public uint LoginHandle
    {
      get { return m_loginHandle; }
      private set { m_loginHandle = value; }
    }

    /// <summary>
    /// Reads length bytes from the device on the active channel and copies them into data starting
    /// at bufferOffset. For example, offset 4 and length 3 fill data[4] to data[6]. A closed
    /// session or a channel of 20 or higher returns false without any transfer. The base class is
    /// notified only after a successful read.
    /// </summary>
    public override bool GetInputData(int bufferOffset, int length, byte[] data)
    {
      bool returnCode = false;

      LogDebugEntry("SpeedPortProgrammer::GetInputData - ENTER");
      if ((ProtocolDriver != null) && (ProgrammerOpen))
      {
        // Validate the programmer channel
        LogDebugEntry("SpeedPortProgrammer::GetInputData - Validate the programmer channel");
        if (ActiveChannel < 20)
        {
          // Setup parameters
          byte[] readBuffer = new byte[length];

          LogDebugEntry("SpeedPortProgrammer::GetInputData - Get a handle to the speed port instrument");

          try
          {
            // Get the data back
            LogDebugEntry("SpeedPortProgrammer::GetInputData - Get data from the aid");
            // This call replaces the preallocated buffer with the SDK's result. If the SDK returns
            // fewer than length bytes, the Array.Copy below throws ArgumentException.
            readBuffer = I2CInterface.I2CRead(LoginHandle, (byte)ActiveChannel, (byte)DeviceId, true, 0x01, (ushort)length);
          }
          catch (SpeedPortProgrammerSDKException ex)
          {
            LogErrorEntry("Aid Write Data Error: ", ex);

            // I2C bus errors become ProtocolException and other SDK errors become
            // ProgrammerException; both carry the active channel.
            if (ex is I2CException)
            {
              ProtocolException atx = new ProtocolException(ActiveChannel, "Aid write data error", ex);
              throw atx;
            }
            else
            {
              ProgrammerException atx = new ProgrammerException(ActiveChannel, "Aid write data error", ex);
              throw atx;
            }
          }

          Array.Copy(readBuffer, 0, data, bufferOffset, length);

          returnCode = true;

          LogDebugArray("SpeedPortProgrammer::GetInputData -> ", length, data);
        }
        else
        {
          LogDebugEntry("SpeedPortProgrammer::GetInputData - Invalid programmer channel -> " + ActiveChannel.ToString(System.Globalization.CultureInfo.InvariantCulture));
          returnCode = false;
        }
      }
      else
      {
        // Not initialized correctly
        LogDebugEntry("SpeedPortProgrammer::GetInputData - Programmer not initialized correctly");
        returnCode = false;
      }

      if (returnCode)
      {
        base.GetInputData(bufferOffset, length, data);
      }

      LogDebugEntry("SpeedPortProgrammer::GetInputData - EXIT");
      return returnCode;
    }

    /// <summary>
    /// Returns the same value as ErrorCode.
    /// </summary>
    public override int GetError()
    {
      return ErrorCode;
    }

    /// <summary>
    /// Copies length bytes from data at bufferOffset into a new buffer and writes it to the device
    /// on the active channel. The same channel check and exception mapping as GetInputData apply,
    /// and the base class is notified only after the write succeeds.
    /// </summary>
    public override bool SetOutputData(int bufferOffset, int length, byte[] data)
    {
      bool returnCode = false;

      LogDebugEntry("SpeedPortProgrammer::SetOutputData - ENTER");
      if ((ProtocolDriver != null) && (ProgrammerOpen))
      {
        // Validate the programmer channel
        LogDebugEntry("SpeedPortProgrammer::SetOutputData - Validate the programmer channel");
        if (ActiveChannel < 20)
        {
          // Setup parameters
          byte[] writeBuffer = new byte[length];

          // Copying into a fresh buffer sends the SDK only the requested slice of the caller's
          // array, not the whole array.
          Array.Copy(data, bufferOffset, writeBuffer, 0, length);

          LogDebugEntry("SpeedPortProgrammer::SetOutputData - Get a handle to the speed port instrument");
          try
          {
            LogDebugEntry("SpeedPortProgrammer::SetOutputData - Send data to the aid");
            I2CInterface.I2CWrite(LoginHandle, (byte)ActiveChannel, (byte)DeviceId, true, writeBuffer);
          }
          catch (SpeedPortProgrammerSDKException ex)
          {
            if (ex is I2CException)
            {
              ProtocolException atx = new ProtocolException(ActiveChannel, "Aid write data error", ex);
              throw atx;
            }
            else
            {
              ProgrammerException atx = new ProgrammerException(ActiveChannel, "Aid write data error", ex);
              throw atx;
            }
          }

          returnCode = true;

          LogDebugArray("SpeedPortProgrammer::SetOutputData -> ", length, data);
        }
        else
        {
          LogDebugEntry("SpeedPortProgrammer::SetOutputData - Invalid programmer channel -> " + ActiveChannel.ToString(System.Globalization.CultureInfo.InvariantCulture));
          returnCode = false;
        }
      }
      else
      {
        // Not initialized correctly
        LogDebugEntry("SpeedPortProgrammer::SetOutputData - Programmer not initialized correctly");
        returnCode = false;
      }

      if (returnCode)
      {
        base.SetOutputData(bufferOffset, length, data);
      }

      LogDebugEntry("SpeedPortProgrammer::SetOutputData - EXIT");
      return returnCode;
    }

    public override int ErrorCode
    {
      get { return m_errorCode; }
    }

    /// <summary>
    /// Resets the device and marks this object closed without logging out, because the reset ends
    /// the session. It returns false if the object was not open or if the SDK fails, in which case
    /// the error is logged and not rethrown.
    /// </summary>
    public override bool SystemReset()
    {
      bool localValue = false;

      try
      {
        LogDebugEntry("SpeedPortProgrammer::SystemReset - ENTER");
        if (ProgrammerOpen)
        {
          LogDebugEntry("SpeedPortProgrammer::SystemReset - Reset the programmer");
          // This call needs a configured handle. After it, Open must be called again before any
          // guarded operation will work.
          ProgrammerInterface.Reset(((SpeedPortProgrammerHandle)Handle).DevicePath);

          LogDebugEntry("SpeedPortProgrammer::SystemReset - Internally close the programmer");
          ProgrammerOpen = false;
          m_errorCode = 0;
          LoginHandle = 0;

          localValue = true;
        }
        else
        {
          localValue = false;
        }
      }
      catch (SpeedPortProgrammerSDKException ex)
      {
        LogErrorEntry("Reset Error: ", ex);
        BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
        localValue = false;
      }

      LogDebugEntry("SpeedPortProgrammer::SystemReset - EXIT");
      return localValue;
    }

    #endregion
  }
}
