/*
 * Implements the channel, RF profile extension, remote control address, node side mapping and
 * wireless debug members of the programmer's Starcom and debug interfaces. Each Starcom member
 * follows one shape: take the shared mutex, resolve the login handle to a USBProgrammer through
 * Programmers, build a fresh command object, run it, then release the mutex in finally. Any
 * failure inside the try, including an unknown handle, is logged, followed by LogProgrammerLog,
 * and rethrown wrapped in a ProgrammerException. The debug getters read the logging fields under
 * the same mutex, and the EnableLogging overloads hand off to ISharc2Programmer.SetLogging.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using Zenrovio.Sharc2SDK.Misc.StarcomCommands;

namespace Zenrovio.Sharc2SDK
{
    public partial class Sharc2WirelessProgrammer : ISharc2Programmer, ISharc2Starcom, ISharc2WirelessDebug
    {
        /// <summary>
        /// Builds a TrimAndTuneChannelCommand from the SURF id, full trim flag and mVal/aVal pair,
        /// runs it, and returns the result code the command holds afterwards. The code is read only
        /// after ChangeChannel returns, so it reflects that run.
        /// </summary>
        TRIMANDTUNERESULTCODES ISharc2Starcom.ChangeChannel(uint LoginHandle, SURF_ID SURFId, bool FullTrimAndTune,
            byte mVal, byte aVal)
        {
            USBProgrammer programmer = null;
            // Every path that reaches the return replaces this default with the command's code;
            // failures leave through the exception instead.
            var result = TRIMANDTUNERESULTCODES.TT_UNKNOWN_FAIL;

            Logger.Instance.Log(ClassName, "IProgrammer.ChangeChannel", "ENTER");

            try
            {
                // LockMutex sits inside the try, so the finally calls UnlockMutex even when
                // locking or anything after it throws.
                LockMutex();
                // An unknown handle gives null here rather than an exception, and the else branch
                // turns that into a LoginHandleException.
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    var command = new TrimAndTuneChannelCommand(SURFId, FullTrimAndTune, mVal, aVal);
                    command.ChangeChannel(programmer);
                    result = command.GetTrimAndTuneResultCode;
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.ChangeChannel",
                        "Unable to locate programmer: Invalid login handle -> " +
                        LoginHandle.ToString(CultureInfo.InvariantCulture));

                    // This exception is thrown inside the try, so the catch below wraps it.
                    // Callers receive a ProgrammerException whose inner exception is the
                    // LoginHandleException, and the error appears in the log twice.
                    var ex = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.ChangeChannel", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                // Every failure in the try, whatever its type, is rethrown as a
                // ProgrammerException with the original as the inner exception, so callers need to
                // catch only that one type.
                var programmerException =
                    new ProgrammerException("Failed to change the channel on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.ChangeChannel", programmerException);
                // programmer is still null here when the handle was unknown or when LockMutex or
                // Programmers.Get threw.
                LogProgrammerLog(programmer);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            // The EXIT entry is written only on success; a failed call logs the exception instead
            // and never gets here.
            Logger.Instance.Log(ClassName, "IProgrammer.ChangeChannel", "EXIT");
            return result;
        }

        /// <summary>
        /// Stores a default channel given as a ChannelID; the overload below takes the raw mVal and
        /// aVal bytes instead. Both run through a fresh ChannelCommand and share the same error
        /// message.
        /// </summary>
        void ISharc2Starcom.SetDefaultChannel(uint LoginHandle, ChannelID Channel)
        {
            USBProgrammer programmer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.SetDefaultChannel", "ENTER");

            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    var command = new ChannelCommand();
                    command.SetDefaultChannel(programmer, Channel);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.SetDefaultChannel",
                        "Unable to locate programmer: Invalid login handle -> " +
                        LoginHandle.ToString(CultureInfo.InvariantCulture));

                    var ex = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetDefaultChannel", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var programmerException =
                    new ProgrammerException("Failed to set the default channel on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.SetDefaultChannel", programmerException);
                LogProgrammerLog(programmer);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.SetDefaultChannel", "EXIT");
        }

        /// <summary>
        /// Same flow as the ChannelID overload, but passes mVal and aVal straight to
        /// ChannelCommand.SetDefaultChannel.
        /// </summary>
        void ISharc2Starcom.SetDefaultChannel(uint LoginHandle, byte mVal, byte aVal)
        {
            USBProgrammer programmer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.SetDefaultChannel", "ENTER");

            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    var command = new ChannelCommand();
                    command.SetDefaultChannel(programmer, mVal, aVal);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.SetDefaultChannel",
                        "Unable to locate programmer: Invalid login handle -> " +
                        LoginHandle.ToString(CultureInfo.InvariantCulture));

                    var ex = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetDefaultChannel", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var programmerException =
                    new ProgrammerException("Failed to set the default channel on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.SetDefaultChannel", programmerException);
                LogProgrammerLog(programmer);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.SetDefaultChannel", "EXIT");
        }

        ChannelID ISharc2Starcom.GetDefaultChannel(uint LoginHandle)
        {
            // Needs no initial value: the else branch and the catch both throw, so result is
            // assigned on every path that reaches the return.
            ChannelID result;
            USBProgrammer programmer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.GetDefaultChannel", "ENTER");

            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    var command = new ChannelCommand();
                    // GetChannel serves both channel getters; true asks for the stored default,
                    // while GetCurrentChannel passes false.
                    result = command.GetChannel(programmer, /*default_channel*/true);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetDefaultChannel",
                        "Unable to locate programmer: Invalid login handle -> " +
                        LoginHandle.ToString(CultureInfo.InvariantCulture));

                    var ex = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetDefaultChannel", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var programmerException =
                    new ProgrammerException("Failed to get the default channel on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetDefaultChannel", programmerException);
                LogProgrammerLog(programmer);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.GetDefaultChannel", "EXIT");
            return result;
        }

        /// <summary>
        /// Mirrors GetDefaultChannel in locking, lookup and error wrapping, differing only in the
        /// false flag passed to GetChannel.
        /// </summary>
        ChannelID ISharc2Starcom.GetCurrentChannel(uint LoginHandle)
        {
            ChannelID result;
            USBProgrammer programmer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.GetCurrentChannel", "ENTER");

            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    var command = new ChannelCommand();
                    result = command.GetChannel(programmer, /*default_channel*/false);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetCurrentChannel",
                        "Unable to locate programmer: Invalid login handle -> " +
                        LoginHandle.ToString(CultureInfo.InvariantCulture));

                    var ex = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetCurrentChannel", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var programmerException =
                    new ProgrammerException("Failed to get the default channel on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetCurrentChannel", programmerException);
                LogProgrammerLog(programmer);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.GetCurrentChannel", "EXIT");
            return result;
        }

        /// <summary>
        /// Hands the whole RFProfileExtensions list to a single RFProfileExtCommand.LoadRFProfiles
        /// call while the mutex is held. The list is passed through here without checks, so how a
        /// null or empty list is treated depends on that command.
        /// </summary>
        void ISharc2Starcom.LoadRFProfileExtension(uint LoginHandle, List<RFProfileData> RFProfileExtensions)
        {
            USBProgrammer programmer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.LoadRFProfileExtension", "ENTER");

            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    var command = new RFProfileExtCommand();
                    command.LoadRFProfiles(programmer, RFProfileExtensions);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.LoadRFProfileExtension",
                        "Unable to locate programmer: Invalid login handle -> " +
                        LoginHandle.ToString(CultureInfo.InvariantCulture));

                    var ex = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.LoadRFProfileExtension", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var programmerException = new ProgrammerException(
                    "Failed to load RF profile extensions command on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.LoadRFProfileExtension", programmerException);
                LogProgrammerLog(programmer);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.LoadRFProfileExtension", "EXIT");
        }

        /// <summary>
        /// Clears the RF profile extensions through RFProfileExtCommand.ClearRFProfiles; unlike
        /// loading, it needs nothing but the login handle.
        /// </summary>
        void ISharc2Starcom.ClearRFProfileExtension(uint LoginHandle)
        {
            USBProgrammer programmer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.ClearRFProfileExtension", "ENTER");

            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    var command = new RFProfileExtCommand();
                    command.ClearRFProfiles(programmer);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.ClearRFProfileExtension",
                        "Unable to locate programmer: Invalid login handle -> " +
                        LoginHandle.ToString(CultureInfo.InvariantCulture));

                    var ex = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.ClearRFProfileExtension", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var programmerException = new ProgrammerException(
                    "Failed to clear RF profile extensions command on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.ClearRFProfileExtension", programmerException);
                LogProgrammerLog(programmer);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.ClearRFProfileExtension", "EXIT");
        }

        /// <summary>
        /// Starts remote control address collection with a new RemoteControlCommand.
        /// StopAndRetrieveRemoteControlAddresses builds its own command object, so nothing from
        /// this call is kept in this class between the two.
        /// </summary>
        void ISharc2Starcom.StartRemoteControlAddressCollection(uint LoginHandle)
        {
            USBProgrammer programmer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.StartRemoteControlAddressCollection", "ENTER");

            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    var command = new RemoteControlCommand();
                    command.StartAddressCollection(programmer);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.StartRemoteControlAddressCollection",
                        "Unable to locate programmer: Invalid login handle -> " +
                        LoginHandle.ToString(CultureInfo.InvariantCulture));

                    var ex = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.StartRemoteControlAddressCollection", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var programmerException = new ProgrammerException(
                    "Failed to start the remote address collection command on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.StartRemoteControlAddressCollection",
                    programmerException);
                LogProgrammerLog(programmer);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.StartRemoteControlAddressCollection", "EXIT");
        }

        RemoteControlData ISharc2Starcom.StopAndRetrieveRemoteControlAddresses(uint LoginHandle)
        {
            // Replaced with the command's result on success; whatever
            // StopCollectionAndRetrieveAddresses returns, null included, is passed to the caller
            // unchanged.
            RemoteControlData result = null;
            USBProgrammer programmer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.StopAndRetrieveRemoteControlAddresses", "ENTER");

            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    var command = new RemoteControlCommand();
                    result = command.StopCollectionAndRetrieveAddresses(programmer);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.StopAndRetrieveRemoteControlAddresses",
                        "Unable to locate programmer: Invalid login handle -> " +
                        LoginHandle.ToString(CultureInfo.InvariantCulture));

                    var ex = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.StopAndRetrieveRemoteControlAddresses", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var programmerException = new ProgrammerException(
                    "Failed to stop/retrieve remote control addresses from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.StopAndRetrieveRemoteControlAddresses",
                    programmerException);
                LogProgrammerLog(programmer);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.StopAndRetrieveRemoteControlAddresses", "EXIT");
            return result;
        }

        /// <summary>
        /// Sends one DestinationAddress and SIDE pair through a fresh SideCommand;
        /// GetNodeSideMappings reads the mappings back with its own SideCommand.
        /// </summary>
        void ISharc2Starcom.MapNodeToASide(uint LoginHandle, uint DestinationAddress, SIDE Side)
        {
            USBProgrammer programmer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.MapNodeToASide", "ENTER");

            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    var command = new SideCommand();
                    command.MapNodeToASide(programmer, DestinationAddress, Side);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.MapNodeToASide",
                        "Unable to locate programmer: Invalid login handle -> " +
                        LoginHandle.ToString(CultureInfo.InvariantCulture));

                    var ex = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.MapNodeToASide", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var programmerException =
                    new ProgrammerException("Failed to map a node to a side on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.MapNodeToASide", programmerException);
                LogProgrammerLog(programmer);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.MapNodeToASide", "EXIT");
        }

        /// <summary>
        /// Returns the uint-to-byte dictionary built by SideCommand.GetSideMappings, under the same
        /// lock, lookup and wrapping rules as the other Starcom members.
        /// </summary>
        Dictionary<uint, byte> ISharc2Starcom.GetNodeSideMappings(uint LoginHandle)
        {
            // Stays null only if the command itself returns null; failed calls throw before
            // reaching the return.
            Dictionary<uint, byte> result = null;
            USBProgrammer programmer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.GetNodeSideMappings", "ENTER");

            try
            {
                LockMutex();
                programmer = Programmers.Get(LoginHandle);
                if (programmer != null)
                {
                    var command = new SideCommand();
                    result = command.GetSideMappings(programmer);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.GetNodeSideMappings",
                        "Unable to locate programmer: Invalid login handle -> " +
                        LoginHandle.ToString(CultureInfo.InvariantCulture));

                    var ex = new LoginHandleException(
                        "Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetNodeSideMappings", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var programmerException =
                    new ProgrammerException("Failed to get the node side mappings command on the USB wireless programmer",
                        ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetNodeSideMappings", programmerException);
                LogProgrammerLog(programmer);
                throw programmerException;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.GetNodeSideMappings", "EXIT");
            return result;
        }

        /// <summary>
        /// Reads _loggingState while holding the shared mutex that serializes the other members of
        /// this class. Only LOGGING_STATE.ENABLE counts as enabled, and any other state reads as
        /// false.
        /// </summary>
        bool ISharc2WirelessDebug.IsLoggingEnabled
        {
            get
            {
                Logger.Instance.Log(ClassName, "IWirelessDebug.IsLoggingEnabled", "ENTER");

                try
                {
                    LockMutex();
                    // EXIT is logged before the return, while the mutex is still held; the finally
                    // releases the mutex after the value has been computed.
                    Logger.Instance.Log(ClassName, "IWirelessDebug.IsLoggingEnabled", "EXIT");
                    return _loggingState == LOGGING_STATE.ENABLE;
                }
                finally
                {
                    UnlockMutex();
                }
            }
        }

        /// <summary>
        /// Returns the stored _firmwareLoggingLevel under the mutex, using the same lock and log
        /// pattern as IsLoggingEnabled.
        /// </summary>
        ushort ISharc2WirelessDebug.FirmwareLoggingLevel
        {
            get
            {
                Logger.Instance.Log(ClassName, "IWirelessDebug.FirmwareLoggingLevel", "ENTER");

                try
                {
                    LockMutex();
                    Logger.Instance.Log(ClassName, "IWirelessDebug.FirmwareLoggingLevel", "EXIT");
                    return _firmwareLoggingLevel;
                }
                finally
                {
                    UnlockMutex();
                }
            }
        }

        /// <summary>
        /// Maps the bool to LOGGING_STATE and delegates to SetLogging. The cast to
        /// ISharc2Programmer is required because an explicitly implemented interface member can be
        /// called only through the interface type. No mutex is taken in this method itself.
        /// </summary>
        void ISharc2WirelessDebug.EnableLogging(bool EnableLogging)
        {
            Logger.Instance.Log(ClassName, "IWirelessDebug.EnableLogging", "ENTER");
            ((ISharc2Programmer)this).SetLogging(
                EnableLogging ? LOGGING_STATE.ENABLE : LOGGING_STATE.DISABLE);
            Logger.Instance.Log(ClassName, "IWirelessDebug.EnableLogging", "EXIT");
        }

        /// <summary>
        /// Same as the single-argument overload, but also passes FirmwareLoggingLevel to the
        /// two-argument SetLogging.
        /// </summary>
        void ISharc2WirelessDebug.EnableLogging(bool EnableLogging, ushort FirmwareLoggingLevel)
        {
            Logger.Instance.Log(ClassName, "IWirelessDebug.EnableLogging", "ENTER");
            ((ISharc2Programmer)this).SetLogging(
                EnableLogging ? LOGGING_STATE.ENABLE : LOGGING_STATE.DISABLE, FirmwareLoggingLevel);
            Logger.Instance.Log(ClassName, "IWirelessDebug.EnableLogging", "EXIT");
        }
    }
}
