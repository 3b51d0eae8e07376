/*
 * Transfers settings from a source hearing instrument to a destination one during a swap fit, with
 * the best-fit instrument or service as the fallback. It picks which indicator (beep-tone)
 * adjustments on the destination go back to default. It copies adjustment positions when the
 * tapers are compatible and otherwise takes the best-fit position. It picks a destination acoustic
 * option through a chain of lookups, and maps each destination memory to a source memory before
 * running swap fit or best fit on it. Name sets kept on the class, such as
 * allVCIndicatorAdjustments, dynamicTaperAdj and _excludedAdjustments, decide which adjustments
 * are special-cased.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public partial class HIASwapFit : SwapFitBase
    {
        /// <summary>
        /// Picks which name set to test. When every VC indicator adjustment needs its default, the
        /// wider allVCIndicatorAdjustments set is used; otherwise only vcLevelAdjustments is. The
        /// result is true when the adjustment's name is in the chosen set.
        /// </summary>
        private bool IsVCAdjustmentThatNeedsToBeSetToDefault(IAdjustment adjustment, bool allVCIndicatorAdjustmentsNeedDefault)
        {
            if (allVCIndicatorAdjustmentsNeedDefault)
            {
                return allVCIndicatorAdjustments.Contains(adjustment.Name);
            }

            return vcLevelAdjustments.Contains(adjustment.Name);
        }

        /// <summary>
        /// Lazily yields four adjustments in a fixed order: enabled, frequency, level, then the
        /// frequency adjustment's alert. Nothing here checks for null, so it expects the frequency
        /// adjustment to be present.
        /// </summary>
        private IEnumerable<IInstrumentAdjustment> GetBeepTonesAdjustments(
            HIABeepTonesEnabledAdjustmentBase enabledAdjustment)
        {
            yield return enabledAdjustment;
            yield return enabledAdjustment.FrequencyAdjustment;
            yield return enabledAdjustment.LevelAdjustment;
            yield return enabledAdjustment.FrequencyAdjustment.AlertAdjustment;
        }

        /// <summary>
        /// True only when both instruments hold the named adjustment as a beep-tones enabled
        /// adjustment that has a frequency adjustment, and those two frequency tapers match entry
        /// by entry. A null instrument, the wrong type or a missing frequency adjustment all give
        /// false.
        /// </summary>
        private bool FrequencyTapersAreIdentical(
            string enabledAdjustmentName,
            IAudiologyInstrument aiSource,
            IAudiologyInstrument aiDest)
        {
            var sourceFreqAdjustment = (aiSource?.Adjustments[enabledAdjustmentName] as HIABeepTonesEnabledAdjustmentBase)
                ?.FrequencyAdjustment;
            var destFreqAdjustment =
                (aiDest?.Adjustments[enabledAdjustmentName] as HIABeepTonesEnabledAdjustmentBase)?.FrequencyAdjustment;
            if (sourceFreqAdjustment != null)
            {
                if (destFreqAdjustment != null)
                {
                    return AreTapersIdentical(sourceFreqAdjustment.Taper, destFreqAdjustment.Taper);
                }
            }

            return false;
        }

        /// <summary>
        /// Builds names only when the destination has MEMDIR and the source does not. In every
        /// other case the list comes back empty. Indicators the destination lacks add nothing,
        /// because GetIndicatorAdjustmentNames returns an empty list for them.
        /// </summary>
        private IEnumerable<string> GetSpecialCaseAdjustmentNamesToSetToDefault(IAudiologyInstrument aiSource, IAudiologyInstrument aiDest)
        {
            var destAdjustmentsToSetToDefault = new List<string>();

            if (!aiSource.Has(AudiologyFeature.MEMDIR) && aiDest.Has(AudiologyFeature.MEMDIR))
            {
                // the memory change indicator and all memory indicators
                destAdjustmentsToSetToDefault.AddRange(GetMemoryIndicatorsAdjustmentNames(aiDest));

                // all other indicators that exist in the destination
                destAdjustmentsToSetToDefault.AddRange(GetIndicatorAdjustmentNames(aiDest, "StandbyBeepTonesEnabled"));
                destAdjustmentsToSetToDefault.AddRange(GetIndicatorAdjustmentNames(aiDest, "CellPhoneEntertainmentDeviceEnabled"));
                destAdjustmentsToSetToDefault.AddRange(GetIndicatorAdjustmentNames(aiDest, "VolumeControlBeepTonesEnabled"));

                destAdjustmentsToSetToDefault.AddRange(GetIndicatorAdjustmentNames(aiDest, "VCIntermediateBeepTonesEnabled"));
                destAdjustmentsToSetToDefault.AddRange(GetIndicatorAdjustmentNames(aiDest, "VCMaxBeepTonesEnabled"));
                destAdjustmentsToSetToDefault.AddRange(GetIndicatorAdjustmentNames(aiDest, "VCMinBeepTonesEnabled"));
                destAdjustmentsToSetToDefault.AddRange(GetIndicatorAdjustmentNames(aiDest, "VCIncreaseBeepTonesEnabled"));
                destAdjustmentsToSetToDefault.AddRange(GetIndicatorAdjustmentNames(aiDest, "VCDecreaseBeepTonesEnabled"));
            }

            return destAdjustmentsToSetToDefault;
        }

        /// <summary>
        /// Starts with the memory-change indicator's adjustment names. Then, for each key in
        /// IndicatorMgr.MemoryIndicators, it adds the names tied to that indicator's Enable
        /// adjustment.
        /// </summary>
        private IEnumerable<string> GetMemoryIndicatorsAdjustmentNames(IAudiologyInstrument ai)
        {
            var destAdjustmentsToSetToDefault = new List<string>();

            destAdjustmentsToSetToDefault.AddRange(GetIndicatorAdjustmentNames(ai, "MemoryChangeBeepTonesEnabled"));

            foreach (var memoryIndicatorKey in ai.IndicatorMgr.MemoryIndicators)
            {
                var indicator = ai.IndicatorMgr.Indicators[memoryIndicatorKey];
                // A key whose indicator lookup returns null is skipped rather than stopping the
                // collection.
                if (indicator != null)
                {
                    destAdjustmentsToSetToDefault.AddRange(GetIndicatorAdjustmentNames(ai, indicator.Enable.Name));
                }
            }

            return destAdjustmentsToSetToDefault;
        }

        /// <summary>
        /// Looks up the named adjustment. If it is a beep-tones enabled adjustment, returns its own
        /// name plus its linked adjustments' names, in the order GetIndicatorAdjustments yields
        /// them. A null instrument or another adjustment type gives an empty list. Example: an
        /// indicator with frequency and alert adjustments but no level gives three names.
        /// </summary>
        private IEnumerable<string> GetIndicatorAdjustmentNames(IAudiologyInstrument ai, string enabledAdjustmentName)
        {
            var indicatorAdjustmentNames = new List<string>();
            var indicator = ai?.Adjustments[enabledAdjustmentName] as HIABeepTonesEnabledAdjustmentBase;
            if (indicator != null)
            {
                var adjustments = GetIndicatorAdjustments(indicator);

                foreach (var adjustment in adjustments)
                {
                    // The items are typed as IInstrumentAdjustment, so each is cast to IAdjustment
                    // to read its Name.
                    indicatorAdjustmentNames.Add(((IAdjustment)adjustment).Name);
                }
            }

            return indicatorAdjustmentNames;
        }

        /// <summary>
        /// Null-tolerant counterpart of GetBeepTonesAdjustments: any missing link is skipped. The
        /// order differs from that method: enabled, frequency, alert, then level.
        /// </summary>
        private IEnumerable<IInstrumentAdjustment> GetIndicatorAdjustments(
            HIABeepTonesEnabledAdjustmentBase enabledAdjustment)
        {
            if (enabledAdjustment != null)
            {
                yield return enabledAdjustment;
            }

            if (enabledAdjustment?.FrequencyAdjustment != null)
            {
                yield return enabledAdjustment.FrequencyAdjustment;

                if (enabledAdjustment.FrequencyAdjustment.AlertAdjustment != null)
                {
                    yield return enabledAdjustment.FrequencyAdjustment.AlertAdjustment;
                }
            }

            if (enabledAdjustment?.LevelAdjustment != null)
            {
                yield return enabledAdjustment.LevelAdjustment;
            }
        }

        /// <summary>
        /// Sets the destination position from the source when it can, otherwise from the best-fit
        /// adjustment. Exclusions are not checked here; CopyAdjustmentPositionWithExclusionCheck
        /// applies them before calling this.
        /// </summary>
        private void CopyAdjustmentPositionWithoutExclusions(
            IAdjustment sourceAdjustment,
            IAdjustment destinationAdjustment,
            IAdjustment bestFitAdjustment)
        {
            // First chance: the destination implements ISwapFitAction and accepts the source
            // itself through TrySwapFitPosition. When that succeeds, no position is assigned here.
            if (sourceAdjustment != null &&
                destinationAdjustment is ISwapFitAction destinationAdjustmentWithPositionSwapFit &&
                destinationAdjustmentWithPositionSwapFit.TrySwapFitPosition(sourceAdjustment))
            {
                return;
            }

            // The source position is usable in three cases: the tapers match exactly, the
            // destination's name is in dynamicTaperAdj, or a known special case allows the swap. A
            // null source always fails this test and falls through to the best-fit position.
            var tapersAreIdentical = sourceAdjustment != null &&
                                     (AreTapersIdentical(
                                          sourceAdjustment.Taper,
                                          destinationAdjustment.Taper) ||
                                      (dynamicTaperAdj.Contains(destinationAdjustment.Name)) ||
                                      AdjustmentsCanBeDirectlySwappedDespiteTapersNotMatching(
                                          sourceAdjustment,
                                          destinationAdjustment));

            // Even with compatible tapers, the source's position index must be enabled in the
            // destination taper's EnabledStates. Example: the source sits at position 3 but the
            // destination disables state 3, so the best-fit position is used instead.
            if (tapersAreIdentical &&
                destinationAdjustment.Taper.EnabledStates[((IPositionAdjustment)sourceAdjustment).Position])
            {
                ((IPositionAdjustment)destinationAdjustment).Position =
                    ((IPositionAdjustment)sourceAdjustment).Position;
            }
            else
            {
                ((IPositionAdjustment)destinationAdjustment).Position =
                    ((IPositionAdjustment)bestFitAdjustment).Position;
            }
        }

        /// <summary>
        /// Leaves the destination position untouched in two cases. One is when its name is in
        /// _excludedAdjustments. The other is when the source lacks the adjustment and the name is
        /// in ExcludeIfSupportedInDestinationOnly. Otherwise it delegates to the unchecked copy.
        /// </summary>
        private void CopyAdjustmentPositionWithExclusionCheck(IAdjustment sourceAdjustment,
            IAdjustment destinationAdjustment, IAdjustment bestFitAdjustment)
        {
            if (_excludedAdjustments.Contains(destinationAdjustment.Name))
            {
                return;
            }
            
            if (sourceAdjustment == null && ExcludeIfSupportedInDestinationOnly.Contains(destinationAdjustment.Name))
            {
                return;
            }

            CopyAdjustmentPositionWithoutExclusions(sourceAdjustment, destinationAdjustment, bestFitAdjustment);
        }

        /// <summary>
        /// Exception to the taper-equality rule, used only for Directionality. Both adjustments
        /// must be HIADirectionalityAdjustment, have the same taper count, and have taper names in
        /// the omni/adaptive set. Example: source FourPositionDirectionality and destination
        /// ThreeStageDirectionality_OmniDirDynAdapt with equal counts give true, even if their
        /// entries differ.
        /// </summary>
        private bool AdjustmentsCanBeDirectlySwappedDespiteTapersNotMatching(
            IAdjustment sourceAdjustment,
            IAdjustment destinationAdjustment)
        {
            // Unequal taper counts rule out a direct swap, whatever the adjustment's name.
            if (sourceAdjustment == null || destinationAdjustment == null ||
                sourceAdjustment.Taper.Count != destinationAdjustment.Taper.Count)
            {
                return false;
            }

            switch (sourceAdjustment.Name)
            {
                case "Directionality":
                    {
                        var sourceDirectionalityAdjustment = sourceAdjustment as HIADirectionalityAdjustment;
                        var destinationDirectionalityAdjustment = destinationAdjustment as HIADirectionalityAdjustment;
                        if (sourceDirectionalityAdjustment == null || destinationDirectionalityAdjustment == null)
                        {
                            return false;
                        }

                        var omniAdaptiveDirTypes = new[] { "FourPositionDirectionality", "ThreeStageDirectionality_OmniDirDynAdapt" };
                        return omniAdaptiveDirTypes.Contains(sourceDirectionalityAdjustment.TaperName) &&
                               omniAdaptiveDirTypes.Contains(destinationDirectionalityAdjustment.TaperName);
                    }
            }

            return false;
        }

        /// <summary>
        /// Compares the counts first, then each entry in order with !=, and stops at the first
        /// difference. Example: counts of 4 and 5 give false without any entry being read.
        /// </summary>
        private bool AreTapersIdentical(Taper sourceTaper, Taper destinationTaper)
        {
            if (sourceTaper.Count != destinationTaper.Count)
            {
                return false;
            }

            for (int i = 0; i < sourceTaper.Count; i++)
            {
                if (sourceTaper[i] != destinationTaper[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Copies only the patient name and the model's birth date from source to destination.
        /// </summary>
        public void SetSwapFitRationale(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination)
        {
            aiDestination.PatientName = aiSource.PatientName;
            aiDestination.Model.BirthDate = aiSource.Model.BirthDate;
        }

        /// <summary>
        /// Android products return at once. Otherwise nothing changes if the current option already
        /// matches every requested property, including the engineering instrument id. If not, a new
        /// option is chosen from the destination's available options.
        /// </summary>
        public void SetAcousticOptionWithVent(IAudiologyInstrument aiDestination, Connector connector, ModelingVent modelingVent, int fallbackApiId, 
            EarpieceType earpiece, EarbudType earbud, string tubeSize, Audiology.Definition.RICReceiverTypeEnum ricReceiverType, int eid)
        {
            if (aiDestination.Definition.AudiologyInstrumentConfig.ProductType == ProductType.Android)
            {
                return;
            }

            var currentWithVent = aiDestination.Model.AcousticOptionWithVent;

            // Only change the acoustic option if it differs from the current one
            if (connector == currentWithVent.ConnectorType && modelingVent == currentWithVent.Vent && 
                MatchApiId(fallbackApiId, currentWithVent.AcousticPlumbingItem) != false && 
                earpiece == currentWithVent.EarpieceType && earbud == currentWithVent.EarbudType &&
                (tubeSize == currentWithVent.TubeSizeString) && ricReceiverType == currentWithVent.RICReceiverTypeEnum && 
                (eid == aiDestination.Model.ModelAdapter.GetEngineeringInstrumentId()))
            {
                return;
            }

            // Two plumbing item ids serve as preferred candidates, tried in order: the model's
            // current item, then the default item of the default plumbing category.
            int modelAcousticPlumbingItemId = aiDestination.Model.AcousticPlumbingItem.Id;
            int modelDefaultAcousticPlumbingId = aiDestination.Model.AvailableAcousticPlumbingCategories.DefaultCategory.DefaultItem.Id;

            IAcousticOption newAcousticOption;

            // OtcLitecom shells use the RIC lookups, which ignore connector and tube size. Each ??
            // step runs only when the one before found nothing: current plumbing id, then default
            // id, then properties alone.
            if (aiDestination.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.OtcLitecom)
            {
                newAcousticOption = RicPickAcousticOption(aiDestination, modelingVent, earpiece, earbud, modelAcousticPlumbingItemId) ??
                    RicPickAcousticOption(aiDestination, modelingVent, earpiece, earbud, modelDefaultAcousticPlumbingId) ??
                    RicPickAcousticOptionByProperties(aiDestination, modelingVent, earpiece, earbud);
            }
            else
            {
                // For every other shell, a connector of None raises AudiologyException before any
                // lookup runs.
                if (connector == Connector.None)
                {
                    string exception =
                        "In SetAcousticOptionWithVent, BTE cannot accept a Connector of None (instrument: {0})";

                    throw new AudiologyException(
                        string.Format(CultureInfo.InvariantCulture,
                            exception, aiDestination.Definition.AudiologyInstrumentConfig));
                }

                newAcousticOption = BtePickAcousticOption(aiDestination, connector, modelingVent, earpiece, earbud, tubeSize, modelAcousticPlumbingItemId) ??
                    BtePickAcousticOption(aiDestination, connector, modelingVent, earpiece, earbud, tubeSize, modelDefaultAcousticPlumbingId) ??
                    BtePickAcousticOptionByProperties(aiDestination, connector, modelingVent, earpiece, earbud, tubeSize);
            }

            // If every lookup in the chain came back null, the current acoustic option stays in
            // place.
            if (newAcousticOption != null)
            {
                aiDestination.Model.AcousticOptionWithVent = newAcousticOption;
            }
        }

        /// <summary>
        /// Last resort in the chain: the first available option that matches vent, connector,
        /// earpiece, earbud and tube size, with no plumbing constraint. An empty tubeSize matches
        /// any tube size.
        /// </summary>
        private static IAcousticOption BtePickAcousticOptionByProperties(IAudiologyInstrument aiDestination, Connector connector,
            ModelingVent modelingVent, EarpieceType earpiece, EarbudType earbud, string tubeSize)
        {
            IAcousticOption newAcousticOption = aiDestination.Model.AvailableAcousticOptionsWithVent
                .FirstOrDefault(o => o.Vent == modelingVent && o.ConnectorType == connector && o.EarpieceType == earpiece &&
                                     o.EarbudType == earbud && (tubeSize.Length == 0 || o.TubeSizeString == tubeSize));
            return newAcousticOption;
        }

        /// <summary>
        /// Same match as the property lookup, plus the plumbing item id passed in. The caller uses
        /// it to prefer the current item, then the default one.
        /// </summary>
        private static IAcousticOption BtePickAcousticOption(IAudiologyInstrument aiDestination, Connector connector, ModelingVent modelingVent,
            EarpieceType earpiece, EarbudType earbud, string tubeSize, int apId)
        {
            IAcousticOption newAcousticOption = aiDestination.Model.AvailableAcousticOptionsWithVent
                .FirstOrDefault(o =>
                    (o.Vent == modelingVent && o.ConnectorType == connector && (tubeSize.Length == 0 || o.TubeSizeString == tubeSize) &&
                     o.EarpieceType == earpiece && o.EarbudType == earbud && o.AcousticPlumbingItem.Id == apId));
            return newAcousticOption;
        }

        /// <summary>
        /// Three-valued result: null when there is no plumbing item, otherwise whether its Id
        /// equals apiId.
        /// </summary>
        private static bool? MatchApiId(int apiId, AcousticPlumbingItem acousticPlumbingItem)
        {
            if (acousticPlumbingItem == null)
                return null;
            return acousticPlumbingItem.Id == apiId;
        }

        /// <summary>
        /// RIC fallback: the first available option that matches vent, earpiece and earbud,
        /// ignoring plumbing.
        /// </summary>
        private static IAcousticOption RicPickAcousticOptionByProperties(IAudiologyInstrument ai, ModelingVent modelingVent, 
            EarpieceType earpiece, EarbudType earbud)
        {
            IAcousticOption newAcousticOption = ai.Model.AvailableAcousticOptionsWithVent
                .FirstOrDefault(o => o.Vent == modelingVent && o.EarpieceType == earpiece && o.EarbudType == earbud);
            return newAcousticOption;
        }

        /// <summary>
        /// RIC lookup that also requires the given plumbing item id.
        /// </summary>
        private static IAcousticOption RicPickAcousticOption(IAudiologyInstrument ai, ModelingVent modelingVent, EarpieceType earpiece, EarbudType earbud, int apiId)
        {
            IAcousticOption newAcousticOption = ai.Model.AvailableAcousticOptionsWithVent
                .FirstOrDefault(o => o.Vent == modelingVent && o.AcousticPlumbingItem.Id == apiId &&
                                     o.EarpieceType == earpiece && o.EarbudType == earbud);
            return newAcousticOption;
        }

        /// <summary>
        /// Turns the action string from GetMemoryAction into a source memory index. A result of -1
        /// means no source memory applies, and the caller then resets the destination memory.
        /// </summary>
        private int GetMatchingMemoryIndexInSourceInstrument(int memoryIndex, IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination)
        {
            string action = GetMemoryAction(memoryIndex, aiSource, aiDestination);
            switch (action)
            {
                // The same index is used on both instruments.
                case "Copy":
                    return memoryIndex; 
                case "*Normal":
                    return aiSource.FindStarNormalMemoryIndex();
                // A disabled memory has no source match.
                case "Disabled":
                    return -1;
                // Auto first looks for a background-speech memory when both instruments support
                // that classifier. If none is found, it looks for background-and-voice or
                // background speech when both support the wider classifier. The first memory in
                // source order wins. No match breaks out to -1.
                case "Auto":
                    if (aiSource.Definition.SupportsCircuitFeature(CircuitFeatures.ContextClassifierBackgroundSpeech) &&
                        aiDestination.Definition.SupportsCircuitFeature(CircuitFeatures.ContextClassifierBackgroundSpeech))
                    {
                        foreach (IMemory mem in aiSource.Memories)
                        {
                            if (mem.MemoryEnvironment == MemoryEnvironment.MEMORY_ENVIRONMENT_BACKGROUND_SPEECH)
                            {
                                return mem.MemoryIndex;
                            }
                        }
                    }
            
                    if (aiSource.Definition.SupportsCircuitFeature(CircuitFeatures.ContextClassifierBackgroundAndVoiceSpeech) &&
                        aiDestination.Definition.SupportsCircuitFeature(CircuitFeatures.ContextClassifierBackgroundAndVoiceSpeech))
                    {
                        foreach (IMemory mem in aiSource.Memories)
                        {
                            if (mem.MemoryEnvironment == MemoryEnvironment.MEMORY_ENVIRONMENT_BACKGROUND_AND_VOICE_SPEECH ||
                                mem.MemoryEnvironment == MemoryEnvironment.MEMORY_ENVIRONMENT_BACKGROUND_SPEECH)
                            {
                                return mem.MemoryIndex;
                            }
                        }
                    }
                    break;
            }

            // Any action not handled above also ends here.
            return -1; //not found
        }

        /// <summary>
        /// Walks every destination base memory. Mapped, non-Normal memories take source data; the
        /// rest are reset. Stream boost rules run after the loop, so they act on the streaming
        /// memory as the loop left it.
        /// </summary>
        private void SetDestinationMemories(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination, IAudiologyInstrument aiBestFit)
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Source={0},Target={1}",
                aiSource.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID,
                aiDestination.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID));
            // One best-fit service, chosen by the destination's product family, is shared by the
            // music fit, the swap fit and the stream boost rules.
            var bestFitService = BestFit.BestFitServiceFactory.Create(aiDestination.Definition.AudiologyInstrumentConfig.ProductFamilyID);
            foreach (IMemory destMem in aiDestination.BaseMemories)
            {
                int sourceMemoryIndex = GetMatchingMemoryIndexInSourceInstrument(destMem.MemoryIndex, aiSource, aiDestination);
                bool destMusic = aiDestination.Definition.SupportsAudiologyFeature(AudiologyFeature.MUSIC_MODE);
                bool srcMusic = aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.MUSIC_MODE);
                // Data is transferred only when a source memory was found and the destination
                // memory is not Normal.
                if (sourceMemoryIndex != -1 && destMem.MemoryEnvironment != MemoryEnvironment.Normal)
                {
                    IMemory sourceMemory = aiSource.GetMemory(sourceMemoryIndex);
                    // A music source memory goes through a target-based best fit if either
                    // instrument supports MUSIC_MODE. Otherwise the service swap-fits the mapped
                    // memory pair.
                    if (sourceMemory.IsMusicMemoryEnvironment(sourceMemory.MemoryEnvironment) && (destMusic | srcMusic))
                    {
                        SetDestinationMusic(aiSource, aiDestination, destMem, destMusic, bestFitService);
                    }
                    else
                    {
                        bestFitService.Swapfit(aiSource, aiDestination, sourceMemoryIndex, destMem.MemoryIndex);
                    }
                    // Tinnitus differences are handled after either path, for the same memory
                    // pair.
                    HandleInstrumentDifferencesForTinnitus(aiSource, aiDestination, sourceMemoryIndex, destMem.MemoryIndex);
                }
                else
                {
                    //set unused memories to normal (or copy normal forward in the case of the Lite)
                    int normalMemoryIndex = aiDestination.FindStarNormalMemoryIndex();
                    // With exactly two memories the current environment is kept and only re-set
                    // against the normal memory. With any other count the memory is forced to
                    // Normal.
                    if (aiDestination.Memories.Count != 2)
                    {
                        destMem.SetEnvironment(MemoryEnvironment.Normal, normalMemoryIndex);
                    }
                    else
                    {
                        var originalMEValue = destMem.MemoryEnvironment;
                        destMem.SetEnvironment(originalMEValue, normalMemoryIndex);
                    }
                }
            }

            // Stream boost rules apply only when the destination supports native stream boost. The
            // Plus variant is used when StreamBoostPlus is also supported.
            if (aiDestination.Definition.SupportsAudiologyFeature(AudiologyFeature.NATIVE_STREAM_BOOST_ON))
            {
                if (aiDestination.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoostPlus))
                {
                    RunStreamBoostPlusRules(aiSource, aiDestination, aiBestFit, bestFitService);
                }
                else
                {
                    RunStreamBoostRules(aiSource, aiDestination, aiBestFit, bestFitService);
                }
            }
        }
        /// <summary>
        /// Best-fits one destination memory to a fresh target. The target is built from a copy of
        /// the destination audiogram and the destination coupler. A null target leaves the memory
        /// unchanged.
        /// </summary>
        private void SetDestinationMusic(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination, IMemory memory, bool destinationSupportsMusicMECOFeature, BestFit.IBestFit bestFit)
        {
            TargetCreationParameters parameters = aiDestination.ConstructTargetCreationParameters(memory.MemoryIndex, false);
            IFittingMdaV1 fittingMda = (IFittingMdaV1)aiDestination.FittingMDA;
            var targetManager = new TargetManager(false) {Audiogram = fittingMda.GetAudiogramCopy(true), Coupler = aiDestination.Model.Coupler};
            var target = targetManager.GetTarget(parameters);
            if (target == null)
            {
                return;
            }
            // When the destination supports the music feature, the max 2cc gain is cleared first
            // and a knee-point music formula is used. The MedBone family gets its own variant.
            // Otherwise the source's fitting formula is reused.
            if (destinationSupportsMusicMECOFeature)
            {
                aiDestination.ClearMax2ccGainWithoutEnteringOCLCache();
                //7176 Swapfit may set up a very high target causing limiting to always be ON
                target.FittingRule = aiDestination.Definition.AudiologyInstrumentConfig.ProductFamily.IsPelvitixMedBoneProductFamily()
                    ? FittingFormula.MUSIC_IMPROVEMENT_KNEE_POINT_MEDBONE
                    : FittingFormula.MUSIC_IMPROVEMENT_KNEE_POINT;
            }
            else
            {
                target.FittingRule = ((IFittingMdaV1)aiSource.FittingMDA).FittingFormula;
            }
            var bestFitPreferences = new BestFitPreferences{TargetFit = true, ExperienceManagerLevelChangeType = ExperienceManagerChangeType.BestFitChanges};
            bestFit.BestFitMemory(aiDestination, target, memory.MemoryIndex, bestFitPreferences, null);
            // After the best fit, the memory's current environment is re-applied with these two
            // flags.
            memory.SetEnvironment(memory.MemoryEnvironment, memory.MemoryIndex, true, false);
        }
        /// <summary>
        /// Needs an auto-streaming memory on the destination, because First throws
        /// InvalidOperationException when there is none. Same product family group and source
        /// stream boost mean a position copy followed by a swap fit. Otherwise the destination
        /// streaming memory becomes TV Streaming and is best-fit to a target.
        /// </summary>
        private void RunStreamBoostPlusRules(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination, IAudiologyInstrument aiBestFit, BestFit.IBestFit bestfit)
        {
            bool sameProductFamilyGroup = aiSource.Definition.AudiologyInstrumentConfig.ProductFamily.GetProductFamilyGroup() ==
                aiDestination.Definition.AudiologyInstrumentConfig.ProductFamily.GetProductFamilyGroup();
            IMemory destSbMemory = aiDestination.Memories.First(m => m.IsAutoStreamingMemory);
            // This branch also needs an auto-streaming memory on the source, for the same First
            // call.
            if (sameProductFamilyGroup && aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.NATIVE_STREAM_BOOST_ON))
            {
                IMemory sourceSbMemory = aiSource.Memories.First(m => m.IsAutoStreamingMemory);
                IMemory bestfitSbMemory = aiBestFit.GetMemory(destSbMemory.MemoryIndex);
                foreach (IAdjustment adj in destSbMemory.Adjustments)
                {
                    // A null result from this name lookup is handled by the exclusion check and by
                    // the best-fit fallback in the copy.
                    IAdjustment sourceAdjustment = sourceSbMemory.Adjustments[adj.Name];
                    CopyAdjustmentPositionWithExclusionCheck(sourceAdjustment, adj, bestfitSbMemory.Adjustments[adj.Name]);
                }
                // The swap fit between the two streaming memories runs only after every position
                // has been copied.
                bestfit.Swapfit(aiSource, aiDestination, sourceSbMemory.MemoryIndex, destSbMemory.MemoryIndex);
            }
            else
            {
                //Set the streaming memory of the destination to TV Streaming and best fit it
                destSbMemory.MemoryEnvironment = MemoryEnvironment.MEMORY_ENVIRONMENT_TV_STREAMING;
                TargetCreationParameters parameters = aiDestination.ConstructTargetCreationParameters(destSbMemory.MemoryIndex, false);
                IFittingMdaV1 fittingMda = (IFittingMdaV1)aiDestination.FittingMDA;
                TargetManager targetManager = new TargetManager(false) {Audiogram = fittingMda.GetAudiogramCopy(true), Coupler = aiDestination.Model.Coupler};
                Target target = targetManager.GetTarget(parameters);
                if (target != null)
                {
                    ProductFamily destProductFamily = aiDestination.Definition.AudiologyInstrumentConfig.ProductFamily;
                    FittingFormula sourceFormula = ((IFittingMdaV1)aiSource.FittingMDA).FittingFormula;
                    // The source formula is kept only if the destination product family supports
                    // it. Otherwise the destination's own formula is used.
                    if (!CommonFunctions.IsFittingFormulaSupportedForProductFamily(destProductFamily, sourceFormula))
                    {
                        sourceFormula = ((IFittingMdaV1)aiDestination.FittingMDA).FittingFormula;
                    }
                    target.FittingRule = sourceFormula;

                    var bestFitPreferences = new BestFitPreferences 
                        {TargetFit = true, ExperienceManagerLevelChangeType = ExperienceManagerChangeType.BestFitChanges};
                    bestfit.BestFitMemory(aiDestination, target, destSbMemory.MemoryIndex, bestFitPreferences, null);
                }
            }
        }

    }

}
