namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Faraday1
{
    #region Namespaces

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using Zenrovio.Hia.Engineering.FirmwareCommunications.Faraday;
    using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4;
    using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra5;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
    using Zenrovio.Hia.HardwareProgrammer;
    using Zenrovio.Hia.HardwareProgrammer.BLEProgrammer;

    #endregion

    #region Classes
    /// <summary>
    /// The Faraday1 wireless firmware protocol.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Faraday1WirelessFirmwareProtocol : Tatra5_1WirelessFirmwareProtocol, INFMICommands, IWirelessFaradayFirmwareCommands
    {
        #region Fields
        private const int BusyStatusPollIntervalInMilliseconds = 400;

        /// <summary>
        /// The number of retries we will allow while trying to establish a new stable BLE connection following a reboot status loss
        ///  </summary>
        private const int MaxRetriesForAStableBleConnectionAfterReboot = 4;

        /// <summary>
        /// The number of seconds we will wait for the protocol to be communicating once it's SSI driver is in sync with the firmware SSI state machine
        /// </summary>
        private const int DefaultPollDurationInSecondsAfterSSIProtocolCommunicationEstablished = 5;

        public Faraday1WirelessFirmwareProtocol()
        {
            this.ValidPECSCommands = new List<PecsFirmwareCommand>()
            {
                PecsFirmwareCommand.ActivatePreset1,
                PecsFirmwareCommand.ActivatePreset2,
                PecsFirmwareCommand.ActivatePreset3,
                PecsFirmwareCommand.ActivatePreset4,
                PecsFirmwareCommand.ActivatePreset5,
                PecsFirmwareCommand.ActivatePreset6,
                PecsFirmwareCommand.RefreshActive,
                PecsFirmwareCommand.SSI_CMD_ACTIVATE_ANALOG_ADAPTIVE_BENCHMARKING_MODE,
                PecsFirmwareCommand.SSI_CMD_ACTIVATE_AIR_CONDUCTION_RECEIVER_BENCHMARKING_MODE,
                PecsFirmwareCommand.SSI_CMD_ACTIVATE_FLEX_BENCHMARKING_MODE,
                PecsFirmwareCommand.SSI_CMD_ACTIVATE_BTE_AC_BENCHMARKING_MODE_WITH_TONE_GEN_ON,
                PecsFirmwareCommand.SSI_CMD_ACTIVATE_ANALOG_BENCHMARKING_MODE,
                PecsFirmwareCommand.SSI_CMD_ACTIVATE_CUSTOM_BENCHMARKING_MODE,
                PecsFirmwareCommand.SSI_CMD_START_TONE_GEN_SWEEP,
                PecsFirmwareCommand.SSI_CMD_START_TONE_GEN_STEPPED_TONES,
                PecsFirmwareCommand.SSI_CMD_START_TONE_GEN_NARROWBAND_NOISE,
                PecsFirmwareCommand.SSI_CMD_START_CUSTOM_TONE_SEQUENCE,
                PecsFirmwareCommand.EnterBLEPairingMode,
                PecsFirmwareCommand.PowerOff,
                PecsFirmwareCommand.SelfDiagnosticsInit,
                PecsFirmwareCommand.SelfDiagnosticsTest
            };
        }
        #endregion

        #region Methods

        public override void RefreshBluetoothCharacteristics()
        {
            if (!this.IsCommandSupported(FirmwareCommand.WirelessRefresh))
            {
                return;
            }

            // The expected response for this command is 2 bytes:  SSI_RESPONSE_SUCCESS followed by an unknown byte that we will ignore
            this.ProtocolDriver.SendSlaveCommandWithResponse(new byte[] { 29 }, 2);
        }

        /// <summary>
        /// Reboot the instrument attached to the current programmer channel and ensure SSI communications can re-start with it when it is back online. 
        /// Leverages existing functionality
        /// </summary>
        /// <param name="newDeviceAddressAfterReboot">
        /// The instrument's wireless communication address, if known before the reboot, which will be assumed by the instrument after the reboot. Leave null if it is unknown.
        /// If this value is non-null, then it will also be used in an attempt to reconnect following a connection loss, versus assuming that the pre-reboot address would be retained.
        /// Re-use of the pre-reboot address is typical, but not guaranteed in theory.
        /// </param>
        /// <param name="needsSecurity">
        /// Whether or not the instrument requires security. If newDeviceAddressAfterReboot is not provided, this value is ignored.
        /// </param>
        public override void RebootInstrumentAndWaitForNotBusy(string newDeviceAddressAfterReboot = null, bool needsSecurity = true)
        {
            this.RebootInstrumentAndWaitForNotBusy(10000, 100, newDeviceAddressAfterReboot, needsSecurity);
        }

        /// <summary>
        /// Reboot the instrument attached to the current programmer channel and ensure SSI communications can re-start with it when it is back online. 
        /// Leverages existing functionality
        /// </summary>
        public override void RebootInstrumentAndWaitForNotBusy(int additonalWaitTimeMSAfterRebootForNotBusy, int numConnectionRetries, string newDeviceAddressAfterReboot = null, bool needsSecurity = true)
        {
            if (!IsValidCommand(InstrumentCommand.ResetDSP))
            {
                return;
            }

            // The address is captured before the reboot, because it is used afterwards both to
            // disconnect and as the reconnect address when no new address is given.
            ulong programmerChannel = this.InstrumentHandle.ProgrammerChannel;
            var existingDeviceAddress = ((IWirelessProgrammer) Programmer).GetWirelessProtocolAddressFromChannel(programmerChannel);

            UpdateConnectionIntervalAndRebootDevice(programmerChannel);

            DateTime startTime = DateTime.Now;
            DateTime startDisconnection = DateTime.Now;
            // The post-reboot wait is at least 8 s, and the time already spent disconnecting is
            // deducted from it. For example, if the disconnect took 1.5 s, the remaining wait is
            // 6.5 s.
            var programmerConnectionTimeout = CommandExecutionDuration(FirmwareCommand.RebootInstrument).TotalMilliseconds;
            programmerConnectionTimeout = Math.Max(programmerConnectionTimeout, TimeSpan.FromSeconds(8).TotalMilliseconds);
            // The supervisor-timeout update is skipped here because
            // UpdateConnectionIntervalAndRebootDevice has already applied it before rebooting.
            DisconnectFromInstrumentIfConnected(programmerChannel, existingDeviceAddress, false);

            var totalDisconnectTimeConsumed = (DateTime.Now - startDisconnection).TotalMilliseconds;
            if (totalDisconnectTimeConsumed < programmerConnectionTimeout)
            {
                Wait(programmerConnectionTimeout - totalDisconnectTimeConsumed);
            }

            var counter = numConnectionRetries;
            var checkingConnectionStatus = true;

            ((IWirelessProgrammer)Programmer).SetProgrammerChannel((ProgrammerChannel)programmerChannel, newDeviceAddressAfterReboot ?? existingDeviceAddress, needsSecurity, true);

            while (checkingConnectionStatus)
            {
                // Each pass costs 400 ms, plus the not-busy wait whenever the device is connected.
                // The loop runs numConnectionRetries passes at most, and if the count is 0 or less
                // it still runs once.
                Thread.Sleep(BusyStatusPollIntervalInMilliseconds);
                Console.WriteLine("RebootInstrumentAndWaitForNotBusy: waiting IsInstrumentConnected - " + DateTime.Now);
                if (Programmer.IsInstrumentConnected(programmerChannel))
                {
                    try
                    {
                        WaitForNotBusy(new TimeSpan(0, 0, 0, 0, additonalWaitTimeMSAfterRebootForNotBusy),
                            new TimeSpan(0, 0, 0, 0, BusyStatusPollIntervalInMilliseconds));
                    }
                    catch (Exception ex)
                    {
                        Log.Debug(string.Format(CultureInfo.InvariantCulture, "Faraday1:RebootInstrumentAndWaitForNotBusy: Total reboot time - Connection Failure while waiting = {0}, Counter = {1}", DateTime.Now - startTime, numConnectionRetries - counter));
                        Log.Debug(string.Format(CultureInfo.InvariantCulture, "Faraday1:RebootInstrumentAndWaitForNotBusy: Exception Message {0}", ex));

                        // Connection was established, but SSI could not talk to the instrument.  This is an unusual case exacerbated by the limitations of our bluetooth chip
                        counter--;
                        if (counter <= 0)
                        {
                            checkingConnectionStatus = false;
                        }
                        Console.WriteLine("RebootInstrumentAndWaitForNotBusy: retries remaining - " + counter);
                        continue;
                    }

                    // The loop ends on the first not-busy wait that succeeds. The settle pause of
                    // 800 ms follows only on that path.
                    checkingConnectionStatus = false;
                    // SSI can talk to the instrument, now give it a brief settle time before sending it commands.  Experimental data suggests ample margin here.
                    Thread.Sleep(800);
                }
                else
                {
                    counter--;
                    if (counter <= 0)
                    {
                        checkingConnectionStatus = false;
                    }
                    Console.WriteLine("RebootInstrumentAndWaitForNotBusy: retries remaining - " + counter);
                }
            }

            // The device is checked again after the loop. If it is connected, the not-busy wait is
            // repeated and any failure is now rethrown. If it is not connected, the connection is
            // stopped and an exception is thrown.
            if (Programmer.IsInstrumentConnected(programmerChannel))
            {
                try
                {
                    WaitForNotBusy(new TimeSpan(0, 0, 0, 0, additonalWaitTimeMSAfterRebootForNotBusy),
                        new TimeSpan(0, 0, 0, 0, BusyStatusPollIntervalInMilliseconds));
                }
                catch (Exception ex)
                {
                    Log.Debug(string.Format(CultureInfo.InvariantCulture, "Faraday1:RebootInstrumentAndWaitForNotBusy: Total reboot time - Connection Failure while waiting = {0}, Counter = {1}", DateTime.Now - startTime, numConnectionRetries - counter));
                    Log.Debug(string.Format(CultureInfo.InvariantCulture, "Faraday1:RebootInstrumentAndWaitForNotBusy: Exception Message {0}", ex));
                    throw;
                }
            }
            else
            {
                // Connection was not established, end ourselves to release the device lock
                ((IWirelessProgrammer)Programmer).StopOneConnection(newDeviceAddressAfterReboot ?? existingDeviceAddress);
                Log.Debug(string.Format(CultureInfo.InvariantCulture, "Faraday1:RebootInstrumentAndWaitForNotBusy: Total reboot time - Connection Failure = {0}, Counter = {1}", DateTime.Now - startTime, numConnectionRetries - counter));
                throw new InstrumentNotRespondingException("Failed to establish a connection with the hearing aid.");
            }

            Log.Debug(string.Format(CultureInfo.InvariantCulture, "Faraday1:RebootInstrumentAndWaitForNotBusy: Total reboot time = {0}, Counter = {1}", DateTime.Now - startTime, numConnectionRetries - counter));
        }

        public void RebootInstrumentAndWaitForNotBusyWithReconnectionDuration(TimeSpan pollBusyStatusAndRetryConnectionIfDroppedDuration, string newDeviceAddressAfterReboot = null, bool needsSecurity = true)
        {
            if (!IsValidCommand(InstrumentCommand.ResetDSP))
            {
                return;
            }


            // A duration of zero or less falls back to the 5 s default.
            if (pollBusyStatusAndRetryConnectionIfDroppedDuration <= TimeSpan.Zero)
            {
                pollBusyStatusAndRetryConnectionIfDroppedDuration =
                    TimeSpan.FromSeconds(DefaultPollDurationInSecondsAfterSSIProtocolCommunicationEstablished);
            }

            ulong programmerChannel = this.InstrumentHandle.ProgrammerChannel;

            var existingDeviceAddress = ((IWirelessProgrammer)Programmer).GetWirelessProtocolAddressFromChannel(programmerChannel);

            //Pauses LED control to prevent blinking in Noahlink Wireless during operations
            if (Programmer is BLEProgrammer)
                (Programmer as BLEProgrammer).PauseLedControlIfNoahlinkWireless();

            try
            {
                UpdateConnectionIntervalAndRebootDevice(programmerChannel);

                DateTime startDisconnection = DateTime.Now;
                var programmerConnectionTimeout = CommandExecutionDuration(FirmwareCommand.RebootInstrument).TotalMilliseconds;
                programmerConnectionTimeout = Math.Max(programmerConnectionTimeout, TimeSpan.FromSeconds(8).TotalMilliseconds);
                DisconnectFromInstrumentIfConnected(programmerChannel, existingDeviceAddress, false);

                var totalDisconnectTimeConsumed = (DateTime.Now - startDisconnection).TotalMilliseconds;
                if (totalDisconnectTimeConsumed < programmerConnectionTimeout)
                {
                    Wait(programmerConnectionTimeout - totalDisconnectTimeConsumed);
                }

                int connectionEstablishedButCannotSpeakWithInstrumentRetryCount = 0;
                var connectionRetryDelay = TimeSpan.FromSeconds(1);
                var maxConnectionEstablishmentTimeout = TimeSpan.FromSeconds(45);
                var deviceAddress = newDeviceAddressAfterReboot ?? existingDeviceAddress;
                var startTime = DateTime.Now;

                do
                {
                    // Every attempt after the first tears down whatever connection exists and then
                    // waits before reconnecting. A ProgrammerException is ignored unless the
                    // programmer itself has gone.
                    if (connectionEstablishedButCannotSpeakWithInstrumentRetryCount > 0)
                    {
                        try
                        {
                            var retryProgrammerChannel = (ulong)((IWirelessProgrammer)Programmer).GetAssignedChannel(deviceAddress);
                            DisconnectFromInstrumentIfConnected(retryProgrammerChannel, deviceAddress);
                        }
                        catch (ProgrammerException)
                        {
                            // In case the device was disconnected again
                            if (!Programmer.IsProgrammerConnected())
                            {
                                throw;
                            }
                        }

                        // Like the real customer, we'll give it a second before retrying
                        Thread.Sleep(connectionRetryDelay);
                    }

                    // We are trying this forever, via attempt-sleep-repeat, until we hit the timeout
                    if ((DateTime.Now - startTime) > maxConnectionEstablishmentTimeout)
                    {
                        throw new InstrumentNotRespondingException("Timed out attempting to re-establish a connection to the hearing aid.");
                    }

                    try
                    {
                        ((IWirelessProgrammer)Programmer).SetProgrammerChannel((ProgrammerChannel)programmerChannel, deviceAddress, needsSecurity, true);
                        Thread.Sleep(BusyStatusPollIntervalInMilliseconds);
                        Console.WriteLine("RebootInstrumentAndWaitForNotBusy: waiting IsInstrumentConnected - " + DateTime.Now);

                        #region Initialization Polling

                        var pollTimerEnd = DateTime.Now + pollBusyStatusAndRetryConnectionIfDroppedDuration;
                        // The device must report not busy within 10 s, and then status is polled
                        // for the whole configured duration. An exception at any point counts as a
                        // failed attempt and leads to a reconnect.
                        this.WaitForNotBusy(TimeSpan.FromSeconds(10), TimeSpan.FromMilliseconds(400));
                        while (DateTime.Now < pollTimerEnd)
                        {
                            this.UpdateStatus();
                            Thread.Sleep(10);
                        }

                        #endregion

                        return;
                    }
                    catch (Exception ex)
                    {
                        var retryCount = connectionEstablishedButCannotSpeakWithInstrumentRetryCount + 1;
                        Log.Debug(string.Format(CultureInfo.InvariantCulture, "Faraday1:RebootInstrumentAndWaitForNotBusy: Total reboot time - Connection Failure while waiting = {0}, Counter = {1}", DateTime.Now - startTime, retryCount));
                        Log.Debug(string.Format(CultureInfo.InvariantCulture, "Faraday1:RebootInstrumentAndWaitForNotBusy: Exception Message {0}", ex));

                        Console.WriteLine("RebootInstrumentAndWaitForNotBusy: retries remaining - " + (MaxRetriesForAStableBleConnectionAfterReboot - connectionEstablishedButCannotSpeakWithInstrumentRetryCount));

                        // Connection was established, but handshake or the SSI Protocol could not connect with the instrument.
                        // This is an unusual case exacerbated by the limitations of our bluetooth chip, so the only retry option is to recreate the connection from scratch again.
                        // Number of retries has to align with max number of connection attempts tolerable, hence a predefined constant. 
                        // Give subsequent connection attempts a little more time, per expected observed duration
                        connectionRetryDelay = TimeSpan.FromMilliseconds(connectionRetryDelay.TotalMilliseconds * 2.0);
                    }

                } while (connectionEstablishedButCannotSpeakWithInstrumentRetryCount++ < MaxRetriesForAStableBleConnectionAfterReboot);

                // Connection was not established, end ourselves to release the device lock
                throw new InstrumentNotRespondingException("Failed to establish a connection with the hearing aid.");
            }
            finally
            {
                //Resumes LED control to prevent blinking in Noahlink Wireless during operations
                if (Programmer is BLEProgrammer)
                    (Programmer as BLEProgrammer).ResumeLedControlIfNoahlinkWireless();
            }
        }

        private void UpdateConnectionIntervalAndRebootDevice(ulong programmerChannel)
        {
            var wirelessProgrammer = Programmer.GetWirelessCommands();
            if (Programmer is IBLEWirelessProgrammer)
            {
                (wirelessProgrammer as IBLEWirelessProgrammer).SetAutoRecoveryEnabled((ProgrammerChannel)programmerChannel, false);
                (wirelessProgrammer as IBLEWirelessProgrammer).UpdateConnectionInterval((ProgrammerChannel)programmerChannel, 8, 80, 100, 0, 2000);
                Wait(1000);
            }
            RebootInstrument();
        }

        private void DisconnectFromInstrumentIfConnected(ulong programmerChannel, string deviceAddress, bool updateSupervisorTimeoutFirst = true)
        {
            var wirelessProgrammer = (IWirelessProgrammer) Programmer;
            try
            {
                // Auto-recovery is disabled before the connection is stopped, so the link stays
                // down after the disconnect.
                if (Programmer is IBLEWirelessProgrammer)
                {
                    var blePrograminer = (IBLEWirelessProgrammer)Programmer;
                    blePrograminer.SetAutoRecoveryEnabled((ProgrammerChannel)programmerChannel, false);
                    if (updateSupervisorTimeoutFirst)
                    {
                        try
                        {
                            blePrograminer.UpdateConnectionInterval((ProgrammerChannel)programmerChannel, 8, 80, 100, 0, 2000);
                        }
                        catch (Exception ex)
                        {
                            Log.Debug(string.Format(CultureInfo.InvariantCulture, "Caught {0} calling UpdateConnectionInterval for device address {1}", ex.Message, deviceAddress), ex);
                            if (!Programmer.IsProgrammerConnected())
                            {
                                throw;
                            }
                        }
                    }
                }

                wirelessProgrammer.StopOneConnection(deviceAddress);
            }
            catch (ProgrammerException)
            {
                // Disconnect failed because the device was already disconnected on its own.
                if (!Programmer.IsProgrammerConnected())
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                // Disconnect failed unexpectedly, maybe it's already disconnected, so just log and continue
                Log.Warn(string.Format(CultureInfo.InvariantCulture, "Caught {0} calling StopOneConnection for device address {1}", ex.Message, deviceAddress), ex);
                if (!Programmer.IsProgrammerConnected())
                {
                    throw;
                }
            }
        }

        private void Wait(double millisecondsToWait)
        {
            // This blocks the calling thread for the given time. Task.Run keeps the await from
            // capturing the caller's synchronization context.
            Task.Run(async () =>
            {
                await Task.Delay(TimeSpan.FromMilliseconds(millisecondsToWait));
            }).Wait();
        }

        public override TimeSpan CommandExecutionDuration(FirmwareCommand command)
        {
            TimeSpan result;
            switch (command)
            {
                case FirmwareCommand.RebootInstrument:
                    {
                        // The reboot time is 8 s, and the reboot methods use it as the minimum
                        // post-reboot wait.
                        result = new TimeSpan(0, 0, 0, 8, 0);
                        break;
                    }

                case FirmwareCommand.SSI_CMD_REFRESH_BLE_CONFIGURATION:
                case FirmwareCommand.SSI_CMD_START_NFMI:
                    {
                        result = new TimeSpan(0);
                        break;
                    }

                case FirmwareCommand.Reinitialize:
                    {
                        // The reinitialize path reuses this value of 1.003 s as its wait before
                        // reconnecting.
                        result = new TimeSpan(0, 0, 0, 1, 3);
                        break;
                    }

                default:
                    {
                        result = base.CommandExecutionDuration(command);
                        break;
                    }
            }

            return result;
        }

        /// <summary>
        /// Reinitializes the instrument attached to the current programmer channel and ensure SSI 
        /// communications can re-start with it when it is back online. 
        /// Leverages existing functionality
        /// </summary>
        /// <param name="newDeviceAddressAfterReboot">
        /// The instrument's wireless communication address, if known before the reinitialization, 
        /// which will be assumed by the instrument after the reinitialization. 
        /// Leave null if it is unknown.
        /// If this value is non-null, then it will also be used in an attempt to reconnect following 
        /// a connection loss, versus assuming that the pre-reinitialization address would be retained.
        /// Re-use of the pre-reinitialization address is typical, but not guaranteed in theory.
        /// </param>
        /// <param name="needsSecurity">
        /// Whether or not the instrument requires security. 
        /// If newDeviceAddressAfterReboot is not provided, this value is ignored.
        /// </param>
        public override void ReInitializeInstrumentAndWaitForNotBusy(string newDeviceAddressAfterReboot = null,
            bool needsSecurity = true)
        {
            ReInitializeInstrumentAndWaitForNotBusy(2000, 4, newDeviceAddressAfterReboot, needsSecurity);
        }


        /// <summary>
        /// Reinitializes the instrument attached to the current programmer channel and ensure SSI 
        /// communications can re-start with it when it is back online. 
        /// Leverages existing functionality
        /// </summary>
        /// <param name="additonalWaitTimeMSAfterRebootForNotBusy">
        /// Wait time for device response after reboot.
        /// </param>
        /// <param name="numConnectionRetries">
        /// Number of reconnection attempts to device.
        /// </param>
        /// <param name="newDeviceAddressAfterReboot">
        /// The instrument's wireless communication address, if known before the reinitialization, 
        /// which will be assumed by the instrument after the reinitialization. 
        /// Leave null if it is unknown.
        /// If this value is non-null, then it will also be used in an attempt to reconnect following 
        /// a connection loss, versus assuming that the pre-reinitialization address would be retained.
        /// Re-use of the pre-reinitialization address is typical, but not guaranteed in theory.
        /// </param>
        /// <param name="needsSecurity">
        /// Whether or not the instrument requires security. 
        /// If newDeviceAddressAfterReboot is not provided, this value is ignored.
        /// </param>
        public void ReInitializeInstrumentAndWaitForNotBusy(int additonalWaitTimeMSAfterRebootForNotBusy,
            int numConnectionRetries, string newDeviceAddressAfterReboot = null, bool needsSecurity = true)
        {
            if (!this.IsValidCommand(InstrumentCommand.ReInitializeDSP))
            {
                return;
            }

            // This uses the programmer's active channel, whereas reboot takes the channel from the
            // instrument handle.
            ulong programmerChannel = this.Programmer.ActiveChannel;

            // To do a reinitialize, we need to close the link too because we don't want to write the device reset signature. 
            string existingDeviceAddress =
                ((IWirelessProgrammer)this.Programmer).GetWirelessProtocolAddressFromChannel(programmerChannel);

            IWirelessProgrammer wirelessProgrammer = this.Programmer.GetWirelessCommands();

            if (this.Programmer is IBLEWirelessProgrammer)
            {
                (wirelessProgrammer as IBLEWirelessProgrammer).SetAutoRecoveryEnabled((ProgrammerChannel)this.Programmer.ActiveChannel, false);               
            }

            // The link is closed straight after the reinitialize command is sent, so that the
            // device does not see the reset signature written.
            this.ReinitializeFirmware(0xFF);
            ((IWirelessProgrammer)this.Programmer).StopOneConnection(existingDeviceAddress);

            // We're done with the link, now wait to give the target time to process the Reinitializing command before reconnecting with it
            Thread.Sleep(this.CommandExecutionDuration(FirmwareCommand.Reinitialize));

            var counter = numConnectionRetries;
            bool checkingConnectionStatus = true;
            ((IWirelessProgrammer)this.Programmer).SetProgrammerChannel((ProgrammerChannel)programmerChannel, newDeviceAddressAfterReboot ?? existingDeviceAddress, needsSecurity, true);


            // Now wait for the link to become re-established
            while (checkingConnectionStatus)
            {
                Console.WriteLine("ReInitializeInstrumentAndWaitForNotBusy: waiting IsInstrumentConnected - " + DateTime.Now);
                if (this.Programmer.IsInstrumentConnected(programmerChannel))
                {
                    checkingConnectionStatus = false;
                }
                else
                {
                    counter--;
                    if (counter <= 0)
                    {
                        checkingConnectionStatus = false;
                    }

                    Console.WriteLine("ReInitializeInstrumentAndWaitForNotBusy: retries remaining - " + counter);
                }


                // Polls are spaced 500 ms apart, with no sleep after the last poll. With the
                // default of 4 retries, the reconnect gives up after about 1.5 s of polling.
                if (checkingConnectionStatus)
                {
                    Thread.Sleep(500);
                }
            }

            if (this.Programmer.IsInstrumentConnected(programmerChannel))
            {
                this.WaitForNotBusy(new TimeSpan(0, 0, 0, 0, additonalWaitTimeMSAfterRebootForNotBusy), new TimeSpan(0, 0, 0, 0, 500));
            }
            else
            {
                // Connection was not established, end ourselves to release the device lock
                ((IWirelessProgrammer)this.Programmer).StopOneConnection(newDeviceAddressAfterReboot ?? existingDeviceAddress);
                throw new InstrumentNotRespondingException("Failed to establish a connection with the hearing aid.");
            }
        }

        public override void UpdateBLELinkSpeed(BLELinkSpeed linkSpeed)
        {
            Log.Debug("Faraday does not support changing LinkSpeed programmatically");
            var wirelessProgrammer = this.Programmer as IBLEWirelessProgrammer;
            Log.Debug("UpdateBLELinkSpeed - Updating link layer connection to 10mS min, 10mS max connection interval");
            // This sets a fixed connection interval whatever linkSpeed is. The argument is
            // ignored.
            wirelessProgrammer.UpdateConnectionInterval((ProgrammerChannel) this.InstrumentHandle.ProgrammerChannel, 0, 0, 100, 0, 2000);
        }
        #endregion

        protected override int StopCustomToneSequenceSSICommand
        {
            get
            {
                return 67;
            }
        }

        protected override int GetCommandCode(PecsFirmwareCommand commandType)
        {
            int result = 0;
            switch (commandType)
            {
                case PecsFirmwareCommand.PowerOff:
                    result = 20;
                    break;
                case PecsFirmwareCommand.EnterBLEPairingMode:
                    result = 41;
                    break;
                case PecsFirmwareCommand.ReceiverCommand:
                    result = 42;
                    break;
                case PecsFirmwareCommand.SelfDiagnosticsInit:
                    result = 21;
                    break;
                case PecsFirmwareCommand.SelfDiagnosticsTest:
                    result = 22;
                    break;
                default:
                    result = base.GetCommandCode(commandType);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets the Type code for the given dsp vector on Faraday.
        /// </summary>
        /// <param name="group">The dsp vector.</param>
        /// <returns>The type code.</returns>
        protected override ulong GetTypeCodeForMemoryGroup(MemoryGroupID group)
        {
            // The initial 0xFFFF is replaced on every path, because the default branch defers to
            // the base class.
            ulong result = 0xFFFF;

            switch (group)
            {
                case MemoryGroupID.DspVector1:
                    {
                        result = MemoryTypeCodeMonet.Dsp1;
                        break;
                    }

                case MemoryGroupID.OTPNV:
                    {
                        result = MemoryTypeCodeMonet.Otpnv;
                        break;
                    }

                case MemoryGroupID.DspVector2:
                    {
                        result = MemoryTypeCodeMonet.Dsp2;
                        break;
                    }

                case MemoryGroupID.DspVector5:
                    {
                        result = MemoryTypeCodeMonet.Dsp5;
                        break;
                    }

                case MemoryGroupID.DspVector6:
                    {
                        result = MemoryTypeCodeMonet.Dsp6;
                        break;
                    }

                default:
                    result = base.GetTypeCodeForMemoryGroup(group);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Determines if the specific locations write strategy is supported for a given memory group by this protocol.
        /// </summary>
        /// <param name="memoryGroupID">The <see cref="MemoryGroupID"/> to test.</param>
        /// <returns>false for the listed memory groups, otherwise true.</returns>
        protected override bool SpecificLocationsWriteStrategySupported(MemoryGroupID memoryGroupID)
        {
            var result = true;

            switch ((int)memoryGroupID)
            {
                // These group IDs are matched by their raw numeric values, so they must stay in
                // step with the MemoryGroupID values they stand for.
                case 9:
                case 10:
                case 10001:
                case 10002:
                case 10003:
                case 10004:
                case 10005:
                case 10006:
                case 10007:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// The method to read out the instrument information by the platform and firmware IDs.
        /// This method directly communicate with the device instead of through Protocol Driver.
        /// </summary>
        /// <param name="programmerChannel">The connect device channel</param>
        /// <returns>The instrument information.</returns>
        protected override FirmwareConfig ReadInstrumentInfo(ulong programmerChannel)
        {
            // Monet uses a proprietary GATT attribute to acquire bootloader version.
            FirmwareConfig firmwareConfig = null;
            this.Programmer.SetActiveChannel(programmerChannel);

            var bluetoothProtocolDriver = this.ProtocolDriver as IBluetoothGattAccess;
            if (bluetoothProtocolDriver != null)
            {
                byte[] data;
                try
                {
                    // The primary characteristic is read first. If that read throws or returns
                    // null, the alternate characteristic is used. Failures of the alternate read
                    // are not caught.
                    data = bluetoothProtocolDriver.ReadCharacteristic<byte[]>("43a7fe35b0584eafe111ead424986c89");
                }
                catch
                {
                    data = null;
                }

                // Fall back to the alternative characteristic if the first one could not be read.
                if (data == null)
                {
                    data = bluetoothProtocolDriver.ReadCharacteristic<byte[]>("43a7fe35b05846afe111ead4ee966c89");
                }

                firmwareConfig = new FirmwareConfig();
                // The ID fields are taken from bytes 6 to 10, so the data must be at least 11
                // bytes long.
                firmwareConfig.PlatformID = data[6];
                firmwareConfig.PlatformVersion = data[7];
                firmwareConfig.FirmwareID = data[8];
                firmwareConfig.FittingBreakingVersion = data[9];
                firmwareConfig.FittingCompatibleVersion = data[10];
            }
            else
            {
                throw new CommandNotSupportedException("The comamnd (SSI_CMD_SEND_VERSION) is not supported by this instrument.");
            }

            return firmwareConfig;
        }

        /// <summary>
        /// Determines if Bluetooth Characteristic refresh should be sent after a write.
        /// </summary>
        /// <param name="memoryTypeId">The <see cref="MemoryTypeID"/> to write.</param>
        /// <returns>True if command should be sent, false otherwise.</returns>
        protected override bool IsBluetoothCharacteristicsRefreshNeeded(MemoryTypeID memoryTypeId)
        {
            if (!SendBluetoothCharacteristicRefreshCommandOnLinkedParameterChange)
            {
                return false;
            }

            switch (memoryTypeId)
            {
                case MemoryTypeID.ProductionEarA:
                case MemoryTypeID.ProductionEarB:
                case MemoryTypeID.ProductionEarAB:
                case MemoryTypeID.ProductionEarMode:
                    {
                        return true;
                    }

                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// In R65 firmware, if we request to verify the memory of serial eeprom, it will incur a
        /// one byte output offset.(Even by issuing Get MSPN opcode)
        /// In the industry, these serial memories do not support verify procedure in general. 
        /// Hence it has been decided to leave this transaction frozen with no backward compatibility. 
        /// (We do not need to support R65 firmware, cos none of the devices we care still bear the legacy)
        /// </summary>
        /// <param name="verifyRequested"></param>
        /// <param name="targetBlock"></param>
        protected override void SetReadMemoryRangeVerificationMode(bool verifyRequested, IMemoryBlockData targetBlock)
        {
            // Verification is always turned off for the product serial-number group, whatever the
            // caller asked for.
            if (targetBlock.MemoryBlockSpecification.MemoryGroup == (MemoryGroupID)PharosMemoryGroups.MAC_PRODUCT_SERIAL_NUMBER)
            {
                verifyRequested = false;
            }

            SetVerificationMode(verifyRequested);
        }


        /// <summary>
        /// Returns the capabilities flags for the receiver patch.
        /// </summary>
        public uint ReceiverCapabilitiesFlags { get; protected set; }

        /// <summary>
        /// Reads the data from the receiver that is stored in the RCVR Data area.
        /// </summary>
        /// <param name="numberOfBytesToRead">The number of bytes to read.</param>
        /// <param name="startingAddress">The starting address to being read from.</param>
        /// <returns>The array of bytes read or null if the read failed.</returns>
        public byte[] ReadFromReceiverDataArea(int numberOfBytesToRead, uint startingAddress)
        {
            ValidateReceiverCommandSupported(ReceiverSubcommands.ReadRDA);

            byte[] length = BitConverter.GetBytes(numberOfBytesToRead);
            byte[] address = BitConverter.GetBytes(startingAddress);

            byte[] command = new byte[] { 0x2A, 0x01, length[2], length[1], length[0], address[2], address[1], address[0] };
            // The response is one status byte followed by the requested data. A leading 0 means
            // success, and the data is then returned without that byte. Any other status returns
            // null.
            byte[] result = ProtocolDriver.SendSlaveCommandWithResponse(command, numberOfBytesToRead + 1);

            return result[0]==0 ? result.Skip(1).ToArray() : null;
        }


        /// <summary>
        /// Writes the data provided to the RCVR Data area.
        /// </summary>
        /// <param name="bytesToWrite">The array of bytes to be written to the Receiver.</param>
        /// <param name="startingAddress">The starting address to store received bytes.</param>
        /// <returns>The full array of data read from the Receiver..</returns>
        protected byte[] WriteToReceiverDataArea(byte[] bytesToWrite, uint startingAddress)
        {
            ValidateReceiverCommandSupported(ReceiverSubcommands.WriteRDA);

            byte[] length = BitConverter.GetBytes(bytesToWrite.Length);
            byte[] address = BitConverter.GetBytes(startingAddress);

            byte[] command = new byte[] { 0x2A, 0x02, length[2], length[1], length[0], address[2], address[1], address[0] };
            command = command.Concat(bytesToWrite).ToArray();

            return ProtocolDriver.SendSlaveCommandWithResponse(command, 1);
        }

        /// <summary>
        /// Performs a checksum calculation on the specified address range.
        /// </summary>
        /// <param name="numberOfBytesToIncludeInCRC">The number of bytes to include in the checksum.</param>
        /// <param name="startingAddress">The starting address to being the calculation.</param>
        /// <returns>The calculated checksum.</returns>
        protected byte[] ReceiverChecksum(uint numberOfBytesToIncludeInCRC, uint startingAddress)
        {
            ValidateReceiverCommandSupported(ReceiverSubcommands.RDAChecksum);

            byte[] length = BitConverter.GetBytes(numberOfBytesToIncludeInCRC);
            byte[] address = BitConverter.GetBytes(startingAddress);

            byte[] command = new byte[] { 0x2A, 0x03, length[2], length[1], length[0], address[2], address[1], address[0] };
            return ProtocolDriver.SendSlaveCommandWithResponse(command, 3);
        }


        /// <summary>
        /// Gets the current receiver data in the appropriate ID format.
        /// </summary>
        /// <param name="ignoreReadyCheck">true to ignore the receiver ready flag, otherwise true.</param>
        /// <returns>The data bytes for the receiver ID.  Null if receiver is not ready.</returns>
        public override byte[] GetReceiverData(bool ignoreReadyCheck)
        {
            // Might be using a Monet receiver ID get, verify it is valid for this HW
            if (!IsValidCommand(InstrumentCommand.ReceiverCommand))
            {
                return base.GetReceiverData(ignoreReadyCheck);
            }

            if (!ignoreReadyCheck)
            {
                if (!(this.IsStatusSupported(FirmwareStatusFlag.ReceiverIDResultsReady) && this.TestStatus(InstrumentStatus.ReceiverIDResultsReady)))
                {
                    return null;
                }
            }

            // Ensure we are working with the right wireless channel
            this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);

            byte[] readTypeCommand = new byte[] { 0x2A, 0x04 };
            byte type = ProtocolDriver.SendSlaveCommandWithResponse(readTypeCommand, 1)[0];
            switch (type)
            {
                // No receiver attached.
                case 0x00:
                    {
                        // A missing receiver is reported as the fixed three-byte ID shown, not as
                        // null. Callers can therefore tell "no receiver" apart from "not ready",
                        // which returns null.
                        return new byte[] { 3, 0xFF, 0xFF };
                    }

                // Custom eeprom type receiver ID.
                case 0x01:
                    {
                        byte[] readDataCommand = new byte[] { 0x12 };
                        return ProtocolDriver.SendSlaveCommandWithResponse(readDataCommand, 3);
                    }

                // Data area.
                case 0x02:
                    {
                        // Even though the SSI_CMD_READ_RCVR_ID command can separate the data returned as part
                        // of a 'SquareWave' or 'NonSquareWave' style receiver ID, the fitting software will do 
                        // all the  processing of that so we never need to use that path.

                        // Read the first 5 bytes and parse out the data size to read.
                        byte[] headerBytes = ReadFromReceiverDataArea(5, 0u);
                        if (headerBytes == null)
                        {
                            return null;
                        }
                        int dataLength = BitConverter.ToInt32(new byte[] { headerBytes[2], headerBytes[1], headerBytes[0], 0 }, 0);
                        UInt16 receiverIdFormat = BitConverter.ToUInt16(new byte[] { headerBytes[4], headerBytes[3] }, 0);

                        // Read the rest of the data area with the complete ID
                        return ReadFromReceiverDataArea(dataLength, 0u);
                    }

                // Receiver is in an unknown or unsupported format.
                default:
                    return null;
            }
        }


        /// <summary>
        /// Returns the type of receiver ID that is currently stored for the receiver.
        /// </summary>
        /// <returns>The ID type.</returns>
        public override int GetReceiverIDType()
        {
            // Might be using a Monet receiver ID get, verify it is valid for this HW
            if (!IsValidCommand(InstrumentCommand.ReceiverCommand))
            {
                return base.GetReceiverIDType();
            }

            // Ensure we are working with the right wireless channel
            this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);

            byte[] readTypeCommand = new byte[] { 0x2A, 0x04 };
            return ProtocolDriver.SendSlaveCommandWithResponse(readTypeCommand, 1)[0];
        }

        /// <summary>
        /// Checks to see if the given RCVR command is supported on this device.
        /// </summary>
        /// <param name="command">The RCVR command to check.</param>
        /// <returns>True if the command is supported, otherwise false.</returns>
        public virtual bool IsReceiverCommandSupported(ReceiverSubcommands command)
        {
            if (!ValidStatusFlags.Contains(FirmwareStatusFlag.ReceiverIDResultsReady))
            {
                return false;
            }

            // Read the capabilities flags if we don't already have them.
            ReadReceiverCapabilities();

            bool result = false;
            
            switch(command)
            {
                case ReceiverSubcommands.ReadRDA:
                    {
                        // Each receiver subcommand maps to one bit of the capability byte: read is
                        // 0x01, write 0x02, checksum 0x04 and type 0x08. Any subcommand not listed
                        // here is reported as unsupported.
                        if ((ReceiverCapabilitiesFlags & 0x01) != 0)
                        {
                            result = true;
                        }
                        break;
                    }

                case ReceiverSubcommands.WriteRDA:
                    {
                        if ((ReceiverCapabilitiesFlags & 0x02) != 0)
                        {
                            result = true;
                        }
                        break;
                    }

                case ReceiverSubcommands.RDAChecksum:
                    {
                        if ((ReceiverCapabilitiesFlags & 0x04) != 0)
                        {
                            result = true;
                        }
                        break;
                    }

                case ReceiverSubcommands.GetReceiverType:
                    {
                        if ((ReceiverCapabilitiesFlags & 0x08) != 0)
                        {
                            result = true;
                        }
                        break;
                    }
            }

            return result;
        }

        /// <summary>
        /// Throws an exception if the given RCVR command is not supported on this device.
        /// </summary>
        /// <param name="RCVRCommand">The SubCommand to validate.</param>
        private void ValidateReceiverCommandSupported(ReceiverSubcommands RCVRCommand)
        {
            if (!this.IsReceiverCommandSupported(RCVRCommand))
            {
                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "This device does not support the {0} command.", RCVRCommand));
            }
        }

        /// <summary>
        /// Determines the capabilities of the RCVR/Test2 command supported on this device and sets the internal flags.
        /// </summary>
        protected virtual void ReadReceiverCapabilities()
        {
            byte[] readCapsCmd = new byte[] { 0x2A, 0x00 };
            byte[] capabilityFlags = ProtocolDriver.SendSlaveCommandWithResponse(readCapsCmd, 2);
            // Only the second response byte carries the flags. The first byte is skipped.
            ReceiverCapabilitiesFlags = capabilityFlags[1];
        }


        /// <summary>
        /// Prepares HI-Pro self-diagnostics.
        /// </summary>
        public override void InitializeSelfDiagnostics()
        {
            if (!this.IsValidCommand(InstrumentCommand.SelfDiagnosticsInit))
            {
                return;
            }

            this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
            this.WaitForNotBusy();
            this.SendCommand(PecsFirmwareCommand.SelfDiagnosticsInit);
            this.WaitForNotBusy();
        }


        /// <summary>
        /// Initiates HI-Pro self-diagnostics.
        /// </summary>
        public override void TestSelfDiagnostics()
        {
            if (!this.IsValidCommand(InstrumentCommand.SelfDiagnosticsTest))
            {
                return;
            }

            this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
            this.WaitForNotBusy();
            this.SendCommand(PecsFirmwareCommand.SelfDiagnosticsTest);
            this.WaitForNotBusy();
        }



        /// <summary>
        /// Returns the capabilities flags for the PECS mode.
        /// </summary>
        public uint NFMICapabilitiesFlags { get; protected set; }

        /// <summary>
        /// Checks to see if the given NFMI command is supported on this device.
        /// </summary>
        /// <param name="command">The command to check.</param>
        /// <returns>True if the command is supported, otherwise false.</returns>
        public virtual bool IsNFMICommandSupported(NFMICommand command)
        {
            if (!ValidStatusFlags.Contains(FirmwareStatusFlag.NFMI_Enabled))
            {
                return false;
            }

            // Read the capabilities flags if we don't already have them.
            this.ReadNFMICapabilities();

            bool result = false;

            switch (command)
            {
                case NFMICommand.NFMI_StartCDTest:
                    {
                        if ((NFMICapabilitiesFlags & 0x02) != 0)
                        {
                            result = true;
                        }
                        break;
                    }

                case NFMICommand.NFMI_GetCDResults:
                    {
                        if ((NFMICapabilitiesFlags & 0x04) != 0)
                        {
                            result = true;
                        }
                        break;
                    }

                case NFMICommand.NFMI_SetTestParams:
                    {
                        if ((NFMICapabilitiesFlags & 0x08) != 0)
                        {
                            result = true;
                        }
                        break;
                    }

                case NFMICommand.NFMI_StartBERTest:
                    {
                        if ((NFMICapabilitiesFlags & 0x10) != 0)
                        {
                            result = true;
                        }
                        break;
                    }

                case NFMICommand.NFMI_StopBERTest:
                    {
                        if ((NFMICapabilitiesFlags & 0x20) != 0)
                        {
                            result = true;
                        }
                        break;
                    }

                case NFMICommand.NFMI_GetBERResults:
                    {
                        if ((NFMICapabilitiesFlags & 0x40) != 0)
                        {
                            result = true;
                        }
                        break;
                    }

                case NFMICommand.NFMI_GetRadioInfo:
                    {
                        if ((NFMICapabilitiesFlags & 0x80) != 0)
                        {
                            result = true;
                        }
                        break;
                    }

                case NFMICommand.NFMI_StartRSSI:
                    {
                        if ((NFMICapabilitiesFlags & 0x100) != 0)
                        {
                            result = true;
                        }
                        break;
                    }

                case NFMICommand.NFMI_GetRSSIResults:
                    {
                        if ((NFMICapabilitiesFlags & 0x200) != 0)
                        {
                            result = true;
                        }
                        break;
                    }

                case NFMICommand.NFMI_EnableWireless:
                    {
                        if ((NFMICapabilitiesFlags & 0x400) != 0)
                        {
                            result = true;
                        }
                        break;
                    }

                case NFMICommand.NFMI_StartAudioQualTest:
                    {
                        if ((NFMICapabilitiesFlags & 0x800) != 0)
                        {
                            result = true;
                        }
                        break;
                    }

                case NFMICommand.NFMI_GetAudioQualResults:
                    {
                        if ((NFMICapabilitiesFlags & 0x1000) != 0)
                        {
                            result = true;
                        }
                        break;
                    }

                case NFMICommand.NFMI_GetStatus:
                    {
                        if ((NFMICapabilitiesFlags & 0x2000) != 0)
                        {
                            result = true;
                        }
                        break;
                    }

                case NFMICommand.NFMI_StartAudioStreamTest:
                    {
                        if ((NFMICapabilitiesFlags & 0x4000) != 0)
                        {
                            result = true;
                        }
                        break;
                    }

                case NFMICommand.NFMI_StopAudioStreamTest:
                    {
                        if ((NFMICapabilitiesFlags & 0x8000) != 0)
                        {
                            result = true;
                        }
                        break;
                    }
            }

            return result;
        }


        /// <summary>
        /// Starts the carrier detect test.
        /// </summary>
        /// <param name="testDurationInMs">The duration of the test in milliseconds.</param>
        /// <param name="sniffIntervalInMs">The sniff interval in milliseconds.</param>
        /// <param name="startupDelayInMs">The startup delay in milliseconds.</param>
        public virtual void StartCarrierDetectTest(uint testDurationInMs, byte sniffIntervalInMs, short startupDelayInMs)
        {
            this.ValidateWirelessCommandSupported(NFMICommand.NFMI_StartCDTest);
            // NFMI subcommand 0x01. The duration is sent as 3 big-endian bytes, so values above
            // 0xFFFFFF are truncated. The startup delay is sent as 2 big-endian bytes.
            this.SendSlaveCommandWithData(0x26, 0x01, new byte[] {
                (byte)((testDurationInMs & 0xFF0000) >> 16),
                (byte)((testDurationInMs & 0xFF00) >> 8),
                (byte)(testDurationInMs & 0xFF),
                sniffIntervalInMs,
                (byte)((startupDelayInMs & 0xFF00) >> 8),
                (byte)(startupDelayInMs & 0xFF) });
        }

        /// <summary>
        /// Gets the results of the most recent carrier detect test.
        /// </summary>
        /// <param name="carrierDetectEventCount">The number carrier detect high transitions.</param>
        /// <param name="wakeupPinToggleEventCount">The number carrier detect low transitions.</param>
        public virtual void GetCarrierDetectResults(out short carrierDetectEventCount, out short wakeupPinToggleEventCount)
        {
            this.ValidateWirelessCommandSupported(NFMICommand.NFMI_GetCDResults);
            this.SendSlaveCommand(0x26, 0x02);
            byte[] result = this.ReadData(4);
            carrierDetectEventCount = (short)this.GetData(result, 0, 2);
            wakeupPinToggleEventCount = (short)this.GetData(result, 2, 2);
        }

        /// <summary>
        /// Sets the NFMI test parameters.
        /// </summary>
        public virtual void SetTestParameters(byte? transmitPower = null, byte? carrierFrequencyMultiplier = null, byte? role = null, byte? automaticAudioMuting = null)
        {
            this.ValidateWirelessCommandSupported(NFMICommand.NFMI_SetTestParams);

            List<byte> buffer = new List<byte>();

            // Each supplied parameter is sent as an index/value pair, and null parameters are left
            // out. The indices 0, 1, 2 and 7 are the positions the device reads.
            this.AddData(buffer, 0, transmitPower);
            this.AddData(buffer, 1, carrierFrequencyMultiplier);
            this.AddData(buffer, 2, role);
            this.AddData(buffer, 7, automaticAudioMuting);

            // If every parameter is null, the buffer is empty, and the command is rejected before
            // anything is sent.
            if (buffer.Count == 0)
            {
                throw new ArgumentException("At least one parameter must be set.");
            }

            this.SendSlaveCommandWithData(0x26, 0x03, buffer.ToArray());
        }

        /// <summary>
        /// Starts the BER test.
        /// </summary>
        public virtual void StartBERTest()
        {
            this.ValidateWirelessCommandSupported(NFMICommand.NFMI_StartBERTest);
            this.SendSlaveCommand(0x26, 0x04);
        }

        /// <summary>
        /// Stops any currently running BER test.
        /// </summary>
        public virtual void StopBERTest()
        {
            this.ValidateWirelessCommandSupported(NFMICommand.NFMI_StopBERTest);
            this.SendSlaveCommand(0x26, 0x05);
        }

        /// <summary>
        /// Gets the results of the most recent BER test.
        /// </summary>
        public virtual BERResults GetBERResults()
        {
            this.ValidateWirelessCommandSupported(NFMICommand.NFMI_GetBERResults);
            this.SendSlaveCommand(0x26, 0x06);
            // The 35-byte layout ends with the one-byte GainRefNB at offset 34. PacketErrorRate
            // reads 2 bytes (32 and 33), just before that byte, and its value is a short.
            byte[] data = this.ReadData(35);

            return new BERResults()
            {
                ResultCount = (short)this.GetData(data, 0, 2),
                InitialSyncDelta = (short)this.GetData(data, 2, 2),
                InitialCarrierFrequencyOffset = (short)this.GetData(data, 4, 2),
                TransmitPower = (short)this.GetData(data, 6, 2),
                CTuning = (short)this.GetData(data, 8, 2),
                RTuning = (short)this.GetData(data, 10, 2),
                BitsInError = (uint)this.GetData(data, 12, 4),
                BitsInTotal = (uint)this.GetData(data, 16, 4),
                InaGainAccumulated = (uint)this.GetData(data, 20, 4),
                NB_RSSI_MON_ACC_Integrated = (uint)this.GetData(data, 24, 4),
                NB_RSSI_MON_ACC_Count = (uint)this.GetData(data, 28, 4),
                PacketErrorRate = (short)this.GetData(data, 32, 2),
                GainRefNB = (byte)this.GetData(data, 34, 1)
            };
        }

        /// <summary>
        /// Gets the latest radio information.
        /// </summary>
        public virtual NFMIRadioInformation GetNFMIRadioInformation()
        {
            this.ValidateWirelessCommandSupported(NFMICommand.NFMI_GetRadioInfo);
            this.SendSlaveCommand(0x26, 0x07);
            byte[] data = this.ReadData(10);

            return new NFMIRadioInformation()
            {
                InitialSyncDelta = (short)this.GetData(data, 0, 2),
                InitialCarrierFrequencyOffset = (short)this.GetData(data, 2, 2),
                TransmitPower = (short)this.GetData(data, 4, 2),
                CTuning = (short)this.GetData(data, 6, 2),
                RTuning = (short)this.GetData(data, 8, 2)
            };
        }

        /// <summary>
        /// Starts the RSSI test.
        /// </summary>
        public virtual void StartRSSITest()
        {
            this.ValidateWirelessCommandSupported(NFMICommand.NFMI_StartRSSI);
            this.SendSlaveCommand(0x26, 0x08);
        }

        /// <summary>
        /// Stops and gets results of an RSSI test.
        /// </summary>
        /// <param name="chainRSSI">The Rx chain RSSI to stored in eemem.</param>
        /// <param name="idleRSSI">The idle RSSI to stored in eemem.</param>
        public virtual void GetRSSIResults(out uint chainRSSI, out uint idleRSSI)
        {
            this.ValidateWirelessCommandSupported(NFMICommand.NFMI_GetRSSIResults);
            this.SendSlaveCommand(0x26, 0x09);
            byte[] result = this.ReadData(8);

            chainRSSI = this.GetData(result, 0, 4);
            idleRSSI = this.GetData(result, 4, 4);
        }

        /// <summary>
        /// Enables or disables the NFMI.
        /// </summary>
        /// <param name="enable">True to enable, false to disable.</param>
        public virtual void EnableNFMI(bool enable)
        {
            this.ValidateWirelessCommandSupported(NFMICommand.NFMI_EnableWireless);
            this.SendSlaveCommandWithData(0x26, 0x0A, enable ? (byte)0x01 : (byte)0x00);
        }

        /// <summary>
        /// Determines if the NFMI is active.
        /// </summary>
        /// <returns>True if NFMI active flag is set, otherwise false.</returns>
        public virtual bool IsNFMIActive()
        {
            return this.GetStatus(this.InstrumentHandle.ProgrammerChannel, InstrumentStatus.NFMI_Enabled);
        }

        /// <summary>
        /// Checks the last downloaded status to determine what flags where set.
        /// </summary>
        /// <param name="statusType">The status type to check.</param>
        /// <returns>True if the status is set, otherwise false.</returns>
        protected override bool CheckLastStatus(InstrumentStatus statusType)
        {
            if (statusType == InstrumentStatus.NFMI_Enabled)
            {
                // This status is taken from bit 0x02 of the last status byte downloaded, rather
                // than from a fresh query.
                return (this.LatestStatus & (byte)FaradayHopperWSSIStatusByteFlags.NFMIEnabled) != 0;
            }
            return base.CheckLastStatus(statusType);
        }

        /// <summary>
        /// Enters ble pairing mode where the instrument will accept new bond requests.
        /// </summary>
        /// <param name="duration">The duration, in minutes, the pairing mode is allowed to run for.</param>
        public override void EnterBLEPairingMode(int duration)
        {
            // The pairing duration is sent as 2 big-endian bytes, so only the low 16 bits are
            // used.
            byte byte1 = (byte)((duration & 0xFF00) >> 8);
            byte byte2 = (byte)(duration & 0xFF);
            this.SendSlaveCommandWithData(this.GetCommandCode(PecsFirmwareCommand.EnterBLEPairingMode), byte1, byte2);
        }

        /// <summary>
        /// A Pharos method to return the firmware version information from the provided programmer
        /// </summary>
        /// <returns>The version information.</returns>
        public override Version GetFirmwareVersion()
        {
            if (CheckCapabilty(Faraday.Capabilities.SendFirmwareVersion))
            {
                // Only the first four of the six bytes returned are used to build the version.
                var versionInformation = ProtocolDriver.SendCommandWithRead(3, 6);
                int byteZero = versionInformation[0];
                int byteOne = versionInformation[1];
                int byteTwo = versionInformation[2];
                int byteThree = versionInformation[3];

                // Faraday firmware loads the first four bytes of the NID into the bottom four SSI_CMD_SEND_VERSION positions
                return new Version(byteZero, byteOne, byteTwo, byteThree);
            }

            return null;
        }

        /// <summary>
        /// Starts the Audio Quality test.
        /// </summary>
        /// <param name="numberBlocksToProcess">The number of audio blocks to send..</param>
        public virtual void StartAudioQualityTest(int numberBlocksToProcess)
        {
            this.ValidateWirelessCommandSupported(NFMICommand.NFMI_StartAudioQualTest);
            // The block count is sent as 3 big-endian bytes, so counts above 0xFFFFFF lose their
            // high bits.
            this.SendSlaveCommandWithData(0x26, 0x0B, new byte[] {
                (byte)((numberBlocksToProcess & 0xFF0000) >> 16),
                (byte)((numberBlocksToProcess & 0xFF00) >> 8),
                (byte)(numberBlocksToProcess & 0xFF) });
        }

        /// <summary>
        /// Gets the results of the most recent Audio Quality test.
        /// </summary>
        /// <param name="numberAudioBlocksProcessed">The number of audio blocks processed.</param>
        /// <param name="numberUnexpectedEvents">The number of unexpected events detected.</param>
        public virtual void GetAudioQualityResults(out int numberAudioBlocksProcessed, out int numberUnexpectedEvents)
        {
            this.ValidateWirelessCommandSupported(NFMICommand.NFMI_GetAudioQualResults);
            this.SendSlaveCommand(0x26, 0x0C);
            byte[] result = this.ReadData(6);
            // Both counts are 3-byte big-endian fields that sit back to back in the 6-byte reply.
            numberAudioBlocksProcessed = (int)this.GetData(result, 0, 3);
            numberUnexpectedEvents = (int)this.GetData(result, 3, 3);
        }

        /// <summary>
        /// Gets the current NFMI status.
        /// </summary>
        /// <returns>The status value.  Use the NFMIStatus enumeration to interpret.</returns>
        public virtual byte GetNFMIStatus()
        {
            this.ValidateWirelessCommandSupported(NFMICommand.NFMI_GetStatus);
            this.SendSlaveCommand(0x26, 0x0D);
            byte[] result = this.ReadData(1);
            return result[0];
        }

        /// <summary>
        /// Starts a bidirectional audio test.
        /// </summary>
        /// <param name="setupParameters">The set of setup parameter for the test.</param>
        public virtual void StartAudioStreamTest(AudioStreamSetup setupParameters)
        {
            this.ValidateWirelessCommandSupported(NFMICommand.NFMI_StartAudioStreamTest);
            this.SendSlaveCommandWithData(0x26, 0x0E, new byte[] {
                setupParameters.CoilVoltage,
                setupParameters.CarrierFrequencyMultiplier,
                setupParameters.ID,
                setupParameters.NetworkRole,
                setupParameters.BidirectionalStreamState });
        }

        /// <summary>
        /// Stops the most recent bidirectional audio test.
        /// </summary>
        public virtual void StopAudioStreamTest()
        {
            this.ValidateWirelessCommandSupported(NFMICommand.NFMI_StopAudioStreamTest);
            this.SendSlaveCommand(0x26, 0x0F);
        }

        /// <summary>
        /// Determines the capabilities of the PECS command supported on this device and sets the internal flags.
        /// </summary>
        protected virtual void ReadNFMICapabilities()
        {
            // The channel is taken from the handle, so this check has to run before the channel is
            // selected.
            if (this.InstrumentHandle == null)
            {
                throw new InstrumentHandleNullException("FirmwareProtocol.InstrumentHandle must be initialized");
            }

            this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
            var capabilityFlags = this.ProtocolDriver.SendSlaveCommandWithResponse(new byte[] { 0x26, 0x00 }, 4);
            // The 4-byte response is big-endian. Reversing it lets the little-endian BitConverter
            // produce the right value. For example, bytes 00 00 0C 02 give 0x0C02.
            this.NFMICapabilitiesFlags = BitConverter.ToUInt32(Enumerable.Reverse(capabilityFlags).ToArray(), 0);
        }

        /// <summary>
        /// Validates that the given command is supported by this target.
        /// </summary>
        /// <param name="nfmiCommand">The command to validate.</param>
        private void ValidateWirelessCommandSupported(NFMICommand nfmiCommand)
        {
            if (!this.IsNFMICommandSupported(nfmiCommand))
            {
                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "This device does not support the {0} command.", nfmiCommand));
            }
        }

        /// <summary>
        /// Adds data to the given buffer in a standard format.
        /// </summary>
        /// <param name="byteBuffer">The buffer to update.</param>
        /// <param name="parameterIndex">The index of the parameter to add.</param>
        /// <param name="parameterValue">The value to add.</param>
        private void AddData(List<byte> byteBuffer, byte parameterIndex, byte? parameterValue)
        {
            if (parameterValue != null)
            {
                byteBuffer.Add(parameterIndex);
                byteBuffer.Add(parameterValue.Value);
            }
        }

        /// <summary>
        /// Read data that follows an NFMI read command.
        /// </summary>
        /// <param name="messageLength">The expected length of the respoonse.</param>
        /// <returns>The response data.</returns>
        private byte[] ReadData(int messageLength)
        {
            // Waiting until the device is no longer busy first ensures the previous NFMI command
            // has produced its result before it is read.
            this.WaitForNotBusy();

            // We need 12 extra characters at the beginning like we do with most SSI commands
            var data = new byte[messageLength];
            this.ProtocolDriver.Read(12, messageLength, 12, this.SSIVerifyImage.Image);
            Array.Copy(this.SSIVerifyImage.Image, 12, data, 0, messageLength);

            return data;
        }

        /// <summary>
        /// Extracts and reverses data from the array provided in the byte order required by NFMI commands
        /// </summary>
        /// <param name="data">The data array to extract from.</param>
        /// <param name="startIndex">The start index</param>
        /// <param name="numberBytes">The number of bytes to extract.</param>
        /// <returns>The extracted data as a 32 bit integer value.</returns>
        private uint GetData(byte[] data, int startIndex, int numberBytes)
        {
            // Take the given bytes and reverse them to get the correct number.
            uint result = 0;
            int offset = 0;

            // Start with the high order byte
            for (int i = startIndex + numberBytes - 1; i >= startIndex; i--)
            {
                result = result | ((uint)data[i] << offset);
                offset += 8;
            }

            return result;
        }

        /// <summary>
        /// Refreshes the active memory.  This is necessary to do for each SSI instrument reset
        /// </summary>
        public override void RefreshActive()
        {
            // This resends the last activated preset's command code and DSP vector, followed by a
            // data byte of 0x01.
            this.SendSlaveCommandWithData((int)this.GetCommandCode(this.LastActiveMemory), this.GetDSPVector(this.LastActiveMemory), 0x01);
        }

        /// <summary>
        /// Activates a memory location on the instrument.
        /// </summary>
        /// <param name="memory">The index of the memory to activate.</param>
        public override void ActivatePreset(int memory)
        {
            if (memory < 0)
            {
                throw new MemoryIndexInvalidException("Invalid Instrument Preset index");
            }

            // Indices above 6 are sent with the preset-1 command code, with the index itself in
            // the DSP vector slot. LastActiveMemory is left unchanged in this case, so
            // RefreshActive still refers to the earlier preset.
            if (memory > 6) // Preset 7 was added so Smoothie to Faraday Presets are the same
            {
                this.SendSlaveCommandWithData(
                    this.GetCommandCode(PecsFirmwareCommand.ActivatePreset1),
                    memory,
                    0x01);
                return;
            }

            // ElementAt throws if the index goes past PresetCommands, so valid indices are limited
            // by the length of that list.
            this.LastActiveMemory = this.PresetCommands.ElementAt<PecsFirmwareCommand>(memory);
            int commandCode = this.GetCommandCode(this.LastActiveMemory);
            int dspVector = this.GetDSPVector(this.LastActiveMemory);
            this.SendSlaveCommandWithData(commandCode, dspVector, 0x01);
        }

        /// <summary>
        /// Sends a command and the provided Data to the target programmer.
        /// </summary>
        /// <param name="commandCode">The command code associated with the input command.</param>
        /// <param name="dspVector">The DSP vector associated with the input command.</param>
        /// <param name="data">The data to be transmitted.</param>
        protected virtual void SendSlaveCommandWithData(int commandCode, int dspVector, byte[] data)
        {
            // The Howard based slave commands send over multiple characters per RS232 character
            // that are intended for reconstruction at the receiving end.  SSI command data has 1
            // bit for each destination character, which is super inefficient and wouldn't work
            // given hidden or padded characters.  So the gateway will reconstruct one SSI command
            // per 6 given command bytes, which can be format commands, data commands, or raw data
            // typical to the slave command.  This is also true for responses.
            this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
            // Waiting until the device is no longer busy before writing keeps the shared control
            // image from being overwritten while a command is still in progress.
            this.WaitForNotBusy();

            // Place the standard Howard command code and Dsp Vector in the image.  These are located
            // 4 and 6 positions into an 8 (12 for Receiver Detect) byte command/response section.
            // The 2 places in between contain the command code and Dsp vector in interlace format.
            // We are using the standard image because the value is not expected to change.
            this.SSIControlImage.Image[2] = (byte)commandCode;
            this.SSIControlImage.Image[3] = (byte)dspVector;

            // Copy the data to the end of the image
            Array.Copy(data, 0, this.SSIControlImage.Image, 4, data.Length);

            int count = 4;
            foreach (byte dataByte in data)
            {
                this.SSIControlImage.Image[count++] = dataByte;
            }

            // The length counted is 2 bytes of command code and vector plus the data bytes, and
            // the image holds these starting at offset 2.
            this.WriteControlWithExecute(this.SSIControlImage.Image, 2 + data.Length);
        }

        /// <summary>
        /// Sends a command and the provided Data to the target programmer.
        /// </summary>
        /// <param name="commandCode">The command code associated with the input command.</param>
        /// <param name="dspVector">The DSP vector associated with the input command.</param>
        /// <param name="data">The data to be transmitted.</param>
        protected override void SendSlaveCommandWithData(int commandCode, int dspVector, int data)
        {
            // The Howard based slave commands send over multiple characters per RS232 character
            // that are intended for reconstruction at the receiving end.  SSI command data has 1
            // bit for each destination character, which is super inefficient and wouldn't work
            // given hidden or padded characters.  So the gateway will reconstruct one SSI command
            // per 6 given command bytes, which can be format commands, data commands, or raw data
            // typical to the slave command.  This is also true for responses.
            this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
            this.WaitForNotBusy();

            // Place the standard Howard command code and Dsp Vector in the image.  These are located
            // 4 and 6 positions into an 8 (12 for Receiver Detect) byte command/response section.
            // The 2 places in between contain the command code and Dsp vector in interlace format.
            // We are using the standard image because the value is not expected to change.
            this.SSIControlImage.Image[2] = (byte)commandCode;
            this.SSIControlImage.Image[3] = (byte)dspVector;
            this.SSIControlImage.Image[4] = (byte)data;

            this.WriteControlWithExecute(this.SSIControlImage.Image, 3);
        }

        /// <summary>
        /// Powers down the instrument to standby mode.
        /// </summary>
        public override void PowerOff()
        {
            if (this.IsCommandSupported(FirmwareCommand.PowerOff))
            {
                // CRC on writes is turned off only for this write and restored afterwards. If
                // WriteControlStructure throws, the restore is skipped.
                bool msgCrcWrite = this.MessageCRCWrite;
                this.MessageCRCWrite = false;

                // This command uses custom execution because we are sending it out of the normal
                // order for the execution methods.
                this.SSIControlImage.SlaveCommand = this.GetCommandCode(PecsFirmwareCommand.PowerOff);
                this.SSIControlImage.TargetMemorySpec = this.GetDSPVector(PecsFirmwareCommand.PowerOff);

                this.Programmer.SetActiveChannel(this.InstrumentHandle.ProgrammerChannel);
                this.WaitForNotBusy();
                this.WriteControlStructure(this.SSIControlImage.Image, 2, true);

                // Restore the default setting
                this.MessageCRCWrite = msgCrcWrite;

                // After power-down the device's active memory is taken to be preset 1, so a later
                // RefreshActive targets that preset.
                this.LastActiveMemory = PecsFirmwareCommand.ActivatePreset1;
            }
        }

        /// <summary>
        /// Updates the valid command sets with the given data.
        /// </summary>
        /// <param name="status">The status flags to update.</param>
        /// <param name="commands">The commands to update.</param>
        /// <param name="pecsCommands">The PECS commands to update.</param>
        /// <param name="measurements">The measurements to update.</param>
        protected override void CommonUpdateCommandCapability(List<FirmwareStatusFlag> status, List<FirmwareCommand> commands, List<PecsFirmwareCommand> pecsCommands, List<FirmwareMeasurement> measurements)
        {
            base.CommonUpdateCommandCapability(status, commands, pecsCommands, measurements);

            // Add in some extra features
            if (this.CheckCapabilty(Faraday.Capabilities.VERSION_INFO_SUPPORTED))
            {
                commands.Add(FirmwareCommand.PowerOff);
                pecsCommands.Add(PecsFirmwareCommand.PowerOff);
            }

            if (this.CheckCapabilty(Faraday.Capabilities.WIRELESS_REMOTE_CONTROL_CMD_SUPPORTED))
            {
                commands.Add(FirmwareCommand.SSI_CMD_NFMI);
                pecsCommands.Add(PecsFirmwareCommand.ReceiverCommand);
            }

            if (this.CheckCapabilty(Faraday.Capabilities.SelfDiagnostics))
            {
                commands.Add(FirmwareCommand.SelfDiagnosticsInit);
                pecsCommands.Add(PecsFirmwareCommand.SelfDiagnosticsInit);

                commands.Add(FirmwareCommand.SelfDiagnosticsTest);
                pecsCommands.Add(PecsFirmwareCommand.SelfDiagnosticsTest);
            }

            if (this.CheckCapabilty(Faraday.Capabilities.NFMICmd))
            {
                status.Add(FirmwareStatusFlag.NFMI_Enabled);
            }
        }

        /// <summary>
        /// Checks to see if the given capability flag is set.
        /// </summary>
        /// <param name="capabilityFlag">The flag to check.</param>
        /// <returns>True if set, false otherwise.</returns>
        protected virtual bool CheckCapabilty(Faraday.Capabilities capabilityFlag)
        {
            bool result = false;

            // The flag is widened to long so it can be tested against CapabilityFlags. Every
            // positive check is logged at Info level.
            long checkFlag = (long)capabilityFlag;

            if ((this.CapabilityFlags & checkFlag) != 0)
            {
                result = true;
                this.Log.Info(capabilityFlag + " detected.");
            }

            return result;
        }

        /// <summary>
        /// SSI Status byte flags.
        /// </summary>
        private enum FaradayHopperWSSIStatusByteFlags
        {
            /// <summary>
            /// The flag for if NFMI is currently enabled.
            /// </summary>
            NFMIEnabled = 2,
        }
        #endregion
    }
}
