/*
 * Carries indicator settings and a set of special rules from a source instrument to a destination
 * instrument during a swap fit, with a third instrument of defaults as a fallback. The volume and
 * balance handler copies Enable, Frequency and Level positions, and which values it copies depends
 * on whether the two instruments differ in ear-to-ear linking. The post-processing entry point
 * runs its rule methods on the destination in a fixed order and ends by loading self-check
 * branding parameters. Indicator reconciliation recalculates global indicators first, then
 * re-derives memory-linked, volume and balance indicator states from the linked user controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public partial class HIASwapFit : SwapFitBase
    {
	    /// <summary>
	    /// Writes only to destination indicators; source and aidefaults are only read. Each source
	    /// indicator looked up by ID through the dictionary indexer must exist, so a missing ID
	    /// fails the lookup instead of being skipped.
	    /// </summary>
	    private static void HandleVCAndBalalancelIndicators(IAudiologyInstrument source, IAudiologyInstrument destination, IAudiologyInstrument aidefaults)
        {
            // When the helper reports that all volume indicator adjustments must stay default,
            // nothing is copied and the destination keeps its current indicator values.
            if (AllVCIndicatorAdjustmentsNeedsToBeDefault(source, destination)) { return; }

            // This branch runs when exactly one of the two instruments supports ear-to-ear
            // linking. IDs on the two sides can then differ, so binaural and monaural volume
            // indicators are mapped to whatever the source actually has.
            if (source.Has(AudiologyFeature.E2ELinking) != destination.Has(AudiologyFeature.E2ELinking))
            {
                var destinationVolIndicators = destination.IndicatorMgr.Indicators    // Instrument Indicators ie: VC_Left, VC_Right, VC_TAB, BC_Left, BC_Right and BC_TAB
                    .Select(x => x.Value)
                    .Where(x => IndicatorGroupType.Volume.GetRelatedIndicators().Contains(x.ID)); //Gets the Volume Indicator Group

                // Each destination indicator in the volume group is handled by ID, and its three
                // positions are overwritten together.
                foreach (var iVC in destinationVolIndicators)
                {
                    //skip device indicators that are not in the source default.
                    if (IsAnIndicatorThatIsSetToDefaultForAccessory(destination, iVC.ID)) { continue; }

                    switch (iVC.ID)
                    {
                        case IndicatorID.VC_Left:
                        case IndicatorID.VC_Right:
                        case IndicatorID.VC_TAB:
                            // Side and TAB volume indicators exist on both kinds of device, so
                            // they are copied one to one by the same ID.
                            iVC.Enable.Position = source.IndicatorMgr.Indicators[iVC.ID].Enable.Position;
                            iVC.Frequency.Position = source.IndicatorMgr.Indicators[iVC.ID].Frequency.Position;
                            iVC.Level.Position = source.IndicatorMgr.Indicators[iVC.ID].Level.Position;
                            break;
                        case IndicatorID.VC_BIN:
                        case IndicatorID.VC_MON:
                        case IndicatorID.VC_AB:
                            // The source is picked in priority order. A source with an analog
                            // rotary volume control gives the defaults instrument's indicator.
                            // Otherwise a source with the AB volume feature gives its VC_AB
                            // indicator, and any other source gives VC_BIN. For example, a source
                            // with neither feature gives a destination VC_MON the positions of the
                            // source's VC_BIN.
                            var equivalentindicator = source.UserControlManager.DeviceHasAnalogRotaryVolumeControl ? aidefaults.IndicatorMgr.Indicators[iVC.ID] : (source.Has(AudiologyFeature.AudiologicalVolumeControlAB) ? source.IndicatorMgr.Indicators[IndicatorID.VC_AB] : source.IndicatorMgr.Indicators[IndicatorID.VC_BIN]);
                            iVC.Enable.Position = equivalentindicator.Enable.Position;
                            iVC.Frequency.Position = equivalentindicator.Frequency.Position;
                            iVC.Level.Position = equivalentindicator.Level.Position;
                            break;
                        default:
                            // Any other ID in the volume group throws, so a new volume indicator
                            // ID needs its own case here before swap fits reach it.
                            throw new ArgumentOutOfRangeException();
                    }
                }
                var destinationBalanceIndicators = destination.IndicatorMgr.Indicators    // Instrument Indicators: ie BC_Left, BC_Right, BC_TAB
                    .Select(x => x.Value)
                    .Where(x => IndicatorGroupType.Balance.GetRelatedIndicators().Contains(x.ID)); //Gets the Balance Indicator Group
                // ie Destination is an iCom Device
                if (destination.Has(AudiologyFeature.E2ELinking))
                {
                    // For a linked destination, each balance indicator takes its values from the
                    // source when the source lists that ID among its balance indicators. Otherwise
                    // it takes the defaults instrument's values.
                    foreach (var iBC in destinationBalanceIndicators)
                    {
                        switch (iBC.ID)
                        {
                            case IndicatorID.BC_Left:
                            case IndicatorID.BC_Right:
                            case IndicatorID.BC_TAB:
                            case IndicatorID.BC_AB:
                                var equIndicator = source.IndicatorMgr.BalanceIndicators.Contains(iBC.ID) ? source.IndicatorMgr.Indicators[iBC.ID] : aidefaults.IndicatorMgr.Indicators[iBC.ID];
                                iBC.Enable.Position = equIndicator.Enable.Position;
                                iBC.Frequency.Position = equIndicator.Frequency.Position;
                                iBC.Level.Position = equIndicator.Level.Position;
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                }
                else
                {
                    // For an unlinked destination, balance indicators follow their destination
                    // volume counterparts. This depends on the volume loop above having already
                    // written those counterparts, so that loop has to run first.
                    foreach (var iBalance in destinationBalanceIndicators)
                    {
                        switch (iBalance.ID)
                        {
                            case IndicatorID.BC_Left:
                            case IndicatorID.BC_Right:
                            case IndicatorID.BC_TAB:
                            case IndicatorID.BC_AB:
                                // Enable comes from the matching volume indicator only when both
                                // the balance and volume indicators are available. Otherwise it is
                                // the source's Enable if the balance indicator is available, and 0
                                // if it is not. For example, with BC_Right available and VC_Right
                                // unavailable, BC_Right gets the source's BC_Right Enable.
                                if (iBalance.IsIndicatorAvailable && destination.IndicatorMgr.Indicators[GetEquivalentVolumeControlID(iBalance.ID)].IsIndicatorAvailable)
                                {
                                    iBalance.Enable.Position = destination.IndicatorMgr.Indicators[GetEquivalentVolumeControlID(iBalance.ID)].Enable.Position;
                                }
                                else
                                {
                                    iBalance.Enable.Position = iBalance.IsIndicatorAvailable ? source.IndicatorMgr.Indicators[iBalance.ID].Enable.Position : 0;
                                }

                                // Frequency and Level are always mirrored from the equivalent
                                // destination volume indicator, whether or not either indicator is
                                // available.
                                iBalance.Frequency.Position = destination.IndicatorMgr.Indicators[GetEquivalentVolumeControlID(iBalance.ID)].Frequency.Position;
                                iBalance.Level.Position = destination.IndicatorMgr.Indicators[GetEquivalentVolumeControlID(iBalance.ID)].Level.Position;
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                }
            }
            // Both devices have the same linking capability: update the volume indicators on the destination device
            else if (destination.Has(AudiologyFeature.E2ELinking) == source.Has(AudiologyFeature.E2ELinking))
            {
                // With matching linking, volume indicators are copied only when the destination
                // style adjustment is 2 and both ReserveGain positions match. If the style
                // adjustment is missing, the null-conditional makes the comparison false and
                // nothing is copied.
                if (destination.Adjustments["VolumeControlIndicatorStyle"]?.Value == 2 && source.Adjustments["ReserveGain"].Position == destination.Adjustments["ReserveGain"].Position)
                {
                    var destinationGroupIndicator = destination.IndicatorMgr.Indicators    // Instrument Indicators ie: VC_Left, VC_Right, VC_TAB, BC_Left, BC_Right and BC_TAB
                        .Select(x => x.Value)
                        .Where(x => IndicatorGroupType.Volume.GetRelatedIndicators().Contains(x.ID));  //Gets the Volume Indicator Group

                    // Unlike the mixed-linking path, this loop skips no accessory-default
                    // indicators and maps no IDs. Each indicator is copied from the source
                    // indicator with the same ID.
                    foreach (var iVCAB in destinationGroupIndicator)
                    {
                        iVCAB.Enable.Position = source.IndicatorMgr.Indicators[iVCAB.ID].Enable.Position;
                        iVCAB.Frequency.Position = source.IndicatorMgr.Indicators[iVCAB.ID].Frequency.Position;
                        iVCAB.Level.Position = source.IndicatorMgr.Indicators[iVCAB.ID].Level.Position;
                    }
                }
            }
        }
        /// <summary>
        /// Gets the volume control id that is equivalent to balance id.
        /// </summary>
        /// <param name="ID">The Balance ID.</param>
        /// <returns></returns>
        private static IndicatorID GetEquivalentVolumeControlID(IndicatorID ID)
        {
            // Maps each balance ID to the volume ID on the same side or mode. For example, BC_TAB
            // maps to VC_TAB.
            switch (ID)
            {
                case IndicatorID.BC_Left:
                    return IndicatorID.VC_Left;
                case IndicatorID.BC_Right:
                    return IndicatorID.VC_Right;
                case IndicatorID.BC_TAB:
                    return IndicatorID.VC_TAB;
                case IndicatorID.BC_AB:
                    return IndicatorID.VC_AB;
                default:
                    // Any ID that is not a balance ID falls back to VC_Left instead of throwing.
                    return IndicatorID.VC_Left;
            }
        }

        /// <summary>
        /// Gets the swap fit trulink streamboost memory indicators.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <returns></returns>
        private static IEnumerable<IIndicator> GetTrulinkStreamBoostMemoryIndicators(IAudiologyInstrument instrument)
        {
            // Only AddPhone and FlexMic are selected.
            var trulinStreamboostIndicators = new List<IndicatorID> { IndicatorID.AddPhone, IndicatorID.FlexMic };

            // The sequence is evaluated lazily and contains only those two IDs when they are
            // present in the instrument's indicator dictionary.
            return instrument.IndicatorMgr.Indicators.Select(x => x.Value).Where(x => trulinStreamboostIndicators.Contains(x.ID));
        }

        /// <summary>
        /// Reconciles the indicator states.
        /// </summary>
        /// <param name="ai">The ai.</param>
        private void ReconcileIndicatorStates(IAudiologyInstrument ai)
        {
            // Global state is recalculated for every instrument. All following steps run only when
            // global indicators are allowed.
            ai.IndicatorMgr.RecalcGlobal();
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.AllowGlobalIndicators))
            {
                // Each global indicator is recalculated only when it exists and its Enable
                // position equals True. The pediatric group read from FittingMDA requires that
                // object to implement IFittingMdaV1.
                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.GlobalMemory) && ((IPositionAdjustment)ai.IndicatorMgr.Indicators[IndicatorID.GlobalMemory].Enable).Position == (int)BooleanType.True)
                {
                    ((IndicatorBase)ai.IndicatorMgr.Indicators[IndicatorID.GlobalMemory]).CalculateAvailableStateAndEnabledPosition(((IFittingMdaV1)ai.FittingMDA).PediatricGroup);
                }

                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.GlobalTinnitus) && ((IPositionAdjustment)ai.IndicatorMgr.Indicators[IndicatorID.GlobalTinnitus].Enable).Position == (int)BooleanType.True)
                {
                    ((IndicatorBase)ai.IndicatorMgr.Indicators[IndicatorID.GlobalTinnitus]).CalculateAvailableStateAndEnabledPosition(((IFittingMdaV1)ai.FittingMDA).PediatricGroup);
                }

                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.GlobalMute) && ((IPositionAdjustment)ai.IndicatorMgr.Indicators[IndicatorID.GlobalMute].Enable).Position == (int)BooleanType.True)
                {
                    ((IndicatorBase)ai.IndicatorMgr.Indicators[IndicatorID.GlobalMute]).CalculateAvailableStateAndEnabledPosition(((IFittingMdaV1)ai.FittingMDA).PediatricGroup);
                }

                // Collects the name of every control group whose sides are linked ear to ear. The
                // list can be empty when none are linked.
                var listOfIndicatorsThatNeedToBeUpdatedToMatchMemoryState = new List<string>();
                if (ai.UserControlManager.SidesLinkedForE2EMemoryControl) { listOfIndicatorsThatNeedToBeUpdatedToMatchMemoryState.Add("Memory"); }
                if (ai.UserControlManager.SidesLinkedForE2EVolumeControl) { listOfIndicatorsThatNeedToBeUpdatedToMatchMemoryState.Add("Volume"); }
                if (ai.UserControlManager.SidesLinkedForE2ETinnitusControl) { listOfIndicatorsThatNeedToBeUpdatedToMatchMemoryState.Add("Tinnitus"); }
                if (ai.UserControlManager.SidesLinkedForE2EMuteControl) { listOfIndicatorsThatNeedToBeUpdatedToMatchMemoryState.Add("Mute"); }
                // The collected group names are passed to the shared update so those indicators
                // are brought into line with the memory state.
                ai.IndicatorMgr.CommonIndicatorUpdateFunction(ai, listOfIndicatorsThatNeedToBeUpdatedToMatchMemoryState, true);

                // Only VC_Left's Enable is checked, but the shared function then recalculates all
                // volume indicators. Balance indicators follow the same rule below, keyed on
                // BC_Left.
                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.VC_Left) && ((IPositionAdjustment)ai.IndicatorMgr.Indicators[IndicatorID.VC_Left].Enable).Position == (int)BooleanType.True)
                {
                    CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForVolumeIndicators(ai, true);
                }

                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.BC_Left) && ((IPositionAdjustment)ai.IndicatorMgr.Indicators[IndicatorID.BC_Left].Enable).Position == (int)BooleanType.True)
                {
                    CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForBalanceIndicators(ai, true);
                }
            }
        }

        /// <summary>
        /// Configures the non visible memories.
        /// </summary>
        /// <param name="aiSource">The ai source.</param>
        /// <param name="aiDestination">The ai destination.</param>
        /// <param name="aiDefaults">The ai defaults.</param>
        private void ConfigureNonVisibleMemories(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination, IAudiologyInstrument aiDefaults)
        {
            var aiDest = aiDestination as HIAInstrument;
            // The call happens only when the destination is an HIAInstrument. Any other type makes
            // aiDest null, and the null-conditional skips the call.
            if (aiDestination.Definition.SupportsAudiologyFeature(AudiologyFeature.SupportsOpnMemoryMdaMessage)) { aiDest?.CopyStarNormalToiOSTemporaryMemory(); }
        }

        /// <summary>
        /// Does the swap fit post processing for specific adjustments.
        /// </summary>
        /// <param name="aiSource">The ai source.</param>
        /// <param name="aiDestination">The ai destination.</param>
        /// <param name="aiDefault">The ai default.</param>
        private void DoSwapFitPostProcessingForSpecificAdjustments(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination, IAudiologyInstrument aiDefault)
        {
            // The rules run in this order, each on the destination. Natural ear goes first, and
            // branding parameters are loaded after every rule has run.
            ProcessSpecialRulesForNaturalEarAdjustment(aiSource, aiDestination, aiDefault);
            ProcessSpecialRulesForFrequencyTranslationAndBinauralNoiseReduction(aiSource, aiDestination, aiDefault);
            ProcessSpecialRulesforNFMICrosReceiverAdjustments(aiDestination);
            ProcessSpecialRulesForInvisibleTransientNoiseReduction(aiDestination);
            ProcessSpecialRulesForLimitedE2EUserControls(aiDestination);
            aiDestination.LoadSelfCheckBaselineBrandingParameters();
        }

        /// <summary>
        /// Processes the special rules forn fmi cross receiver adjustments.
        /// </summary>
        /// <param name="aiDestination">The ai destination.</param>
        private void ProcessSpecialRulesforNFMICrosReceiverAdjustments(IAudiologyInstrument aiDestination)
        {
            // Applies only to NFMI receivers. It clears the ear-to-ear flag on every gesture
            // adjustment.
            if (aiDestination.IsNFMIReceiver())
            {
                foreach (var item in aiDestination.UserControlManager.GestureAdjustments)
                {
                    if (item.E2EAdjustment.IsSet)
                    {
                        item.E2EAdjustment.IsSet = false;
                    }
                }

                // PowerOn control not supported for cross NFMI.
                var powerOnAdjustment = aiDestination.Adjustments["PowerOn"];
                if (powerOnAdjustment != null)
                {
                    // PowerOn is switched off only when the adjustment exists; a missing
                    // adjustment is skipped.
                    powerOnAdjustment.Position = (int)BooleanType.False;
                }
            }
        }

        /// <summary>
        /// Processes the special rules for invisible transient noise reduction.
        /// </summary>
        /// <param name="aiDestination">The ai destination.</param>
        private void ProcessSpecialRulesForInvisibleTransientNoiseReduction(IAudiologyInstrument aiDestination)
        {
            if (aiDestination.Has(AudiologyFeature.TransientNoiseReduction))
            {
                // Uses every memory from GetAllMemories, not only enabled ones. In each memory,
                // transient noise reduction is forced on only when the adjustment exists and is
                // enabled.
                foreach (var memory in aiDestination.GetAllMemories())
                {
                    var tnrAdjustment = (IMemoryAdjustment)memory.Adjustments["TransientNoiseReduction"];
                    if (tnrAdjustment != null && tnrAdjustment.Enabled)
                    {
                        tnrAdjustment.Position = (int)BooleanType.True;
                    }
                }
            }
        }

        /// <summary>
        /// Processes the special rules for frequency translation and binaural noise reduction.
        /// </summary>
        /// <param name="aiSource">The ai source.</param>
        /// <param name="aiDestination">The ai destination.</param>
        /// <param name="aiDefault">The ai default.</param>
        /// <returns></returns>
        private void ProcessSpecialRulesForFrequencyTranslationAndBinauralNoiseReduction(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination, IAudiologyInstrument aiDefault)
        {
            // This flag is reassigned for each memory, so it describes only the memory currently
            // being processed.
            var FreqTransAdjusted = false;
            if (aiDestination.Has(AudiologyFeature.SupportsFrequenyTranslationEnabled))
            {
                // Adjust Binaural Noise Reduction and Frequency Translation
                foreach (var mem in aiDestination.Memories.Where(x => x.Enabled))
                {
                    // Memories without the frequency translation adjustment are left untouched.
                    var ftAdjustment = (IMemoryAdjustment)mem.Adjustments["FrequencyTranslationEnabled"];
                    if (ftAdjustment != null)
                    {
                        // If previous processing/settings already set FT to enabled for this memory, we'll
                        // leave it, Else we'll make a decision about whether to set it or BNR.
                        FreqTransAdjusted = ftAdjustment.Position == (int)BooleanType.True;

                        // Binaural noise reduction is changed only when frequency translation is
                        // off in this memory. A memory already set to frequency translation keeps
                        // both settings.
                        if (!FreqTransAdjusted)
                        {
                            //Only in case FT is off, i.e. BNR will be set, we'll go and change BNR.
                            var bnrAdjustment = mem.Adjustments["BinauralNoiseReductionEnabled"] as IBinauralNoiseReductionAdjustment;
                            if (bnrAdjustment != null)
                            {
                                if (aiSource.Has(AudiologyFeature.SupportsFrequenyTranslationEnabled))
                                {
                                    // When source has FT, try to match up by Memory Index
                                    var matchingMemoryInSource = GetMatchingMemoryIndexInSourceInstrument(mem.MemoryIndex, aiSource, aiDestination);
                                    // A result of -1 means no matching source memory. The
                                    // destination's binaural noise reduction then keeps its
                                    // current position.
                                    var sourceMemory = matchingMemoryInSource == -1 ? null : aiSource.GetMemory(matchingMemoryInSource);
                                    if (sourceMemory != null)
                                    {
                                        var sourceBnrAdjustment = sourceMemory.Adjustments["BinauralNoiseReductionEnabled"];
                                        if (sourceBnrAdjustment != null)
                                        {
                                            bnrAdjustment.Position = sourceBnrAdjustment.Position;
                                        }
                                    }
                                }
                                else
                                {
                                    // We don't have FT in the source, i.e. fit is being transferred from a pre-FT S&T hearing aid. In this case,
                                    // the best bet is BNR, unless hearing assessment does not pass the BNR audibility threshold criteria.
                                    var destShapesAndTargetFitting = aiDestination.FittingMDA as IFittingMdaV1;
                                    // When the source lacks frequency translation, the best-fit
                                    // setting for the destination's pediatric group is used. This
                                    // requires FittingMDA to implement IFittingMdaV1.
                                    bnrAdjustment.SetToBestFitSetting(destShapesAndTargetFitting.PediatricGroup);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Processes the special rules for natural ear adjustment.
        /// </summary>
        /// <param name="aiSource">The ai source.</param>
        /// <param name="aiDestination">The ai destination.</param>
        /// <param name="aiDefault">The ai default.</param>
        /// <returns></returns>
        private void ProcessSpecialRulesForNaturalEarAdjustment(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination, IAudiologyInstrument aiDefault)
        {
            // Turn off Natural Ear for all memories except stream memories.
            if (aiDestination.GetMemory(0).Adjustments["NaturalEarEnabled"] is IMemoryAdjustment destinationNaturalEar)
            {
                // Memory 0 is used only to test whether the natural ear adjustment exists. Every
                // memory that is not a stream memory is then switched off, and each is assumed to
                // carry the adjustment.
                foreach (var nonProgMemory in aiDestination.Memories.Where(x => x.MemoryEnvironment != MemoryEnvironment.StreamMemory))
                {
                    var NE = (IMemoryAdjustment)nonProgMemory.Adjustments["NaturalEarEnabled"];
                    NE.Position = (int)BooleanType.False;
                }
            }
        }

        /// <summary>
        /// Processes the special rules for limited e2 e user controls.
        /// </summary>
        /// <param name="aiDestination">The ai destination.</param>
        private void ProcessSpecialRulesForLimitedE2EUserControls(IAudiologyInstrument aiDestination)
        {
            // For each gesture adjustment, at most one branch applies. The ear-to-ear flag is
            // cleared when the remote mute, tinnitus or volume feature is present and the
            // gesture's function is of the matching kind.
            foreach (var item in aiDestination.UserControlManager.GestureAdjustments) // eg. RUC1, RUC2               
            {
                if (aiDestination.Has(AudiologyFeature.RemoteMuteToggleControl) && item.PositionAsUserControlFunction.IsMuteToggle() && item.E2EAdjustment.IsSet == true)
                {
                    item.E2EAdjustment.IsSet = false;
                }
                else if (aiDestination.Has(AudiologyFeature.RemoteTinnitusVolumeControl) && item.PositionAsUserControlFunction.IsTinnitusLevelControl() && item.E2EAdjustment.IsSet == true)
                {
                    item.E2EAdjustment.IsSet = false;
                }
                else if (aiDestination.Has(AudiologyFeature.RemoteVolumeControlEnabled) && item.PositionAsUserControlFunction.IsVolumeControl() && item.E2EAdjustment.IsSet == true)
                {
                    item.E2EAdjustment.IsSet = false;
                }
            }
        }
    }    
}
