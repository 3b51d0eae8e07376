/*
 * Brings one memory's adjustments, and some instrument-wide adjustments and indicators, into line
 * with the parameter values the instrument currently holds. ReflectMemoryAdjustments does the work
 * in a fixed order: memory-level adjustments by name, then channel and band reflection inside a
 * gain-limit suppression scope, then noise and feature adjustments, optional environment and
 * cross-memory steps, and finally indicator recalculation and ReconcileInitialState. The rest of
 * the file holds its helpers: channel, gain and band reflection, the music gain target update, the
 * name refresh, and a startup range check on two parameters. Derived builders extend the sequence
 * through the virtual ReflectMemoryAdjustmentsForFeatures hook, which the static method reaches
 * through the instrument's InstrumentBuilder. Adjacent-channel enforcement is held off for the
 * whole sequence and applied once, after channel and band reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public abstract partial class HIAInstrumentBuilder : ICachingInstrumentBuilder
    {
        /// <summary>
        /// Reflects one memory. trusted is passed through to every sync call.
        /// reflectEnvironmentAlso turns on the environment and cross-memory block. isTestMode skips
        /// the early music gain update, the threshold update and the environment flags. The memory
        /// must be an HIAMemory, and its instrument's FittingMDA must be an IFittingMdaV1;
        /// otherwise the casts below throw InvalidCastException.
        /// </summary>
        private static void ReflectMemoryAdjustments(IMemory memory, bool trusted, bool reflectEnvironmentAlso, bool isTestMode)
        {
            IFittingMdaV1 fittingMda = (IFittingMdaV1)memory.ParentInstrument.FittingMDA;
            HIAMemory hiaMemory = (HIAMemory)memory;
            MemoryAdjustments memoryAdjustments = memory.Adjustments;
            IAdjacentChannelConstraintEnforcer enforcer = memory.ParentInstrument.GetAdjacentChannelConstraintEnforcer();
            // The using block keeps adjacent-channel enforcement off for the rest of the method,
            // and it ends the scope even if a step throws. Because of that, the explicit
            // ApplyAdjacentChannelConstraint call further down is the only place the constraint is
            // applied during this sequence.
            using (enforcer.BeginEnforcementSuppressionScope())
            {
                AdjustmentSyncWithParameters("MusicMECOEnabled", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("MusicAdaptation", trusted, memoryAdjustments);
                // The target environment always comes from the fitting MDA for this memory index.
                // This is set before the thresholds and the telephone check below, which read the
                // same source.
                hiaMemory.TargetMemoryEnvironment = fittingMda.GetMemoryEnvironment(memory.MemoryIndex);
                var hiaInstrument = memory.ParentInstrument as HIAInstrument;
                var engInstrument = hiaInstrument?.EngineeringInstrument;
                IGainControlConstraintSuppressor gainControlConstraintSuppressor = memory.GetGainControlConstraintSuppressor();
                // Records whether this method opened a gain-control suppression scope, so the
                // outer finally ends exactly the scope it began and no other.
                bool disableGainLimitsImmediately = false;
                try
                {
                if (!isTestMode)
                {
                    // Outside test mode, gain limits are suppressed before the music gain targets
                    // and thresholds are recomputed, so these recalculations run without the gain
                    // constraints in force.
                    gainControlConstraintSuppressor.BeginSuppressionScope();
                    disableGainLimitsImmediately = true;
                    UpdateMusicGainLimits(memory);
                    hiaMemory.UpdateThresholds(fittingMda.GetMemoryEnvironment(memory.MemoryIndex));
                }
                // For a memory that is not a selectable-telephone memory, the memory is forced
                // enabled when the identity MDA is at least version 1.3 and the aid is not yet
                // Ready. A null identity MDA skips this step, but a non-null object of another
                // type makes the cast throw.
                if (fittingMda.GetMemoryEnvironment(memory.MemoryIndex) != MemoryEnvironment.SelectableTelephone)
                {
                    IAudiologyIdentityMdaV1 identityMda = (IAudiologyIdentityMdaV1)memory.ParentInstrument.IdentityMDA;
                    if (identityMda != null && identityMda.IsMinimumVersion(1, 3) && identityMda.AidState != AidStateEnum.Ready)
                        hiaMemory.SetEnabledProperty(true);
                }

                AdjustmentSyncWithParameters("FeedbackCancellation", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("FeedbackCancellationSensitivity", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("FeedbackCancellationMidFrequencyManagement", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("VirtualVolumeControl", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("DirectAudioInput", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("DirectAudioInputAdvanced", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("DynamicAdvantage", trusted, memoryAdjustments);

                // DE38828 - Gather up the telecoil and directional adjustment values explicitly in one shot and set it on the memory
                hiaMemory.SyncTelecoilAndDirectionalAdjustmentsAndSetInputParameters(trusted);
                // END DE38828

                AdjustmentSyncWithParameters("TelecoilMicAttenuation", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("DirectionalityPlus", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("DirectionalLowFrequencyRollOff", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("Expansion", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("QuietGainReduction", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("OtherSpeechGainReduction", trusted, memoryAdjustments);

                // When the memory has a spectrum-type adjustment, it is synced first, because its
                // position decides the next step. Flat syncs both flat threshold adjustments; any
                // other type disables them. When the memory has no spectrum-type adjustment, both
                // flat thresholds are synced unconditionally.
                if (memoryAdjustments["ThresholdSpectrumType"] != null)
                {
                    ((HIAAdjustmentBase)memoryAdjustments["ThresholdSpectrumType"]).SyncPositionWithParameters(trusted);
                    if (memoryAdjustments["ThresholdSpectrumType"].Position == (int)ThresholdSpectrumType.Flat)
                    {
                        AdjustmentSyncWithParameters("ThresholdLowFrequencyFlat", trusted, memoryAdjustments);
                        AdjustmentSyncWithParameters("ThresholdHighFrequencyFlat", trusted, memoryAdjustments);
                    }
                    else
                    {
                        if (memoryAdjustments["ThresholdLowFrequencyFlat"] != null)
                        {
                            ((HIAAdjustmentBase)memoryAdjustments["ThresholdLowFrequencyFlat"]).SetEnabledInternal(false);
                        }

                        if (memoryAdjustments["ThresholdHighFrequencyFlat"] != null)
                        {
                            ((HIAAdjustmentBase)memoryAdjustments["ThresholdHighFrequencyFlat"]).SetEnabledInternal(false);
                        }
                    }
                }
                else
                {
                    AdjustmentSyncWithParameters("ThresholdLowFrequencyFlat", trusted, memoryAdjustments);
                    AdjustmentSyncWithParameters("ThresholdHighFrequencyFlat", trusted, memoryAdjustments);
                }

                AdjustmentSyncWithParameters("TieGSoftAndGAvgTogether", trusted, memoryAdjustments);

                // In test mode no scope has been opened yet, so one is opened here. As a result,
                // channel and band reflection always run with gain limits suppressed, whichever
                // path was taken.
                if (!disableGainLimitsImmediately)
                {
                    memory.GetGainControlConstraintSuppressor().BeginSuppressionScope();
                    disableGainLimitsImmediately = true;
                }

                // Instruments of the Axceleratd product family skip channel reflection, band
                // reflection and the music gain adaptation entirely.
                if (memory.ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily != ProductFamily.Axceleratd)
                {
                    try
                    {
                        ReflectChannelAdjustments(memory, trusted);
                        ReflectBandAdjustments(memory, trusted);
                        // After the channel gains are reflected, music adaptation recomputes gain
                        // adaptation for each channel. The music gain limits are then updated a
                        // second time, so the targets are based on the newly read channel values.
                        HIAMusicAdaptationAdjustment musicAdaptation = (HIAMusicAdaptationAdjustment)memoryAdjustments[AdjustmentNames.MusicAdaptation];
                        if (musicAdaptation != null)
                        {
                            foreach (IChannel channel in memory.Channels)
                            {
                                musicAdaptation.UpdateGainAdaptation(channel);
                            }
                        }
                        UpdateMusicGainLimits(memory);
                    }
                    finally
                    {
                        // Runs even if reflection throws, so the adjacent-channel constraint is
                        // applied once while enforcement is still suppressed by the outer using
                        // scope.
                        memory.ApplyAdjacentChannelConstraint();
                    }
                }
                }
                finally
                {
                    // Only ends a scope this method began, whether or not channel and band
                    // reflection ran.
                    if (disableGainLimitsImmediately)
                    {
                        memory.GetGainControlConstraintSuppressor().EndSuppressionScope();
                    }
                }

                AdjustmentSyncWithParameters("NoiseManagement", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("EnvironmentDetectionEnabled", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("OcclusionManagementEnabled", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("NoiseAdaptationGainReduction", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("WindNoiseGainReduction", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("MachineNoiseGainReduction", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("OwnSpeechGainReduction", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("NoiseOnlyGainReduction", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("LowThresholdPresets", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("SingleMicNoiseReduction", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("MonauralNoiseReduction", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("BinauralNoiseReductionEnabled", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("TransientNoiseReduction", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("FrequencyTranslationEnabled", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("FrequencyTranslationGain", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("FrequencyTranslationRange", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("SpatialHearingEnabled", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("NaturalEarEnabled", trusted, memoryAdjustments);

                // Gives the instrument's builder a chance to add feature-specific reflection.
                // Instruments that are not HIAInstrument, or that have no builder, skip this step.
                if (memory.ParentInstrument is HIAInstrument && ((HIAInstrument)memory.ParentInstrument).InstrumentBuilder != null)
                {
                    ((HIAInstrument)memory.ParentInstrument).InstrumentBuilder.ReflectMemoryAdjustmentsForFeatures(memory, trusted, reflectEnvironmentAlso, isTestMode);
                }

                // The environment block syncs the memory's own environment first. The later
                // telephone and directionality checks read memory.MemoryEnvironment, which is the
                // value after this sync, not the fitting MDA's target.
                if (reflectEnvironmentAlso)
                {
                    hiaMemory.SyncMemoryEnvironment();
                    // The names are refreshed only once every memory's environment matches its
                    // target. Memories reflected earlier in the sequence therefore do not trigger
                    // a refresh.
                    RefreshNamesIfAllMemoriesAreSynchronized(hiaMemory.ParentInstrument);

                    // For CROS/BiCROS device types other than Standard, the memory is checked by
                    // EnsureMemoryIsSetValid.
                    if (hiaMemory.ParentInstrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Standard)
                    {
                        MemoryEnvironment environment = hiaMemory.MemoryEnvironment;
                        EnsureMemoryIsSetValid(hiaMemory);
                    }

                    // Move logic from pushandholdswitchmemories invoke method here because this method gets called when memories are read
                    if (memory.MemoryIndex == 3)
                    {
                        HIAPushAndHoldSwitchMemoriesEnabled pushAndHold = (HIAPushAndHoldSwitchMemoriesEnabled)memory.ParentInstrument.Adjustments[AdjustmentID.PushAndHoldSwitchMemoriesEnabled];
                        if (pushAndHold != null)
                        {
                            pushAndHold.ProcessMemoriesSynchronized();
                        }

                        HIAIncludeLastMemoryInRotation includeInRotation = (HIAIncludeLastMemoryInRotation)memory.ParentInstrument.Adjustments[AdjustmentNames.IncludeLastMemoryInRotation];
                        if (includeInRotation != null)
                        {
                            includeInRotation.ProcessMemoriesSynchronized();
                        }

                        if (memory.ParentInstrument.Adjustments[AdjustmentNames.RemoteControlSpecialFeature] != null)
                        {
                            ((IMemorySyncronizeAdjustment)memory.ParentInstrument.Adjustments[AdjustmentNames.RemoteControlSpecialFeature]).ProcessMemoriesSynchronized();
                        }

                        // Uses an as cast, so an adjustment of another type is skipped the same
                        // way a missing one is.
                        IMemorySyncronizeAdjustment dynamicVolumeControl = memory.ParentInstrument.Adjustments["DynamicVolumeControl"] as IMemorySyncronizeAdjustment;
                        if (dynamicVolumeControl != null)
                        {
                            dynamicVolumeControl.ProcessMemoriesSynchronized();
                        }                        
                    }

					// Per-memory counterpart of the block above: these five adjustments are
					// processed for every memory whenever reflectEnvironmentAlso is set.
					ProcessMemoriesSynchronized(memory, new[]
                    {
                        "MonauralNoiseReduction",
                        "BinauralNoiseReductionEnabled",
                        "QuietGainReduction",
                        "TransientNoiseReduction",
                        "NaturalEarEnabled"
                    });

                    // TelephoneEnabled is synced only for memories whose environment is not
                    // SelectableTelephone.
                    if (memory.MemoryEnvironment != MemoryEnvironment.SelectableTelephone)
                    {
                        AdjustmentSyncWithParameters("TelephoneEnabled", trusted, memoryAdjustments);
                    }

                    // Directionality is disabled in any kind of telephone environment and enabled
                    // in all other environments.
                    if (memoryAdjustments["Directionality"] != null)
                    {
                        if (CommonAdjustmentFunctions.IsAnyTypeOfTelephone(memory.MemoryEnvironment))
                        {
                            ((HIADirectionalityAdjustment)memoryAdjustments["Directionality"]).SetEnabledToCallInternalMethod(false);
                        }
                        else
                        {
                            ((HIADirectionalityAdjustment)memoryAdjustments["Directionality"]).SetEnabledToCallInternalMethod(true);
                        }
                    }
                }

                if (memoryAdjustments["Directionality"] != null)
                {
                    // Picks which directivity output to recalculate from the directionality
                    // position. For example, Adaptive or Decity selects output 1, and any other
                    // position, such as a fixed setting, selects output 0.
                    int outputIndex = 0;
                    if (memoryAdjustments["Directionality"].Position == (int)Directionality.Adaptive
                        || memoryAdjustments["Directionality"].Position == (int)Directionality.Decity)
                        outputIndex = 1;

                    hiaMemory.RecalculateDirectivityIndexes(outputIndex);
                }

                AdjustmentSyncWithParameters("OverrideEarToEar", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("AudioStreamingOverrideEnabled", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("AudioStreamingMicrophoneEnabledPerMemory", trusted, memoryAdjustments);
                AdjustmentSyncWithParameters("CrosBiCrosMode", trusted, memoryAdjustments);

                // Each adjustment that depends on the CROS/BiCROS mode is synced by its own name,
                // after CrosBiCrosMode itself has been synced just above.
                foreach (var adjustment in memoryAdjustments.Where<IMemoryAdjustment>(adj => adj is ICrosBiCrosModeDependentAdjustment))
                {
                    AdjustmentSyncWithParameters(adjustment.Name, trusted, memoryAdjustments);
                }

                // Unlike the builder check at 154, this path casts the parent instrument with as
                // and uses InstrumentBuilder without a null test, so it expects an HIAInstrument
                // that has a builder.
                HIAInstrument hiaInst = memory.ParentInstrument as HIAInstrument;
                hiaInst.InstrumentBuilder.ReflectMemoryAdjustmentsForSpecificInstrument(hiaInst, trusted, reflectEnvironmentAlso);

                // Outside test mode, the common environment flags are set for this memory's index.
                if (!isTestMode)
                    CommonAdjustmentFunctions.SetCommonEnvironmentFlags(hiaInst, memory.MemoryIndex); // set the environment flags for the current environment programmed

                // Disable the write QL in the engineering code during a read via the UI, just for the last memory to stop an unnecessary write being 
                //    issued.  This should be safe because this method is called at the end for each memory read in, so the last memory adjustments to 
                //    be installed would have the side to the correct side, so the call to disable the write QL scan would be correct.
                if (memory.MemoryIndex == hiaInst.BaseMemories.Count() - 1)
                {
                    // For example, with four base memories this runs only when the memory at index
                    // 3 is reflected, and the side name is passed as text.
                    string side = memory.ParentInstrument.Side.ToString();
                    engInstrument.DisableLoggingOfParamsChangedDuringRead(side);
                }

                // Both audio streaming adjustments are instrument-level, so they are synced again
                // on every memory's pass when present.
                if (memory.ParentInstrument.Adjustments[AdjustmentNames.AudioStreamingEnabled] != null)
                {
                    ((HIAAdjustmentBase)memory.ParentInstrument.Adjustments[AdjustmentNames.AudioStreamingEnabled]).SyncPositionWithParameters(trusted);
                }
                if (memory.ParentInstrument.Adjustments[AdjustmentNames.AudioStreamingMode] != null)
                {
                    ((HIAAdjustmentBase)memory.ParentInstrument.Adjustments[AdjustmentNames.AudioStreamingMode]).SyncPositionWithParameters(trusted);
                }

                // Make a call to UpdateEnabledState on E2E after everything is done, which covers cases where envelope phasic and other related adjustments are influenced from the read
                HIAGMRActiveE2E activeE2E = memory.ParentInstrument.Adjustments["GMRActiveE2E"] as HIAGMRActiveE2E;
                if (activeE2E != null)
                {
                    activeE2E.UpdateEnabledState();
                }

                // Same thing with each gesture E2E
                hiaInst.UserControlManager.GestureAdjustments.Where(g => g.E2EAdjustment != null).ForEach(g => g.E2EAdjustment.UpdateEnabledState());

                // Only instruments with the telephone memory feature recalculate telephone
                // indicators, each using the fitting MDA's pediatric group.
                if (memory.ParentInstrument.Has(AudiologyFeature.TelephoneMemory))
                {
                    Dictionary<IndicatorID, IIndicator> indicators = memory.ParentInstrument.IndicatorMgr.Indicators;
                    // TelephoneMemoryActive is recalculated only when this memory's environment is
                    // compatible with the telephone indicator. The three indicators listed below
                    // are recalculated whenever they exist.
                    if (indicators.ContainsKey(IndicatorID.TelephoneMemoryActive) && memory.MemoryEnvironment.IsTelephoneIndicatorCompatibleEnvironment())
                    {
                        // Issue is with L vs R in different memories where left will be compatible in one and right not
                        //    so we need to reset this specific indicator is this could be compatible with the telephone family
                        ((IndicatorBase)indicators[IndicatorID.TelephoneMemoryActive]).CalculateAvailableState(fittingMda.PediatricGroup);
                    }

                    List<IndicatorID> telephoneRelatedIndicators = new List<IndicatorID>
                    {
                        IndicatorID.IsCompatibleWithTelephone,
                        IndicatorID.IsCompatibleWithTelephoneYesMemory,
                        IndicatorID.HasTelephoneMemory,
                    };

                    foreach (var indID in telephoneRelatedIndicators.Where(id => indicators.ContainsKey(id)))
                    {
                        ((IndicatorBase)indicators[indID]).CalculateAvailableState(fittingMda.PediatricGroup);
                    }
                }

                // With the XTelephone feature, every indicator whose ID counts as a memory
                // indicator is recalculated, not just the telephone ones.
                if (memory.ParentInstrument.Has(AudiologyFeature.XTelephone))
                {
                    var indicatorGroups = memory.ParentInstrument.IndicatorMgr.Indicators
                                                .Where(kvp => kvp.Key.IsMemoryIndicator())
                                                .Select(kvp => kvp.Value);

                    foreach (var indicator in indicatorGroups)
                    {
                        ((IndicatorBase)indicator).CalculateAvailableState(fittingMda.PediatricGroup);
                    }
                }

                // Runs last so that each adjustment implementing IReconcileInitialState reconciles
                // against the fully reflected memory.
                foreach (IReconcileInitialState t in memoryAdjustments.Values.OfType<IReconcileInitialState>())
                {
                    t.ReconcileInitialState();
                }
            }
        }

        /// <summary>
        /// Calls ProcessMemoriesSynchronized on each named memory adjustment. A name with no
        /// adjustment, or with one that does not implement IMemorySyncronizeAdjustment, is skipped
        /// silently.
        /// </summary>
        private static void ProcessMemoriesSynchronized(IMemory memory, IEnumerable<string> adjustmentNames)
        {
            foreach (var adjustmentName in adjustmentNames)
            {
                if (memory.Adjustments[adjustmentName] is IMemorySyncronizeAdjustment adjustment)
                {
                    adjustment.ProcessMemoriesSynchronized();
                }
            }
        }


        /// <summary>
        /// The function is used to refresh the Memory Names if all Memories are Synchronized.
        /// </summary>
        private static void RefreshNamesIfAllMemoriesAreSynchronized(IAudiologyInstrument parentInstrument)
        {
            var fittingMda = (IFittingMdaV1)parentInstrument.FittingMDA;
            // Compares each memory's actual environment with the fitting MDA's target for its
            // index. A single mismatch skips the refresh, and a missing naming service also skips
            // it.
            if (parentInstrument.GetAllMemories().All(mem => mem.MemoryEnvironment == fittingMda.GetMemoryEnvironment(mem.MemoryIndex)))
            { 
                var memoryEnvironmentNamingService = parentInstrument.ExternalServices.GetService<IMemoryEnvironmentNamingService>();
                if (memoryEnvironmentNamingService != null)
                {
                    memoryEnvironmentNamingService.RefreshMemoryNames();
                }
            }
        }

        /// <summary>
        /// This function calls and update gain target method for music memories (i.e memory with Music pMeco Enable On). 
        /// Without "UpdateMusicMECOGainTargets()" function for music memory, music memory switching will not work consistently.
        /// </summary>
        private static void UpdateMusicGainLimits(IMemory memory)
        {
            // Memories that are not music MECO memories are left unchanged.
            if (!memory.IsMusicMECOMemory())
            {
                return;
            }

            var instrumentMatchProvider = memory.ParentInstrument.ExternalServices.GetService<INonAcousticTargetMatchVariableProvider>();
            if (instrumentMatchProvider != null)
            {
                // Both branches mark the gain targets as needing an update. Only the branch with a
                // target provider then calls UpdateMusicMECOGainTargets.
                memory.DoGainTargetsNeedUpdate = true;
                memory.UpdateMusicMECOGainTargets();
            }
            else
            {
                memory.DoGainTargetsNeedUpdate = true;

                //Resetting GLoud and GSoft to Current Average gain if no target providers are available

                foreach (IChannel channel in memory.Channels)
                {
                    // Channels missing either adjustment, or whose adjustment does not implement
                    // IMusicChannelAdjustment, are left alone for that adjustment.
                    IMusicChannelAdjustment gSoftAdjustment = channel.Adjustments[AdjustmentID.GSoft] as IMusicChannelAdjustment;
                    IMusicChannelAdjustment gLoudAdjustment = channel.Adjustments[AdjustmentID.GLoud] as IMusicChannelAdjustment;

                    if (gSoftAdjustment != null)
                    {
                        gSoftAdjustment.GainTarget = gSoftAdjustment.AverageGain;
                    }
                    if (gLoudAdjustment != null)
                    {
                        gLoudAdjustment.GainTarget = gLoudAdjustment.AverageGain;
                    }
                }
            }
        }

        /// <summary>
        /// Empty hook that derived builders override to reflect feature-specific memory
        /// adjustments. It is called from the static reflection path after the noise and feature
        /// adjustments, and before the environment block.
        /// </summary>
        protected virtual void ReflectMemoryAdjustmentsForFeatures(IMemory memory, bool trusted, bool reflectEnvironmentAlso, bool isTestMode)
        {
            
        }

        /// <summary>
        /// For each channel, syncs LowThreshold first, then the GSoft and GLoud pair, then
        /// MaxOutput, skipping any adjustment the channel lacks.
        /// </summary>
        internal static void ReflectChannelAdjustments(IMemory memAdjustment, bool trusted)
        {
            foreach (IChannel channel in memAdjustment.Channels)
            {
                ChannelAdjustments chanAdjs = channel.Adjustments;
                if (chanAdjs["LowThreshold"] != null)
                {
                    ((HIAAdjustmentBase)chanAdjs["LowThreshold"]).SyncPositionWithParameters(trusted);
                }
                ReflectChannelGainAdjustments(channel, trusted);
                if (chanAdjs["MaxOutput"] != null)
                {
                    ((HIAAdjustmentBase)chanAdjs["MaxOutput"]).SyncPositionWithParameters(trusted);
                }
            }
        }

        /// <summary>
        /// GSoft and GLoud are synced together through the GLoud adjustment, and only when a
        /// channel has both. A channel with just one of them is not synced here. The cast requires
        /// GLoud to be an HIAGLoudAdjustment.
        /// </summary>
        public static void ReflectChannelGainAdjustments(IChannel channel, bool trusted)
        {
            ChannelAdjustments chanAdjustments = channel.Adjustments;
            IAdjustment gLoud = chanAdjustments[AdjustmentID.GLoud];
            IAdjustment gSoft = chanAdjustments[AdjustmentID.GSoft];
            if (gLoud != null && gSoft != null)
            {
                ((HIAGLoudAdjustment)gLoud).OnSyncPositionWithParametersForBothGSoftAndGLoud(trusted);
            }
        }

        /// <summary>
        /// Syncs one adjustment per band, with each key formed from AdjustmentID.Band and the band
        /// index from 0 to Count minus 1. Band indices with no adjustment are skipped.
        /// </summary>
        public static void ReflectBandAdjustments(IMemory memory, bool trusted)
        {
            int numBands = memory.Bands.Count;
            for (int index = 0; index < numBands; index++)
            {
                if (memory.Adjustments[AdjustmentID.Band + index] != null)
                {
                    ((HIAAdjustmentBase)memory.Adjustments[AdjustmentID.Band + index]).SyncPositionWithParameters(trusted);
                }
            }
        }

        /// <summary>
        /// Checks two memory-definition parameters against their bounds, which are inclusive,
        /// before the instrument is used.
        /// </summary>
        protected virtual void CheckParameters(HIAInstrument hiaInstrument)
        {
            EngineeringInstrument engInstrument = hiaInstrument.EngineeringInstrument;
            MemoryTypeID memDefType = hiaInstrument.GetMemoryType(MemoryTypeID.MemDef);
            // The noise generator level is rejected when it falls below the minimum or above the
            // maximum, and the exception message includes the value that was read.
            if ((engInstrument.GetParamValue(memDefType, ParamIdentifier.NoiseGenLevel) < hiaInstrument.GetMinValue(memDefType, ParamIdentifier.NoiseGenLevel, GroupIndex.None))
                || (engInstrument.GetParamValue(memDefType, ParamIdentifier.NoiseGenLevel) > hiaInstrument.GetMaxValue(memDefType, ParamIdentifier.NoiseGenLevel, GroupIndex.None)))
            {
                throw new AudiologyException("This instrument is starting in an invalid state.  Noise Generator Level = " + engInstrument.GetParamValue(memDefType, ParamIdentifier.NoiseGenLevel));
            }

            // The same bounds test for the total memory count. For example, if the maximum is 8, a
            // value of 8 passes and 9 throws.
            if ((engInstrument.GetParamValue(memDefType, ParamIdentifier.TotalMemories) < hiaInstrument.GetMinValue(memDefType, ParamIdentifier.TotalMemories, GroupIndex.None))
                || (engInstrument.GetParamValue(memDefType, ParamIdentifier.TotalMemories) > hiaInstrument.GetMaxValue(memDefType, ParamIdentifier.TotalMemories, GroupIndex.None)))
            {
                throw new AudiologyException("This instrument is starting in an invalid state.  Number of Memories = " + engInstrument.GetParamValue(memDefType, ParamIdentifier.TotalMemories));
            }
        }
    }
}
