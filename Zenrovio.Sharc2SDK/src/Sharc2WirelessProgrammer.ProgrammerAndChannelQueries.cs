/*
 * Implements the programmer-level SDK operations: self test, reset, logging control, device
 * detection and listing, RSSI threshold, LED control, SURF register access, channel lists, LQA
 * data and starting a connection. Most operations take the shared mutex, resolve a login handle to
 * a USBProgrammer through the Programmers registry, and run a freshly built command object against
 * it. The mutex is released in a finally block. Failures are logged and rethrown wrapped in
 * ProgrammerException or ProgrammerDetectionException, and most handle-based paths also pass the
 * programmer to LogProgrammerLog. The two reset overloads are the only members here that delete
 * entries from the registry.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;

using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// This class handles all instances of the programmer.
    /// </summary>
    public partial class Sharc2WirelessProgrammer : ISharc2Programmer, ISharc2Starcom, ISharc2WirelessDebug
    {
        /// <summary>
        /// Runs the self-test command on the programmer registered under LoginHandle and returns
        /// its result. An unknown handle raises LoginHandleException inside the try, so the caller
        /// actually receives a ProgrammerException whose inner exception is that
        /// LoginHandleException; every handle-based method below wraps errors the same way.
        /// </summary>
        SelfTest ISharc2Programmer.RunSelfTest(uint LoginHandle)
        {
            // Declared before the try so the catch block can hand it to LogProgrammerLog; it is
            // still null there when the handle lookup itself failed.
            USBProgrammer programmer = null;
            SelfTest selftest = null;
            Logger.Instance.Log(ClassName, "IProgrammer.RunSelfTest", "ENTER");
            try
            {
                // Taken inside the try, so the finally block releases it on every exit path,
                // including the throw for an unknown handle.
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    // A new command object is built on each call, and this method keeps no
                    // reference to it after returning.
                    RunSelfTestCommand stc = new RunSelfTestCommand();
                    selftest = stc.RunSelfTest(programmer);
                }
                else
                {
                    // The handle is formatted with the invariant culture, so the logged number
                    // does not depend on the machine's locale settings.
                    Logger.Instance.Log(ClassName, "IProgrammer.RunSelfTest", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    LoginHandleException up = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.RunSelfTest", up);
                    throw up;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException Pe = new ProgrammerException("Failed to run the self test the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.RunSelfTest", Pe);
                // Runs after the wrapped exception is logged, so the host log shows the SDK error
                // ahead of whatever LogProgrammerLog records.
                LogProgrammerLog(programmer);
                throw Pe;
            }
            finally
            {
                UnlockMutex();
            }
            // Reached only on success; no EXIT line is written when an exception leaves the
            // method.
            Logger.Instance.Log(ClassName, "IProgrammer.RunSelfTest", "EXIT");
            return selftest;
        }

        /// <summary>
        /// Resets the programmer registered under LoginHandle, then removes the handle from the
        /// registry and closes the device, so the handle is invalid afterwards. When expectResponse
        /// is false, a Win32APIException from the reset is logged and ignored, and cleanup still
        /// runs.
        /// </summary>
        void ISharc2Programmer.Reset(uint LoginHandle, bool expectResponse)
        {
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.Reset", "ENTER");
            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    // The inner try separates a Win32APIException, which may be tolerated, from
                    // any other failure, which is always turned into ResetCommandException.
                    try
                    {
                        ResetCommand stc = new ResetCommand();
                        stc.Reset(programmer);
                    }
                    catch (Win32APIException wap)
                    {
                        Logger.Instance.Log(ClassName, $"Exception thrown executing reset command, likely no response received.", wap);
                        if (expectResponse)
                        {
                            // Thrown from a catch clause, so the sibling catch (Exception) below
                            // does not see it; it reaches the outer catch and leaves the method
                            // wrapped in ProgrammerException.
                            throw new ResetCommandException($"Reset command didn't successfully execute", wap);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Log(ClassName, "IProgrammer.Reset", $"Exception thrown executing reset command, likely no response received.");
                        // Any throw from the inner try skips the Delete and CloseProgrammer below,
                        // so the programmer stays registered under its handle.
                        throw new ResetCommandException($"Reset command didn't successfully execute", ex);
                    }
                    // Reached after a successful reset or a tolerated Win32APIException; the
                    // handle is dropped from the registry before the device is closed.
                    Programmers.Delete(LoginHandle);
                    programmer.CloseProgrammer();
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.Reset", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    LoginHandleException up = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.Reset", up);
                    throw up;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException Pe = new ProgrammerException("Failed to reset the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.Reset", Pe);
                throw Pe;
            }
            finally
            {
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.Reset", "EXIT");
        }

        /// <summary>
        /// Resets a programmer chosen by device path instead of login handle, so it also works on a
        /// device with no login. A registered programmer with that path is reset, removed from the
        /// registry and closed. Otherwise a temporary USBProgrammer is opened only for the reset
        /// and disposed in the finally block.
        /// </summary>
        void ISharc2Programmer.Reset(String DevicePath)
        {
            USBProgrammer tmpProgrammer = null;
            // Set true only when this method created and opened the programmer itself; that case
            // skips the registry removal below.
            Boolean wasAlreadyOpened = false;
            // Tracks whether the registry still owns the object; the finally block disposes it
            // only when this is false.
            Boolean stillRegistered = false;
            Logger.Instance.Log(ClassName, "IProgrammer.Reset", "ENTER");
            try
            {
                LockMutex();
                Logger.Instance.Log(ClassName, "IProgrammer.Reset", "Look up programmer");
                // Find searches the Programmers registry by device path; a null result means no
                // registered programmer has this path.
                tmpProgrammer = Programmers.Find(DevicePath);
                stillRegistered = tmpProgrammer != null;
                Logger.Instance.Log(ClassName, "IProgrammer.Reset", "Find programmer with this device path");
                if (tmpProgrammer == null)
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.Reset", "Not currently logged into this programmer.");
                    // If OpenProgrammer throws, tmpProgrammer is already assigned and
                    // stillRegistered is false, so the finally block still disposes it.
                    tmpProgrammer = new USBProgrammer(DevicePath);
                    tmpProgrammer.OpenProgrammer();
                    wasAlreadyOpened = true;
                    Logger.Instance.Log(ClassName, "IProgrammer.Reset", "Created and opened this new programmer.");
                }
                ResetCommand stc = new ResetCommand();
                stc.Reset(tmpProgrammer);
                // True only for a programmer found in the registry. Its login handle is read from
                // the object because the caller supplied only a path. Example: a registered
                // programmer with handle 7 is reset, entry 7 is deleted, stillRegistered becomes
                // false, the device is closed, and the finally block disposes it.
                if (!wasAlreadyOpened)
                {
                    UInt32 loginHandle = tmpProgrammer.GetLoginHandle();
                    Programmers.Delete(loginHandle);
                    // Cleared before CloseProgrammer, so if closing throws, the finally block
                    // still disposes an object that has already left the registry.
                    stillRegistered = false;
                    tmpProgrammer.CloseProgrammer();
                }
                Logger.Instance.Log(ClassName, "IProgrammer.Reset", "Performed reset command on the programmer.");
            }
            catch (Exception ex)
            {
                // When the reset of a registered programmer fails, stillRegistered is still true,
                // so the programmer stays in the registry and is not disposed.
                ProgrammerException Pe = new ProgrammerException("Failed to reset the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.Reset", Pe);
                throw Pe;
            }
            finally
            {
                // A programmer created here is disposed in every case, even when the reset threw.
                // A programmer found in the registry is disposed only once it has been removed.
                if (tmpProgrammer != null && !stillRegistered)
                {
                    tmpProgrammer.Dispose();
                }
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.Reset", "EXIT");
        }

        /// <summary>
        /// Switches host-side and programmer-side logging together. On enable, host logging is
        /// raised first so the call to the programmer is itself logged. On disable, the programmer
        /// is told first and host logging is turned off last, so that step is still recorded.
        /// </summary>
        void ISharc2Programmer.SetLogging(LOGGING_STATE State)
        {
            Logger.Instance.Log(ClassName, "IProgrammer.SetLogging(State)", "ENTER");
            // The lock is released in the finally block, even when the programmer call throws.
            LockMutex();
            // There is no catch here: a failure from SetLoggingStateOnTheProgrammer reaches the
            // caller unwrapped, and on either path host logging is left switched on.
            try
            {
                // Any value other than LOGGING_STATE.ENABLE takes the disable branch.
                if (State == LOGGING_STATE.ENABLE)
                {
                    Logger.Instance.SetExceptionLoggingLevel(TraceLevel.Verbose);
                    Logger.Instance.SetMessageEventLevel(true);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetLogging(State)", "Logging Enabled");
                    SetLoggingStateOnTheProgrammer(State);
                }
                else
                {
                    SetLoggingStateOnTheProgrammer(State);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetLogging(State)", "Logging Disabled");
                    Logger.Instance.SetExceptionLoggingLevel(TraceLevel.Off);
                    Logger.Instance.SetMessageEventLevel(false);
                }
                // Written inside the try, so after a disable this EXIT line goes to a logger whose
                // levels have just been turned off.
                Logger.Instance.Log(ClassName, "IProgrammer.SetLogging(State)", "EXIT");
            }
            finally
            {
                UnlockMutex();
            }
        }

        /// <summary>
        /// Works like the one-argument overload, except that the enable path also passes
        /// FirmwareLoggingLevel to the programmer.
        /// </summary>
        void ISharc2Programmer.SetLogging(LOGGING_STATE State, UInt16 FirmwareLoggingLevel)
        {
            Logger.Instance.Log(ClassName, "IProgrammer.SetLogging(State, Level)", "ENTER");
            LockMutex();
            try
            {
                if (State == LOGGING_STATE.ENABLE)
                {
                    Logger.Instance.SetExceptionLoggingLevel(TraceLevel.Verbose);
                    Logger.Instance.SetMessageEventLevel(true);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetLogging(State, Level)", "Logging Enabled");
                    SetLoggingStateOnTheProgrammer(State, FirmwareLoggingLevel);
                }
                else
                {
                    // The disable path calls the one-argument form, so FirmwareLoggingLevel is
                    // ignored whenever State is not ENABLE.
                    SetLoggingStateOnTheProgrammer(State);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetLogging(State, Level)", "Logging Disabled");
                    Logger.Instance.SetExceptionLoggingLevel(TraceLevel.Off);
                    Logger.Instance.SetMessageEventLevel(false);
                }
                Logger.Instance.Log(ClassName, "IProgrammer.SetLogging(State, Level)", "EXIT");
            }
            finally
            {
                UnlockMutex();
            }
        }

        /// <summary>
        /// This method will track Sharc.exe messages and trace them when an exception occur.
        /// </summary>
        /// <param name="enable">If true, Sharc.exe message will be tracked, otherwise not.</param>
        public void SetTraceFileOnFailure(bool enable)
        {
            // Only sets a flag on the shared Logger; unlike the other members, it takes no mutex
            // and involves no programmer.
            Logger.Instance.SaveSharcTraceFileOnFailure = enable;
        }

        /// <summary>
        /// Reports whether any programmer is attached by enumerating devices with
        /// USBProgrammer.GetDeviceList; the login registry is not consulted. Example: an empty
        /// device list returns false, and a list of two devices returns true.
        /// </summary>
        Boolean ISharc2Programmer.DetectProgrammer()
        {
            Boolean result = false;
            Logger.Instance.Log(ClassName, "IProgrammer.DetectProgrammers", "ENTER");
            try
            {
                LockMutex();
                List<USBProgrammer> UBList = USBProgrammer.GetDeviceList();
                if (UBList.Count != 0)
                {
                    result = true;
                    Logger.Instance.Log(ClassName, "IProgrammer.DetectProgrammers", "Found one or more USB wireless programmers");
                }
            }
            catch (Exception ex)
            {
                // Detection failures use ProgrammerDetectionException instead of
                // ProgrammerException, and LogProgrammerLog is not called because no handle is
                // involved.
                ProgrammerDetectionException PD = new ProgrammerDetectionException("Failure during detection of the USB wireless programmer(s)", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.DetectProgrammers", PD);
                throw PD;
            }
            finally
            {
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.DetectProgrammers", "EXIT");
            return result;
        }

        /// <summary>
        /// Returns the device path of each enumerated programmer as a string in an untyped
        /// ArrayList, in the order GetDeviceList yields them; with no devices the list is empty,
        /// not null.
        /// </summary>
        ArrayList ISharc2Programmer.GetProgrammers()
        {
            ArrayList DevicePathList = new ArrayList();
            Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammers", "ENTER");
            try
            {
                LockMutex();
                List<USBProgrammer> UBList = USBProgrammer.GetDeviceList();
                Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammers", "Iterating over the USB wireless programmers found");
                foreach (USBProgrammer TmpUB in UBList)
                {
                    USBProgrammer TmpProgrammer = TmpUB;
                    // One entry per enumerated device, holding the string form of GetDevicePath().
                    DevicePathList.Add(TmpProgrammer.GetDevicePath().ToString());
                    Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammers", "Found USB wireless programmer -> " + TmpProgrammer.GetDevicePath().ToString());
                }
            }
            catch (Exception ex)
            {
                ProgrammerDetectionException PD = new ProgrammerDetectionException("Failure during get of the USB wireless programmer(s)", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammers", PD);
                throw PD;
            }
            finally
            {
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetProgrammers", "EXIT");
            return DevicePathList;
        }

        /// <summary>
        /// Reads the RSSI threshold byte from the programmer registered under LoginHandle through
        /// RSSIThresholdCommand.
        /// </summary>
        byte ISharc2Programmer.GetRSSIThreshold(uint LoginHandle)
        {
            // Not initialised at declaration; the final return still compiles because the else
            // branch always throws, so value is set on every path that reaches it.
            byte value;
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.GetRSSIThreshold", "ENTER");
            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    RSSIThresholdCommand rstc = new RSSIThresholdCommand();
                    value = rstc.GetRSSIThreshold(programmer);
                }
                else
                {
                    // ENTER uses the IProgrammer tag while the remaining entries for this method
                    // use IStarcom, so both tags appear in the log for one call.
                    Logger.Instance.Log(ClassName, "IStarcom.GetRSSIThreshold", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    LoginHandleException up = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.GetRSSIThreshold", up);
                    throw up;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException Pe = new ProgrammerException("Failed to get the RSSI threshold on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.GetRSSIThreshold", Pe);
                LogProgrammerLog(programmer);
                throw Pe;
            }
            finally
            {
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IStarcom.GetRSSIThreshold", "EXIT");
            return value;
        }

        /// <summary>
        /// Forwards Side and Action unchanged to LEDControlCommand.PerformLEDAction for the
        /// programmer registered under LoginHandle; this method does not check either enum value.
        /// </summary>
        void ISharc2Programmer.LEDAction(uint LoginHandle, LED_SIDE Side, LED_ACTIONS Action)
        {
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.LEDAction", "ENTER");
            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    LEDControlCommand lcc = new LEDControlCommand();
                    lcc.PerformLEDAction(programmer, Side, Action);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.LEDAction", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    LoginHandleException up = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.LEDAction", up);
                    throw up;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException Pe = new ProgrammerException("Failed to perform the LED action on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.LEDAction", Pe);
                LogProgrammerLog(programmer);
                throw Pe;
            }
            finally
            {
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.LEDAction", "EXIT");
        }

        /// <summary>
        /// Passes SURF_Id, Register_Number and Register_Count unchanged to
        /// SURFRegistersCommand.ReadRegisters and returns the byte array it produces.
        /// </summary>
        byte[] ISharc2Programmer.ReadSURFRegisters(uint LoginHandle, byte SURF_Id, byte Register_Number, byte Register_Count)
        {
            // The initial null is never returned after a failure, because every failure path
            // throws; on success this holds whatever ReadRegisters returned.
            byte[] returnValue = null;
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.ReadSURFRegisters", "ENTER");
            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    SURFRegistersCommand SRC = new SURFRegistersCommand();
                    returnValue = SRC.ReadRegisters(programmer, SURF_Id, Register_Number, Register_Count);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.ReadSURFRegisters", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    LoginHandleException up = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.ReadSURFRegisters", up);
                    throw up;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException Pe = new ProgrammerException("Failed to read SURF registers from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.ReadSURFRegisters", Pe);
                LogProgrammerLog(programmer);
                throw Pe;
            }
            finally
            {
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.ReadSURFRegisters", "EXIT");
            return returnValue;
        }

        /// <summary>
        /// Writes data through SURFRegistersCommand.WriteRegisters. This method neither compares
        /// data.Length with Register_Count nor checks data for null; all values are forwarded as
        /// given.
        /// </summary>
        void ISharc2Programmer.WriteSURFRegisters(uint LoginHandle, byte SURF_Id, byte Register_Number, byte Register_Count, byte[] data)
        {
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.WriteSURFRegisters", "ENTER");
            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    SURFRegistersCommand SRC = new SURFRegistersCommand();
                    SRC.WriteRegisters(programmer, SURF_Id, Register_Number, Register_Count, data);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.WriteSURFRegisters", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    LoginHandleException up = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.WriteSURFRegisters", up);
                    throw up;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException Pe = new ProgrammerException("Failed to write SURF registers on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.WriteSURFRegisters", Pe);
                LogProgrammerLog(programmer);
                throw Pe;
            }
            finally
            {
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.WriteSURFRegisters", "EXIT");
        }

        /// <summary>
        /// Returns the full channel list reported by ChannelListCommand for the programmer
        /// registered under LoginHandle.
        /// </summary>
        ChannelID[] ISharc2Programmer.GetAllChannels(uint LoginHandle)
        {
            ChannelID[] AllChannels = null;
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.GetAllChannels", "ENTER");
            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    // The four channel queries differ only in which ChannelListCommand method they
                    // call: all channels, discovery channels, monitored channels or non-monitored
                    // channels.
                    ChannelListCommand clc = new ChannelListCommand();
                    AllChannels = clc.GetAllChannels(programmer);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetAllChannels", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    LoginHandleException up = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetAllChannels", up);
                    throw up;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException Pe = new ProgrammerException("Failed to get the channel list info from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetAllChannels", Pe);
                LogProgrammerLog(programmer);
                throw Pe;
            }
            finally
            {
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetAllChannels", "EXIT");
            return AllChannels;
        }

        /// <summary>
        /// Returns the discovery channel list from ChannelListCommand.GetAllDiscoveryChannels for
        /// the programmer behind LoginHandle.
        /// </summary>
        ChannelID[] ISharc2Programmer.GetAllDiscoveryChannels(uint LoginHandle)
        {
            ChannelID[] channels = null;
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.GetAllDiscoveryChannels", "ENTER");
            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    ChannelListCommand clc = new ChannelListCommand();
                    channels = clc.GetAllDiscoveryChannels(programmer);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetAllDiscoveryChannels", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    LoginHandleException up = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetAllDiscoveryChannels", up);
                    throw up;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException Pe = new ProgrammerException("Failed to get the discovery channel list info from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetAllDiscoveryChannels", Pe);
                LogProgrammerLog(programmer);
                throw Pe;
            }
            finally
            {
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetAllDiscoveryChannels", "EXIT");
            return channels;
        }

        /// <summary>
        /// Returns the monitored channel list from ChannelListCommand.GetAllMonitoredChannels for
        /// the programmer behind LoginHandle.
        /// </summary>
        ChannelID[] ISharc2Programmer.GetAllMonitoredChannels(uint LoginHandle)
        {
            ChannelID[] channels = null;
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.GetAllMonitoredChannels", "ENTER");
            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    ChannelListCommand clc = new ChannelListCommand();
                    channels = clc.GetAllMonitoredChannels(programmer);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetAllMonitoredChannels", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    LoginHandleException up = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetAllMonitoredChannels", up);
                    throw up;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException Pe = new ProgrammerException("Failed to get the monitored channel list info from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetAllMonitoredChannels", Pe);
                LogProgrammerLog(programmer);
                throw Pe;
            }
            finally
            {
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetAllMonitoredChannels", "EXIT");
            return channels;
        }

        /// <summary>
        /// Returns the non-monitored channel list from
        /// ChannelListCommand.GetAllNonMonitoredChannels for the programmer behind LoginHandle.
        /// </summary>
        ChannelID[] ISharc2Programmer.GetAllNonMonitoredChannels(uint LoginHandle)
        {
            ChannelID[] channels = null;
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.GetAllNonMonitoredChannels", "ENTER");
            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    ChannelListCommand clc = new ChannelListCommand();
                    channels = clc.GetAllNonMonitoredChannels(programmer);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetAllNonMonitoredChannels", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    LoginHandleException up = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetAllNonMonitoredChannels", up);
                    throw up;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException Pe = new ProgrammerException("Failed to get the monitored channel list info from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetAllNonMonitoredChannels", Pe);
                LogProgrammerLog(programmer);
                throw Pe;
            }
            finally
            {
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetAllNonMonitoredChannels", "EXIT");
            return channels;
        }

        /// <summary>
        /// Fetches LQA data for a single Channel through GetAllLQADataForASingleChannel; the result
        /// is whatever that command returns for the channel.
        /// </summary>
        LQAData ISharc2Programmer.GetLQAData(uint LoginHandle, ChannelID Channel)
        {
            LQAData LQAChannelData = null;
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.GetLQAData(channel)", "ENTER");
            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    LQADataCommand LQADC = new LQADataCommand();
                    LQAChannelData = LQADC.GetAllLQADataForASingleChannel(programmer, Channel);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetLQAData(channel)", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    LoginHandleException up = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetLQAData(channel)", up);
                    throw up;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException Pe = new ProgrammerException("Failed to get the LQA data from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetLQAData(channel)", Pe);
                LogProgrammerLog(programmer);
                throw Pe;
            }
            finally
            {
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetLQAData(channel)", "EXIT");
            return LQAChannelData;
        }

        /// <summary>
        /// Overload without a channel argument: returns LQA data keyed by ChannelID for every
        /// channel the command reports.
        /// </summary>
        Dictionary<ChannelID, LQAData> ISharc2Programmer.GetLQAData(uint LoginHandle)
        {
            USBProgrammer programmer = null;
            // The empty dictionary created here is replaced by the command's result on success. It
            // is never returned on failure, because every failure throws.
            Dictionary<ChannelID, LQAData> LQAList = new Dictionary<ChannelID, LQAData>();
            Logger.Instance.Log(ClassName, "IProgrammer.GetLQAData", "ENTER");
            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    LQADataCommand LQADC = new LQADataCommand();
                    LQAList = LQADC.GetAllLQADataForAllChannels(programmer);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetLQAData", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    LoginHandleException up = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetLQAData", up);
                    throw up;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException Pe = new ProgrammerException("Failed to get the LQA data from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetLQAData", Pe);
                LogProgrammerLog(programmer);
                throw Pe;
            }
            finally
            {
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.GetLQAData", "EXIT");
            return LQAList;
        }

        /// <summary>
        /// Asks the programmer registered under LoginHandle to start a connection to Address;
        /// Address goes to ConnectionCommand.StartConnection without any check here.
        /// </summary>
        void ISharc2Programmer.StartConnection(uint LoginHandle, uint Address)
        {
            USBProgrammer programmer = null;
            Logger.Instance.Log(ClassName, "IProgrammer.StartConnection", "ENTER");
            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    ConnectionCommand cc = new ConnectionCommand();
                    cc.StartConnection(programmer, Address);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.StartConnection", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    LoginHandleException up = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.StartConnection", up);
                    throw up;
                }
            }
            catch (Exception ex)
            {
                // A failed start leaves the programmer registered; only the reset methods remove
                // registry entries.
                ProgrammerException Pe = new ProgrammerException("Failed to start a connection on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.StartConnection", Pe);
                LogProgrammerLog(programmer);
                throw Pe;
            }
            finally
            {
                UnlockMutex();
            }
            Logger.Instance.Log(ClassName, "IProgrammer.StartConnection", "EXIT");
        }
    }
}
