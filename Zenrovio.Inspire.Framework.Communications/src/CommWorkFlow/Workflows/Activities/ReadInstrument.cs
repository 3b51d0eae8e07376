using System;
using System.Activities;


using Zenrovio.Hia.Audiology;
using System.Linq;

using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    /// <summary>
    /// Workflow activity that reads one ear's instrument memory in three ordered stages: blocks
    /// needed before fitting can start, blocks read after that, and generated voice notification
    /// wave data. It reports progress through an optional IUpdateReadProgressNotifier extension and
    /// never rethrows read errors; it sets ErrorOccurredDuringRead instead.
    /// </summary>
    public class ReadInstrument : System.Activities.CodeActivity
    {
        #region - Variables -
        public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }
        public InArgument<Side> Side { get; set; }
        public InArgument<IAudiologyIdentityMda> InstrumentIdentity { get; set; }
        /// <summary>
        /// False unless an exception was caught during the read. A missing identity or a user
        /// cancel still leaves it false.
        /// </summary>
        public OutArgument<bool> ErrorOccurredDuringRead { get; set; }
        #endregion

        #region - Protected Methods -
        /// <summary>
        /// Execute this instance.
        /// </summary>
        /// <param name="context">Context.</param>
        protected override void Execute(CodeActivityContext context)
        {
            // Set first so that every early return leaves the output at a defined value.
            ErrorOccurredDuringRead.Set(context, false);
            var identity = InstrumentIdentity.Get(context);
            // Without an identity there is nothing to select blocks by. The activity returns
            // without benchmark calls or notifier updates.
            if (identity == null)
                return;

            var agent = AgentAdapter.Get(context);
            var side = Side.Get(context);
            var fitting = agent.GetFittingMda(side);
            var instrumentConfig = AudiologyInstrumentBuilder.ConvertAudiologyInstrumentIdentityToAudiologyInstrumentConfig(identity, fitting);
            var updateReadProgressNotifier = context.GetExtension<IUpdateReadProgressNotifier>();

            try
            {
                // Captured once before any read. It decides whether the ready-to-fit notification
                // goes out after the first stage or only after every stage.
                var dontAllowStartFittingDueToFactoryReset = agent.CommunicationsMgr.DontFullyProcessInstrumentDueToFactoryReset;
                BenchmarkController.OnInstrumentReadBegin(side);

                //Perform read contents operations only when aid is not in waiting HA firmware download/upgrade state.
                if(fitting.HAFirmwareUpgradeStatus == HAFirmwareUpgradeState.FirmwareAndParametersValid)
                {
                    //Read contents that need to be read before Can Start Fitting is set.
                    var contentsToReadOnlyBeforeWeCanStartFitting = CreateReadTransactions(agent, side, this.GetContentToReadBeforeCanStartFitting(instrumentConfig, agent, side)).ToArray();

                    //Read contents that need to be read after Can Start Fitting is set.
                    var contentToReadAfterCanStartFitting = CreateReadTransactions(agent, side, this.GetContentToReadAfterCanStartFitting(instrumentConfig, agent, side)).ToArray();

                    //Read VNW contents
                    var contentToReadVNWFileData = CreateReadTransactions(agent, side, GetContentToAttemptToGenerateAfterCanStartFitting(instrumentConfig, agent, side)).ToArray();

                    //Read all contents that need to be read & committed before CanStartFitting is set
                    foreach (var readTransaction in contentsToReadOnlyBeforeWeCanStartFitting)
                    {
                        // The three transaction arrays were built with ToArray before this loop.
                        // So the already-read checks in CreateReadTransactions ran against the
                        // blocks read before this activity started, not against blocks read inside
                        // these loops. A cancel returns without UpdateReadFinished or
                        // OnInstrumentReadComplete.
                        if (!agent.IsWorkflowActive)
                            return; // the user canceled the operation

                        // The apply flag is true only when the wave data stage has work, which
                        // happens only for Profile instruments. Only then are first-stage
                        // transactions applied as soon as each one is read.
                        Read(agent, side, updateReadProgressNotifier, readTransaction, contentToReadVNWFileData.Length > 0);
                    }

                    // Normally fitting may start once the first stage is done. After a factory
                    // reset, this signal waits until every stage has finished (see below).
                    if (!dontAllowStartFittingDueToFactoryReset)
                    {
                        /* If there are no more blocks to read we can move on */
                        if (updateReadProgressNotifier != null)
                            updateReadProgressNotifier.UpdateReadIsReadyToFit(side);
                    }

                    // Runs on both the normal and the factory reset path, before the later stages.
                    agent.SetUserControlsEnabled(side, false); // disable user interface

                    foreach (var readTransaction in contentToReadAfterCanStartFitting)
                    {
                        if (!agent.IsWorkflowActive)
                            return; // the user canceled the operation

                        // Later-stage transactions are read but never applied here.
                        Read(agent, side, updateReadProgressNotifier, readTransaction, false, false);
                    }

                    //Read all contents that need to be read & committed after CanStartFitting is set
                    foreach (var readTransaction in contentToReadVNWFileData)
                    {
                        if (!agent.IsWorkflowActive)
                            return; // the user canceled the operation

                        // Only this stage asks the agent to generate the read data.
                        Read(agent, side, updateReadProgressNotifier, readTransaction, false, true);
                    }

                    // Deferred ready-to-fit signal for the factory reset case. It is sent after
                    // the wave data stage.
                    if (dontAllowStartFittingDueToFactoryReset && updateReadProgressNotifier != null)
                        updateReadProgressNotifier.UpdateReadIsReadyToFit(side);

                    if (updateReadProgressNotifier != null)
                        updateReadProgressNotifier.UpdateReadFinished(side);
                }
                else
                {
                    // An aid waiting for a firmware upgrade is reported as ready to fit at once,
                    // and no blocks are read.
                    if(updateReadProgressNotifier != null)
                        updateReadProgressNotifier.UpdateReadIsReadyToFit(side);

                    agent.SetUserControlsEnabled(side, false); // disable user interface

                    // When in download state as we don't have any information about the aid, except its firmware, we need to create a dummy instrument
                    var audioInst = agent.GetAudiologyInstrument(side);
                    // An instrument that already exists for this side is reused; one is created
                    // only when none exists.
                    if (audioInst == null)
                        audioInst = agent.CreateInstrument(side);
                }
                // Reached only when the read is not cancelled and no exception is thrown. Failures
                // skip this call.
                BenchmarkController.OnInstrumentReadComplete(side);
            }
            catch (Exception ex)
            {
                // Every exception from selecting, creating or reading transactions ends here. That
                // includes the NotImplementedException for unsupported firmware. The notifier
                // decides how to present it.
                ErrorOccurredDuringRead.Set(context, true);

                if (updateReadProgressNotifier != null)
                    updateReadProgressNotifier.HandleReadException(side, ex);
            }
        }
        #endregion
        #region - Private Static Methods -
        /// <summary>
        /// Creates the read transactions to read the requested content types.
        /// </summary>
        /// <param name="agent">Agent.</param>
        /// <param name="side">Side.</param>
        /// <param name="contentTypes">Content types.</param>
        private IEnumerable<IInstrumentReadTransaction> CreateReadTransactions(ICommunicationAgentAdapter agent, Side side, IEnumerable<InstrumentContentTypes> contentTypes)
        {
            // The sequence is lazy. The agent and the already-read state are consulted only when
            // the caller enumerates, which Execute does with ToArray.
            foreach (var contentType in contentTypes)
            {
                // Content found already read gets no transaction, so a repeated run skips it.
                if (IsContentAlreadyRead(agent, side, contentType))
                    continue;

                // Blocks are committed by default. Only the two types below are read without
                // commit.
                var commitFlag = true;
                // These blocks are read after you can start fitting but since they are already included in NobleFitData we don't
                // need to commit
                if (contentType == InstrumentContentTypes.SubjectiveSpaceData || contentType == InstrumentContentTypes.CalibrationParameters)
                    commitFlag = false;

                // One transaction per yielded value. A value that combines several flags becomes a
                // single transaction covering all of them.
                var instructions = new ReadTransactionInstructions(side, agent.ProgrammerHandle, contentType,
                commitFlag);

                yield return agent.CreateReadTransaction(instructions);
            }
        }

        /// <summary>
        /// Progress is reported only after a successful read (and apply, when requested).
        /// Exceptions propagate to the caller once the in-progress flag is cleared.
        /// </summary>
        private static void Read(ICommunicationAgentAdapter agent, Side side, IUpdateReadProgressNotifier extension, IInstrumentReadTransaction readTransaction, bool immediatelyApplyTransaction, bool generateReadData = false)
        {
            try
            {
                if (extension != null)
                    extension.SetReadInProgress(side, true);

                // generateReadData defaults to false. Only the wave data stage passes true.
                agent.Read(readTransaction, generateReadData);

                /* If immediatelyApplyTransaction is true, then this transaction is not interdependent on the "read" operation -- 
                 * i.e. it's not IndicatorBlocks, which may not be read if the banana binaral sensor is on the DL2 -- so apply the transaction now
                 * so we can keep making transactions as necessary. */
                if (immediatelyApplyTransaction)
                    agent.ApplyReadTransaction(readTransaction, false);

                if (extension != null)
                    extension.UpdateReadProgress(readTransaction);
            }
            finally
            {
                // Clears the in-progress flag even when the read or apply throws, so the UI is not
                // left showing a read in progress.
                if (extension != null)
                    extension.SetReadInProgress(side, false);
            }
        }

        /// <summary>
        /// Determines whether or not the content type has already been read using the provided agent and side.
        /// </summary>
        /// <returns><c>true</c> if is content already read the specified agent side contentType; otherwise, <c>false</c>.</returns>
        /// <param name="agent">Agent.</param>
        /// <param name="side">Side.</param>
        /// <param name="contentType">Content type.</param>
        private static bool IsContentAlreadyRead(ICommunicationAgentAdapter agent, Side side, InstrumentContentTypes contentType)
        {
            // When a block can be read but not written back, it is checked through the block that
            // would be written in its place.
            InstrumentContentTypes blockToCheck;
            //Test blocks that we would write instead of the actually read block (rather than returning a value that returns true for ALL blocks) if
            //the content being checked is a block that we read but cannot write back
            if (!ConnectedInstrument.BlocksReadToBlocksWeCanWrite.TryGetValue(contentType, out blockToCheck))
                blockToCheck = contentType;

            // Every flag in blockToCheck must already be set in the read mask. For a mask of A|B,
            // having read only A gives false. An empty mask (None) always counts as read, so it is
            // skipped.
            return (agent.GetBlocksRead(side) & blockToCheck) == blockToCheck; //this will return true if the desired HAC block or any of the HAC blocks within a HAC aggregation block have been read
        }
        #endregion
        #region - Private GetContent Methods -
        /// <summary>
        /// Gets the instrument content types for those instrument contents that are to be read before Can Start Fitting is set.
        /// </summary>
        /// <returns>The content to read before can start fitting.</returns>
        /// <param name="instrumentConfig">Instrument config.</param>
        /// <param name="commAgent">Comm agent.</param>
        /// <param name="side">Side.</param>
        private IEnumerable<InstrumentContentTypes> GetContentToReadBeforeCanStartFitting(AudiologyInstrumentConfig instrumentConfig, ICommunicationAgentAdapter commAgent, Side side)
        {
            // All initial blocks come back as one combined mask, so they are read in a single
            // transaction first.
            yield return GetInitialFittingParameters(instrumentConfig, commAgent, side);

            if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.VoicePhrases))
            {
                // The newer voice directory replaces the older one; only one of the two is read.
                if (commAgent.AidSupportsFWDefinitionFeature(side, FirmwareDefinitionSupportedFeatures.OCLAndVoiceNotificationDirectory))
                    yield return InstrumentContentTypes.VoiceOCLNotificationDirectory;
                else
                    yield return InstrumentContentTypes.VoiceNotificationDirectory;
            }

            if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.Wireless))
            {
                // With wireless control, the public peer address is read together with the
                // configuration in one transaction.
                if (commAgent.AidSupportsFWDefinitionFeature(side, FirmwareDefinitionSupportedFeatures.WirelessE2EPeerAddressPublic))  
                    yield return InstrumentContentTypes.Wireless_Configuration | InstrumentContentTypes.WirelessE2EPeerAddrPublic;
                else
                    yield return InstrumentContentTypes.Wireless_Configuration;
            }

            if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.SupportsAutoStreamingMemory))
            {
                // NVRAM is read only when both the binaural V2 feature and the firmware NVRAM
                // capability are present.
                if (commAgent.AidSupportsFWDefinitionFeature(side, FirmwareDefinitionSupportedFeatures.NVRAM_Parameters)) 
                    yield return InstrumentContentTypes.NVRAM_Parameters;
            }

            // Execute reaches this method only when the status is None. This check matters only
            // for other callers.
            if (commAgent.GetFittingMda(side).HAFirmwareUpgradeStatus == HAFirmwareUpgradeState.FirmwareAndParametersValid)
            {
                // Needs more than two memories plus both autostreaming features. For example, a
                // 3-memory aid with Autostreaming and AutostreamingBinauralV2 qualifies.
                if (AudiologyInstrumentBuilder.GetNumberOfMemoriesFromConfig(instrumentConfig) > 2 && AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.AutoStreaming) &&
                    AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.SupportsAutoStreamingMemory))
                    yield return InstrumentContentTypes.AutoStreamingMemoryBank;

                if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.ATRandSideTone))
                    yield return InstrumentContentTypes.AutoAcclimatizationLog;
            }

            // For Tatra_CM4 and newer, IMUFeatures is also part of the initial mask, which may
            // make this entry already read.
            if (instrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Tatra))
                yield return InstrumentContentTypes.IMUFeatures;
        }

        /// <summary>
        /// Gets the initial fitting parameters or CriticalBlock_A (as tatra does not have Initial Fitting Parameters).
        /// </summary>
        /// <returns>The initial fitting parameters.</returns>
        /// <param name="commAgent">Comm agent.</param>
        /// <param name="side">Side.</param>
        private InstrumentContentTypes GetInitialFittingParameters(AudiologyInstrumentConfig instrumentConfig, ICommunicationAgentAdapter commAgent, Side side)
        {
            // Built up by OR-ing flags. Every firmware adds at least one block, so the result is
            // never None in practice.
            var result = InstrumentContentTypes.None;
            if (commAgent.AidSupportsFWDefinitionFeature(side, FirmwareDefinitionSupportedFeatures.WirelessInformation))
            {
                result |= InstrumentContentTypes.WirelessInformation1 | InstrumentContentTypes.WirelessInformation2 | InstrumentContentTypes.CM3_RAM;
                // This is an exact match. Newer firmware gets the wireless blocks but not these
                // NFMI parameters.
                if (instrumentConfig.Firmware == Firmware.Tatra)
                    result |= InstrumentContentTypes.NFMIParameters_Public;
            }

            if (instrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Tatra))
            {
                result |= InstrumentContentTypes.IMUFeatures;
                result |= InstrumentContentTypes.IMUBlocks;
            }

            if (instrumentConfig.ProductFamily.IsQueenOrQueenPlusProductFamily())
            {
                // CalibrationParameters is always created without commit (see
                // CreateReadTransactions).
                result |= InstrumentContentTypes.CalibrationParameters;
            }

            if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.FallEmergency))
                result |= InstrumentContentTypes.EmergencyManagement;

            if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.AutoSleep))
                result |= InstrumentContentTypes.IMUAutoSleepWake;

            if (instrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ())
                result |= InstrumentContentTypes.StreamSettingsPerInputType;

            if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.OnDemandAdaptiveTuning))
                result |= InstrumentContentTypes.AdaptiveTuningMemoryBlocks;

            if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.Tinnitus))
                result |= InstrumentContentTypes.Tinnitus_CustomData;

            if (commAgent.AidSupportsFWDefinitionFeature(side, FirmwareDefinitionSupportedFeatures.ContextualUI))
                result |= InstrumentContentTypes.ContextualUI;

            // Tatra has no Initial Fitting Parameters, so TatraCriticalBlock_A stands in for it.
            // The Profile, critical block and receiver linearity choices below apply only to
            // firmware other than exactly Tatra.
            if (instrumentConfig.Firmware == Firmware.Tatra)
            {
                result |= InstrumentContentTypes.TatraCriticalBlock_A;

                if (commAgent.AidSupportsFWDefinitionFeature(side, FirmwareDefinitionSupportedFeatures.FirmwareFeatureVersionsExists))
                    result |= InstrumentContentTypes.FirmwareFeatureVersions;
            }
            else
            {
                if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.Profile))
                {
                    result |= InstrumentContentTypes.ToneSpecifications | InstrumentContentTypes.VoiceOCLNotificationDirectory;
                    // With virtual range reporting, a single virtual block replaces the indicator
                    // blocks and the algorithm control area.
                    if (commAgent.AidSupportsFWDefinitionFeature(side, FirmwareDefinitionSupportedFeatures.VirtualMemoryRangeIndicatorBlocks))
                        result |= InstrumentContentTypes.VirtualMemoryRangeIndicatorBlocks;
                    else
                        result |= InstrumentContentTypes.IndicatorBlocks | InstrumentContentTypes.AlgorithmControlArea_A;
                }

                // Aids with critical block support read CriticalBlock_A instead of
                // InitialFittingParameters. Exactly one of the two is included.
                var critical_blocks = commAgent.AidSupportsFWDefinitionFeature(side, FirmwareDefinitionSupportedFeatures.CriticalBlocks);
                if (critical_blocks)
                    result |= InstrumentContentTypes.CriticalBlock_A;
                else
                    result |= InstrumentContentTypes.InitialFittingParameters;

                if (commAgent.AidSupportsFWDefinitionFeature(side, FirmwareDefinitionSupportedFeatures.ReceiverLinearity))
                    result |= InstrumentContentTypes.ReceiverLinearity;
            }

            return result;
        }

        /// <summary>
        /// Gets the instrument content types for those instrument contents that are to be read after Can Start Fitting is set.
        /// </summary>
        /// <returns>The content to read after can start fitting.</returns>
        /// <param name="instrumentConfig">Instrument config.</param>
        /// <param name="commAgent">Comm agent.</param>
        /// <param name="side">Side.</param>
        private IEnumerable<InstrumentContentTypes> GetContentToReadAfterCanStartFitting(AudiologyInstrumentConfig instrumentConfig, ICommunicationAgentAdapter commAgent, Side side)
        {
            // Any firmware at or above Tatra takes the Tatra list. Only exact Roxo takes the Roxo
            // list.
            if (instrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Tatra))
                return GetContentToReadAfterCanStartFitting_Tatra(instrumentConfig, commAgent, side);

            if (instrumentConfig.Firmware == Firmware.Roxo)
                return GetContentToReadAfterCanStartFitting_Roxo(instrumentConfig, commAgent, side);

            // Any other firmware throws. Execute catches this and reports it as a read error
            // before any block is read.
            throw new NotImplementedException("Only Roxo and Tatra firmwares are supported");
        }

        /// <summary>
        /// Gets the instrument content types for those instrument contents that are to be read after Can Start Fitting is set.
        /// For a Roxo HA/DL
        /// </summary>
        /// <returns>The content to read after can start fitting for Roxo.</returns>
        /// <param name="instrumentConfig">Instrument config.</param>
        /// <param name="commAgent">Comm agent.</param>
        /// <param name="side">Side.</param>
        private IEnumerable<InstrumentContentTypes> GetContentToReadAfterCanStartFitting_Roxo(AudiologyInstrumentConfig instrumentConfig, ICommunicationAgentAdapter commAgent, Side side)
        {         
            if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.RealEarMeasurement))
                yield return InstrumentContentTypes.RealEarMeasurementData;

            if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.SelfDiagnostics) || AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.SelfDiagnostics2))
            {
                // Firmware that supports self diagnostic reads one virtual range in place of the
                // two separate diagnosis blocks.
                if (commAgent.AidSupportsFWDefinitionFeature(side, FirmwareDefinitionSupportedFeatures.VirtualMemoryRange01))
                     yield return InstrumentContentTypes.VirtualMemoryRange01;
                else
                {
                    yield return InstrumentContentTypes.SelfDiagnosisData;
                    yield return InstrumentContentTypes.FollowUpTimeData;
                }
            }

            var numMemories = AudiologyInstrumentBuilder.GetNumberOfMemoriesFromConfig(instrumentConfig);
            // The thresholds are cumulative. A 3-memory aid yields Memory2 and Memory3; a 4-memory
            // aid also yields Memory4. Memory 1 is never read in this stage.
            if (numMemories >= 2)
                yield return InstrumentContentTypes.Memory2Parameters;

            if (numMemories >= 3)
                yield return InstrumentContentTypes.Memory3Parameters;

            if (numMemories >=4 )
                yield return InstrumentContentTypes.Memory4Parameters;

            // The data log blocks, user calibration and algorithm control area are read for every
            // Roxo aid, whatever its features.
            yield return InstrumentContentTypes.DataLogParameters;
            yield return InstrumentContentTypes.DataLogControlParameters;


            if(AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.DigitalDamping))
                yield return InstrumentContentTypes.AcousticDamperResponseShaping;

            yield return InstrumentContentTypes.UserCalibration2Parameters;

            yield return InstrumentContentTypes.AlgorithmControlArea_A;
        }

        /// <summary>
        /// Gets the instrument content types for those instrument contents that are to be read after Can Start Fitting is set.
        /// For a Tatra HA
        /// </summary>
        /// <returns>The content to read after can start fitting for Tatra.</returns>
        /// <param name="instrumentConfig">Instrument config.</param>
        /// <param name="commAgent">Comm agent.</param>
        /// <param name="side">Side.</param>
        private IEnumerable<InstrumentContentTypes> GetContentToReadAfterCanStartFitting_Tatra(AudiologyInstrumentConfig instrumentConfig, ICommunicationAgentAdapter commAgent, Side side)
        {
            var supportsSelfDiagnosisIndications = commAgent.AidSupportsFWDefinitionFeature(side, FirmwareDefinitionSupportedFeatures.SelfDiagnosisIndications);

            //Read self diagnostic data block if the instrument can indicate errors with self diagnostic (SelfDiagnostic feature) or if the instrument can record and store the most recent error codes and error bits of different instrument components such as the battery door, receiver, CROS ML, programming pins, receiver backup, receiver, and receiver. (This feature is also known as diagnostic telemetry)
            if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.SelfDiagnostics) || AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.SelfDiagnostics2) || supportsSelfDiagnosisIndications)
                yield return InstrumentContentTypes.SelfDiagnosisData;

            //Read .aud content if the instrument has the ability to perform a real ear measurement. If the instruments achieves insertion gain, take a look at the CanDoClinicalRemSteering Action
            if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.AdvancedRealEarMeasurement))
                yield return InstrumentContentTypes.RealEarMeasurementData;

            //Cache and cross-reference the instrument capabilities for readability
            var readsAS = (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.AutoStreaming) || AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.AutoStreaming)) && !AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.SupportsAutoStreamingMemory) && !commAgent.CommunicationsMgr.Agent.GetInstrument(side).FirmwareConfig.IsSaSSI;

            //If the binaural autostreaming version two feature is supported, or the firmware is Jefferson or newer and the autostreaming block is needed, read the Virtual Memory Range 03 block
            //This block contains multiple memories.
            var memories = AudiologyInstrumentBuilder.GetNumberOfMemoriesFromConfig(instrumentConfig);
            // A single-memory aid (or zero) gets no memory block in this stage.
            if (memories == 2)//Don't bother with VMR3 for 2 memory instruments
            {
                yield return InstrumentContentTypes.Memory2Parameters;
                if (readsAS)
                    yield return InstrumentContentTypes.AutoStreamingMemoryBank;
            }
            else if (memories > 2)
            {
                // One VMR3 block covers several memories. Otherwise VMR2 is read, and the
                // autostreaming bank is added separately only on exactly Tatra.
                if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.SupportsAutoStreamingMemory) || (instrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Jefferson) && readsAS))
                    yield return InstrumentContentTypes.VirtualMemoryRange03;
                else
                {
                    yield return InstrumentContentTypes.VirtualMemoryRange02;
                    if (instrumentConfig.Firmware == Firmware.Tatra && readsAS)
                        yield return InstrumentContentTypes.AutoStreamingMemoryBank;
                }
            }

            //Profile instruments read the algorithm control block earlier on (before CanStartFitting)
            if (!AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.Profile))
                yield return InstrumentContentTypes.AlgorithmControlArea_A;

            //If the VStream feature is supported read the Self Diagnosis 2 Data Block
            //If the DualDomainStreaming feature is supported read the Self Diagnosis 2 & 3 Data Blocks
            //Always read the User Calibration 2 Params block
            var extraIds = InstrumentContentTypes.None;
            if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.SelfDiagnostics2))
                extraIds |= InstrumentContentTypes.SelfDiagnosis2Data;
            if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.SelfDiagnostics3))
                extraIds |= InstrumentContentTypes.SelfDiagnosis2Data | InstrumentContentTypes.SelfDiagnosis3Data;
            // UserCalibration2ParametersRAM is always included, so this combined value is never
            // None and always becomes a transaction unless it was already read.
            extraIds |= InstrumentContentTypes.UserCalibration2ParametersRAM;

            yield return extraIds;

            if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.DataLogging))
                yield return InstrumentContentTypes.DataLogParameters;

            // Needs both the Wireless feature and wireless control in firmware. The two addresses
            // are read in one transaction.
            if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.Wireless) && commAgent.AidSupportsFWDefinitionFeature(side, FirmwareDefinitionSupportedFeatures.WirelessE2EPeerAddressPublic))
                yield return InstrumentContentTypes.WirelessLinkedRemoteAddrPublic | InstrumentContentTypes.WirelessRxMulticastAddrPublic;
            
            if(instrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Tatra))
            {
                yield return InstrumentContentTypes.BluetoothStreamingAccessoryParameters;
                // Read without commit, as set in CreateReadTransactions.
                yield return InstrumentContentTypes.CalibrationParameters;
            }
        }

        /// <summary>
        /// This method determines what content types to attempt to generate after CanStartFitting is called -- in other words, these blocks should be read before calling FitInstrument
        /// </summary>
        /// <returns>The content to attempt to generate after can start fitting.</returns>
        /// <param name="instrumentConfig">Instrument config.</param>
        /// <param name="commAgent">Comm agent.</param>
        /// <param name="side">Side.</param>
        private IEnumerable<InstrumentContentTypes> GetContentToAttemptToGenerateAfterCanStartFitting(AudiologyInstrumentConfig instrumentConfig, ICommunicationAgentAdapter commAgent, Side side)
        {
            // An empty result for aids without Profile also turns off immediate apply in the first
            // stage.
            if (AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(instrumentConfig, commAgent.GetFittingMda(side), AudiologyFeature.Profile))
                yield return InstrumentContentTypes.VoiceNotificationWaveData;
        }
        #endregion

    }
}
