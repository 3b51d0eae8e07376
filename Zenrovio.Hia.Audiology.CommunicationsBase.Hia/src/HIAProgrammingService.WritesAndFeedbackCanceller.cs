using System;
using System.Linq;

using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using log4net;


namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// Audiology implementation of the Communications interface for 
    /// Hearing Instrument Architecture based instruments.
    /// </summary>
    public partial class HIAProgrammingService :
        IProgrammingService,
        IDisposable,
        IHearingAidFirmwareUpgradeProgress
    {
        /// <summary>
        /// Requests the firmware programming service of the given instrument to clear invalid BLE pairing data.
        /// </summary>
        /// <param name = "instrumentHandle"></param>
        /// <param name = "ai"></param>
        /// <param name="value808"></param>
        public void ClearInvalidBLEPairs(IAudiologyInstrumentHandle instrumentHandle,
            IAudiologyInstrument ai, ulong value808)
        {
            HiaAudiologyInstrumentHandle handle = (HiaAudiologyInstrumentHandle)instrumentHandle;
            InstrumentHandle instHandle = handle.EngineeringHandle;
            // The service is chosen from the platform and firmware ids of the engineering handle,
            // so each firmware supplies its own BLE pair rules.
            IFirmwareProgrammingService fw = GetFirmwareProgrammingService(instHandle.FirmwareConfig.PlatformID, 
                instHandle.FirmwareConfig.FirmwareID);
            fw.ClearInvalidBLEPairs(handle, ai, value808);          
        }
            
        /// <summary>
        /// Checks for invalid BLE pair data and if requested, fix
        /// </summary>
        /// <param name = "instrumentHandle"></param>
        /// <param name = "ai"></param>
        /// <returns>0 - no left alignment issue
        /// 1 - left alignment issue fixed
        /// 2 - left bond data issue 
        /// 3 - left bond data and alignment issue</returns>
        public int CheckAndFixInvalidBLEPairingData(
            IAudiologyInstrumentHandle instrumentHandle,
            IAudiologyInstrument ai)
        {
            HiaAudiologyInstrumentHandle handle = (HiaAudiologyInstrumentHandle)instrumentHandle;
            InstrumentHandle instHandle = handle.EngineeringHandle;
            IFirmwareProgrammingService fw = GetFirmwareProgrammingService(instHandle.FirmwareConfig.PlatformID, 
                                                instHandle.FirmwareConfig.FirmwareID);
            // The return value comes straight from the firmware service and follows the codes
            // given in the summary.
            return fw.CheckAndFixInvalidBLEPairingData(handle, ai);          
        }

        /// <summary>
        /// Apply firmware specific fixes that require raw memory writes 
        /// to be performed during device setup
        /// </summary>
        /// <param name="instrumentHandle"></param> 
        /// <param name="ai"></param> 
        public void ApplyFieldFixesRequiringRawMemoryWrites(
            IAudiologyInstrumentHandle instrumentHandle,
            IAudiologyInstrument ai)
        {
            HiaAudiologyInstrumentHandle handle = (HiaAudiologyInstrumentHandle)instrumentHandle;
            InstrumentHandle instHandle = handle.EngineeringHandle;
            IFirmwareProgrammingService fw = GetFirmwareProgrammingService(instHandle.FirmwareConfig.PlatformID,
                                                instHandle.FirmwareConfig.FirmwareID);
            // The raw writes are carried out by the firmware-specific service; this method only
            // chooses which service to call.
            fw.ApplyFieldFixesRequiringRawMemoryWrites(handle, ai);          
        }

        /// <summary>
        /// Checks the Checksum status of memory blocks in audiology instrument to determine what verification action, if any, needs to be taken.
        /// </summary>
        /// <param name="instrumentHandle">Audiology instrument handle for the instrument.</param>
        /// <param name="audiologyInstrument">Audiology instrument object you want its firmware data verified.</param>
        /// <returns>True if the memory object passes checksum verification.</returns>
        public bool VerifyChecksum(
			IAudiologyInstrumentHandle instrumentHandle,
			IAudiologyInstrument audiologyInstrument,
            InstrumentContentTypes instrumentContentTypes)
        {
            HiaAudiologyInstrumentHandle thisHandle = (HiaAudiologyInstrumentHandle)instrumentHandle;
            InstrumentHandle engineeringHandle = thisHandle.EngineeringHandle;
            IMemoryBlockDataCollection memBlocks = ((HIAInstrument)audiologyInstrument).EngineeringInstrument.FirmwareData.MemoryBlockCollection;

            // The content types are turned into the memory blocks that make them up, and each
            // block is then checked on its own.
            MemoryTypeID[] memInstBlocks = thisHandle.HIAFirmwareDefinitionSupport.MapInstrumentContentTypeToMemoryTypes(instrumentContentTypes);

            // All stops at the first block that fails, so later blocks are not verified. An empty
            // mapping gives true, meaning content types with no memory blocks always pass.
            bool pass = memInstBlocks.All(block => ((IRemoteableFirmwareProtocol)_instrumentProgrammer.FirmwareProtocols[engineeringHandle]).VerifyMemoryBlockChecksum(engineeringHandle, memBlocks, block, false));

            return pass;
        }

        /// <summary>
        /// Persists the associated data and memory to the instrument
        /// </summary>
        /// <param name="writeTransaction">The instrument write task provides the instructions to the service for persisting the data and memory</param>
        public void WriteTransaction(
            IAudiologyInstrumentHandle audiologyHandle,
            IInstrumentWriteTransaction writeTransaction
       )
        {
            // This overload always verifies the write; callers that must skip verification use the
            // overload taking the flag.
            WriteTransaction(audiologyHandle, writeTransaction, true);
        }

		/// <summary>
		/// Persists the associated data and memory to the instrument
		/// </summary>
		/// <param name="writeTransaction">The instrument write task provides the instructions to the service for persisting the data and memory</param>
        public void WriteTransaction(
            IAudiologyInstrumentHandle audiologyHandle,
            IInstrumentWriteTransaction writeTransaction, 
            bool verify
        )
        {                    
            try
            {
                HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
                InstrumentHandle instrumentHandle = hiaHandle.EngineeringHandle;


                // A direct cast throws InvalidCastException for any other implementation of the
                // interface, so the null check below only catches a null argument.
                InstrumentWriteTransaction trans = (InstrumentWriteTransaction)writeTransaction;
                if (trans == null)
    			{
				    throw new AudiologyException("invalid instrumentWriteTransaction for HIAProgrammingService_WriteTransaction");
			    }

                // Only the WriteToDefaultMemory bit is checked here; other write options in the
                // instructions go to the programmer through the transaction itself.
                bool defaultMemory = false;
                if ((trans.Instructions.WriteOption & InstrumentWriteOptions.WriteToDefaultMemory) == InstrumentWriteOptions.WriteToDefaultMemory)
                    defaultMemory = true;

                // The write runs before the refresh so that RefreshActive picks up the data that
                // was just persisted.
                _instrumentProgrammer.Write(instrumentHandle, trans.MemoryWriteTransaction, verify, defaultMemory);
                
                bool defaultActive = false;
                // When DontRefreshActive is set, the write reaches memory but the instrument keeps
                // running its current active state until a later refresh.
                if ((trans.Instructions.WriteOption & InstrumentWriteOptions.DontRefreshActive) == InstrumentWriteOptions.DontRefreshActive)
                    defaultActive = true;

                if (defaultActive == false)
                    _instrumentProgrammer.GetFirmwareCommands(instrumentHandle).RefreshActive();

            }
            catch (EngineeringException e)
            {
                // Only EngineeringException is translated into the audiology exception type;
                // AudiologyException and cast failures pass through unchanged.
                ExceptionMapper.MapAndThrowEngineeringException(e);
            }
        }

        /// <summary>
        /// Writes only ActiveMemory to the instrument and immediately activates the memory
        /// </summary>
        /// <param name="writeTransaction">The instrument write task which must have ActiveMemory as the only InstrumentContentType</param>
        public void WriteActiveMemoryTransaction(
            IAudiologyInstrumentHandle audiologyHandle,
            IInstrumentWriteTransaction writeTransaction
       )
        {
            // This overload always verifies the write.
            WriteActiveMemoryTransaction(audiologyHandle, writeTransaction, true);
        }

        /// <summary>
        /// Writes only ActiveMemory to the instrument and immediately activates the memory
        /// </summary>
        /// <param name="writeTransaction">The instrument write task which must have ActiveMemory as the only InstrumentContentType</param>
        public void WriteActiveMemoryTransaction(
            IAudiologyInstrumentHandle audiologyHandle,
            IInstrumentWriteTransaction writeTransaction,
            bool verify
		)
        {
            try
            {
                HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
                InstrumentHandle instrumentHandle = hiaHandle.EngineeringHandle;

                InstrumentWriteTransaction trans = (InstrumentWriteTransaction)writeTransaction;
                if (trans == null)
                {
                    throw new AudiologyException("Invalid InstrumentWriteTransaction");
                }

                // The content types must equal ActiveMemory exactly; a combination that contains
                // ActiveMemory together with other types is rejected.
                if (trans.Instructions.ContentTypes != InstrumentContentTypes.ActiveMemory)
                {
                    throw new AudiologyException(
                        "Invalid InstrumentContentTypes - This task should only be used to write to ActiveMemory");
                }

                bool defaultMemory = false;
                if ((trans.Instructions.WriteOption & InstrumentWriteOptions.WriteToDefaultMemory) == InstrumentWriteOptions.WriteToDefaultMemory)
                    defaultMemory = true;

                // Unlike WriteTransaction, this path ignores DontRefreshActive and always
                // activates a preset right after the write.
                _instrumentProgrammer.Write(instrumentHandle, trans.MemoryWriteTransaction, verify, defaultMemory);
                _instrumentProgrammer.GetFirmwareCommands(instrumentHandle).ActivatePreset(255);
            }
            catch (EngineeringException e)
            {
                ExceptionMapper.MapAndThrowEngineeringException(e);
            }
        }

        /// <summary>
        /// Before proceeding with the transaction perform a Mute and unmute afterwards. Program and active always.
        /// </summary>
        /// <param name="audiologyHandle"></param>
        /// <param name="writeTransaction"></param>
        public void WriteTransactionWithMute(
            IAudiologyInstrumentHandle audiologyHandle,
            IInstrumentWriteTransaction writeTransaction
       )
        {
            // This overload always verifies the write.
            WriteTransactionWithMute(audiologyHandle, writeTransaction, true);
        }

        /// <summary>
        /// Before proceeding with the transaction perform a Mute and unmute afterwards. Program and active always.
        /// </summary>
        /// <param name="audiologyHandle"></param>
        /// <param name="writeTransaction"></param>
        /// <param name="verify"></param>
        public void WriteTransactionWithMute(
            IAudiologyInstrumentHandle audiologyHandle,
            IInstrumentWriteTransaction writeTransaction,
            bool verify
       )
        {
            try
            {
                HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
                InstrumentHandle instrumentHandle = hiaHandle.EngineeringHandle;

                InstrumentWriteTransaction trans = (InstrumentWriteTransaction)writeTransaction;
                if (trans == null)
                {
                    throw new AudiologyException("invalid instrumentWriteTransaction for HIAProgrammingService_WriteTransaction");
                }

                bool defaultMemory = false;
                if ((trans.Instructions.WriteOption & InstrumentWriteOptions.WriteToDefaultMemory) == InstrumentWriteOptions.WriteToDefaultMemory)
                    defaultMemory = true;

                // mute only if the output is not already muted
                bool muted = false;
                // The last known mute state is read before muting, which keeps this method from
                // changing a mute the caller set on purpose.
                if (this.GetLastMuteState(audiologyHandle) == false)
                {
                    muted = true;
                    this.MuteOutput(audiologyHandle, true);
                }

                try
                {
                    _instrumentProgrammer.Write(instrumentHandle, trans.MemoryWriteTransaction, verify, defaultMemory);
                }
                finally
                {
                    // Unmuting happens only when this method did the muting, so an output that was
                    // muted beforehand is left muted. The unmute also runs when Write throws.
                    if (muted)
                        this.MuteOutput(audiologyHandle, false);
                }

                // DontRefreshActive is the only flag that skips the refresh; by default the active
                // state is refreshed after every write.
                bool defaultActive = false;
                if ((trans.Instructions.WriteOption & InstrumentWriteOptions.DontRefreshActive) == InstrumentWriteOptions.DontRefreshActive)
                    defaultActive = true;

                // The refresh runs after the unmute, so the instrument is already audible when its
                // active state is refreshed.
                if (defaultActive == false)
                    _instrumentProgrammer.GetFirmwareCommands(instrumentHandle).RefreshActive();

            }
            catch (EngineeringException e)
            {
                ExceptionMapper.MapAndThrowEngineeringException(e);
            }
        }

        /// <summary>
        /// Creates the FBC initialization Orchestrator interface for a specific instrument
        /// </summary>
        /// <param name="AudiologyInstrumentHandle"></param>
        public void CreateFBCInitializationOrch(IAudiologyInstrumentHandle AudiologyInstrumentHandle)
        {
            HiaAudiologyInstrumentHandle AudiologyHandle = null;

            InstrumentHandle handle = null;
            IFirmwareProtocol firmwareProtocol = null;

            try
            {
                AudiologyHandle = (HiaAudiologyInstrumentHandle)AudiologyInstrumentHandle;
                handle = AudiologyHandle.EngineeringHandle;
                firmwareProtocol = _instrumentProgrammer.FirmwareProtocols[handle];
                // This replaces any orchestrator created earlier without detaching or cancelling
                // it.
                _FBCInitOrch = firmwareProtocol.GetFBCInitializationFirmware();
            }
            catch (Zenrovio.Hia.Engineering.EngineeringException e)
            {
                ExceptionMapper.MapAndThrowEngineeringException(e);
            }
        }

        /// <summary>
        /// Determines if a valid FBCInitializationOrch handle is present
        /// </summary>
        /// <returns></returns>
        public bool ValidFBCInitializationOrch()
        {
            bool validOperation = false;

            if (_FBCInitOrch != null)
            {
                validOperation = true;
            }

            return validOperation;
        }

        /// <summary>
        /// Receives Progress IDs from IFBCInitializationOrchestrator
        /// Fires FBC initialization progress event again with audiology specific progress object
        /// </summary>
        /// <param name="e"></param>
        public void OnFBCInitProgressEvent(object sender, Engineering.FirmwareCommunications.FBCInitProgressEventArgs e)
        {
            Zenrovio.Hia.Audiology.Communications.FBCInitProgressIDs progressID;
            Zenrovio.Hia.Audiology.Side side;

            // Any channel other than Left or Right, including a combined channel, is reported as
            // Both.
            if (e.ProgrammerChannel == (ulong)Zenrovio.Hia.HardwareProgrammer.ProgrammerChannel.Left)
            {
                side = Zenrovio.Hia.Audiology.Side.Left;
            }
            else if (e.ProgrammerChannel == (ulong)Zenrovio.Hia.HardwareProgrammer.ProgrammerChannel.Right)
            {
                side = Zenrovio.Hia.Audiology.Side.Right;
            }
            else
            {
                side = Zenrovio.Hia.Audiology.Side.Binaural;
            }

            progressID = (Zenrovio.Hia.Audiology.Communications.FBCInitProgressIDs)e.ProgressID;

            Zenrovio.Hia.Audiology.Communications.FBCInitProgressEventArgs eventArgs = new Zenrovio.Hia.Audiology.Communications.FBCInitProgressEventArgs(progressID, side);
            // The engineering event is re-raised as the audiology event type, so listeners above
            // this service never see the engineering arguments.
            FireFBCInitProgressEvent(eventArgs);

        }

        /// <summary>
        /// Runs the FBC initialization Orchestrator for either one or both
        /// of two instruments
        /// </summary>
        /// <param name="leftAudiologyInstrument">Instrument to run on left side (if applicable)</param>
        /// <param name="rightAudiologyInstrument">Instrument to run on right side (if applicable)</param>
        public void RunFBCInitializationOrch(IAudiologyInstrumentHandle leftAudiologyInstrument, IAudiologyInstrumentHandle rightAudiologyInstrument,
            double[] frontMicResponseOverride = null, double[] rearMicResponseOverride = null)
        {
            try
            {
                InstrumentHandle EngLeftInstrumentHandle = null;
                IFirmwareData EngLeftFirmwareData = null;

                InstrumentHandle EngRightInstrumentHandle = null;
                IFirmwareData EngRightFirmwareData = null;

                IFirmwareProtocol firmwareProtocol = null;

                HiaAudiologyInstrumentHandle handle = null;

                // A missing orchestrator raises InvalidOperationException, which the
                // EngineeringException handler does not catch, so it reaches the caller unmapped.
                if (_FBCInitOrch != null)
                {
                    //
                    // If left side specified get the engineering instrument
                    //
                    if (leftAudiologyInstrument != null)
                    {
                        handle = (HiaAudiologyInstrumentHandle)leftAudiologyInstrument;
                        EngLeftInstrumentHandle = handle.EngineeringHandle;
                        EngLeftFirmwareData = handle.FirmwareData;
                        // With only the left side given, this is the protocol passed to Run; the
                        // right-side variables stay null and tell the orchestrator that side is
                        // absent.
                        firmwareProtocol = _instrumentProgrammer.FirmwareProtocols[EngLeftInstrumentHandle];
                    }

                    //
                    // If right side specified original handle is valid so get engineering instrument
                    //
                    if (rightAudiologyInstrument != null)
                    {
                        handle = (HiaAudiologyInstrumentHandle)rightAudiologyInstrument;
                        EngRightInstrumentHandle = handle.EngineeringHandle;
                        EngRightFirmwareData = handle.FirmwareData;
                        // When both sides are given, the right side's protocol overwrites the left
                        // one, so a two-sided run uses the protocol of the right instrument for
                        // both.
                        firmwareProtocol = _instrumentProgrammer.FirmwareProtocols[EngRightInstrumentHandle];
                    }

                    // Add event handler for FBC Initialization progress that will handle event first then through it on
                    // to audiology Hia Service event handler to be passed through FBCSynchronousWrapper to task orchestrator
                    _FBCInitOrch.ProgressEvent += new Engineering.FirmwareCommunications.FBCInitProgressEventHandler(OnFBCInitProgressEvent);
                    _FBCInitOrch.Run(EngLeftInstrumentHandle, EngLeftFirmwareData, EngRightInstrumentHandle, EngRightFirmwareData, 
                        firmwareProtocol, frontMicResponseOverride, rearMicResponseOverride);
                }
                else
                {
                    throw new InvalidOperationException("Invalid IFBCInitializationOrchestrator handle for RunFBCInitializationOrch");
                }
            }
            catch (Zenrovio.Hia.Engineering.EngineeringException e)
            {
                ExceptionMapper.MapAndThrowEngineeringException(e);
            }
            finally
            {
                if (_FBCInitOrch != null)
                {
                    // A new delegate over the same instance method compares equal to the one added
                    // before Run, so this removes that subscription and leaves no handler on the
                    // orchestrator.
                    _FBCInitOrch.ProgressEvent -= new Engineering.FirmwareCommunications.FBCInitProgressEventHandler(OnFBCInitProgressEvent);
                    // Clearing the field here means every successful, failed or cancelled run
                    // consumes the orchestrator, so CreateFBCInitializationOrch must be called
                    // again before the next RunFBCInitializationOrch.
                    _FBCInitOrch = null;
                }
            }
        }

        /// <summary>
        /// Cancel Run feedback cancellation operation
        /// </summary>
        public void CancelFBCInitializationOrch()
        {
            _FBCInitOrch.CancelOperation();
        }

        /// <summary>
        /// Adjust the taper parameters of the fitting for a successful run of the feedback cancellation orchestrator.
        /// </summary>
        /// <param name="audiologyInstrument">Instrument with parameters to adjust</param>
        public void AdjustFBCInitializationTaper(IAudiologyInstrument audiologyInstrument)
        {
            ((HIAInstrument)audiologyInstrument).AdjustFBCInitializationTaper();
        }

        /// <summary>
        /// Resets the instrument FBC initialization to a known start state.
        /// If the instrument supports the reset firmware command, that command is used.
        /// Otherwise, for non-Tatra instruments, the static filters are reset manually
        /// and written to the instrument.
        /// </summary>
        /// <param name="side">Side that the commands should apply to</param>
        /// <param name="audiologyHandle">Specific Audiology instrument handle</param>
        /// <param name="audiologyInstrument">Specific Audiology instrument object</param>
        public void ResetFBCInitialization(
            Zenrovio.Hia.Audiology.Side side,
            Zenrovio.Hia.Audiology.Communications.IAudiologyInstrumentHandle audiologyHandle,
            IAudiologyInstrument audiologyInstrument)
        {
            HiaAudiologyInstrumentHandle audiologyInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            // A null handle casts to null without throwing, so this check is what rejects it; a
            // handle of another type still throws InvalidCastException on the cast above.
            if (audiologyInstrumentHandle == null)
            {
                throw new ArgumentNullException("audiologyHandle");
            }

            try
            {
                IFirmwareCommands commands = _instrumentProgrammer.GetFirmwareCommands(audiologyInstrumentHandle.EngineeringHandle);
                // The firmware command is preferred when the instrument supports it. Without it,
                // Tatra instruments get no reset at all, and other instruments have their static
                // filters reset in the model and written back.
                if (commands.IsCommandSupported(FirmwareCommand.ResetFBCInitialization))
                {
                    _instrumentProgrammer.GetFirmwareCommands(audiologyInstrumentHandle.EngineeringHandle).ResetFBCInitialization();
                }
                else
                {
                    HIAInstrument hiaInstrument = (HIAInstrument)audiologyInstrument;
                    if (hiaInstrument.Definition.AudiologyInstrumentConfig.Firmware != Zenrovio.Hia.Audiology.Definition.Firmware.Tatra)
                    {
                        // Manual reset
                        ManuallyResetFBCStaticFilters(side, audiologyInstrument, audiologyHandle);
                    }
                }
            }
            catch (EngineeringException engEx)
            {
                ExceptionMapper.MapAndThrowEngineeringException(engEx);
            }
        }

        public void ManuallyResetFBCStaticFilters(
            Zenrovio.Hia.Audiology.Side side,
            Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument AudiologyInstrument,
            Zenrovio.Hia.Audiology.Communications.IAudiologyInstrumentHandle audiologyHandle)
        {
            HiaAudiologyInstrumentHandle audiologyInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            HIAInstrument audiologyInstrument = (HIAInstrument)AudiologyInstrument;

            // The filters are reset in the instrument model first, because the transaction
            // captured below copies its data from that model.
            audiologyInstrument.ResetFBCStaticFilters();

            InstrumentContentTypes memToWrite =
                 InstrumentContentTypes.UserCalibrationParameters;

            // The calibration is written to default, active and program memory so that the reset
            // start state is kept after a power cycle or a program change.
            WriteTransactionInstructions writeInstructions =
                 new WriteTransactionInstructions(side,
                                                  memToWrite,
                                                  InstrumentWriteOptions.WriteToDefaultMemory |
                                                  InstrumentWriteOptions.WriteToActiveMemory |
                                                  InstrumentWriteOptions.WriteToProgramMemory);

            IInstrumentWriteTransaction writeTransaction =
                CaptureInstrumentWriteTransaction(audiologyInstrumentHandle, writeInstructions);

            // This goes through WriteTransaction, so the data is verified and the active state is
            // refreshed unless the options say otherwise.
            WriteTransaction(audiologyInstrumentHandle, writeTransaction);
        }

        /// <summary>
        /// Clears the feedback cancellation data to have the instrument prompt the user
        /// to perform the feedback cancellation calibration operation.
        /// </summary>
        /// <param name="side"></param>
        /// <param name="audiologyHandle"></param>
        /// <param name="audiologyInstrument"></param>
        public void ClearFeedbackCancellerData(
            Zenrovio.Hia.Audiology.Side side,
            Zenrovio.Hia.Audiology.Communications.IAudiologyInstrumentHandle audiologyHandle,
            IAudiologyInstrument audiologyInstrument)
        {
            bool targetFreqsAndGainsCleared = false;
            bool globalParametersCleared = false;

            WriteTransactionInstructions writeInstructions = null;
            IInstrumentWriteTransaction writeTransaction = null;
            InstrumentContentTypes pathDataToClear = InstrumentContentTypes.None;

            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            InstrumentHandle instrumentHandle = hiaHandle.EngineeringHandle;

            HIAInstrument hiaInstrument = (HIAInstrument)audiologyInstrument;

            // check if Aot or Tatra
            if (hiaInstrument.Definition.AudiologyInstrumentConfig.Firmware == Zenrovio.Hia.Audiology.Definition.Firmware.Tatra)
            {
                pathDataToClear = InstrumentContentTypes.UserCalibration2Parameters;
            }
            else
            {
                //Aot Instrument
                pathDataToClear = InstrumentContentTypes.UserCalibration2ParametersRAM;
            }

            // The model reports which groups it actually changed, and only those groups are
            // written, so an instrument with nothing to clear gets no write at all.
            hiaInstrument.ClearFBCData(out targetFreqsAndGainsCleared, out globalParametersCleared);

            if (targetFreqsAndGainsCleared)
            {
                // Default memory is not written here, so the cleared data lives only in active and
                // program memory.
                writeInstructions = new WriteTransactionInstructions(side, pathDataToClear,
                    InstrumentWriteOptions.WriteToActiveMemory | InstrumentWriteOptions.WriteToProgramMemory);

                writeTransaction = CaptureInstrumentWriteTransaction(hiaHandle, writeInstructions);
                WriteTransaction(hiaHandle, writeTransaction);
            }

            if (globalParametersCleared)
            {
                writeInstructions = new WriteTransactionInstructions(side,
                    InstrumentContentTypes.GlobalParameters,
                    InstrumentWriteOptions.WriteToActiveMemory | InstrumentWriteOptions.WriteToProgramMemory);

                writeTransaction = CaptureInstrumentWriteTransaction(hiaHandle, writeInstructions);
                WriteTransaction(hiaHandle, writeTransaction);
            }
        }

        /// <summary>
        /// Clears the FBC MSG data from target frequencies,target gains, and static filters to per firmware team.
        /// It also removes the FBC MSG path data from the UserCalibration2ParametersRAM/UserCalibration2Parameters structure.
        /// </summary>
        /// <param name="side"></param>
        /// <param name="AudiologyInstrument"></param>
        /// <param name="audiologyHandle"></param>
        public void ClearFBCMSGData(
            Zenrovio.Hia.Audiology.Side side,
            Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument AudiologyInstrument,
            Zenrovio.Hia.Audiology.Communications.IAudiologyInstrumentHandle audiologyHandle)
        {
            HiaAudiologyInstrumentHandle audiologyInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            HIAInstrument audiologyInstrument = (HIAInstrument)AudiologyInstrument;

            // ClearFBCMSGData returns false when nothing changed, and in that case nothing is
            // written to the instrument.
            if (audiologyInstrument.ClearFBCMSGData())
            {
                // The cleared data is written to default memory as well as active and program
                // memory, unlike ClearFeedbackCancellerData.
                WriteTransactionInstructions writeInstructions =
                    new WriteTransactionInstructions(side,
                                                    InstrumentContentTypes.FBCMSGData,
                                                    InstrumentWriteOptions.WriteToDefaultMemory |
                                                    InstrumentWriteOptions.WriteToActiveMemory |
                                                    InstrumentWriteOptions.WriteToProgramMemory);

                IInstrumentWriteTransaction writeTransaction =
                    CaptureInstrumentWriteTransaction(audiologyInstrumentHandle, writeInstructions);

                WriteTransaction(audiologyInstrumentHandle, writeTransaction);
            }
        }

        public void CreateREMOrchestrator(
          IAudiologyInstrumentHandle audiologyInstrumentHandle)
        {
            HiaAudiologyInstrumentHandle audiologyHandle = null;

            InstrumentHandle handle = null;
            IFirmwareProtocol firmwareProtocol = null;

            audiologyHandle = (HiaAudiologyInstrumentHandle)audiologyInstrumentHandle;
            handle = audiologyHandle.EngineeringHandle;
            firmwareProtocol = _instrumentProgrammer.FirmwareProtocols[handle];
            // This replaces any REM orchestrator created earlier. Engineering exceptions thrown
            // here are not mapped, unlike in CreateFBCInitializationOrch.
            _REMOrchestrator = firmwareProtocol.GetREMOrchestrator();
        }
    }
}
