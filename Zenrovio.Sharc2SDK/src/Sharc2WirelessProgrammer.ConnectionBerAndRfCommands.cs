using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// Interaction with the USB Wireless Programmer.
    /// </summary>
    public partial class Sharc2WirelessProgrammer : ISharc2Programmer, ISharc2Starcom, ISharc2WirelessDebug
    {
        #region Public Methods

        #region LiNC 3 Specific

        #region Connection commands

        /// <summary>
        /// Stops all established connections -<br/>
        /// <br/>
        /// Notes:<br/>
        ///   - The programmer will stop all connections 
        /// </summary> 
        /// <param name="LoginHandle">The handle of the <see cref="USBProgrammer"/> used to stop all established connections.</param>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        void ISharc2Programmer.StopAllConnections(uint LoginHandle)
        {
            USBProgrammer currProgrammer = null;

            // Every public method in this file has the same shape: log ENTER, take the mutex,
            // resolve the handle, run one command, log EXIT. A maintainer adding a method should
            // keep that order so that logging, locking and exception wrapping stay uniform across
            // the interface.
            Logger.Instance.Log(ClassName, "IProgrammer.StopAllConnections", "ENTER");

            try
            {
                // LockMutex is called inside the try, so the finally block calls UnlockMutex on
                // every path. That includes a throw from LockMutex itself, which means UnlockMutex
                // may run even though this call never took the lock.
                LockMutex();

                // currProgrammer is assigned only here. If Get throws, or if LockMutex throws
                // before this line, currProgrammer is still null when the catch block passes it to
                // LogProgrammerLog.
                currProgrammer = Programmers.Get(LoginHandle);

                if (currProgrammer != null)
                {
                    ConnectionCommand programmerCommand = new ConnectionCommand();
                    programmerCommand.StopAllConnections(currProgrammer);
                }
                else
                {
                    Logger.Instance.Log(
                        ClassName, 
                        "IProgrammer.StopAllConnections", 
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture)
                        );

                    // The LoginHandleException raised here is caught by the catch below and
                    // wrapped in a ProgrammerException. Callers therefore receive a
                    // ProgrammerException with the LoginHandleException as its inner exception,
                    // never the LoginHandleException directly.
                    LoginHandleException loginException = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.StopAllConnections", loginException);

                    throw loginException;
                }
            }
            catch (Exception ex)
            {
                // Every failure is wrapped, whether it is a bad handle, a command error or a lock
                // error. Callers must inspect InnerException to tell them apart.
                ProgrammerException programEx = new ProgrammerException("Failed to stop all the connections on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.StopAllConnections", programEx);
                // On the bad-handle path currProgrammer is null here, so LogProgrammerLog must
                // accept null.
                LogProgrammerLog(currProgrammer);
                throw programEx;
            }
            finally
            {
                // The unlock has to stay in the finally block. Otherwise any thrown exception
                // would leave the mutex held and block every later call on this instance.
                UnlockMutex();
            }

            // EXIT is logged only on success. A failed call leaves an ENTER followed by an
            // exception entry, with no EXIT.
            Logger.Instance.Log(ClassName, "IProgrammer.StopAllConnections", "EXIT");
        }

        /// <summary>
        /// Stops and invalidates an established connection<br/>
        /// <br/>
        /// Notes:<br/>
        ///   - Programmer will cleanup and invalidate the connection.<br/> 
        ///   - On the HA side the connection will be disconnected and all
        ///     the connection parameters will be reset to their default values.<br/>
        /// </summary>
        /// <param name="LoginHandle">Handle of <see cref="USBProgrammer"/> used to stop connection.</param>
        /// <param name="Address">The 8-bit address [00:FF] of the HA connection to stop.</param>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        void ISharc2Programmer.StopAConnection(uint LoginHandle, uint Address)
        {
            USBProgrammer currProgrammer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.StopAConnection", "ENTER");

            try
            {
                // The lock is held for the whole command round trip. This serializes this call
                // against every other call on this instance, for all programmers, not just this
                // handle.
                LockMutex();

                currProgrammer = Programmers.Get(LoginHandle);

                if (currProgrammer != null)
                {
                    ConnectionCommand programmerCommand = new ConnectionCommand();
                    // Address is a uint, but the documented range is a single byte [00:FF]. This
                    // method performs no range check; the value goes to ConnectionCommand
                    // unchanged.
                    programmerCommand.StopAConnection(currProgrammer, Address);
                }
                else
                {
                    Logger.Instance.Log(
                        ClassName, 
                        "IProgrammer.StopAConnection", 
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture)
                        );

                    // As elsewhere in this file, this exception reaches the caller only as the
                    // inner exception of the ProgrammerException built below.
                    LoginHandleException loginException = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.StopAConnection", loginException);

                    throw loginException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programEx = new ProgrammerException("Failed to stop the connection on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.StopAConnection", programEx);
                LogProgrammerLog(currProgrammer);
                throw programEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.StopAConnection", "EXIT");
        }

        /// <summary>
        /// Determines if a connection to a HA is established.<br/>
        /// </summary> 
        /// <param name="LoginHandle">Handle of <see cref="USBProgrammer"/> used to get a connection status.</param>
        /// <param name="Address">The 8-bit address [00:FF] of the HA.</param>
        /// <returns><see cref="ConnectionData"/> object containing additional connection information.</returns>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        ConnectionData ISharc2Programmer.ConnectionStatus(uint LoginHandle, uint Address)
        {
            // connStatus stays null unless the command returns a value. Every failure path throws,
            // so null is returned only if ConnectionStatus itself returns null.
            ConnectionData connStatus = null;
            USBProgrammer currProgrammer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.ConnectionStatus", "ENTER");

            try
            {
                LockMutex();

                currProgrammer = Programmers.Get(LoginHandle);

                if (currProgrammer != null)
                {
                    ConnectionCommand programmerCommand = new ConnectionCommand();
                    // The command runs while the mutex is held, so the status read cannot
                    // interleave with a stop or antenna change issued by another thread on this
                    // instance.
                    connStatus = programmerCommand.ConnectionStatus(currProgrammer, Address);
                }
                else
                {
                    Logger.Instance.Log(
                        ClassName, 
                        "IProgrammer.ConnectionStatus", 
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture)
                        );

                    LoginHandleException loginException = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.ConnectionStatus", loginException);

                    throw loginException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programEx = new ProgrammerException("Failed to get the connection status from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.ConnectionStatus", programEx);
                LogProgrammerLog(currProgrammer);
                throw programEx;
            }
            finally
            {
                // The mutex is released before the EXIT log and before the return. connStatus is a
                // local, so returning it after the unlock does not race with other calls.
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.ConnectionStatus", "EXIT");

            return connStatus;
        }

        #endregion

        #region Antenna Commands

        /// <summary>
        /// Configures the programmer to look for the specified antenna type.<br/>
        /// </summary>
        /// <param name="LoginHandle">Handle of <see cref="USBProgrammer"/> used to configure it to look for the specified antenna type.</param>
        /// <param name="AntennaType">Antenna type to program to.</param>
        /// <param name="ForceSelection">Whether the antenna selection is forced.</param>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        void ISharc2Programmer.SetAntenna(uint LoginHandle, ANTENNA_TYPE AntennaType, bool ForceSelection)
        {
            USBProgrammer currProgrammer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.SetAntenna", "ENTER");

            try
            {
                LockMutex();

                currProgrammer = Programmers.Get(LoginHandle);

                if (currProgrammer != null)
                {
                    AntennaCommand programmerCommand = new AntennaCommand();
                    // ForceSelection is passed through unchanged. The two-argument overload below
                    // always sends true.
                    programmerCommand.SetAntenna(currProgrammer, AntennaType, ForceSelection);
                }
                else
                {
                    Logger.Instance.Log(
                        ClassName, 
                        "IProgrammer.SetAntenna", 
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture)
                        );

                    LoginHandleException loginException = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetAntenna", loginException);

                    throw loginException;
                }
            }
            catch (Exception ex)
            {
                // The message text is kept exactly as is because it reaches callers in the
                // exception.
                ProgrammerException programEx = new ProgrammerException("Failed to set the anteanna type on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.SetAntenna", programEx);
                LogProgrammerLog(currProgrammer);
                throw programEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.SetAntenna", "EXIT");
        }

        /// <summary>
        /// Configures the programmer to look for the specified antenna type, forcing the selection.<br/>
        /// </summary>
        /// <param name="LoginHandle">Handle of <see cref="USBProgrammer"/> used to configure it to look for the specified antenna type.</param>
        /// <param name="AntennaType">Antenna type to program to.</param>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        void ISharc2Programmer.SetAntenna(uint LoginHandle, ANTENNA_TYPE AntennaType)
        {
            ((ISharc2Programmer)this).SetAntenna(LoginHandle, AntennaType, true);
        }
        
        #endregion

        #region LQA scanning commands

        /// <summary>
        /// Set the LQA scanning state.<br/>
        /// </summary>
        /// <param name="LoginHandle">Handle of <see cref="USBProgrammer"/> used to set LQA channel support.</param> 
        /// <param name="LQA_State">LQA scanning state.</param>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        void ISharc2Programmer.SetLQAScanningState(uint LoginHandle, LQA_SCANNING_STATE LQA_State)
        {
            USBProgrammer currProgrammer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.SetLQAScanningState", "ENTER");

            try
            {
                LockMutex();

                currProgrammer = Programmers.Get(LoginHandle);

                if (currProgrammer != null)
                {
                    LQAEnableScanCommand programmerCommand = new LQAEnableScanCommand();
                    // The enum is cast to byte for the wire. Any LQA_SCANNING_STATE value above
                    // 255 would be truncated by this cast, so the enum's values must fit in a
                    // byte.
                    programmerCommand.SetLQAState(currProgrammer, (byte)LQA_State);
                }
                else
                {
                    Logger.Instance.Log(
                        ClassName, 
                        "IProgrammer.SetLQAScanningState", 
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture)
                        );

                    LoginHandleException loginException = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetLQAScanningState", loginException);

                    throw loginException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programEx = new ProgrammerException("Failed to set the LQA scanning state on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.SetLQAScanningState", programEx);
                LogProgrammerLog(currProgrammer);
                throw programEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.SetLQAScanningState", "EXIT");
        }

        #endregion   

        #region Bit Error Rate Test Commands

        #region BER Test Commands

        /// <summary>
        /// Signal to the programmer to start the bit error rate test in transmit mode. 
        /// The receiver on the HA will be in receive mode.<br/>
        /// <br/>
        /// Notes:<br/>
        ///   - This command will terminate any other BER test that is active before starting.<br/>
        /// </summary>
        /// <param name="LoginHandle">Handle of <see cref="USBProgrammer"/> used to start the test.</param>
        /// <param name="PacketCount">The number of BER packets to send before the test is completed.<br/>
        /// <br/>
        /// Notes:<br/>
        /// - Default: 0x64<br/>
        /// </param>
        /// <param name="Period">The interval between each packet sent in ms.
        /// Minimum value allowed is 10ms.<br/>
        /// <br/>
        /// Notes:<br/>
        ///   - Default: 0x0A<br/>
        /// </param>
        /// <param name="PacketSize">The BER packet size in bytes.<br/>
        /// <br/>
        /// Notes:<br/>
        /// - Default: 0x20<br/>
        /// - Minimum: 0x04<br/>
        /// - Maximum: 0xFF<br/>
        /// </param>
        /// <param name="FECControl">FEC setting in BER packets.</param>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        void ISharc2Programmer.StartBERTransmitTest(uint LoginHandle, ushort PacketCount, ushort Period, ushort PacketSize, FEC_CONTROL FECControl)
        {
            USBProgrammer currProgrammer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.StartBERTransmitTest", "ENTER");

            try
            {
                LockMutex();

                currProgrammer = Programmers.Get(LoginHandle);

                if (currProgrammer != null)
                {
                    BitErrorRateCommand BERCommand = new BitErrorRateCommand();
                    // PacketSize is a ushort, but the documented range is 0x04 to 0xFF, and Period
                    // has a documented minimum of 10 ms. None of these are checked here; they are
                    // passed to BitErrorRateCommand as given. FECControl is narrowed to a byte, so
                    // its enum values must fit in a byte.
                    BERCommand.StartTransmitBERTest(currProgrammer, PacketCount, Period, PacketSize, (byte)FECControl);
                }
                else
                {
                    Logger.Instance.Log(
                        ClassName, 
                        "IProgrammer.StartBERTransmitTest", 
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture)
                        );

                    LoginHandleException loginException = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.StartBERTransmitTest", loginException);

                    throw loginException;
                }
            }
            catch (Exception ex)
            {
                // This wrapper's message is what callers see. The underlying cause, including an
                // invalid handle, is only available through InnerException.
                ProgrammerException programEx = new ProgrammerException("Failed to start the BER transmit test on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.StartBERTransmitTest", programEx);
                LogProgrammerLog(currProgrammer);
                throw programEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.StartBERTransmitTest", "EXIT");
        }
        /// <summary>
        /// Signal to the programmer to start the bit error rate test in transmit mode. 
        /// The receiver on the HA will be in receive mode.
        /// </summary>
        /// <param name="LoginHandle">Handle of <see cref="USBProgrammer"/> used to start the test.</param>
        /// <param name="PacketCount">The number of BER packets to send before the test is completed.</param>        
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        void ISharc2Programmer.StartBERTransmitTest(uint LoginHandle, ushort PacketCount)
        {
            ((ISharc2Programmer)this).StartBERTransmitTest(LoginHandle: LoginHandle,
                                                           PacketCount: PacketCount,
                                                           //defaults
                                                           Period: 10,
                                                           PacketSize: 32,
                                                           FECControl: FEC_CONTROL.FECAll
                );
        }

        /// <summary>
        /// Signal to the programmer to start the bit error rate test in receive mode. 
        /// The receiver on the HA will be in transmit mode.<br/>
        /// <br/>
        /// Notes:<br/>
        ///   - This command will terminate any other BER test that is active before starting.<br/>
        /// </summary>
        /// <param name="LoginHandle">Handle of USBProgrammer used to start the test.</param>
        /// <param name="PacketCount">The number of BER packets to send before the test is completed.<br/>
        /// <br/>
        /// Notes:<br/>
        /// - Default: 0x64<br/>
        /// </param>
        /// <param name="PacketSize">The BER packet size in bytes.<br/>
        /// <br/>
        /// Notes:<br/>
        /// - Default: 0x20<br/>
        /// - Minimum: 0x04<br/>
        /// - Maximum: 0xFF<br/>
        /// </param>
        /// <param name="FECControl">FEC setting in BER packets.</param>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        void ISharc2Programmer.StartBERReceiveTest(uint LoginHandle, ushort PacketCount, ushort PacketSize, FEC_CONTROL FECControl)
        {
            USBProgrammer currProgrammer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.StartBERReceiveTest", "ENTER");

            try
            {
                LockMutex();

                currProgrammer = Programmers.Get(LoginHandle);

                if (currProgrammer != null)
                {
                    BitErrorRateCommand BERCommand = new BitErrorRateCommand();
                    // Unlike the transmit test, there is no Period argument for the receive test.
                    BERCommand.StartReceiveBERTest(currProgrammer, PacketCount, PacketSize, (byte)FECControl);
                }
                else
                {
                    Logger.Instance.Log(
                        ClassName, 
                        "IProgrammer.StartBERReceiveTest", 
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture)
                        );

                    LoginHandleException loginException = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.StartBERReceiveTest", loginException);

                    throw loginException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programEx = new ProgrammerException("Failed to start the BER receive test on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.StartBERReceiveTest", programEx);
                LogProgrammerLog(currProgrammer);
                throw programEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.StartBERReceiveTest", "EXIT");
        }

        /// <summary>
        /// Signal to the programmer to start the bit error rate test in receive mode. 
        /// The receiver on the HA will be in transmit mode.
        /// </summary>
        /// <param name="LoginHandle">Handle of USBProgrammer used to start the test.</param>
        /// <param name="PacketCount">The number of BER packets to send before the test is completed.</param>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        void ISharc2Programmer.StartBERReceiveTest(uint LoginHandle, ushort PacketCount)
        {
            ((ISharc2Programmer)this).StartBERReceiveTest(LoginHandle: LoginHandle,
                                                          PacketCount: PacketCount,
                                                          //defaults
                                                          PacketSize: 32,
                                                          FECControl: FEC_CONTROL.FECAll
                );
        }

        /// <summary>
        /// Signal to the programmer to stop a BER test.<br/>
        /// <br/>
        /// Notes:<br/>
        ///   - This command can be used to terminate a BER test.<br/>
        ///   - This command will disable the ber statistics query feature on the programmer.<br/>
        /// </summary>
        /// <param name="LoginHandle">Handle of <see cref="USBProgrammer"/> used to stop the test.</param>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        void ISharc2Programmer.StopBERTest(uint LoginHandle)
        {
            USBProgrammer currProgrammer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.StopBERTest", "ENTER");

            try
            {
                LockMutex();

                currProgrammer = Programmers.Get(LoginHandle);

                if (currProgrammer != null)
                {
                    BitErrorRateCommand BERCommand = new BitErrorRateCommand();
                    // The summary says stopping also disables the programmer's BER statistics
                    // feature, so GetBERStatistics results after this call reflect that.
                    BERCommand.StopBERTest(currProgrammer);
                }
                else
                {
                    Logger.Instance.Log(
                        ClassName, 
                        "IProgrammer.StopBERTest", 
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture)
                        );

                    LoginHandleException loginException = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.StopBERTest", loginException);

                    throw loginException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programEx = new ProgrammerException("Failed to stop the BER test on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.StopBERTest", programEx);
                LogProgrammerLog(currProgrammer);
                throw programEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.StopBERTest", "EXIT");
        }

        /// <summary>
        /// Request periodic updates from the programmer on BER test status statistics.<br/>
        /// <br/>
        /// Notes:<br/>
        /// - The programmer will return BER statistics every 60 ms from the time the BER test is started until it is over.<br/>
        /// - The status query period cannot be configured.<br/>
        /// </summary>
        /// <param name="LoginHandle">Handle of <see cref="USBProgrammer"/> used to query statstics.</param> 
        /// <returns><see cref="BERStats"/> object containing status statistics.</returns>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        BERStats ISharc2Programmer.GetBERStatistics(uint LoginHandle)
        {
            // btStats is returned as whatever the command produced. It stays null only if
            // GetBERStatistics itself returns null.
            BERStats btStats = null;
            USBProgrammer currProgrammer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.GetBERStatistics", "ENTER");

            try
            {
                LockMutex();

                currProgrammer = Programmers.Get(LoginHandle);

                if (currProgrammer != null)
                {
                    BitErrorRateCommand BERCommand = new BitErrorRateCommand();
                    // This is a single read per call under the mutex. The 60 ms update rate
                    // described above is the programmer's, so callers poll this method to observe
                    // progress.
                    btStats = BERCommand.GetBERStatistics(currProgrammer);
                }
                else
                {
                    Logger.Instance.Log(
                        ClassName, 
                        "IProgrammer.GetBERStatistics", 
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture)
                        );

                    LoginHandleException loginException = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetBERStatistics", loginException);

                    throw loginException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programEx = new ProgrammerException("Failed to get the BER statistics from the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetBERStatistics", programEx);
                LogProgrammerLog(currProgrammer);
                throw programEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.GetBERStatistics", "EXIT");

            return btStats;
        }

        /// <summary>
        /// Determines if BER test is enabled on the programmer.
        /// </summary>
        /// <param name="LoginHandle">Handle of <see cref="USBProgrammer"/> used to query BER test status.</param> 
        /// <returns><see cref="bool"/> indicating whether a BER status test is enabled (on/off</returns>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        bool ISharc2Programmer.GetBERStatus(uint LoginHandle)
        {
            // The result defaults to false, but no failure path returns it, because every failure
            // throws a ProgrammerException instead.
            bool BERenabled = false;
            USBProgrammer currProgrammer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.GetBERStatus", "ENTER");

            try
            {
                LockMutex();

                currProgrammer = Programmers.Get(LoginHandle);

                if (currProgrammer != null)
                {
                    BitErrorRateCommand BERCommand = new BitErrorRateCommand();
                    BERenabled = BERCommand.BERTestStatusEnabled(currProgrammer);
                }
                else
                {
                    Logger.Instance.Log(
                        ClassName, 
                        "IProgrammer.GetBERStatus", 
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture)
                        );

                    LoginHandleException loginException = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetBERStatus", loginException);

                    throw loginException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programEx = new ProgrammerException("Failed to get the BER status on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetBERStatus", programEx);
                LogProgrammerLog(currProgrammer);
                throw programEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.GetBERStatus", "EXIT");

            return BERenabled;
        }

        /// <summary>
        /// Signal to the programmer to start the advanced bit error rate test in 
        /// transmit mode on the programmer. The receiver on the HA will be in receive mode.<br/>
        /// <br/>
        /// Notes:<br/>
        ///   - This command will terminate any other BER test that is active before starting.
        /// </summary>
        /// <param name="LoginHandle">Handle of <see cref="USBProgrammer"/> used to start the test.</param>
        /// <param name="PacketCount">The number of BER packets to send before the test is completed.<br/>
        /// <br/>
        /// Notes:<br/>
        ///   - Default: 0x64.<br/> 
        /// </param>
        /// <param name="Period">The interval between each packet sent in ms.<br/>
        /// <br/>
        /// Notes:<br/>  
        ///   - Default: 0x0A.<br/>
        /// </param>
        /// <param name="PacketSize">The BER packet size in bytes.<br/>
        /// <br/>
        /// Notes:<br/>  
        /// - Default: 0x20<br/>
        /// - Minimum: 0x04<br/>
        /// - Maximum: 0xFF<br/>
        /// </param>
        /// <param name="FECControl">FEC setting in BER packets.</param>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        void ISharc2Programmer.StartAdvBERTransmitTest(uint LoginHandle, ushort PacketCount, ushort Period, ushort PacketSize, FEC_CONTROL FECControl)
        {
            USBProgrammer currProgrammer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.StartAdvBERTransmitTest", "ENTER");

            try
            {
                LockMutex();

                currProgrammer = Programmers.Get(LoginHandle);

                if (currProgrammer != null)
                {
                    AdvBitErrorRateCommand BERCommand = new AdvBitErrorRateCommand();
                    // This uses AdvBitErrorRateCommand rather than BitErrorRateCommand. Advanced
                    // and basic tests go through different command classes with otherwise matching
                    // argument lists.
                    BERCommand.StartAdvTransmitBERTest(currProgrammer, PacketCount, Period, PacketSize, (byte)FECControl);
                }
                else
                {
                    Logger.Instance.Log(
                        ClassName, 
                        "IProgrammer.StartAdvBERTransmitTest", 
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture)
                        );

                    LoginHandleException loginException = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.StartAdvBERTransmitTest", loginException);

                    throw loginException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programEx = new ProgrammerException("Failed to start the advanced BER transmit test on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.StartAdvBERTransmitTest", programEx);
                LogProgrammerLog(currProgrammer);
                throw programEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.StartAdvBERTransmitTest", "EXIT");
        }
        /// <summary>
        /// Signal to the programmer to start the advanced bit error rate test in 
        /// transmit mode on the programmer. The receiver on the HA will be in receive mode.
        /// </summary>
        /// <param name="LoginHandle">Handle of <see cref="USBProgrammer"/> used to start the test.</param>
        /// <param name="PacketCount">The number of BER packets to send before the test is completed.<br/>
        /// <br/>
        /// Notes:<br/>
        ///   - Default: 0x64.<br/> 
        /// </param>
        /// <param name="Period">The interval between each packet sent in ms.<br/>
        /// <br/>
        /// Notes:<br/>  
        ///   - Default: 0x0A.<br/>
        /// </param>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        void ISharc2Programmer.StartAdvBERTransmitTest(uint LoginHandle, ushort PacketCount, ushort Period)
        {
            ((ISharc2Programmer)this).StartAdvBERTransmitTest(LoginHandle: LoginHandle, 
                                                              PacketCount: PacketCount, 
                                                              Period: Period,
                                                              //defaults
                                                              PacketSize: 32,
                                                              FECControl: FEC_CONTROL.FECAll
                );
        }

        /// <summary>
        /// Signal to the programmer to start the advanced bit error rate test in 
        /// receive mode on the programmer. The receiver on the HA will be in transmit mode.<br/>
        /// <br/>
        /// Notes:<br/>
        ///   - This command will terminate any other BER test that is active before starting.
        /// </summary>
        /// <param name="LoginHandle">Handle of <see cref="USBProgrammer"/> used to start the test.<br/>
        /// <br/>
        /// Notes:<br/> 
        ///   - Before starting the ADV BER test this command disables connections on the 
        ///     programmer. After the test is completed connections will
        ///     need to be restablished before this command is sent.
        /// </param>
        /// <param name="PacketCount">The number of BER packets to send before the test is completed.<br/>
        /// <br/>
        /// Notes:<br/>
        ///   - Default: 0x64.<br/> 
        /// </param>
        /// <param name="PacketSize">The BER packet size in bytes.<br/>
        /// <br/>
        /// Notes:<br/>  
        /// - Default: 0x20<br/>
        /// - Minimum: 0x04<br/>
        /// - Maximum: 0xFF<br/>
        /// </param>
        /// <param name="FECControl">FEC setting in BER packets.</param>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        void ISharc2Programmer.StartAdvBERReceiveTest(uint LoginHandle, ushort PacketCount, ushort PacketSize, FEC_CONTROL FECControl)
        {
            USBProgrammer currProgrammer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.StartAdvBERReceiveTest", "ENTER");

            try
            {
                LockMutex();

                currProgrammer = Programmers.Get(LoginHandle);

                if (currProgrammer != null)
                {
                    AdvBitErrorRateCommand BERCommand = new AdvBitErrorRateCommand();
                    // The summary states that this test disables connections on the programmer
                    // first, so connections must be re-established after it finishes.
                    BERCommand.StartAdvReceiveBERTest(currProgrammer, PacketCount, PacketSize, (byte)FECControl);
                }
                else
                {
                    Logger.Instance.Log(
                        ClassName, 
                        "IProgrammer.StartAdvBERReceiveTest", 
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture)
                        );

                    LoginHandleException loginException = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.StartAdvBERReceiveTest", loginException);

                    throw loginException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programEx = new ProgrammerException("Failed to start the advanced BER receive test on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.StartAdvBERReceiveTest", programEx);
                LogProgrammerLog(currProgrammer);
                throw programEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.StartAdvBERReceiveTest", "EXIT");
        }
        /// <summary>
        /// Signal to the programmer to start the advanced bit error rate test in 
        /// receive mode on the programmer. The receiver on the HA will be in transmit mode.<br/>
        /// </summary>
        /// <param name="LoginHandle">Handle of <see cref="USBProgrammer"/> used to start the test.<br/>
        /// <br/>
        /// Notes:<br/> 
        ///   - Before starting the ADV BER test this command disables connections on the 
        ///     programmer. After the test is completed connections will
        ///     need to be restablished before this command is sent.
        /// </param>
        /// <param name="PacketCount">The number of BER packets to send before the test is completed.<br/>
        /// <br/>
        /// Notes:<br/>
        ///   - Default: 0x64.<br/> 
        /// </param>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        void ISharc2Programmer.StartAdvBERReceiveTest(uint LoginHandle, ushort PacketCount)
        {
            ((ISharc2Programmer)this).StartAdvBERReceiveTest(LoginHandle: LoginHandle, 
                                                             PacketCount: PacketCount,
                                                             //defaults
                                                             PacketSize: 32,
                                                             FECControl: FEC_CONTROL.FECAll
                );
        }

        /// <summary>
        /// Start the BER test in echo mode.<br/>
        /// <br/>
        /// Notes:<br/>
        ///   - Before starting the ADV BER test this command disables connections on the 
        ///     programmer. After the test is completed connections will
        ///     need to be restablished before this command is sent.
        /// </summary>
        /// <param name="LoginHandle">Handle of <see cref="USBProgrammer"/> used to start the test.<br/>
        /// <br/>
        /// Notes:<br/> 
        ///   - Before starting the ADV BER test this command disables connections on the 
        ///     programmer. After the test is completed connections will
        ///     need to be restablished before this command is sent.
        /// </param>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        void ISharc2Programmer.StartBEREchoModeTest(uint LoginHandle)
        {
            USBProgrammer currProgrammer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.StartBEREchoModeTest", "ENTER");

            try
            {
                LockMutex();

                currProgrammer = Programmers.Get(LoginHandle);

                if (currProgrammer != null)
                {
                    BitErrorRateCommand programmerCommand = new BitErrorRateCommand();
                    // Echo mode is sent through BitErrorRateCommand, not AdvBitErrorRateCommand,
                    // even though its documentation describes it as an advanced BER test that
                    // disables connections.
                    programmerCommand.StartBEREchoModeTest(currProgrammer);
                }
                else
                {
                    Logger.Instance.Log(
                        ClassName, 
                        "IProgrammer.StartBEREchoModeTest", 
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture)
                        );

                    LoginHandleException loginException = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.StartBEREchoModeTest", loginException);

                    throw loginException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programEx = new ProgrammerException("Failed to start the BER echo mode test on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.StartBEREchoModeTest", programEx);
                LogProgrammerLog(currProgrammer);
                throw programEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.StartBEREchoModeTest", "EXIT");
        }        
        #endregion

        #region RF Commands
        /// <summary>
        /// This command controls the state of the transmitter and receiver and configures the air link type.<br/>
        /// <br/>
        /// Notes:<br/>
        /// - Default state is RF_STATE.RF_ENABLED<br/>
        /// - RF state shadow flags will take affect immediately. However, the transceiver will take 500ms to adjust the RF settings.
        /// </summary>
        /// <param name="LoginHandle">Handle of USBProgrammer used to configure the RF.</param>
        /// <param name="rfState">Flag indicating RF state.</param>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        void ISharc2Programmer.SetRFState(uint LoginHandle, RF_STATE rfState)
        {
            USBProgrammer currProgrammer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.SetRFState", "ENTER");

            try
            {
                LockMutex();

                currProgrammer = Programmers.Get(LoginHandle);

                if (currProgrammer != null)
                {
                    RFCommand programmerCommand = new RFCommand();
                    // The cast to byte sends the RF_STATE flags as one byte. The summary notes
                    // that the transceiver needs about 500 ms to apply the change after this call
                    // returns, so callers should not assume the new state is active immediately.
                    programmerCommand.SetRFState(currProgrammer, (byte)rfState);
                }
                else
                {
                    Logger.Instance.Log(
                        ClassName, 
                        "IProgrammer.SetRFState", 
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture)
                        );

                    LoginHandleException loginException = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetRFState", loginException);

                    throw loginException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programEx = new ProgrammerException("Failed to set the RF state on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.SetRFState", programEx);
                LogProgrammerLog(currProgrammer);
                throw programEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.SetRFState", "EXIT");
        }

        /// <summary>
        /// This command controls the RF chip to use on the 255 wireless programmer to 
        /// control RF band/link to (900MHz USBLINC 3 RF Chip or 2.4GHz USBBLUETOOTH RF Chip), useful for commisioning and testing.<br/>
        /// <br/>
        /// Notes:<br/>
        /// - RF chip controls are meant for preproduction testing only and should not be implemented by OEMs<br/>
        /// - Default is 0 (USBLINC 3 900MHz RF Chip)
        /// </summary>
        /// <param name="LoginHandle">Handle of USBProgrammer used to configure the RF.</param>
        /// <param name="rfController">Flag indicating RF controller state.<br/>
        ///<br/>
        /// Notes:<br/>
        /// - 0: 900MHz USBLINC 3 RF Chip<br/>
        /// - 1: 2.4GHz USBBLUETOOTH RF Chip</param>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        void ISharc2Programmer.SetRFController(uint LoginHandle, byte rfController)
        {
            USBProgrammer currProgrammer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.SetRFController", "ENTER");

            try
            {
                LockMutex();

                currProgrammer = Programmers.Get(LoginHandle);

                if (currProgrammer != null)
                {
                    RFCommand programmerCommand = new RFCommand();
                    // rfController is passed through unchecked. Only 0 (900 MHz) and 1 (2.4 GHz)
                    // are documented; any other byte value goes to RFCommand as is.
                    programmerCommand.SetRFController(currProgrammer, rfController);
                }
                else
                {
                    Logger.Instance.Log(
                        ClassName, 
                        "IProgrammer.SetRFController", 
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture)
                        );

                    LoginHandleException loginException = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SetRFController", loginException);

                    throw loginException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programEx = new ProgrammerException("Failed to set the RF controller on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.SetRFController", programEx);
                LogProgrammerLog(currProgrammer);
                throw programEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.SetRFController", "EXIT");
        }
        #endregion

        #region Misc Commands
        /// <summary>
        /// Send the HA a request message.
        /// </summary>
        /// <param name="LoginHandle">Handle of USBProgrammer used to  send the HA a request message.</param>
        /// <param name="RequestData">Request message data.</param>
        /// <returns>Byte array of returned data.</returns>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        byte[] ISharc2Programmer.SendHATestCmd(uint LoginHandle, byte[] RequestData)
        {
            // retVal is whatever SendHATest returns. Because every failure throws, null reaches
            // the caller only if the command itself returns null.
            byte[] retVal = null;
            USBProgrammer currProgrammer = null;

            Logger.Instance.Log(ClassName, "IProgrammer.SendHATestCmd", "ENTER");

            try
            {
                LockMutex();

                currProgrammer = Programmers.Get(LoginHandle);

                if (currProgrammer != null)
                {
                    HATestCommand programmerCommand = new HATestCommand();
                    // RequestData is forwarded without a null or length check. Its handling is
                    // left to HATestCommand.
                    retVal = programmerCommand.SendHATest(currProgrammer, RequestData);
                }
                else
                {
                    Logger.Instance.Log(
                        ClassName, 
                        "IProgrammer.SendHATestCmd", 
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture)
                        );

                    LoginHandleException loginException = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.SendHATestCmd", loginException);

                    throw loginException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programEx = new ProgrammerException("Failed to send the HA test command on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.SendHATestCmd", programEx);
                LogProgrammerLog(currProgrammer);
                throw programEx;
            }
            finally
            {
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.SendHATestCmd", "EXIT");

            return retVal;
        }
        #endregion

        #endregion
        #region Packet Commands

        /// <summary>
        /// Gets the last packet that was received by the programmer.
        /// </summary>
        /// <param name="LoginHandle">Handle of <see cref="USBProgrammer"/> used to send the command.</param>
        /// <returns><see cref="List{ReceivedPacket}"/> of packets.</returns>
        /// <exception cref="LoginHandleException">Bad login handle.</exception>
        /// <exception cref="ProgrammerException">Exception thrown by the programmer.</exception>
        List<ReceivedPacket> ISharc2Programmer.GetLastPacketRcvd(uint LoginHandle)
        {
            USBProgrammer currProgrammer = null;
            // The list comes straight from PacketCommand. Its contents and emptiness, whether
            // none, one or many packets, are determined there, even though the summary speaks of a
            // single last packet.
            List<ReceivedPacket> programmerPackets = null;

            Logger.Instance.Log(ClassName, "IProgrammer.GetLastPacketRcvd", "ENTER");

            try
            {
                LockMutex();

                currProgrammer = Programmers.Get(LoginHandle);

                if (currProgrammer != null)
                {
                    PacketCommand programmerCommand = new PacketCommand();
                    programmerPackets = programmerCommand.GetLastPacketRcvd(currProgrammer);
                }
                else
                {
                    Logger.Instance.Log(
                        ClassName, 
                        "IProgrammer.GetLastPacketRcvd", 
                        "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture)
                        );

                    LoginHandleException loginException = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
                    Logger.Instance.Log(ClassName, "IProgrammer.GetLastPacketRcvd", loginException);

                    throw loginException;
                }
            }
            catch (Exception ex)
            {
                ProgrammerException programEx = new ProgrammerException("Failed the get last packet command on the USB wireless programmer", ex);
                Logger.Instance.Log(ClassName, "IProgrammer.GetLastPacketRcvd", programEx);
                LogProgrammerLog(currProgrammer);
                throw programEx;
            }
            finally
            {
                // The mutex is released after the packet read completes, so a concurrent call on
                // this instance cannot interleave with the read.
                UnlockMutex();
            }

            Logger.Instance.Log(ClassName, "IProgrammer.GetLastPacketRcvd", "EXIT");

            return programmerPackets;
        }


        #endregion
        #endregion
        #endregion
    }
}
