/*
 * Adjusts a hearing instrument's settings when a firmware upgrade moves it to a lower product
 * tier, and prepares the instrument for a speech-indicator download. For a downgrade,
 * HandleParameterFixesForTierChange builds a simulated factory-default instrument for the
 * destination model. It copies chosen parameters from that instrument into the destination through
 * one shared helper that walks memory types, parameters and channels. It may also read extra
 * blocks from the device and returns a widened set of content types. PostProcessOnMainThread
 * either stores the post-upgrade identity in the agent's entry for this side or clears that entry.
 * TaskSpeechIndicatorsDownload, before running, saves an undo snapshot, forces the voice language
 * to 0, and turns off fall detection and one gesture position, remembering their prior values in
 * fields.
 */
using Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.HardwareProgrammer;
using System;
using System.Linq;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Communications
{
    public partial class CommunicationAgent : ICommunicationAgent, IDisposable
    {
        internal partial class TaskHAFirmwareUpgrade : Task
        {
            #region HandleParameterFixesForTierChange

            /// <summary>
            /// Acts only when the original's tier compares greater than the destination's, or when
            /// the tier does not drop but the destination has FallManagement. The family checks
            /// below are separate ifs, not else-ifs, so a destination that matched more than one
            /// would run each matching block. The returned value is contentTypesToWrite with any
            /// added flags OR'd in, so flags the caller passed are never removed.
            /// </summary>
            private InstrumentContentTypes HandleParameterFixesForTierChange(IAudiologyInstrument aiOriginal, IAudiologyInstrument aiDest, Instrument instrument, InstrumentContentTypes contentTypesToWrite)
            {
                // A single memory type cast from a number. It is used as a one-element memory list
                // for several copies below and in
                // ResetNonFlagshipEnvironmentSettingsUsingSimulatedInstrument.
                const MemoryTypeID digitalFlagshipEnvironmentMemories = (MemoryTypeID)551;
                ProductTier aiOriginalProductTier = aiOriginal.Definition.AudiologyInstrumentConfig.ProductFamily.Tier();
                ProductTier aiDestProductTier = aiDest.Definition.AudiologyInstrumentConfig.ProductFamily.Tier();
                MemoryTypeID[] commoMems = new[] { MemoryTypeID.ConversationAdaptive, MemoryTypeID.DynamicNoiseMgt, MemoryTypeID.Music, MemoryTypeID.SoundInQuietIndoor, MemoryTypeID.MyFavoriteMemory };
                MemoryTypeID[] nonCommoMems = new[] { MemoryTypeID.ConversationAdaptive, MemoryTypeID.DynamicNoiseMgt, MemoryTypeID.Music, MemoryTypeID.SoundInQuietIndoor, MemoryTypeID.MyFavoriteMemory, MemoryTypeID.Telecoil };

                // The list is chosen by the original's memory count. Exactly 5 memories gives the
                // five-entry list. Any other count, such as 4 or 6, gives the six-entry list that
                // adds Telecoil.
                var firmwareMemoryParameterMapping = aiOriginal.GetAllMemories().Count() == 5 ? commoMems : nonCommoMems;
                ParamIdentifier[] paramsToCopy;
                // Equal tiers and moves to a higher tier skip this block and go to the
                // FallManagement check in the else-if below.
                if (aiOriginalProductTier > aiDestProductTier)
                {
                    if (aiDest.Definition.AudiologyInstrumentConfig.ProductFamily.IsTeslaBasedWirelessProductFamily())
                    {
                        // The simulated instrument for the destination model is the source of
                        // default values for every copy in this branch. The destination is only
                        // written to, never read back.
                        var aiTemplate = HIAFactorySettingsProvider.CreateSimulatedInstrument(aiDest, true, false, false, false);

                        // EntryLevel destinations get this block and also the EntryLevel-or-Low
                        // block that follows, so they receive both sets of copies.
                        if (aiDestProductTier == ProductTier.EntryLevel)
                        {
                            #region Common to all memories

                            // The feature decides where the noise-gate values live. With
                            // PrivateParameter they sit in three private-parameter memories under
                            // named ids. Without it they sit in the single memory declared above
                            // under numeric ids.
                            if (aiDest.Has(AudiologyFeature.PrivateParameter))
                            {
                                paramsToCopy = new ParamIdentifier[] { ParamIdentifier.DirNoiseGateHoldReleaseED, ParamIdentifier.DirNoiseGateThreshED, ParamIdentifier.DirNoiseGateThreshObsED };
                                var memoriesToCopy = new MemoryTypeID[] { MemoryTypeID.PrivateParameter, MemoryTypeID.PrivateParameter2, MemoryTypeID.PrivateParameter3 };
                                // Only channel 0 is copied. Each parameter is copied into each of
                                // the three memories when the template defines it there.
                                CopyParametersFromSourceToDestinationForMemoryTypesParametersAndChannels(aiTemplate, aiDest, memoriesToCopy, paramsToCopy, new[] { 0 });
                            }
                            else
                            {
                                paramsToCopy = new ParamIdentifier[] { (ParamIdentifier)10425, (ParamIdentifier)10427, (ParamIdentifier)10430, (ParamIdentifier)1623, (ParamIdentifier)1632, (ParamIdentifier)1629, (ParamIdentifier)10414, (ParamIdentifier)10417, (ParamIdentifier)10421 };
                                CopyParametersFromSourceToDestinationForMemoryTypesParametersAndChannels(aiTemplate, aiDest, new[] { digitalFlagshipEnvironmentMemories }, paramsToCopy, new[] { 0 });
                            }

                            paramsToCopy = new ParamIdentifier[] { (ParamIdentifier)9244, (ParamIdentifier)10087, (ParamIdentifier)8413, (ParamIdentifier)9244, (ParamIdentifier)9245, (ParamIdentifier)10112, (ParamIdentifier)1610 };
                            CopyParametersFromSourceToDestinationForMemoryTypesParametersAndChannels(aiTemplate, aiDest, new[] { digitalFlagshipEnvironmentMemories }, paramsToCopy, new[] { 0 });

                            #endregion Common to all memories

                            #region Established Environments

                            paramsToCopy = new ParamIdentifier[] { (ParamIdentifier)9235, (ParamIdentifier)10016 };
                            // Copies channel 0 of these two parameters into every environment
                            // memory in the list chosen above.
                            CopyParametersFromSourceToDestinationForMemoryTypesParametersAndChannels(aiTemplate, aiDest, firmwareMemoryParameterMapping, paramsToCopy, new[] { 0 });

                            #endregion Established Environments

                            paramsToCopy = new ParamIdentifier[] { (ParamIdentifier)9150, (ParamIdentifier)9149 };
                            // A separate single memory, cast from a number, receives two more
                            // channel-0 parameters.
                            CopyParametersFromSourceToDestinationForMemoryTypesParametersAndChannels(aiTemplate, aiDest, new[] { (MemoryTypeID)13 }, paramsToCopy, new[] { 0 });
                        }

                        if ((aiDestProductTier == ProductTier.EntryLevel) ||
                            (aiDestProductTier == ProductTier.Low))
                        {
                            #region Established Environments

                            paramsToCopy = new ParamIdentifier[] { (ParamIdentifier)9305, (ParamIdentifier)9306, (ParamIdentifier)9307, (ParamIdentifier)9308, (ParamIdentifier)9309, (ParamIdentifier)9310, (ParamIdentifier)9311, (ParamIdentifier)9312, (ParamIdentifier)9313, (ParamIdentifier)9314, (ParamIdentifier)9315, (ParamIdentifier)9316, (ParamIdentifier)9317, (ParamIdentifier)9318, (ParamIdentifier)117 };
                            // Copies channels 21, 22 and 23 of the listed parameters. For example,
                            // with five environment memories and all 15 parameters defined, this
                            // is 5 × 15 × 3 = 225 value copies.
                            CopyParametersFromSourceToDestinationForMemoryTypesParametersAndChannels(aiTemplate, aiDest, firmwareMemoryParameterMapping, paramsToCopy, new[] { 21, 22, 23 });
                            paramsToCopy = new ParamIdentifier[] { (ParamIdentifier)8938 };
                            CopyParametersFromSourceToDestinationForMemoryTypesParametersAndChannels(aiTemplate, aiDest, firmwareMemoryParameterMapping, paramsToCopy, new[] { 13, 14, 15 });
                            paramsToCopy = new ParamIdentifier[] { (ParamIdentifier)8994, (ParamIdentifier)8995, (ParamIdentifier)8889 };
                            CopyParametersFromSourceToDestinationForMemoryTypesParametersAndChannels(aiTemplate, aiDest, firmwareMemoryParameterMapping, paramsToCopy, new[] { 0 });

                            #endregion Established Environments
                        }

                        // Any destination below Flagship also has its noise-manager and
                        // wind/impulse settings reset to the template's defaults.
                        if (aiDestProductTier != ProductTier.Flagship)
                        {
                            ResetNonFlagshipEnvironmentSettingsUsingSimulatedInstrument(aiDest, aiTemplate);
                        }
                    }

                    // Lion destinations get no per-parameter copies, only the non-Flagship reset
                    // from a freshly built template.
                    if (aiDest.Definition.AudiologyInstrumentConfig.ProductFamily.IsLionProductFamily())
                    {
                        var aiTemplate = HIAFactorySettingsProvider.CreateSimulatedInstrument(aiDest, true, false, false, false);

                        if (aiDestProductTier != ProductTier.Flagship)
                        {
                            ResetNonFlagshipEnvironmentSettingsUsingSimulatedInstrument(aiDest, aiTemplate);
                        }
                    }

                    // Hopper and Faraday follow the Tesla pattern for EntryLevel and Low. Their
                    // first list has one extra parameter, and they add the tinnitus and
                    // fall-management handling below.
                    if (aiDest.Definition.AudiologyInstrumentConfig.ProductFamily.IsHopper() || aiDest.Definition.AudiologyInstrumentConfig.ProductFamily.IsFaraday())
                    {
                        var aiTemplate = HIAFactorySettingsProvider.CreateSimulatedInstrument(aiDest, true, false, false, false);

                        if ((aiDestProductTier == ProductTier.EntryLevel) ||
                            (aiDestProductTier == ProductTier.Low))
                        {
                            #region Established Environments

                            paramsToCopy = new ParamIdentifier[] { (ParamIdentifier)9305, (ParamIdentifier)9306, (ParamIdentifier)9307, (ParamIdentifier)9308, (ParamIdentifier)9309, (ParamIdentifier)9310, (ParamIdentifier)9311, (ParamIdentifier)9312, (ParamIdentifier)9313, (ParamIdentifier)9314, (ParamIdentifier)9315, (ParamIdentifier)9316, (ParamIdentifier)9317, (ParamIdentifier)9318, (ParamIdentifier)117, (ParamIdentifier)10804 };
                            CopyParametersFromSourceToDestinationForMemoryTypesParametersAndChannels(aiTemplate, aiDest, firmwareMemoryParameterMapping, paramsToCopy, new[] { 21, 22, 23 });
                            paramsToCopy = new ParamIdentifier[] { (ParamIdentifier)8938 };
                            CopyParametersFromSourceToDestinationForMemoryTypesParametersAndChannels(aiTemplate, aiDest, firmwareMemoryParameterMapping, paramsToCopy, new[] { 13, 14, 15 });
                            paramsToCopy = new ParamIdentifier[] { (ParamIdentifier)8994, (ParamIdentifier)8995, (ParamIdentifier)8889 };
                            CopyParametersFromSourceToDestinationForMemoryTypesParametersAndChannels(aiTemplate, aiDest, firmwareMemoryParameterMapping, paramsToCopy, new[] { 0 });

                            #endregion Established Environments
                        }
                        // Needs both an EntryLevel destination and UncoupledTinniTones. It copies
                        // twelve parameters into five memories, then two more into the single
                        // memory declared above.
                        if (aiDestProductTier == ProductTier.EntryLevel && aiDest.Has(AudiologyFeature.UncoupledTinniTones))
                        {
                            paramsToCopy = new ParamIdentifier[] { (ParamIdentifier)10825, ParamIdentifier.DirNoiseGateHoldReleaseED, (ParamIdentifier)10828, (ParamIdentifier)10827, (ParamIdentifier)10701, (ParamIdentifier)10702, (ParamIdentifier)10703, ParamIdentifier.DirNoiseGateThreshED, (ParamIdentifier)10705, (ParamIdentifier)10829, (ParamIdentifier)10706, ParamIdentifier.DirNoiseGateThreshObsED };
                            var memoriesToCopy = new MemoryTypeID[] { (MemoryTypeID)10108, (MemoryTypeID)10109, (MemoryTypeID)10219, (MemoryTypeID)10110, (MemoryTypeID)10111 };
                            CopyParametersFromSourceToDestinationForMemoryTypesParametersAndChannels(aiTemplate, aiDest, memoriesToCopy, paramsToCopy, new[] { 0 });
                            paramsToCopy = new ParamIdentifier[] { (ParamIdentifier)1250, (ParamIdentifier)1406 };
                            CopyParametersFromSourceToDestinationForMemoryTypesParametersAndChannels(aiTemplate, aiDest, new[] { digitalFlagshipEnvironmentMemories }, paramsToCopy, new[] { 0 });
                        }
                        // Runs only when fall management is lost in the downgrade: the original
                        // has the feature and the destination does not. Both block flags are added
                        // to the write set. The blocks are read from the device and applied before
                        // the template copy and the two zeroing writes below, and BlocksRead
                        // records that they are now loaded.
                        if (aiOriginal.Has(AudiologyFeature.FallManagement) && !aiDest.Has(AudiologyFeature.FallManagement))
                        {
                            contentTypesToWrite |= InstrumentContentTypes.SystemPrivateParameters;
                            contentTypesToWrite |= InstrumentContentTypes.EmergencyManagement;
                            var destInstrument = (HIAInstrument)aiDest;
                            var programmingService = this.CommunicationAgent.GetInitializedProgrammingService();
                            // Private parameters are enabled in the destination's firmware data
                            // before the read that asks for the SystemPrivateParameters block.
                            FirmwareDataBuilder.EnablePrivateParameters(((EngineeringInstrument)destInstrument).FirmwareData);
                            ReadTransactionInstructions readTransactionInstructions = new ReadTransactionInstructions(Side, InstrumentContentTypes.SystemPrivateParameters | InstrumentContentTypes.EmergencyManagement, true);
                            // The read goes to the physical instrument for this Side through the
                            // handle. Its result is applied to instrument.AudiologyInstrument with
                            // a false flag.
                            IInstrumentReadTransaction readTransaction = programmingService.ReadAndCreateTransaction(instrument.HiaAudiologyInstrumentHandle, readTransactionInstructions);
                            instrument.FirmwareDefinitionSupport.ApplyReadTransaction(instrument.HiaAudiologyInstrumentHandle, instrument.AudiologyInstrument, readTransaction, false);
                            instrument.BlocksRead |= InstrumentContentTypes.SystemPrivateParameters;
                            instrument.BlocksRead |= InstrumentContentTypes.EmergencyManagement;

                            paramsToCopy = new ParamIdentifier[] { ((ParamIdentifier)11086), ((ParamIdentifier)11087) };
                            CopyParametersFromSourceToDestinationForMemoryTypesParametersAndChannels(aiTemplate, aiDest, new[] { (MemoryTypeID)10242 }, paramsToCopy, new[] { 0 });
                            // These two writes use the HIAInstrument overload without a channel
                            // argument and set fixed zeros rather than copying from the template.
                            destInstrument.SetParamValue((MemoryTypeID)550, (ParamIdentifier)11213, 0d);
                            destInstrument.SetParamValue((MemoryTypeID)550, (ParamIdentifier)11214, 0d);
                        }
                        if (aiDestProductTier != ProductTier.Flagship)
                        {
                            ResetNonFlagshipEnvironmentSettingsUsingSimulatedInstrument(aiDest, aiTemplate);
                        }
                    }
                }
                else if (aiDest.Has(AudiologyFeature.FallManagement))
                {
                    var programmingService = this.CommunicationAgent.GetInitializedProgrammingService();
                    ReadTransactionInstructions readTransactionInstructions = new ReadTransactionInstructions(Side, InstrumentContentTypes.EmergencyManagement, true);
                    IInstrumentReadTransaction readTransaction = programmingService.ReadAndCreateTransaction(instrument.HiaAudiologyInstrumentHandle, readTransactionInstructions);
                    instrument.FirmwareDefinitionSupport.ApplyReadTransaction(instrument.HiaAudiologyInstrumentHandle, instrument.AudiologyInstrument, readTransaction, false);
                    instrument.BlocksRead |= InstrumentContentTypes.EmergencyManagement;
                    contentTypesToWrite |= InstrumentContentTypes.EmergencyManagement;
                }
                return contentTypesToWrite;
            }

            /// <summary>
            /// Only a change in FallManagement support triggers the fix, in either direction:
            /// gained or lost. In that case the VoiceLanguage adjustment is set to position 0.
            /// Equal support leaves the destination untouched.
            /// </summary>
            private void HandlePostSwapFitFixesForTierChange(IAudiologyInstrument aiOriginal, IAudiologyInstrument aiDest)
            {
                if (aiOriginal.Has(AudiologyFeature.FallManagement) != aiDest.Has(AudiologyFeature.FallManagement))
                {
                    var tc = (IPositionAdjustment)aiDest.Adjustments["VoiceLanguage"];
                    tc.Position = 0;
                }
            }

            /// <summary>
            /// Copies default noise-manager and wind/impulse settings from aiDefaults into ai.
            /// Unlike the caller, it picks the environment memory list from ai's own memory count,
            /// so the two lists can differ when the memory counts differ.
            /// </summary>
            private void ResetNonFlagshipEnvironmentSettingsUsingSimulatedInstrument(IAudiologyInstrument ai, IAudiologyInstrument aiDefaults)
            {
                MemoryTypeID[] commoMems = new[] { MemoryTypeID.ConversationAdaptive, MemoryTypeID.DynamicNoiseMgt, MemoryTypeID.Music, MemoryTypeID.SoundInQuietIndoor, MemoryTypeID.MyFavoriteMemory };
                MemoryTypeID[] nonCommoMems = new[] { MemoryTypeID.ConversationAdaptive, MemoryTypeID.DynamicNoiseMgt, MemoryTypeID.Music, MemoryTypeID.SoundInQuietIndoor, MemoryTypeID.MyFavoriteMemory, MemoryTypeID.Telecoil };
                var firmwareMemoryParameterMapping = ai.GetAllMemories().Count() == 5 ? commoMems : nonCommoMems;

                // Noise Manager Settings
                ParamIdentifier[] channelParams = new[] { ParamIdentifier.NoiseManagerStrength, ParamIdentifier.NoiseManagerStrength2, ParamIdentifier.NoiseManagerStrength3, ParamIdentifier.NoiseManagerStrength3 };
                int[] channels = new int[] { 0 };
                // Noise-manager strengths are copied on channel 0 only, into each environment
                // memory in the chosen list.
                CopyParametersFromSourceToDestinationForMemoryTypesParametersAndChannels(aiDefaults, ai, firmwareMemoryParameterMapping, channelParams, channels);

                // Wind Noise, Impulse Noise, DNRH
                MemoryTypeID[] digitalFlagshipEnvironmentMemories = new[] { (MemoryTypeID)551 };
                // The CBxCapability feature selects between two parameter sets for the single
                // memory. CBx-capable instruments copy six parameters on channel 0. Others copy
                // two parameters on channels 0 and 1.
                if (ai.Has(AudiologyFeature.CBxCapability))
                {
                    channelParams = new[] { ParamIdentifier.MobiusNRLevel, ParamIdentifier.ImpulseNoiseDetection, ParamIdentifier.WindDetection, (ParamIdentifier)10793, ParamIdentifier.FJetCapableStatus, ParamIdentifier.DNRHEnabled };
                    channels = new int[] { 0 };
                }
                else
                {
                    //Lion Flagship parameter set
                    channelParams = new[] { ParamIdentifier.WindManagerStrength, ParamIdentifier.ImpulseNoiseEnabled };
                    // With two parameters and two channels, this copies up to 2 × 2 = 4 values
                    // into the single memory.
                    channels = new[] { 0, 1 };
                }
                CopyParametersFromSourceToDestinationForMemoryTypesParametersAndChannels(aiDefaults, ai, digitalFlagshipEnvironmentMemories, channelParams, channels);
            }

            /// <summary>
            /// Both instruments are cast to HIAInstrument and then EngineeringInstrument, so any
            /// other implementation throws InvalidCastException. Values are copied raw as doubles,
            /// memory by memory, parameter by parameter, and channel by channel in the order given.
            /// A parameter listed twice is simply copied twice with the same value. Empty arrays
            /// copy nothing.
            /// </summary>
            private void CopyParametersFromSourceToDestinationForMemoryTypesParametersAndChannels(IAudiologyInstrument aiSource, IAudiologyInstrument aiDest, MemoryTypeID[] memoryTypes, ParamIdentifier[] channelParams, int[] channels)
            {
                var sourceInstrument = (HIAInstrument)aiSource;
                var destEngineeringInstrument = (EngineeringInstrument)(HIAInstrument)aiDest;
                var sourceEngineeringInstrument = (EngineeringInstrument)sourceInstrument;
                foreach (MemoryTypeID memoryType in memoryTypes)
                {
                    foreach (ParamIdentifier param in channelParams)
                    {
                        // Whether a parameter exists is checked only on the source at channel 0.
                        // If it is missing there, it is skipped for every listed channel. If it
                        // exists, all listed channels, such as 21 to 23, are read and written
                        // without further checks.
                        if (sourceInstrument.GetParamDefinition(memoryType, param, 0) != null)
                        {
                            foreach (int channel in channels)
                            {
                                double value = sourceEngineeringInstrument.GetParamValue(memoryType, param, channel);
                                destEngineeringInstrument.SetParamValue(memoryType, param, channel, value);
                            }
                        }
                    }
                }
            }
            #endregion HandleParameterFixesForTierChange

            /// <summary>
            /// Returns null when there is no discovery info for this Side or when its AppId is 0 or
            /// negative. For example, an AppId of 0 gives null and an AppId of 7 gives 7.
            /// </summary>
            private int? GetAppIdFromWirelessDiscoveryInfo()
            {
                WirelessAidDiscoveryInfo discoveryInfo = this.CommunicationAgent.WirelessAidDiscoveryInfos.GetValue(Side);
                if (discoveryInfo == null || discoveryInfo.AppId <= 0)
                {
                    return null;
                }
                return discoveryInfo.AppId;
            }

            /// <summary>
            /// When post-upgrade info exists, its identity, audiology instrument and firmware
            /// config replace those in the agent's instrument entry for this Side, and the state is
            /// not cleared. Without that info, the entry's state is cleared.
            /// </summary>
            public override void PostProcessOnMainThread()
            {
                if (_postFirmwareUpgradeAidInfo != null)
                {
                    _commAgent._instruments[Side].AudiologyIdentity = _postFirmwareUpgradeAidInfo.AudiologyIdentity;
                    _commAgent._instruments[Side].AudiologyInstrument = _postFirmwareUpgradeAidInfo.AudiologyInstrument;
                    _commAgent._instruments[Side].FirmwareConfig = _postFirmwareUpgradeAidInfo.FirmwareConfig;
                    return;
                }
                _commAgent.ClearCurrentInstrumentState(Side);
            }
        }


        [Obfuscation(Exclude = true)]
        public partial class TaskSpeechIndicatorsDownload : Task
        {
            private int _VoiceSetID;

            /// <summary>
            /// The voice set id is kept in _VoiceSetID. The other arguments go to the base Task
            /// constructor.
            /// </summary>
            public TaskSpeechIndicatorsDownload(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side, int VoiceSetID)
                : base(userCallback, stateObject, commAgent, side)
            {
                _VoiceSetID = VoiceSetID;
            }

            /// <summary>
            /// Reports the task as not a write task and says a failed write does not abort it.
            /// </summary>
            public override bool IsWriteTask
            {
                get { return false; }
            }

            public override bool AbortOnWriteFailure
            {
                get { return false; }
            }

            /// <summary>
            /// Serialized undo snapshot of the instrument, taken before VoiceLanguage is forced to
            /// 0. It stays null when the instrument has PrivateParameter, because no snapshot is
            /// taken in that case.
            /// </summary>
            private byte[] _audInstrument;
            /// <summary>
            /// These three fields record the fall-management settings before PreProcessOnMainThread
            /// switches them off. They keep their defaults, false, false and 0, when the instrument
            /// lacks FallManagement or the settings were already off.
            /// </summary>
            private bool _isAutoFallDetectionEnabled;
            private bool _isManualAlertExtendedPressEnabled;
            private int _fallDetectionSensitivityPosition;

            /// <summary>
            /// Runs on the main thread before the download. All instrument changes happen here, and
            /// base.PreProcessOnMainThread is called only after them.
            /// </summary>
            public override void PreProcessOnMainThread()
            {
                Instrument instrument = CommunicationAgent._instruments[Side];
                var aiDest = instrument.AudiologyInstrument;
                if (!aiDest.Has(AudiologyFeature.PrivateParameter))
                {
                    // To read the voice prompts we modify the instrument, and the modification must be undone once the read operation is completed.
                    _audInstrument = ((IUndoItem)aiDest).SerializeForUndo();
                    ((IPositionAdjustment)aiDest.Adjustments["VoiceLanguage"]).Position = 0;

                    //after setting the Voice language, we need to write out the instrument, else the voice will not get detected
                    if (!CommunicationAgent.IsMultiThreaded)
                    {
                        // The global-parameter write happens only when the agent is not
                        // multi-threaded. In multi-threaded mode, the position change stays in the
                        // model only.
                        var writeTransactionInstructions = new WriteTransactionInstructions(Side, InstrumentContentTypes.GlobalParameters, InstrumentWriteOptions.VolatileAndNonVolatile);
                        var transaction = CommunicationAgent.CaptureInstrumentWriteTransaction(writeTransactionInstructions);
                        CommunicationAgent.WriteTransaction(transaction);
                    }
                }

                if (aiDest.Has(AudiologyFeature.FallManagement))
                {
                    // The gesture adjustment is optional, so a missing one is skipped. If its
                    // position is 30, that is recorded and the position is reset to 0. Whenever
                    // the adjustment exists, position 30 is also disabled in its taper so it
                    // cannot be chosen again.
                    var vLionExtendedPress = aiDest.Adjustments["GestureExtendedPress"];
                    if (vLionExtendedPress != null)
                    {
                        var vLionExtendedPressValue = ((IPositionAdjustment)vLionExtendedPress).Position;
                        if (vLionExtendedPressValue == 30)
                        {
                            this._isManualAlertExtendedPressEnabled = true;
                            ((IPositionAdjustment)vLionExtendedPress).Position = 0;
                        }
                        ((IAdjustment)vLionExtendedPress).Taper.EnabledStates[30] = false;
                    }
                   
                    // Both fall-detection adjustments are fetched by name and cast to
                    // IPositionAdjustment directly.
                    var vFallDetectionEnabled = aiDest.Adjustments["FallDetectionEnabled"];
                    var vFallDetectionSensitivity = aiDest.Adjustments["FallDetectionSensitivity"];

                    var vFallDetectionEnabledValue = ((IPositionAdjustment)vFallDetectionEnabled).Position;

                    // A position of 1 causes the flag and the sensitivity position to be recorded,
                    // the position to be set to 0, and the EmergencyManagement block to be written
                    // at once. Unlike the voice-language write above, this write does not depend
                    // on IsMultiThreaded.
                    if (vFallDetectionEnabledValue == 1)
                    {
                        this._isAutoFallDetectionEnabled = true;
                        this._fallDetectionSensitivityPosition = ((IPositionAdjustment)vFallDetectionSensitivity).Position;

                        ((IPositionAdjustment)vFallDetectionEnabled).Position = 0;
                        var writeTransactionInstructions = new WriteTransactionInstructions(Side, InstrumentContentTypes.EmergencyManagement, InstrumentWriteOptions.VolatileAndNonVolatile);
                        var transaction = CommunicationAgent.CaptureInstrumentWriteTransaction(writeTransactionInstructions);
                        CommunicationAgent.WriteTransaction(transaction);
                    }

                    ((ISetEnablePropertyExternally)vFallDetectionEnabled).Enable(false);
                }

                // Base pre-processing runs last, after every adjustment change and device write
                // above has been made.
                base.PreProcessOnMainThread();
            }
        }
    }
}
