/*
 * Exposes the programmer's manufacturing test, mode, clock, node discovery, status, crash data,
 * LED and detection operations as explicit ISharc2Programmer members. Nearly every method follows
 * one pattern: take the shared mutex, resolve a login handle to a USBProgrammer through the
 * Programmers collection, build a new command object, and let that object carry out the exchange
 * with the device. Any failure, including an unknown login handle, is logged and rethrown wrapped
 * in a ProgrammerException, and the finally block releases the mutex whether the method returns or
 * throws. GetProgrammerStatus instead works from a device path and may open a temporary
 * programmer, and GetCrashDataRecord builds its result from a loop of block reads.
 */
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System;
using System.Globalization;

namespace Zenrovio.Sharc2SDK
{
    public partial class Sharc2WirelessProgrammer : ISharc2Programmer, ISharc2Starcom, ISharc2WirelessDebug
    {
        #region ISharc2Programmer Members
        /// <summary>
        /// Sends the given manufacturing test mode to the programmer behind LoginHandle. Nothing is
        /// returned, so callers learn of success only because no exception is thrown.
        /// </summary>
        void ISharc2Programmer.SetMfgTestMode(UInt32 LoginHandle, MFG_TESTMODE mfgTestMode)
        {
            // Declared before the try so the catch block can pass whatever the lookup produced to
            // LogProgrammerLog. That may still be null.
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.SetMfgTestMode", "ENTER");
            try
            {
                // The lock is taken inside the try, so the finally block pairs it with UnlockMutex
                // even when the lookup or the command throws.
                this.LockMutex();
                // Get returns null for a handle with no logged-in programmer, and the else branch
                // turns that into an error.
                programmer = this.Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    // A new command object is built on every call, so this method reuses nothing
                    // from an earlier call. The programmer instance is what reaches the device.
                    MfgTestModeCommand _MfGTestModeCommand = new MfgTestModeCommand();
                    _MfGTestModeCommand.SetMfgTestMode(programmer, mfgTestMode);
                }
                else
                {
                    // This LoginHandleException does not reach the caller as thrown. The catch
                    // below wraps it as the inner exception of a ProgrammerException, so callers
                    // must inspect InnerException to tell a bad handle from a device failure.
                    Logger.Instance.Log(ClassName, "IProgrammer.SetMfgTestMode", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetMfgTestMode", ex);
                    throw ex;
                }
            }
            catch (Exception exception)
            {
                // Every exception, including the one raised for an unknown handle, is replaced
                // here by a ProgrammerException that carries the original as its inner exception.
                ProgrammerException ex = new ProgrammerException("Failed to set the serial number on the USB wireless programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.SetMfgTestMode", ex);
                // programmer is still null here when the handle lookup failed, so LogProgrammerLog
                // can receive null on that path.
                this.LogProgrammerLog(programmer);
                throw ex;
            }
            finally
            {
                // Runs after both the normal path and the rethrow, so the mutex is released
                // however the method exits.
                this.UnlockMutex();
            }
            // Reached only on success. Failures leave through the rethrow in catch, so no EXIT
            // entry is written for them.
            Logger.Instance.Log(ClassName, "IProgrammer.SetMfgTestMode", "EXIT");
        }
        /// <summary>
        /// Writes the byte payload value for one manufacturing test configuration item. This method
        /// hands value to MfgTestConfigCommand unchanged and performs no null or length check of
        /// its own.
        /// </summary>
        void ISharc2Programmer.SetMfgTestConfig(UInt32 LoginHandle, MFG_TESTCONFIG mfgTestConfig, byte[] value)
        {
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.SetMfgTestConfig", "ENTER");
            try
            {
                // Same lock and lookup order as the other members. The mutex is held for the whole
                // device exchange, so calls through these members do not overlap.
                this.LockMutex();
                programmer = this.Programmers.Get(LoginHandle);
                if (programmer != null)
                {

                    MfgTestConfigCommand _MfGTestConfigCommand = new MfgTestConfigCommand();
                    _MfGTestConfigCommand.SetMfgTestConfig(programmer, mfgTestConfig, value);

                }
                else
                {
                    // Unknown handle: logged twice, then thrown into the catch below, which wraps
                    // it like any other failure.
                    Logger.Instance.Log(ClassName, "IProgrammer.SetMfgTestConfig", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetMfgTestConfig", ex);
                    throw ex;
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to set the serial number on the USB wireless programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.SetMfgTestConfig", ex);
                // programmer is null here if the lookup found nothing.
                this.LogProgrammerLog(programmer);
                throw ex;
            }
            finally
            {
                this.UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.SetMfgTestMode", "EXIT");
        }
        /// <summary>
        /// Reads the bytes stored for one manufacturing test configuration item. bResult starts as
        /// null and is replaced only by the command's result, so whatever the command returns, null
        /// included, is passed to the caller unchanged.
        /// </summary>
        byte[] ISharc2Programmer.GetMfgTestConfig(UInt32 LoginHandle, MFG_TESTCONFIG mfgTestConfig)
        {
            USBProgrammer programmer = null;
            byte[] bResult = null;
            Logger.Instance.Log(ClassName, "IProgrammer.GetMfgTestConfig", "ENTER");
            try
            {
                this.LockMutex();
                programmer = this.Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    MfgTestConfigCommand _MfGTestConfigCommand = new MfgTestConfigCommand();
                    // The item to read is chosen by mfgTestConfig. It is the read counterpart of
                    // SetMfgTestConfig and uses the same command type.
                    bResult = _MfGTestConfigCommand.GetMfgTestConfig(programmer, mfgTestConfig);
                    // Logged only after the command has returned, so this entry shows that the
                    // device exchange finished.
                    Logger.Instance.Log(ClassName, "IProgrammer.GetMfgTestConfig", "Performed a get manufacturing test config command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetMfgTestConfig", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetMfgTestConfig", ex);
                    throw ex;
                }
            }
            catch (Exception exception)
            {
                // The original exception is kept as the inner exception, and it holds the detail
                // of what failed.
                ProgrammerException ex = new ProgrammerException("Failed to get the serial number from the USB wireless programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.GetMfgTestConfig", ex);
                this.LogProgrammerLog(programmer);
                throw ex;
            }
            finally
            {
                this.UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetMfgTestConfig", "EXIT");
            // Returned only on the success path. On failure the method has already thrown.
            return bResult;
        }

        /// <summary>
        /// Fetches the raw bytes of one operational value selected by operationalValueCode, through
        /// GetMfgTestOperationalValuesCommand. This method does not interpret the bytes; that is
        /// left to the caller.
        /// </summary>
        byte[] ISharc2Programmer.GetMfgTestOperationalValues(UInt32 LoginHandle, MFG_TESTOPERATIONAL operationalValueCode)
        {
            USBProgrammer programmer = null;
            // Stays null unless the command assigns it. A null from the command is therefore
            // returned as is.
            byte[] bResult = null;
            Logger.Instance.Log(ClassName, "IProgrammer.GetMfgTestOperationalValues", "ENTER");
            try
            {
                this.LockMutex();
                programmer = this.Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    GetMfgTestOperationalValuesCommand _GetMfgTestOperationalValuesCommand = new GetMfgTestOperationalValuesCommand();
                    // The command does the device exchange. This method only serialises access to
                    // it and translates its failures.
                    bResult = _GetMfgTestOperationalValuesCommand.GetMfgTestOperationalValues(programmer, operationalValueCode);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetMfgTestOperationalValues", "Performed a get manufacturing operational values command command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetMfgTestOperationalValues", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetMfgTestOperationalValues", ex);
                    throw ex;
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to get the serial number from the USB wireless programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.GetMfgTestOperationalValues", ex);
                // Dumps the programmer's own log after the wrapped exception has been logged, so
                // the two entries appear in that order.
                this.LogProgrammerLog(programmer);
                throw ex;
            }
            finally
            {
                this.UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetMfgTestConfig", "EXIT");
            return bResult;
        }




        /// <summary>
        /// Switches the programmer into ProgrammerMode through ModeCommand. GetProgrammerMode reads
        /// the same setting back through the same command type.
        /// </summary>
        void ISharc2Programmer.SetProgrammerMode(UInt32 LoginHandle, PROGRAMMER_MODES ProgrammerMode)
        {
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.SetProgrammerMode", "ENTER");
            try
            {
                this.LockMutex();
                programmer = this.Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    ModeCommand modeCommand = new ModeCommand();
                    modeCommand.SetMode(programmer, ProgrammerMode);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.SetProgrammerMode", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetProgrammerMode", ex);
                    throw ex;
                }
            }
            catch (Exception exception)
            {
                // Any failure, from an unknown handle or from the mode command, reaches the caller
                // as this ProgrammerException.
                ProgrammerException ex = new ProgrammerException("Failed to set the mode on the USB wireless programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.SetProgrammerMode", ex);
                this.LogProgrammerLog(programmer);
                throw ex;
            }
            finally
            {
                this.UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.SetProgrammerMode", "EXIT");
        }
        /// <summary>
        /// Reads the programmer's current mode as a PROGRAMMER_MODES value produced by
        /// ModeCommand.GetMode.
        /// </summary>
        PROGRAMMER_MODES ISharc2Programmer.GetProgrammerMode(UInt32 LoginHandle)
        {
            // Left unassigned: the compiler accepts returning it because the only path that skips
            // the assignment throws, and the catch always rethrows.
            PROGRAMMER_MODES bResult;
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammerMode", "ENTER");
            try
            {
                this.LockMutex();
                programmer = this.Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    ModeCommand modeCommand = new ModeCommand();
                    // The only assignment to bResult. Every path that reaches the return goes
                    // through it.
                    bResult = modeCommand.GetMode(programmer);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammerMode", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammerMode", ex);
                    throw ex;
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to get the mode on the USB wireless programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammerMode", ex);
                this.LogProgrammerLog(programmer);
                throw ex;
            }
            finally
            {
                this.UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammerMode", "EXIT");
            return bResult;
        }
        /// <summary>
        /// Passes the 32-bit DateAndTime value straight to DateAndTimeCommand. No conversion is
        /// done here, so the value's encoding is whatever the command expects.
        /// </summary>
        void ISharc2Programmer.SetDateAndTime(UInt32 LoginHandle, UInt32 DateAndTime)
        {
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.SetDateAndTime", "ENTER");
            try
            {
                this.LockMutex();
                programmer = this.Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    DateAndTimeCommand dateAndTinmeCommand = new DateAndTimeCommand();
                    // A single command call. The mutex keeps other operations on these members
                    // from running during it.
                    dateAndTinmeCommand.SetDateAndTime(programmer, DateAndTime);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.SetDateAndTime", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetDateAndTime", ex);
                    throw ex;
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to set the date and time on the USB wireless programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.SetDateAndTime", ex);
                this.LogProgrammerLog(programmer);
                throw ex;
            }
            finally
            {
                this.UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.SetDateAndTime", "EXIT");
        }
        /// <summary>
        /// Returns the programmer's date and time as the raw UInt32 given by DateAndTimeCommand, in
        /// the same form SetDateAndTime accepts.
        /// </summary>
        UInt32 ISharc2Programmer.GetDateAndTime(UInt32 LoginHandle)
        {
            // Unassigned until the command returns. The compiler accepts this for the same reason
            // as in GetProgrammerMode: the failure paths all throw.
            UInt32 bResult;
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.GetDateAndTime", "ENTER");
            try
            {
                this.LockMutex();
                programmer = this.Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    DateAndTimeCommand dateAndTinmeCommand = new DateAndTimeCommand();
                    bResult = dateAndTinmeCommand.GetDateAndTime(programmer);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetDateAndTime", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetDateAndTime", ex);
                    throw ex;
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to get the date and time on the USB wireless programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.GetDateAndTime", ex);
                this.LogProgrammerLog(programmer);
                throw ex;
            }
            finally
            {
                this.UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetDateAndTime", "EXIT");
            return bResult;
        }
        /// <summary>
        /// Sets one node discovery parameter, chosen by ParameterID, to ParameterValue. Each
        /// parameter needs its own call, and GetNodeDiscoveryParameter reads a single parameter
        /// back.
        /// </summary>
        void ISharc2Programmer.SetNodeDiscoveryParameter(UInt32 LoginHandle, NODE_DISCOVERY_PARAM_IDS ParameterID, UInt32 ParameterValue)
        {
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.SetNodeDiscoveryParameter", "ENTER");
            try
            {
                this.LockMutex();
                programmer = this.Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    NodeDiscoveryConfigCommand nodeDiscoveryConfigCommand = new NodeDiscoveryConfigCommand();
                    // The ID and value go to NodeDiscoveryConfigCommand unchecked by this method.
                    // Any range rule for a parameter belongs to the command or the device.
                    nodeDiscoveryConfigCommand.SetNodeDiscoveryConfigParam(programmer, ParameterID, ParameterValue);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.SetNodeDiscoveryParameter", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetNodeDiscoveryParameter", ex);
                    throw ex;
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to set the node discovery configuration parameter on the USB wireless programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.SetNodeDiscoveryParameter", ex);
                this.LogProgrammerLog(programmer);
                throw ex;
            }
            finally
            {
                this.UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.SetNodeDiscoveryParameter", "EXIT");
        }
        /// <summary>
        /// Reads the current UInt32 value of the node discovery parameter selected by ParameterID.
        /// </summary>
        UInt32 ISharc2Programmer.GetNodeDiscoveryParameter(UInt32 LoginHandle, NODE_DISCOVERY_PARAM_IDS ParameterID)
        {
            UInt32 bResult;
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.GetNodeDiscoveryParameter", "ENTER");
            try
            {
                this.LockMutex();
                programmer = this.Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    NodeDiscoveryConfigCommand nodeDiscoveryConfigCommand = new NodeDiscoveryConfigCommand();
                    // The only assignment to bResult. The failure paths throw before the return,
                    // so no unset value can be returned.
                    bResult = nodeDiscoveryConfigCommand.GetNodeDiscoveryConfigParam(programmer, ParameterID);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetNodeDiscoveryParameter", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetNodeDiscoveryParameter", ex);
                    throw ex;
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to get the node discovery configuration parameter from the USB wireless programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.GetNodeDiscoveryParameter", ex);
                this.LogProgrammerLog(programmer);
                throw ex;
            }
            finally
            {
                this.UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetNodeDiscoveryParameter", "EXIT");
            return bResult;
        }
        /// <summary>
        /// Changes the state of automatic node discovery on the programmer. Its progress is then
        /// read through GetAutoNodeDiscoveryStats, which uses the same NodeDiscoveryAutoCommand
        /// type.
        /// </summary>
        void ISharc2Programmer.SetAutoNodeDiscoveryState(UInt32 LoginHandle, AUTO_NODE_DISCOVERY_STATE State)
        {
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.SetAutoNodeDiscoveryState", "ENTER");
            try
            {
                this.LockMutex();
                programmer = this.Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    NodeDiscoveryAutoCommand nodeDiscoveryAutoCommand = new NodeDiscoveryAutoCommand();
                    // Setting the state and reading the status are separate calls. Each one takes
                    // and releases the mutex on its own.
                    nodeDiscoveryAutoCommand.SetAutoNodeDiscovery(programmer, State);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.SetAutoNodeDiscoveryState", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetAutoNodeDiscoveryState", ex);
                    throw ex;
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to set the auto node discovery process state on the USB wireless programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.SetAutoNodeDiscoveryState", ex);
                this.LogProgrammerLog(programmer);
                throw ex;
            }
            finally
            {
                this.UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.SetAutoNodeDiscoveryState", "EXIT");
        }
        /// <summary>
        /// Returns the AutoDiscoveryStatus object built by NodeDiscoveryAutoCommand. The object is
        /// passed through unchanged.
        /// </summary>
        AutoDiscoveryStatus ISharc2Programmer.GetAutoNodeDiscoveryStats(UInt32 LoginHandle)
        {
            // Starts as null and is replaced by the command's result. A null result would reach
            // the caller.
            AutoDiscoveryStatus autoDiscoveryStatus = null;
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.GetAutoNodeDiscoveryStats", "ENTER");
            try
            {
                this.LockMutex();
                programmer = this.Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    NodeDiscoveryAutoCommand nodeDiscoveryAutoCommand = new NodeDiscoveryAutoCommand();
                    autoDiscoveryStatus = nodeDiscoveryAutoCommand.GetAutoNodeDiscoveryStatus(programmer);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetAutoNodeDiscoveryStats", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetAutoNodeDiscoveryStats", ex);
                    throw ex;
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to get the auto node discovery process stats from the USB wireless programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.GetAutoNodeDiscoveryStats", ex);
                this.LogProgrammerLog(programmer);
                throw ex;
            }
            finally
            {
                this.UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetAutoNodeDiscoveryStats", "EXIT");
            return autoDiscoveryStatus;
        }
        /// <summary>
        /// Reports the operational status of the programmer at DevicePath whether or not a login
        /// exists for it. An entry already in Programmers is reused; otherwise a temporary
        /// USBProgrammer is created and opened for this single query and disposed afterwards.
        /// </summary>
        PROGRAMMER_OPERATIONAL_STATUS ISharc2Programmer.GetProgrammerStatus(string DevicePath)
        {
            // This initial value only satisfies definite assignment. Every path that reaches the
            // return has overwritten it with the command's result.
            PROGRAMMER_OPERATIONAL_STATUS bResult = PROGRAMMER_OPERATIONAL_STATUS.InitInProgress_NoChannelsAvailableForUse;
            USBProgrammer programmer = null;
            // Records that this method owns the programmer, so the finally block disposes only a
            // programmer opened here and never one that belongs to a login.
            bool bCreatedProgrammer = false;
            Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammerStatus", "ENTER");
            try
            {
                this.LockMutex();
                // Looked up by device path rather than by login handle, because this query does
                // not require a login.
                programmer = this.Programmers.Find(DevicePath);
                Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammerStatus", "Find programmer with this device path");
                if (programmer == null)
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammerStatus", "Not currently logged into this programmer.");
                    programmer = new USBProgrammer(DevicePath);
                    // The flag is set only after OpenProgrammer returns. If opening throws, the
                    // flag is still false and the finally block does not dispose the new object.
                    programmer.OpenProgrammer();
                    bCreatedProgrammer = true;
                    Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammerStatus", "Created and opened this new programmer.");
                }
                {
                    GetProgrammerStatusCommand _GetProgrammerStatusCommand = new GetProgrammerStatusCommand();
                    // The command's return value is cast to PROGRAMMER_OPERATIONAL_STATUS. The
                    // cast does not check that the number is one of the enum's named members.
                    bResult = (PROGRAMMER_OPERATIONAL_STATUS)_GetProgrammerStatusCommand.GetProgrammerStatus(programmer);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammerStatus", "Performed a get programmer operational status command");
                }
            }
            catch (Exception exception)
            {
                // Unlike the other members, this catch does not call LogProgrammerLog. The failure
                // is only wrapped, logged and rethrown.
                ProgrammerException ex = new ProgrammerException("Failed to get the programmer status from the USB wireless programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammerStatus", ex);
                throw ex;
            }
            finally
            {
                // Disposal happens before UnlockMutex, so the temporary programmer is closed while
                // the mutex is still held. A logged-in programmer found by Find is left open.
                if (programmer != null && bCreatedProgrammer == true)
                {
                    programmer.Dispose();
                }
                this.UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammerStatus", "EXIT");
            return bResult;
        }
        /// <summary>
        /// Reads the whole crash data record by requesting numbered blocks from 0 upward and
        /// appending each one until the device returns an empty or null block. Once any data has
        /// been collected, it marks the record as read.
        /// </summary>
        byte[] ISharc2Programmer.GetCrashDataRecord(UInt32 LoginHandle)
        {
            // Starts as a zero-length array rather than null, so a programmer with no crash data
            // gives an empty array and callers can check Length without a null test.
            byte[] bResult = new byte[0];
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.GetCrashDataRecord", "ENTER");
            try
            {
                this.LockMutex();
                programmer = this.Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    byte[] block = null;
                    bool bEndOfRecord = false;
                    // Block IDs start at 0 and rise by one for each non-empty block, so the device
                    // is asked for consecutive blocks.
                    UInt16 uiBlockID = 0;
                    CrashDataRecordCommand _CrashDataRecordCommand = new CrashDataRecordCommand();
                    while (bEndOfRecord == false)
                    {
                        block = _CrashDataRecordCommand.GetCrashDataRecordBlock(programmer, uiBlockID);
                        // Either a null or a zero-length block ends the record. The null check
                        // comes first, so Length is never read on null.
                        if (block == null || (block != null && block.Length == 0))
                        {
                            bEndOfRecord = true;
                            // The record is marked read only if at least one block arrived. For
                            // example, blocks of 64 and 64 bytes followed by an empty block give
                            // 128 bytes and a mark; an empty first block gives an empty result and
                            // no mark.
                            if (bResult.Length != 0)
                            {
                                // Sent after the final empty block, so the mark follows the last
                                // successful block read. If any read throws, the mark is never
                                // sent.
                                _CrashDataRecordCommand.MarkCrashDataRecordRead(programmer);
                            }
                        }
                        else
                        {
                            // Saves the old length as the copy offset before the resize. For
                            // example, with 64 bytes held and a 64-byte block, the array grows to
                            // 128 and the block lands at index 64.
                            int iOffset = bResult.Length;
                            Array.Resize(ref bResult, bResult.Length + block.Length);
                            block.CopyTo(bResult, iOffset);
                            // Advanced only after a block has been stored, so the next request
                            // asks for the block that follows the last one received.
                            uiBlockID++;
                        }
                    }
                    // Logged once for the whole loop, not for each block.
                    Logger.Instance.Log(ClassName, "IProgrammer.GetCrashDataRecord", "Performed a get crash data record command");
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetCrashDataRecord", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetCrashDataRecord", ex);
                    throw ex;
                }
            }
            catch (Exception exception)
            {
                // A failure partway through the loop drops the bytes collected so far. Only the
                // wrapped exception reaches the caller.
                ProgrammerException ex = new ProgrammerException("Failed to get the crash data record from the USB wireless programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.GetCrashDataRecord", ex);
                this.LogProgrammerLog(programmer);
                throw ex;
            }
            finally
            {
                this.UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetCrashDataRecord", "EXIT");
            return bResult;
        }
        /// <summary>
        /// Sets the programmer's LED operational mode through LEDModeCommand. Nothing is read back,
        /// so confirming the mode is left to the caller.
        /// </summary>
        void ISharc2Programmer.SetLEDOperationalMode(UInt32 LoginHandle, LED_OPERATIONAL_MODE Mode)
        {
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.SetLEDOperationalMode", "ENTER");
            try
            {
                this.LockMutex();
                programmer = this.Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    LEDModeCommand _Command = new LEDModeCommand();
                    // The mode value is forwarded unchanged. This method adds only the handle
                    // lookup, locking and error wrapping.
                    _Command.SetLEDOperationalMode(programmer, Mode);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.SetLEDOperationalMode", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetLEDOperationalMode", ex);
                    throw ex;
                }
            }
            catch (Exception exception)
            {
                ProgrammerException ex = new ProgrammerException("Failed to set the LED operational mode on the USB wireless programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.SetLEDOperationalMode", ex);
                this.LogProgrammerLog(programmer);
                throw ex;
            }
            finally
            {
                this.UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.SetLEDOperationalMode", "EXIT");
        }
        /// <summary>
        /// Asks the programmer whether it has been detected. The bool result and TimeSinceDetected
        /// both come from ProgrammerDetectedCommand, and the out value is meaningful only when the
        /// call returns normally.
        /// </summary>
        bool ISharc2Programmer.GetProgrammerDetected(UInt32 LoginHandle, out UInt32 TimeSinceDetected)
        {
            // Assigned first because an out parameter must be set before the method returns. It
            // keeps 0 unless the command assigns it through its own out argument.
            TimeSinceDetected = 0;
            // false is only the starting value. On success it is replaced by the command's answer.
            bool bResult = false;
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammerDetected", "ENTER");
            try
            {
                this.LockMutex();
                programmer = this.Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    ProgrammerDetectedCommand _Command = new ProgrammerDetectedCommand();
                    // TimeSinceDetected is passed straight through as the command's out argument,
                    // so the command's value goes to the caller without copying or conversion
                    // here.
                    bResult = _Command.GetProgrammerDetected(programmer, out TimeSinceDetected);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammerDetected", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    LoginHandleException ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammerDetected", ex);
                    throw ex;
                }
            }
            catch (Exception exception)
            {
                // Failures from the detection command or from an unknown handle reach the caller
                // only as this ProgrammerException.
                ProgrammerException ex = new ProgrammerException("Failed to get the programmer detectred data from the USB wireless programmer", exception);
                Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammerDetected", ex);
                this.LogProgrammerLog(programmer);
                throw ex;
            }
            finally
            {
                this.UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammerDetected", "EXIT");
            return bResult;
        }

        #endregion
    }
}
