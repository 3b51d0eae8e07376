using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;

namespace Zenrovio.Sharc2SDK
{
	 /// <summary>
    /// Control the IROS USB Wireless programmer
    /// </summary>
    public partial class Sharc2WirelessProgrammer
        : ISharc2Programmer
        , ISharc2Starcom
        , ISharc2WirelessDebug
    {
        /// <summary>
        /// Get the transmit statistics that have been recorded
        /// </summary>
        /// <param name="LoginHandle"> Handle to Programmer </param>
        /// <returns>Transmit statistics recorded</returns>
        TransmitStats ISharc2Starcom.GetTransmitStatistics(uint LoginHandle)
        {
            // Declared before the try so that it can be returned after the finally block; it is
            // returned only on the success path, carrying whatever GetStats produced.
            TransmitStats result = null;
            Interop.USBProgrammer prog = null;
            Logger.Instance.Log(ClassName, "IStarcom.GetTransmitStatistics", "ENTER");
            try
            {
                // The lock is taken inside the try, so the finally block pairs every attempt with
                // UnlockMutex. Both the handle lookup and the device command run while it is held,
                // so other methods here that take the same lock cannot interleave with this
                // exchange.
                LockMutex();
                // Resolves the caller's login handle to its programmer object; a null result is
                // treated as an invalid handle by the else branch below.
                prog = Programmers.Get(LoginHandle);
                if(prog != null)
                {
                    // A new command object is built for each call, so no command state carries
                    // over from one call to the next.
                    var cmd = new TransmitStatsCommand();
                    result = cmd.GetStats(prog);
                }
                else
                {
                    // The handle is formatted with the invariant culture so the log text reads the
                    // same under every machine locale.
                    Logger.Instance.Log(ClassName, "IStarcom.GetTransmitStatistics", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    var ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.GetTransmitStatistics", ex);
                    // This throw is caught by the catch block of this same method, so the caller
                    // never receives the LoginHandleException directly. It arrives as the
                    // InnerException of a new ProgrammerException and is logged once here and
                    // again as part of that wrapper.
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                // Every failure, whether an invalid handle or any error raised by the command, is
                // wrapped with the original as InnerException. Unlike the request and discovery
                // methods further down, no exception type is passed through unchanged.
                var starcomEx = new ProgrammerException("Failed to get the transmit stats from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.GetTransmitStatistics", starcomEx);
                // prog is still null here when the handle lookup failed or when LockMutex itself
                // threw, so LogProgrammerLog receives null in those cases.
                LogProgrammerLog(prog);
                throw starcomEx;
            }
            finally
            {
                // Runs on success and on every exception, so the lock is already released when the
                // wrapped exception reaches the caller.
                UnlockMutex();
            }

            // Reached only on success, because every catch path rethrows; an ENTER log line with
            // no matching EXIT line therefore marks a failed call.
            Logger.Instance.Log(ClassName, "IStarcom.GetTransmitStatistics", "EXIT");
            return result;
        }

        /// <summary>
        /// Get the receive statistics that have been reported
        /// </summary>
        /// <param name="LoginHandle"> Handle to Programmer </param>
        /// <returns>Receive statistics the programmer got</returns>
        ReceiveStats ISharc2Starcom.GetReceiveStatistics(uint LoginHandle)
        {
            ReceiveStats result = null;
            Interop.USBProgrammer prog = null;
            Logger.Instance.Log(ClassName, "IStarcom.GetReceiveStatistics", "ENTER");
            try
            {
                LockMutex();
                prog = Programmers.Get(LoginHandle);
                if (prog != null)
                {
                    // Same shape as GetTransmitStatistics, differing only in the command; the
                    // returned object is exactly what ReceiveStatsCommand.GetStats produced.
                    var cmd = new ReceiveStatsCommand();
                    result = cmd.GetStats(prog);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.GetReceiveStatistics", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    var ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.GetReceiveStatistics", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var starcomEx = new ProgrammerException("Failed to get the transmit stats from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.GetReceiveStatistics", starcomEx);
                LogProgrammerLog(prog);
                throw starcomEx;
            }
            finally
            {
                // The lock is released here on every exit path, as in the other methods, before
                // any exception propagates.
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.GetReceiveStatistics", "EXIT");
            return result;
        }


        /// <summary>
        /// Get the HA connection statistics from the last send data (peek and poke)
        /// </summary>
        /// <param name="LoginHandle"> Handle to Programmer </param>
        /// <param name="Address"> HA Address </param>
        /// <returns>HA connection stats from last send data.</returns>
        HAConnectionStats ISharc2Starcom.GetHAConnectionStatistics(uint LoginHandle, uint Address)
        {
            HAConnectionStats result = null;
            Interop.USBProgrammer prog = null;
            Logger.Instance.Log(ClassName, "IStarcom.GetHAConnectionStatistics", "ENTER");
            try
            {
                LockMutex();
                prog = Programmers.Get(LoginHandle);
                if (prog != null)
                {
                    // Address is passed straight to the command with no range check, so any uint
                    // value, zero included, reaches the programmer unchanged.
                    var cmd = new HAConnectionStatsCommand();
                    result = cmd.GetHAConnStats(prog, Address);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.GetHAConnectionStatistics", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    var ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.GetHAConnectionStatistics", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var starcomEx = new ProgrammerException("Failed to get the HA connection stats from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.GetHAConnectionStatistics", starcomEx);
                LogProgrammerLog(prog);
                throw starcomEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.GetHAConnectionStatistics", "EXIT");
            // The statistics object is returned as the command built it; this method adds nothing
            // to it and does not copy it.
            return result;
        }

        /// <summary>
        /// Resets the stored trasmit and receive statistics on the IROS USB Wireless programmer.
        /// </summary>
        /// <param name="LoginHandle"> Login handle to Programmer </param>
        void ISharc2Starcom.ResetTransmitAndReceiveStatistics(uint LoginHandle)
        {
            Interop.USBProgrammer prog = null;
            Logger.Instance.Log(ClassName, "IStarcom.ResetTransmitAndReceiveStatistics", "ENTER");
            try
            {
                LockMutex();
                prog = Programmers.Get(LoginHandle);
                if (prog != null)
                {
                    // Reset has no return value, so success is signalled only by the absence of an
                    // exception, and this method has nothing to return.
                    var cmd = new ResetStatsCommand();
                    cmd.Reset(prog);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.ResetTransmitAndReceiveStatistics", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    var ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.ResetTransmitAndReceiveStatistics", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var starcomEx = new ProgrammerException("Failed to reset the tx/rx stats on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.ResetTransmitAndReceiveStatistics", starcomEx);
                LogProgrammerLog(prog);
                throw starcomEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.ResetTransmitAndReceiveStatistics", "EXIT");
        }

        /// <summary>
        /// Send HA data and do not wait for a response back from the remote device.
        /// </summary>
        /// <param name="LoginHandle">     Login handle to Programmer </param>
        /// <param name="Destination">     Destination address of HA reciever. </param>
        /// <param name="ProtInfo">     Protocol info for request. </param>
        /// <param name="Timeout">     Timeout used to wait for ha requests. </param>
        /// <param name="Data">       Ha data to write to the device. </param>
        void ISharc2Starcom.SendRequestNoAppResp(uint LoginHandle, uint Destination, ProtocolInfo ProtInfo, ushort Timeout, byte[] Data)
        {
            Interop.USBProgrammer prog = null;
            Logger.Instance.Log(ClassName, "IStarcom.SendRequestNoAppResp", "ENTER");
            try
            {
                LockMutex();
                prog = Programmers.Get(LoginHandle);
                if (prog != null)
                {
                    // Destination, ProtInfo, Timeout and Data are forwarded unchanged; whether
                    // Data may be null or empty, and how Timeout is interpreted, is left to
                    // ReqNoAppRespCommand.
                    var cmd = new ReqNoAppRespCommand();
                    cmd.SendRequest(prog, Destination, ProtInfo, Timeout, Data);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.SendRequestNoAppResp", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    var ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.SendRequestNoAppResp", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                // Exceptions that are already StarcomException or ProgrammerException are logged
                // and rethrown as they are, so callers can still tell a Starcom-level failure from
                // a generic one. Whether an invalid handle also passes through unwrapped depends
                // on whether LoginHandleException derives from one of these two types.
                if(ex is StarcomException || ex is ProgrammerException)
                {
                    Logger.Instance.Log(ClassName, "IStarcom.SendRequestNoAppResp", ex);
                    LogProgrammerLog(prog);
                    throw ex;
                }

                // Fallback for every other exception type, for example one raised inside the
                // command itself, which becomes the InnerException of the new ProgrammerException.
                var starcomEx = new ProgrammerException("Failed to send ha request via the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.SendRequestNoAppResp", starcomEx);
                LogProgrammerLog(prog);
                throw starcomEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.SendRequestNoAppResp", "EXIT");
        }

        /// <summary>
        /// Send HA data and wait for a response back from the send data on the HA transactions.
        /// </summary>
        /// <param name="LoginHandle">     Login handle to Programmer </param>
        /// <param name="Destination">     Destination address of HA reciever. </param>
        /// <param name="ProtInfo">     Protocol info for request. </param>
        /// <param name="Timeout">     Timeout used to wait for ha requests. </param>
        /// <param name="Data">       Ha data to write to the device. </param>
        /// <returns>Returns any application data sent back from the remote device.</returns>
        byte[] ISharc2Starcom.SendRequestWithAppResp(uint LoginHandle, uint Destination, ProtocolInfo ProtInfo, ushort Timeout, byte[] Data)
        {
            // Holds the application data that ReqWithAppRespCommand.SendRequest returns. It is
            // passed back exactly as produced, so whether a device reply with no data yields null
            // or an empty array is decided by the command.
            byte[] result = null;
            Interop.USBProgrammer prog = null;
            Logger.Instance.Log(ClassName, "IStarcom.SendRequestWithAppResp", "ENTER");
            try
            {
                LockMutex();
                prog = Programmers.Get(LoginHandle);
                if(prog != null)
                {
                    var cmd = new ReqWithAppRespCommand();
                    // Runs under the lock like every other call, so the lock stays held for the
                    // whole wait for the reply, up to whatever Timeout the command applies.
                    result = cmd.SendRequest(prog, Destination, ProtInfo, Timeout, Data);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.SendRequestWithAppResp", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    var ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.SendRequestWithAppResp", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                // Same filter as in SendRequestNoAppResp: the two Starcom and programmer exception
                // types pass through, and everything else is wrapped below.
                if (ex is StarcomException || ex is ProgrammerException)
                {
                    Logger.Instance.Log(ClassName, "IStarcom.SendRequestWithAppResp", ex);
                    LogProgrammerLog(prog);
                    throw ex;
                }

                var starcomEx = new ProgrammerException("Failed to send ha request via the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.SendRequestWithAppResp", starcomEx);
                LogProgrammerLog(prog);
                throw starcomEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.SendRequestWithAppResp", "EXIT");
            return result;
        }

        /// <summary>
        /// Perform a node discovery on the current channel
        /// </summary>
        /// <param name="LoginHandle">     Login handle to Programmer </param>
        /// <returns>Returns the list of found available nodes and error flags if any were received.</returns>
        NodeDiscoveryResults ISharc2Starcom.NodeDiscovery(uint LoginHandle)
        {
            // Explicit interface members can only be called through the interface type, hence the
            // cast of this. default(NODE_DISCOVERY_FLUSH) is the enum's zero value, so this
            // overload behaves exactly like the two-argument form called with that flag and shares
            // its locking, logging and error handling. The lock is not taken here, so LockMutex is
            // not entered twice.
            return ((ISharc2Starcom)this).NodeDiscovery(LoginHandle, default(NODE_DISCOVERY_FLUSH));
        }

        /// <summary>
        /// Perform a node discovery on the current channel
        /// </summary>
        /// <param name="LoginHandle"> Login handle to Programmer </param>
        /// <param name="FlushFlag"> Flush flag </param>
        /// <returns>Returns the list of found available nodes and error flags if any were received.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "This really does need to capture everything that could possibly happen so it can be returned up through the COM interface.")]
        NodeDiscoveryResults ISharc2Starcom.NodeDiscovery(uint LoginHandle, NODE_DISCOVERY_FLUSH FlushFlag)
        {
            // Holds the found nodes and error flags from NodeDiscCommand.DiscNodes; returned only
            // if discovery completes without an exception.
            NodeDiscoveryResults result = null;
            Interop.USBProgrammer prog = null;
            Logger.Instance.Log(ClassName, "IStarcom.NodeDiscovery", "ENTER");
            try
            {
                LockMutex();
                prog = Programmers.Get(LoginHandle);
                if(prog != null)
                {
                    var cmd = new NodeDiscCommand();
                    // FlushFlag is forwarded unchanged; this method gives no value of the flag any
                    // special treatment.
                    result = cmd.DiscNodes(prog, FlushFlag);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.NodeDiscovery", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    var ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.NodeDiscovery", ex);
                    throw ex;
                }
            }
            catch(Exception ex)
            {
                // Same pass-through filter as the request methods, so a StarcomException raised
                // during discovery reaches the caller as its own type.
                if (ex is StarcomException || ex is ProgrammerException)
                {
                    Logger.Instance.Log(ClassName, "IStarcom.NodeDiscovery", ex);
                    LogProgrammerLog(prog);
                    throw ex;
                }

                var starcomEx = new ProgrammerException("Failed to send node discovery via the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.NodeDiscovery", starcomEx);
                LogProgrammerLog(prog);
                throw starcomEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.NodeDiscovery", "EXIT");
            return result;
        }


        /// <summary>
        /// Set the preamble length to use for communication.
        /// </summary>
        /// <param name="LoginHandle">  Login handle to Programmer </param>
        /// <param name="PreambleLength">  Value for preamble </param>
        void ISharc2Starcom.SetPreambleLength(uint LoginHandle, ushort PreambleLength)
        {
            Interop.USBProgrammer prog = null;
            Logger.Instance.Log(ClassName, "IStarcom.SetPreambleLength", "ENTER");
            try
            {
                LockMutex();
                prog = Programmers.Get(LoginHandle);
                if (prog != null)
                {
                    // Parameter code 21 goes through the same StarcomParameterCommand that
                    // SetStarcomParameter uses, so SetStarcomParameter with a code whose byte
                    // value is 21 writes this same setting. GetPreambleLength reads it back with
                    // that code.
                    var cmd = new StarcomParameterCommand();
                    // The ushort argument widens to the command's value without loss, so every
                    // value from 0 to 65535 is sent intact.
                    cmd.SetStarcomParameter(prog, 21, PreambleLength);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.SetPreambleLength", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    var ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.SetPreambleLength", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var starcomEx = new ProgrammerException("Failed to set the preamble length on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.SetPreambleLength", starcomEx);
                LogProgrammerLog(prog);
                throw starcomEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.SetPreambleLength", "EXIT");
        }

        /// <summary>
        /// Get the current preamble length in use.
        /// </summary>
        /// <param name="LoginHandle">  Login handle to Programmer </param>
        /// <returns>Returns the current preamble length</returns>
        ushort ISharc2Starcom.GetPreambleLength(uint LoginHandle)
        {
            // No initializer is needed: the compiler accepts the return below because every path
            // through the try either assigns result or throws.
            ushort result;
            Interop.USBProgrammer prog = null;
            Logger.Instance.Log(ClassName, "IStarcom.GetPreambleLength", "ENTER");
            try
            {
                LockMutex();
                prog = Programmers.Get(LoginHandle);
                if (prog != null)
                {
                    var cmd = new StarcomParameterCommand();
                    // The value from the command is narrowed to ushort. In the default unchecked
                    // context, anything above 65535 keeps only its low 16 bits, so a stored 65541
                    // (0x10005) would be returned as 5.
                    result = (ushort)cmd.GetStarcomParameter(prog, 21);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.GetPreambleLength", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    var ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.GetPreambleLength", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var starcomEx = new ProgrammerException("Failed to get the preamble length on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.GetPreambleLength", starcomEx);
                LogProgrammerLog(prog);
                throw starcomEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.GetPreambleLength", "EXIT");
            return result;
        }

        /// <summary>
        /// Set the preamble length to use for data sent to devices and responesn from devices
        /// </summary>
        /// <param name="LoginHandle">     Login handle to Programmer </param>
        /// <param name="PreambleLength">     new app data preamble length</param>
        void ISharc2Starcom.SetDataPreambleLength(uint LoginHandle, ushort PreambleLength)
        {
            Interop.USBProgrammer prog = null;
            Logger.Instance.Log(ClassName, "IStarcom.SetDataPreambleLength", "ENTER");
            try
            {
                LockMutex();
                prog = Programmers.Get(LoginHandle);
                if (prog != null)
                {
                    // Code 20 is a separate parameter from the 21 used by SetPreambleLength, so
                    // the two preamble settings are written and read independently;
                    // GetDataPreambleLength reads this one back with the same code.
                    var cmd = new StarcomParameterCommand();
                    cmd.SetStarcomParameter(prog, 20, PreambleLength);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.SetDataPreambleLength", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    var ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.SetDataPreambleLength", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var starcomEx = new ProgrammerException("Failed to set the preamble length on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.SetDataPreambleLength", starcomEx);
                LogProgrammerLog(prog);
                throw starcomEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.SetDataPreambleLength", "EXIT");
        }

        /// <summary>
        /// Get the preamble length in use for device communication.
        /// </summary>
        /// <param name="LoginHandle"> Login handle to Programmer </param>
        /// <returns>Returns the preamble length</returns>
        ushort ISharc2Starcom.GetDataPreambleLength(uint LoginHandle)
        {
            ushort result;
            Interop.USBProgrammer prog = null;
            Logger.Instance.Log(ClassName, "IStarcom.GetDataPreambleLength", "ENTER");
            try
            {
                LockMutex();
                prog = Programmers.Get(LoginHandle);
                if (prog != null)
                {
                    var cmd = new StarcomParameterCommand();
                    // Same narrowing to ushort as in GetPreambleLength; a value above 65535
                    // written through SetStarcomParameter comes back truncated here.
                    result = (ushort)cmd.GetStarcomParameter(prog, 20);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.GetDataPreambleLength", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    var ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.GetDataPreambleLength", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var starcomEx = new ProgrammerException("Failed to get the preamble length on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.GetDataPreambleLength", starcomEx);
                LogProgrammerLog(prog);
                throw starcomEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.GetDataPreambleLength", "EXIT");
            return result;
        }

        /// <summary>
        /// Set the list of channels to be used during node discovery
        /// </summary>
        /// <param name="LoginHandle">  Login handle to Programmer </param>
        /// <param name="ChannelList">  List of channel id's to set for discovery </param>
        void ISharc2Starcom.SetNodeDiscoveryChannels(uint LoginHandle, ChannelID[] ChannelList)
        {
            Interop.USBProgrammer prog = null;
            Logger.Instance.Log(ClassName, "IStarcom.SetNodeDiscoveryChannels", "ENTER");
            try
            {
                LockMutex();
                prog = Programmers.Get(LoginHandle);
                if (prog != null)
                {
                    // ChannelList is forwarded as given. Null, empty or duplicate entries are not
                    // checked here; the command decides how to handle them, and any exception it
                    // raises is wrapped below.
                    var cmd = new NodeDiscoveryChannelCommand();
                    cmd.SetNodeDiscoveryChannels(prog, ChannelList);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.SetNodeDiscoveryChannels", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    var ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.SetNodeDiscoveryChannels", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var starcomEx = new ProgrammerException("Failed to set the node discovery channels on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.SetNodeDiscoveryChannels", starcomEx);
                LogProgrammerLog(prog);
                throw starcomEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.SetNodeDiscoveryChannels", "EXIT");
        }

        /// <summary>
        /// Get the list of channels that are set to be used during node discovery
        /// </summary>
        /// <param name="LoginHandle">  Login handle to Programmer </param>
        /// <returns>Returns the list of channel id's used in node discovery</returns>
        ChannelID[] ISharc2Starcom.GetNodeDiscoveryChannels(uint LoginHandle)
        {
            ChannelID[] result;
            Interop.USBProgrammer prog = null;
            Logger.Instance.Log(ClassName, "IStarcom.GetNodeDiscoveryChannels", "ENTER");
            try
            {
                LockMutex();
                prog = Programmers.Get(LoginHandle);
                if (prog != null)
                {
                    var cmd = new NodeDiscoveryChannelCommand();
                    // The array is returned exactly as the command produced it; this method
                    // neither copies nor reorders it.
                    result = cmd.GetNodeDiscoveryChannels(prog);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.GetNodeDiscoveryChannels", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    var ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.GetNodeDiscoveryChannels", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var starcomEx = new ProgrammerException("Failed to get the node discovery channels on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.GetNodeDiscoveryChannels", starcomEx);
                LogProgrammerLog(prog);
                throw starcomEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.GetNodeDiscoveryChannels", "EXIT");
            return result;
        }

        /// <summary>
        /// Set a starcom parameter and value.
        /// </summary>
        /// <param name="LoginHandle">  Login handle to Programmer </param>
        /// <param name="Code">         Starcom paramter</param>
        /// <param name="Value">        Starcom new value</param>
        void ISharc2Starcom.SetStarcomParameter(uint LoginHandle, STARCOM_PARAMETER_IDS Code, uint Value)
        {
            Interop.USBProgrammer prog = null;
            Logger.Instance.Log(ClassName, "IStarcom.SetStarcomParameter", "ENTER");
            try
            {
                LockMutex();
                prog = Programmers.Get(LoginHandle);
                if(prog != null)
                {
                    var cmd = new StarcomParameterCommand();
                    // The enum is cast to byte before being passed as the parameter code, so an
                    // enum member whose value exceeded 255 would keep only its low 8 bits. Value
                    // is sent as a full uint, unlike the preamble methods, which accept only a
                    // ushort.
                    cmd.SetStarcomParameter(prog, (byte)Code, Value);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.SetStarcomParameter", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    var ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.SetStarcomParameter", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var starcomEx = new ProgrammerException("Failed to set the starcom parameter on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.SetStarcomParameter", starcomEx);
                LogProgrammerLog(prog);
                throw starcomEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.SetStarcomParameter", "EXIT");
        }

        /// <summary>
        /// Get a starcom parameter value.
        /// </summary>
        /// <param name="LoginHandle">  Login handle to Programmer </param>
        /// <param name="Code">         Starcom paramter</param>
        /// <returns>Returns the starcom value for the parameter.</returns>
        uint ISharc2Starcom.GetStarcomParameter(uint LoginHandle, STARCOM_PARAMETER_IDS Code)
        {
            uint result;
            Interop.USBProgrammer prog = null;
            Logger.Instance.Log(ClassName, "IStarcom.GetStarcomParameter", "ENTER");
            try
            {
                LockMutex();
                prog = Programmers.Get(LoginHandle);
                if(prog != null)
                {
                    var cmd = new StarcomParameterCommand();
                    // Returned without narrowing, so this is the call that reads a parameter in
                    // full when it may hold more than 16 bits.
                    result = cmd.GetStarcomParameter(prog, (byte)Code);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.GetStarcomParameter", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    var ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.GetStarcomParameter", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var starcomEx = new ProgrammerException("Failed to get the starcom parameter on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.GetStarcomParameter", starcomEx);
                LogProgrammerLog(prog);
                throw starcomEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.GetStarcomParameter", "EXIT");
            return result;
        }

        /// <summary>
        /// Select starcom algorithms to use while sending to devices
        /// </summary>
        /// <param name="LoginHandle">     Login handle to Programmer </param>
        /// <param name="algorithmType">     starcom algorithm type</param>
        /// <param name="algorithmSelect">  starcom algorithm to use</param>
        /// <param name="nodeAddress">     node address to algorithm data to</param>
        void ISharc2Starcom.SelectStarcomAlgorithm(uint LoginHandle, byte algorithmType, byte algorithmSelect, uint nodeAddress)
        {
            Interop.USBProgrammer prog = null;
            Logger.Instance.Log(ClassName, "IStarcom.SelectStarcomAlgorithm", "ENTER");
            try
            {
                LockMutex();
                prog = Programmers.Get(LoginHandle);
                if(prog != null)
                {
                    // algorithmType, algorithmSelect and nodeAddress are forwarded unchanged; no
                    // range or combination check happens in this method.
                    var cmd = new SelectStarcomAlgorithmCommand();
                    cmd.SelectStarcomAlgorithm(prog, algorithmType, algorithmSelect, nodeAddress);
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IStarcom.SelectStarcomAlgorithm", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    var ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IStarcom.SelectStarcomAlgorithm", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                var starcomEx = new ProgrammerException("Failed to set the starcom algorithm on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IStarcom.SelectStarcomAlgorithm", starcomEx);
                LogProgrammerLog(prog);
                throw starcomEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IStarcom.SelectStarcomAlgorithm", "EXIT");
        }

        /// <summary>
        /// Change the channel on the current wireless connection
        /// </summary>
        /// <param name="LoginHandle">     Login handle to Programmer </param>
        /// <param name="SURFId">     SURF id </param>
        /// <param name="FullTrimAndTune">     full or simple trim and tune</param>
        /// <param name="Channel">     Channel frequency id</param>
        TRIMANDTUNERESULTCODES ISharc2Starcom.ChangeChannel(uint LoginHandle, SURF_ID SURFId, bool FullTrimAndTune, ChannelID Channel)
        {
            Interop.USBProgrammer prog = null;
            // Starts as the unknown-failure code and is replaced with the command's reported code
            // once ChangeChannel returns.
            var retResult = TRIMANDTUNERESULTCODES.TT_UNKNOWN_FAIL;
            Logger.Instance.Log(ClassName, "IProgrammer.ChangeChannel", "ENTER");
            try
            {
                LockMutex();
                prog = Programmers.Get(LoginHandle);
                if(prog != null)
                {
                    // The SURF id, trim-and-tune mode and channel are fixed in the command's
                    // constructor, and ChangeChannel then runs against prog. The result code is
                    // read from the same command object afterwards, as a property, so these two
                    // lines must stay in this order.
                    var cmd = new TrimAndTuneChannelCommand(SURFId, FullTrimAndTune, Channel);
                    cmd.ChangeChannel(prog);
                    // The code is returned as the command reports it, with no check in this
                    // method. Unless ChangeChannel itself throws, any trim-and-tune result,
                    // including a failure code, reaches the caller as a normal return value rather
                    // than as an exception.
                    retResult = cmd.GetTrimAndTuneResultCode;
                }
                else
                {
                    Logger.Instance.Log(ClassName, "IProgrammer.ChangeChannel", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
                    var ex = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.ChangeChannel", ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                // Every exception is wrapped here, including a StarcomException from the command,
                // so callers see only ProgrammerException from this method.
                var starcomEx = new ProgrammerException("Failed to change the channel on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.ChangeChannel", starcomEx);
                LogProgrammerLog(prog);
                throw starcomEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.ChangeChannel", "EXIT");
            return retResult;
        }

    }
}
