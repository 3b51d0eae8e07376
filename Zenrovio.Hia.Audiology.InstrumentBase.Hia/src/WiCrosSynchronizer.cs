/*
 * Copies one hearing instrument's fitting onto its paired CROS/BiCROS partner so that the
 * destination ends up with matching settings. Synchronize drives the work. Inside an
 * adjustment-change transaction and an adjacent-channel enforcement suppression scope on the
 * destination, it runs the private steps in a fixed order: demographics, acoustic option, fitting
 * formula and audiogram, memory environments, adjustment positions, stream-boost memory, firmware
 * parameters, gesture E2E reset, indicator recalculation, untrusted-parameter sync and ordered
 * post-processing adjustments. An XML mapping file, keyed by each instrument's memory and telecoil
 * features, decides which source memory feeds each destination memory. That index drives both
 * environment and adjustment copying, while two static name lists decide which adjustments are
 * skipped and which are copied despite differing tapers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using log4net;

using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Xml;
using System.Globalization;
using System.IO;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Stateless helper holding only static members, so the name lists and logger are shared by
    /// every synchronization call. Nothing carries over between calls except what is written onto
    /// the instruments themselves.
    /// </summary>
    public sealed class WiCrosSynchronizer
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(WiCrosSynchronizer));
        /// <summary>
        /// For certain adjustments we don't want to carry the settings from one ear to the other.
        /// The E2E Setting needs to stay in state 2 for both instruments.
        /// The reason these remain in the list is that if both instruments actually have the same adjustment, 
        /// but the default position is desired when syncing to CROS - i.e. DigitalVolumeControl
        /// </summary>
        public static readonly IEnumerable<string> AdjustmentsThatExistInBothButShouldNotBeSynced = new List<string> {
            "PushAndHoldSwitchPowerOnOffEnabled",
			"DigitalVolumeControlEnabled",
			"VolumeControlDirection",
			"FeedbackCancellation",
			"StandbyBeepTonesEnabled",
			"StandbyBeepTonesFrequency",
			"StandbyBeepTonesLevel",
			"GestureShortPress",
            "GestureExtendedPress",
            "GestureRotate",
            "GestureShortPressE2E",
            "GestureExtendedPressE2E",
            "GestureRotateE2E"           
        };
        /// <summary>
        /// Sixteen tinnitus band names, TinnitusBand0 through TinnitusBand15.
        /// CopyAdjustmentPosition copies these by raw position even when the source and destination
        /// tapers differ. For example, TinnitusBand3 at position 7 is written as 7 even if one
        /// taper has 20 steps and the other 24.
        /// </summary>
        private static readonly IEnumerable<string> dynamicTaperAdj = new List<string>
		{
            "TinnitusBand0", "TinnitusBand1", "TinnitusBand2", "TinnitusBand3",
			"TinnitusBand4", "TinnitusBand5", "TinnitusBand6", "TinnitusBand7",
			"TinnitusBand8", "TinnitusBand9", "TinnitusBand10", "TinnitusBand11", 
			"TinnitusBand12", "TinnitusBand13", "TinnitusBand14", "TinnitusBand15"
		};

        /// <summary>
        /// This ordered list of adjustments indicates adjustments that need special post-processing.
        /// This is important when setting DPG and HFAG compression anchors.
        /// </summary>
        private static readonly IEnumerable<string> PostProcessingAdjs =
            new[]
            {
                "RemoteControlSpecialFeature",// must come before AudioStreamingEnabled because that changes the RC feature
                "AudioStreamingEnabled",       
            };

        /// <summary>
        /// Copies the source instrument's fitting onto the destination and returns whether the
        /// demographics-independent fitting data it compares (acoustic option, fitting formula,
        /// audiogram, receiver type) differed. It returns false immediately, with
        /// voiceLanguageChanged false, when the source supports NFMI WiCROS. voiceLanguageChanged
        /// reports whether the VoiceLanguage position differed, so the caller can react to a
        /// language switch. Both using blocks dispose their scopes at the end, including when an
        /// exception escapes from any step.
        /// </summary>
        public static bool Synchronize(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination, out bool voiceLanguageChanged )
        {
            if(aiSource.SupportsNFMIWiCros())
            {
                voiceLanguageChanged = false;
                return false;
            }

            bool changed = false;
            voiceLanguageChanged = false;
            // Null instruments raise ArgumentException rather than ArgumentNullException.
            if (aiSource == null || aiDestination == null) throw new ArgumentException("Trying to execute Synchronize without specifying the associated instruments.");

            m_log.Info("CROS/BiCROS Synchronization - Start Synchronize");
            using ( aiDestination.BeginAdjustmentChangeTransaction() )
            {
                using (aiDestination.GetAdjacentChannelConstraintEnforcer().BeginEnforcementSuppressionScope())
                {
                    // The boolean result is not folded into changed, so a differing patient name
                    // or birth date alone leaves the return value false.
                    SetPatientDemographics(aiSource, aiDestination);

                    // The acoustic option is matched before anything else, using the source
                    // model's connector, vent, tube size, earpiece and earbud as search keys on
                    // the destination.
                    changed |= SetAcousticOptionWithVent(aiDestination, aiSource.Model.AcousticOptionWithVent.ConnectorType, aiSource.Model.AcousticOptionWithVent.Vent, aiSource.Model.AcousticOptionWithVent.TubeSizeString,
                        aiSource.Model.AcousticOptionWithVent.EarpieceType, aiSource.Model.AcousticOptionWithVent.EarbudType);
                    // Both fitting MDAs must implement IFittingMdaV1; otherwise the cast throws
                    // InvalidCastException before anything else in the fitting is copied.
                    var fittingMdaSource = (IFittingMdaV1)aiSource.FittingMDA;
                    var fittingMdaDestination = (IFittingMdaV1)aiDestination.FittingMDA;
                    // The audiograms are compared side-aware, passing each MDA's Side, so a left
                    // source and right destination with equivalent thresholds count as equal. The
                    // receiver type is compared here but only written near the end.
                    changed |= (fittingMdaDestination.FittingFormula != fittingMdaSource.FittingFormula) || !Audiogram.SideEqual(fittingMdaSource.GetAudiogramCopy(true), fittingMdaDestination.GetAudiogramCopy(true), fittingMdaSource.Side, fittingMdaDestination.Side)
                        || fittingMdaDestination.RICReceiverType != fittingMdaSource.RICReceiverType;   
                    fittingMdaDestination.FittingFormula = fittingMdaSource.FittingFormula;
                    fittingMdaDestination.CopyAudiogramFrom(fittingMdaSource);   // This must come before the memory check activation which falls under the postprocessing below.

                    // Environments are set before adjustments are copied because
                    // CopySourceAdjustmentsToDestination skips destination memories whose
                    // environment is Disabled, and it maps memories through the same action table.
                    SetDestinationEnvironments(aiSource, aiDestination);

                    m_log.Info("CROS/BiCROS Synchronization - Start CopySourceAdjustmentsToDestination");
                    CopySourceAdjustmentsToDestination(aiSource, aiDestination, out voiceLanguageChanged);

                    m_log.Info("CROS/BiCROS Synchronization - Start SetDestinationMemories");
                    // Runs after the general copy so that the auto-streaming memory's environment
                    // and adjustments from the source override whatever the per-memory loop wrote.
                    SetStreamBoostMemory(aiSource, aiDestination);

                    // Copies dynamic directionality parameter values per memory. This works on raw
                    // firmware parameters rather than adjustments, so it follows the adjustment
                    // copy.
                    DoPostProcessingForParameters(aiSource, aiDestination);

                    //run post processing on special parameters
                    DoPostProcessingForSpecialParameters(aiSource, aiDestination);

                    //update indicator memory enable
                    DoPostProcessing(aiDestination);

                    //sync all ears in the WiCros product if data strategy is in play so we don't trigger anything but the mem modes in SwitchMemoryModeDeviceStrategyMixin.ProcessChanges
                    ((HIAInstrument)aiDestination).SyncInstrumentAdjustmentsWithUntrustedParameters();
                    // After the instrument-wide sync, each memory returned by GetAllMemories is
                    // synced with untrusted parameters individually by memory index.
                    foreach (var m in aiDestination.GetAllMemories())
                    {
                        ((HIAInstrument)aiDestination).SyncAdjustmentsWithUntrustedParametersPerMemory(m.MemoryIndex);
                    }
                    // Runs after the untrusted-parameter sync, so the ordered
                    // RemoteControlSpecialFeature and AudioStreamingEnabled positions are the last
                    // values applied to those adjustments.
                    DoPostProcessingForAdjustments(aiSource, aiDestination);

                    //Set the Auto Fit flag
                    fittingMdaDestination.RICReceiverType = fittingMdaSource.RICReceiverType;
                    // The receiver type and AutoFitHasRun flag are written only after all
                    // post-processing, so earlier steps still see the destination's previous
                    // receiver type.
                    fittingMdaDestination.AutoFitHasRun = fittingMdaSource.AutoFitHasRun;

                    // copy the WiCROS id
                    aiDestination.InstrumentRemoteControlFeature.RemoteControlAddress = aiSource.InstrumentRemoteControlFeature.RemoteControlAddress;
                }
            }
            m_log.Info("CROS/BiCROS Synchronization - Completed Synchronize");
            return changed;
        }

        /// <summary>
        /// Copies the patient name and birth date unconditionally. It returns true when either
        /// value differed before the copy.
        /// </summary>
        private static bool SetPatientDemographics(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination)
        {
            bool changed = aiDestination.PatientName != aiSource.PatientName || aiDestination.Model.BirthDate != aiSource.Model.BirthDate;
            aiDestination.PatientName = aiSource.PatientName;
            aiDestination.Model.BirthDate = aiSource.Model.BirthDate;

            return changed;
        }

        /// <summary>
        /// Copies adjustment positions in three layers: instrument-wide adjustments in
        /// synchronization order, then memory-level and channel-level adjustments of each enabled
        /// destination base memory. Each destination memory is paired with a source memory through
        /// GetMatchingMemoryIndexInSourceInstrument. The method returns true if any copied position
        /// differed, VoiceLanguage included.
        /// </summary>
        private static bool CopySourceAdjustmentsToDestination(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination, out bool voiceLanguageChanged)
        {
            bool changed = false;
            // VoiceLanguage is copied by matching its performance string rather than its position,
            // so it is handled before, and apart from, the positional loop.
            voiceLanguageChanged = CopyVoiceLanguageAdjustment(aiSource, aiDestination);
            changed |= voiceLanguageChanged;

            IList<IAdjustment> adjList = GetAdjustmentsInSynchronizationOrder(aiDestination);
            // VoiceLanguage was already handled by index lookup above and must not be copied again
            // by raw position. Nothing is removed if the destination has no VoiceLanguage adjustment.
            adjList.Remove(adjList.FirstOrDefault(adj => adj.Name.Equals("VoiceLanguage")));
            foreach (var destinationAdjustment in adjList)
            {
                // The source adjustment is looked up by the destination's name. A source without
                // that adjustment yields null, which CopyAdjustmentPosition logs and skips.
                changed |= CopyAdjustmentPosition(aiSource.Adjustments[destinationAdjustment.Name], destinationAdjustment);
                
            }

            foreach (var destinationMemory in aiDestination.BaseMemories)
            {
                // don't do any of these comparisons on disabled memories
                if(destinationMemory.MemoryEnvironment != MemoryEnvironment.Disabled)
                {
                    // A -1 result means the mapping gives this destination memory no source
                    // counterpart. Its adjustments are then passed a null source, logged and left
                    // unchanged.
                    int sourceMemIndex = GetMatchingMemoryIndexInSourceInstrument(destinationMemory.MemoryIndex, aiSource, aiDestination);

                    IMemory sourceMem = sourceMemIndex == -1 ? null : aiSource.GetMemory(sourceMemIndex);

                    foreach (var destinationAdj in destinationMemory.Adjustments)
                    {
                        IAdjustment sourceAdj = sourceMem != null ? sourceMem.Adjustments[destinationAdj.Name] : null;
                        changed |= CopyAdjustmentPosition(sourceAdj, destinationAdj);
                    }

                    foreach (var channel in destinationMemory.Channels)
                    {
                        foreach (var destinationAdj in channel.Adjustments)
                        {
                            // Channels are paired by ChannelIndex, which assumes the source memory
                            // has a channel at every index the destination memory uses.
                            IAdjustment sourceAdj = sourceMem != null ? sourceMem.Channels[channel.ChannelIndex].Adjustments[destinationAdj.Name] : null;
                            changed |= CopyAdjustmentPosition(sourceAdj, destinationAdj);
                        }
                    }
                }
            }

            return changed;
        }

        /// <summary>
        /// This function returns a List of the Adjustments used by the instrument in the order that is required in order to
        /// correctly synchronize the set of binaural instruments.
        /// </summary>
        public static IList<IAdjustment> GetAdjustmentsInSynchronizationOrder(IAudiologyInstrument audInst)
        {
            // The result is a fresh list, so callers such as CopySourceAdjustmentsToDestination
            // can remove entries without touching the instrument's own collection.
            List<IAdjustment> adjList = new List<IAdjustment>();
            // These Adjustments are handled specially and need to be run before any of the Environments are synced in
            string[] earlyAdjustmentNames =
            {
				"CellPhoneEntertainmentDeviceEnabled"
			};
            // Early names that the instrument lacks yield null from the indexer and are filtered
            // out, so the list holds only existing adjustments.
            adjList.AddRange(earlyAdjustmentNames.Select(name => audInst.Adjustments[name]).Where(adj => adj != null));//need both ears to check for null

            // Next lets add all the rest of the Adjustments
            HashSet<IAdjustment> usedAdjustments = new HashSet<IAdjustment>(adjList);
            // The HashSet keeps the early adjustments from appearing twice. For an instrument
            // holding A, CellPhoneEntertainmentDeviceEnabled and B, the order becomes
            // CellPhoneEntertainmentDeviceEnabled, A, B.
            adjList.AddRange(audInst.Adjustments.Where<IInstrumentAdjustment>(adj => !usedAdjustments.Contains(adj)));
            
            return adjList;
        }

        /// <summary>
        /// Returns whether the raw VoiceLanguage positions differed. It makes no change when either
        /// instrument lacks the adjustment.
        /// </summary>
        private static bool CopyVoiceLanguageAdjustment(IAudiologyInstrument sourceInstrument, IAudiologyInstrument destinationInstrument)
        {
            var isChanged = false;
            const string VoiceLanguageAdjName = "VoiceLanguage";
            if (destinationInstrument.Adjustments[VoiceLanguageAdjName] != null)
            {
                var sourceVoiceLanguageAdj = sourceInstrument.Adjustments[VoiceLanguageAdjName];
                if (sourceVoiceLanguageAdj != null)
                {
                    isChanged = (sourceVoiceLanguageAdj.Position != destinationInstrument.Adjustments[VoiceLanguageAdjName].Position);
                    // The source's performance string is looked up in the destination's list
                    // because the two instruments can order their languages differently. For
                    // example, a source at position 2 whose string sits at index 5 on the
                    // destination sets the destination to 5.
                    var voiceLanguagePositionIndex = Array.IndexOf(destinationInstrument.Adjustments[VoiceLanguageAdjName].PerformanceStringList, sourceVoiceLanguageAdj.PerformanceString);
                    // Array.IndexOf returns -1 when the destination does not offer the source's
                    // language, and the destination position is then left as it was.
                    if (voiceLanguagePositionIndex >= 0)
                        destinationInstrument.Adjustments[VoiceLanguageAdjName].Position = voiceLanguagePositionIndex;
                }
            }

            return isChanged;
        }

        /// <summary>
        /// Copies one position from source to destination and returns true when the destination
        /// value differed. It copies only when the tapers match element by element or the name is
        /// one of the tinnitus bands. In every other case, including a null source, the adjustment
        /// is logged and left unchanged.
        /// </summary>
        private static bool CopyAdjustmentPosition(IAdjustment sourceAdjustment, IAdjustment destinationAdjustment)
        {
            // Added for if you copy to a passive ear
            if(destinationAdjustment == null)
            {
                return false;
            }

            bool changed = false;

            if (AdjustmentsThatExistInBothButShouldNotBeSynced.Contains(destinationAdjustment.Name))
                return false;

            if (sourceAdjustment != null &&
                (AreTapersIdentical(destinationAdjustment.Taper, sourceAdjustment.Taper) || dynamicTaperAdj.Contains(destinationAdjustment.Name)))
            {
                changed |= (destinationAdjustment.Position != sourceAdjustment.Position);
                destinationAdjustment.Position = sourceAdjustment.Position;
            }
            else
            {
                m_log.Info(string.Format(CultureInfo.InvariantCulture, "The following adjustment was not set for source: {0} destination: {1}", sourceAdjustment != null ? sourceAdjustment.Name : "Null", destinationAdjustment.Name));
            }

            return changed;
        }

        /// <summary>
        /// Tapers are identical when they have the same count and equal values at every index.
        /// Counts of 10 and 12 fail at once, and two 10-entry tapers differing only at index 9 fail
        /// on the last comparison.
        /// </summary>
        private static bool AreTapersIdentical(Taper sourceTaper, Taper destinationTaper)
        {
            if (sourceTaper.Count != destinationTaper.Count)
            {
                return false;
            }
            else
            {
                for (var x = 0; x < sourceTaper.Count; x++)
                {
                    if (sourceTaper[x] != destinationTaper[x])
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Translates the mapping-file action for a destination memory into a source memory index,
        /// with -1 meaning no source. Copy keeps the same index, *Normal uses the source's normal
        /// memory and Disabled yields -1. A null action, or any other string, also yields -1
        /// through the default branch.
        /// </summary>
        private static int GetMatchingMemoryIndexInSourceInstrument(int memoryIndex, IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination)
        {
            var memAction = GetMemoryAction(memoryIndex, aiSource, aiDestination);
            switch (memAction)
            {
                case "Copy":
                    return memoryIndex;
                case "*Normal":
                    return aiSource.FindStarNormalMemoryIndex();
                case "Disabled":
                    return -1;
                // Auto first looks for a source memory in AutoTracking when both instruments
                // support automatic tracking. If none is found, or the feature is missing, the
                // break falls through to the phone-map search below.
                case "Auto":
                    //circuit mapping matches autotrack with phone or avcs 
                    //source has autotrak + phone and destination has autotrak + phone
                    if ((aiSource.Definition.SupportsCircuitFeature(CircuitFeatures.AutomaticTracking)) && (aiDestination.Definition.SupportsCircuitFeature(CircuitFeatures.AutomaticTracking)))
                    {
                        //copy auto track matching settings
                        foreach (var memory in aiSource.Memories)
                        {
                            if (memory.MemoryEnvironment == MemoryEnvironment.AutoTracking)
                            {
                                return memory.MemoryIndex;
                            }
                        }
                    }
                    break;
                default:
                    return -1;
            }

            //source has autotrak and destination has autotrak + phone
            if ((aiSource.Definition.SupportsCircuitFeature(CircuitFeatures.AutomaticTrackingWithPhoneMap)) && (aiDestination.Definition.SupportsCircuitFeature(CircuitFeatures.AutomaticTrackingWithPhoneMap)))
            {
                //copy auto track with phone settings if destination supports avcs
                foreach (var memory in aiSource.Memories)
                {
                    if ((memory.MemoryEnvironment == MemoryEnvironment.AutoTrackingWithPhone) || (memory.MemoryEnvironment == MemoryEnvironment.AutoTracking))
                    {
                        return memory.MemoryIndex;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Mirrors the auto-streaming memory when both instruments support StreamBoost. If neither
        /// AutoStreamingEnabled nor CellPhoneEntertainmentDeviceEnabled is at position 1 on the
        /// source, the destination's streaming memory is disabled instead. Adjustments are copied
        /// only when the resulting environment is Streaming.
        /// </summary>
        private static bool SetStreamBoostMemory(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination)
        {
            var changed = false;
            if (aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost) && aiDestination.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                bool memEnabled = (aiSource.Adjustments["AutoStreamingEnabled"] != null && aiSource.Adjustments["AutoStreamingEnabled"].Position == 1) ||
                                  (aiSource.Adjustments["CellPhoneEntertainmentDeviceEnabled"] != null && aiSource.Adjustments["CellPhoneEntertainmentDeviceEnabled"].Position == 1);
                // First throws InvalidOperationException if the destination has no memory flagged
                // IsAutoStreamingMemory, so a StreamBoost-capable instrument must expose one.
                var destMemory = aiDestination.Memories.First(m => m.IsAutoStreamingMemory);
                if (memEnabled)
                {
                    // Evaluated only when streaming is enabled, so the source needs an
                    // auto-streaming memory only in that case.
                    var sourceMemory = aiSource.Memories.First(m => m.IsAutoStreamingMemory);
                    destMemory.MemoryEnvironment = sourceMemory.MemoryEnvironment;
                    if (destMemory.MemoryEnvironment == MemoryEnvironment.Streaming)
                    {
                        foreach (var sourceAdj in sourceMemory.Adjustments)
                        {
                            var destAdj = destMemory.Adjustments[sourceAdj.Name];
                            changed |= CopyAdjustmentPosition(sourceAdj, destAdj);
                        }

                        foreach (var destChannel in destMemory.Channels)
                        {
                            foreach (var destinationAdj in destChannel.Adjustments)
                            {
                                IAdjustment sourceAdj = sourceMemory.Channels[destChannel.ChannelIndex].Adjustments[destinationAdj.Name];
                                changed |= CopyAdjustmentPosition(sourceAdj, destinationAdj);
                            }
                        }
                    }
                }
                else
                {
                    destMemory.MemoryEnvironment = MemoryEnvironment.Disabled;
                }
            }

            return changed;
        }

        /// <summary>
        /// Rebuilds the destination's memory environments from the source through the mapping
        /// table. It does nothing and returns false when every destination base memory already has
        /// the same fitting-MDA environment at the same index on both sides. Otherwise it returns
        /// true after applying the mapping, whether or not any write changed a value.
        /// </summary>
        private static bool SetDestinationEnvironments(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination)
        {
            var changed = false;
            foreach (var destinationMemory in aiDestination.BaseMemories)
            {
                if ((aiDestination.FittingMDA as IFittingMdaV1).GetMemoryEnvironment(destinationMemory.MemoryIndex) !=
                    (aiSource.FittingMDA as IFittingMdaV1).GetMemoryEnvironment(destinationMemory.MemoryIndex))
                {
                    changed = true;
                    break;
                }
            }

            if (!changed)
            {
                return false;
            }

            int sourceMemNormIndex = aiSource.FindStarNormalMemoryIndex();
            int destMemNormIndex = aiDestination.FindStarNormalMemoryIndex();

            // A source normal index beyond the destination's base memory count falls back to 0.
            // For example, source index 5 with 4 destination base memories becomes 0.
            if (sourceMemNormIndex > aiDestination.BaseMemories.Count())
            {
                sourceMemNormIndex = 0;
            }

            // The destination memory at the source's normal index is checked for an OmniNormal
            // choice. If it offers one, that memory is set to OmniNormal, with the destination's
            // own normal index passed along.
            IMemory destMemNorm = aiDestination.GetMemory(sourceMemNormIndex);
            var found = false;

            // The new instrument should already come packaged with a default normal memory
            var normStrings = destMemNorm.GetEnvironmentList();
            foreach (var t in normStrings)
            {
                if (t.MemoryEnvironment == MemoryEnvironment.OmniNormal)
                {
                    aiDestination.GetMemory(destMemNorm.MemoryIndex).SetEnvironment(MemoryEnvironment.OmniNormal, destMemNormIndex);
                    found = true;
                    break;
                }
            }

            // If not, put one ourselves
            if (!found)
            {
                // When OmniNormal is not offered there, the first memory is forced to OmniNormal
                // and sourceMemNormIndex is reset to 0. The later SetEnvironment calls in the loop
                // pass that value.
                aiDestination.Memories[0].SetEnvironment(MemoryEnvironment.OmniNormal, destMemNormIndex);
                sourceMemNormIndex = 0;
            }

            foreach (var destinationMemory in aiDestination.BaseMemories)
            {
                //returns gMR memory Index or -1 if there are none.
                int memUsingGMRinEnvironment = GetMemoryUsingGMRinEnvironment(aiDestination);

                int sourceMemoryIndex = GetMatchingMemoryIndexInSourceInstrument(destinationMemory.MemoryIndex, aiSource, aiDestination);
                if (sourceMemoryIndex != -1)
                {
                    // We don't want to two memories with the same circuit setting...aka gMR since this is the least critical memory that
                    // people are going to want to change, set the previous memory with gMR back to normal.
                    if ((memUsingGMRinEnvironment > -1) && (destinationMemory.MemoryIndex != memUsingGMRinEnvironment))
                    {
                        if ((aiSource.GetMemory(sourceMemoryIndex).MemoryEnvironment == MemoryEnvironment.AutoTracking) ||
                            (aiSource.GetMemory(sourceMemoryIndex).MemoryEnvironment == MemoryEnvironment.AutoTrackingWithPhone))
                        {
                            aiDestination.GetMemory(memUsingGMRinEnvironment).SetEnvironment(MemoryEnvironment.OmniNormal, sourceMemNormIndex);
                        }
                    }

                    // The source memory's environment is applied only if it appears in this
                    // destination memory's offered environment list. Otherwise a fallback is
                    // chosen below.
                    var envStrings = destinationMemory.GetEnvironmentList();
                    found = false;
                    foreach (var t in envStrings)
                    {
                        MemoryEnvironment environmentIndex = aiSource.GetMemory(sourceMemoryIndex).MemoryEnvironment;
                        if (t.MemoryEnvironment == environmentIndex)
                        {
                            //The memory source driven memory environment is present on the destination.
                            aiDestination.GetMemory(destinationMemory.MemoryIndex).SetEnvironment(environmentIndex, sourceMemNormIndex);
                            found = true;
                            break;
                        }
                    }

                    // Fallbacks write only the fitting-MDA environment. Automatic tracking becomes
                    // OmniNormal when both instruments have exactly two base memories and Disabled
                    // otherwise. Telephone or any streaming-type environment becomes Disabled, and
                    // anything else becomes OmniNormal.
                    if (!found)
                    {
                        //The memory source driven memory environment is NOT present on the destination, we need to display a different one
                        if ((aiSource.GetMemory(sourceMemoryIndex).MemoryEnvironment == MemoryEnvironment.AutoTracking) ||
                            (aiSource.GetMemory(sourceMemoryIndex).MemoryEnvironment == MemoryEnvironment.AutoTrackingWithPhone))
                        {
                            // If we have only two base memories this memory is the primary memory (M1), set it to normal, otherwise set it to disabled.
                            if (aiSource.BaseMemories.Count() == 2 && aiDestination.BaseMemories.Count() == 2)
                            {
                                (aiDestination.FittingMDA as IFittingMdaV1).SetMemoryEnvironment(destinationMemory.MemoryIndex, MemoryEnvironment.OmniNormal);
                            }
                            else
                            {
                                (aiDestination.FittingMDA as IFittingMdaV1).SetMemoryEnvironment(destinationMemory.MemoryIndex, MemoryEnvironment.Disabled);
                            }
                        }
                        else if (aiSource.GetMemory(sourceMemoryIndex).MemoryEnvironment == MemoryEnvironment.Telephone ||
                                 aiSource.GetMemory(sourceMemoryIndex).MemoryEnvironmentType == MemoryEnvironmentType.Streaming)
                        {
                            (aiDestination.FittingMDA as IFittingMdaV1).SetMemoryEnvironment(destinationMemory.MemoryIndex, MemoryEnvironment.Disabled);
                        }
                        else
                        {
                            (aiDestination.FittingMDA as IFittingMdaV1).SetMemoryEnvironment(destinationMemory.MemoryIndex, MemoryEnvironment.OmniNormal);
                        }
                    }
                }
                else
                {
                    //lookup memory action
                    string memAction = GetMemoryAction(destinationMemory.MemoryIndex, aiSource, aiDestination);
                    // No source memory and a Disabled action disable the memory both on the
                    // instrument and in the fitting MDA.
                    if (memAction == "Disabled")
                    {
                        aiDestination.GetMemory(destinationMemory.MemoryIndex).SetEnvironment(MemoryEnvironment.Disabled, sourceMemNormIndex);
                        (aiDestination.FittingMDA as IFittingMdaV1).SetMemoryEnvironment(destinationMemory.MemoryIndex, MemoryEnvironment.Disabled);
                    }
                    else //If the memory action is not disbabled and the base memories for both instruments are 2 we should also disable the additonal memories
                    {
                        int numOfBaseMemorySource = aiSource.BaseMemories.Count();
                        int numOfBaseMemoryDestination = aiDestination.BaseMemories.Count();

                        // With other actions, including a null one, the memory is disabled only
                        // when both instruments have exactly two base memories. Otherwise its
                        // environment is left untouched.
                        if (numOfBaseMemorySource == 2 && numOfBaseMemoryDestination == 2)
                        {
                            //Disable the memory
                            aiDestination.GetMemory(destinationMemory.MemoryIndex).SetEnvironment(MemoryEnvironment.Disabled, sourceMemNormIndex);
                            (aiDestination.FittingMDA as IFittingMdaV1).SetMemoryEnvironment(destinationMemory.MemoryIndex, MemoryEnvironment.Disabled);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the feature keys for the mapping lookup. Memory codes are "1" for M1, "2" for
        /// M1M2 and "4" otherwise. TC is true for Telecoil or AutomaticTracking, and ATR is true
        /// for AutomaticTrackingWithPhoneMap. The values computed from aiSource reach the
        /// sourceMem/TC/ATR parameters and those from aiDestination reach the destination ones.
        /// </summary>
        private static string GetMemoryAction(int memIndex, IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination)
        {
            string srcMem = "4"; //M3/M4/M5
            if (aiDestination.Definition.SupportsCircuitFeature(CircuitFeatures.M1))
            {
                srcMem = "1";
            }
            else if (aiDestination.Definition.SupportsCircuitFeature(CircuitFeatures.M1M2))
            {
                srcMem = "2";
            }

            bool sourceTC = aiDestination.Definition.SupportsCircuitFeature(CircuitFeatures.Telecoil) || aiDestination.Definition.SupportsCircuitFeature(CircuitFeatures.AutomaticTracking);
            bool sourceATR = aiDestination.Definition.SupportsCircuitFeature(CircuitFeatures.AutomaticTrackingWithPhoneMap);
            string destMem = "4"; //M3/M4/M5
            if (aiSource.Definition.SupportsCircuitFeature(CircuitFeatures.M1))
            {
                destMem = "1";
            }
            else if (aiSource.Definition.SupportsCircuitFeature(CircuitFeatures.M1M2))
            {
                destMem = "2";
            }

            bool destinationTC = aiSource.Definition.SupportsCircuitFeature(CircuitFeatures.Telecoil) || aiSource.Definition.SupportsCircuitFeature(CircuitFeatures.AutomaticTracking);
            bool destinationATR = aiSource.Definition.SupportsCircuitFeature(CircuitFeatures.AutomaticTrackingWithPhoneMap);

            // Example: a source supporting M1M2 and Telecoil, without the phone map, is passed on
            // as Mem '2', TC true, ATR false in the MemorySource part of the query.
            return LookupMemoryActionsInXML(memIndex, destMem, destinationTC, destinationATR, srcMem, sourceTC, sourceATR);
        }

        /// <summary>
        /// Selects the MemorySource node under the matching MemoryDestination and returns its
        /// M1Action to M4Action attribute for memory indexes 0 to 3. Any other index, or no
        /// matching node, returns null, which callers treat as neither Copy nor Disabled.
        /// </summary>
        private static string LookupMemoryActionsInXML(int memIndex, string sourceMem, bool sourceTC, bool sourceATR, string destinationMem, bool destinationTC, bool destinationATR)
        {
            var xmlDoc = new XmlDocument();
            // The mapping file is read from the configuration path on every call, so each memory
            // lookup reloads and reparses it.
            xmlDoc.Load(Path.Combine(SDKAppSettings.ConfigPath, "SwapFitMappings.xml"));
            //find memorySource node that matches the sourceMem/TC/ATR
            //find memoryDestination node that matches the destinationMem/TC/ATR...
            //retreive atrribute for the memIndex requested.
            string selectPath = "SwapFitMappings/MemoryDestinations/MemoryDestination[@Mem='{0}'][@TC='{1}'][@ATR='{2}']/MemorySource[@Mem='{3}'][@TC='{4}'][@ATR='{5}']";
            // bool.ToString gives "True" or "False", so the values are lowercased to match the
            // attribute text "true" or "false" in the file.
            var mappingNode = xmlDoc.SelectSingleNode(string.Format(CultureInfo.InvariantCulture, selectPath, destinationMem, destinationTC.ToString().ToLower(CultureInfo.InvariantCulture), destinationATR.ToString().ToLower(CultureInfo.InvariantCulture), sourceMem, sourceTC.ToString().ToLower(CultureInfo.InvariantCulture), sourceATR.ToString().ToLower(CultureInfo.InvariantCulture)));
            if (mappingNode != null)
            {
                if (memIndex == 0)
                {
                    return mappingNode.Attributes["M1Action"].Value;
                }
                else if (memIndex == 1)
                {
                    return mappingNode.Attributes["M2Action"].Value;
                }
                else if (memIndex == 2)
                {
                    return mappingNode.Attributes["M3Action"].Value;
                }
                else if (memIndex == 3)
                {
                    return mappingNode.Attributes["M4Action"].Value;
                }
            }
            return null;// an error finding the memory mapping.
        }

        /// <summary>
        /// Returns the index of the first memory, in Memories order, whose environment is
        /// AutoTracking or AutoTrackingWithPhone, or -1 if there is none.
        /// </summary>
        private static int GetMemoryUsingGMRinEnvironment(IAudiologyInstrument ai)
        {
            IMemory GMRMemory = ai.Memories.Where(m => m.MemoryEnvironment == MemoryEnvironment.AutoTracking || m.MemoryEnvironment == MemoryEnvironment.AutoTrackingWithPhone).FirstOrDefault();
            return GMRMemory != null ? GMRMemory.MemoryIndex : -1;
        }

        /// <summary>
        /// Recalculates global indicator state first. Then, for instruments with dual-point
        /// compression, it recomputes the available state and enabled position of the DPG and HFA
        /// indicators, but only for those present and enabled at position 1, using the fitting's
        /// pediatric group.
        /// </summary>
        private static void DoPostProcessing(IAudiologyInstrument ai)
        {
            ai.IndicatorMgr.RecalcGlobal();

            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.DualPointCompression))
            {
                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.DPG) &&
                    ai.IndicatorMgr.Indicators[IndicatorID.DPG].Enable.Position == 1)
                {
                    var fittingMda = ai.FittingMDA as IFittingMdaV1;
                    var indicator = (IndicatorBase)ai.IndicatorMgr.Indicators[IndicatorID.DPG];
                    indicator.CalculateAvailableStateAndEnabledPosition(fittingMda.PediatricGroup);
                }

                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.HFA) &&
                    ai.IndicatorMgr.Indicators[IndicatorID.HFA].Enable.Position == 1)
                {
                    var fittingMda = ai.FittingMDA as IFittingMdaV1;
                    var indicator = (IndicatorBase)ai.IndicatorMgr.Indicators[IndicatorID.HFA];
                    indicator.CalculateAvailableStateAndEnabledPosition(fittingMda.PediatricGroup);
                }
            }
        }

        /// <summary>
        /// Carries the dynamic directionality parameter across when the destination has
        /// E2EDynamicDirectionalityEnabled at position 1 and the source has the adjustment. Each
        /// instrument picks its own parameter identifier from its feature support, so a source and
        /// destination of different families can read and write different identifiers.
        /// </summary>
        private static bool DoPostProcessingForParameters(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination)
        {
            bool changed = false;
            HIAInstrument hiaInstrumentDestination = (HIAInstrument)aiDestination;
            if (aiSource.Adjustments["E2EDynamicDirectionalityEnabled"] != null &&
                aiDestination.Adjustments["E2EDynamicDirectionalityEnabled"] != null &&
                aiDestination.Adjustments["E2EDynamicDirectionalityEnabled"].Position == 1)
            {
                ParamIdentifier sourceParamAddress = (ParamIdentifier)((aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.DDotM3Plus)) || aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.DirectionalMicDynamicPWR2) ? 8867 : 8423);
                ParamIdentifier destParamAddress = (ParamIdentifier)((aiDestination.Definition.SupportsAudiologyFeature(AudiologyFeature.DDotM3Plus)) || aiDestination.Definition.SupportsAudiologyFeature(AudiologyFeature.DirectionalMicDynamicPWR2) ? 8867 : 8423);

                HIAInstrument hiaInstrumentSource = (HIAInstrument)aiSource;
                //copy dynamic directionality dampening from source to destinaton
                if ((hiaInstrumentSource.GetParamDefinition(MemoryTypeID.Settings, sourceParamAddress, 0) != null) && (hiaInstrumentDestination.GetParamDefinition(MemoryTypeID.Settings, destParamAddress, 0) != null))
                {
                    foreach (IMemory memory in aiDestination.GetAllMemories())
                    {
                        // Only destination memories with a source memory at the same index are
                        // copied. The index is converted to a firmware memory type once and used
                        // for both reading and writing.
                        if (aiSource.GetMemory(memory.MemoryIndex) != null)
                        {
                            MemoryTypeID destMemIndex = CommonAdjustmentFunctions.GetFirmwareMemory(memory.MemoryIndex);
                            double sourceValue = hiaInstrumentSource.GetParamValue(destMemIndex, sourceParamAddress); //same memIndex is desired for source.
                            double prevDestValue = hiaInstrumentSource.GetParamValue(destMemIndex, sourceParamAddress);
                            changed |= (sourceValue != prevDestValue);
                            hiaInstrumentDestination.SetParamValue(destMemIndex, destParamAddress, sourceValue);
                        }
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Collects gesture adjustments from both instruments that are eligible for E2E, are not
        /// mute toggles and have an E2E adjustment, then sets that E2E adjustment to position 1 on
        /// each. The returned flag stays false because no comparison is made.
        /// </summary>
        private static bool DoPostProcessingForSpecialParameters(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination)
        {
            var changed = false;

            // Reset the E2E setting of each eligible gesture on both instruments
            var eligibleGestures = new IAudiologyInstrument[] { aiSource, aiDestination }
                .SelectMany(instrument => instrument.UserControlManager.GestureAdjustments)
                .Where(gesture => gesture.PositionAsUserControlFunction.IsEligibleForE2E()
                                  && !gesture.PositionAsUserControlFunction.IsMuteToggle()
                                  && gesture.E2EAdjustment != null);

            foreach (var gesture in eligibleGestures)
            {
                gesture.E2EAdjustment.Position = 1;
            }
            return changed;
        }

        /// <summary>
        /// Applies the PostProcessingAdjs positions in list order through SetPositionInternally.
        /// Destination adjustments that are missing or not HIAAdjustmentBase are skipped. The
        /// method returns true if any target position differed from the source.
        /// </summary>
        private static bool DoPostProcessingForAdjustments(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination)
        {
            var changed = false;

            foreach (var adjName in PostProcessingAdjs)
            {
                var source = aiSource.Adjustments[adjName]; 
                var target = aiDestination.Adjustments[adjName]  as HIAAdjustmentBase;
                if (target != null)
                {
                    changed |= target.Position != source.Position;
                    target.SetPositionInternally(source.Position);
                }
            }

            return changed;
        }

        /// <summary>
        /// Picks the destination acoustic option that best matches the source's connector, vent,
        /// tube size, earpiece and earbud. It returns false when all five already match the
        /// destination and true otherwise, even if no candidate was found and the option stays
        /// unchanged.
        /// </summary>
        private static bool SetAcousticOptionWithVent( IAudiologyInstrument aiDestination, Connector connector,
            ModelingVent modelingVent, string tubeSize, EarpieceType earPiece, EarbudType earBud )
        {
            // If nothing has changed, do nothing.
            if (connector == aiDestination.Model.AcousticOptionWithVent.ConnectorType &&
                modelingVent == aiDestination.Model.AcousticOptionWithVent.Vent &&
                tubeSize == aiDestination.Model.AcousticOptionWithVent.TubeSizeString &&
                earPiece == aiDestination.Model.AcousticOptionWithVent.EarpieceType &&
                earBud == aiDestination.Model.AcousticOptionWithVent.EarbudType)
            {
                return false;
            }
            HIAInstrument hiaInstrument = (HIAInstrument)aiDestination;
            AcousticOptionWithVent acouOpt = null;

            // CIC products search in up to three tiers: the currently selected acoustic plumbing
            // id, then the default category's default item id, then any plumbing. The first match
            // in the available list wins.
            if (aiDestination.Definition.AudiologyInstrumentConfig.ProductType == ProductType.CIC)
            {
                int selectedAcousticPlumbingId = aiDestination.Model.AcousticPlumbingItem.Id;
                int selectedAcousticPlumbingIdDefault = aiDestination.Model.AvailableAcousticPlumbingCategories.DefaultCategory.DefaultItem.Id;

                // ITC_Ultra ignores connector and tube size and matches only vent, plumbing,
                // earpiece and earbud.
                if (aiDestination.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.ITC_Ultra)
                {
                    // Then we need to search the available acoustic opts based on, apID, vent, earpiece, earbud. No connector.
                    var acouOptList1 = aiDestination.Model.AvailableAcousticOptionsWithVent.Where(
                        acousticOptionsCombo => acousticOptionsCombo.Vent == modelingVent
                                                && acousticOptionsCombo.AcousticPlumbingItem.Id == selectedAcousticPlumbingId
                                                && earPiece == acousticOptionsCombo.EarpieceType
                                                && earBud == acousticOptionsCombo.EarbudType);
                    if (acouOptList1.Count() > 0)
                    {
                        acouOpt = acouOptList1.First() as AcousticOptionWithVent;
                    }
                    else
                    {
                        var acouOptList2 = aiDestination.Model.AvailableAcousticOptionsWithVent.Where(
                            acousticOptionsCombo => acousticOptionsCombo.Vent == modelingVent
                                                    && acousticOptionsCombo.AcousticPlumbingItem.Id == selectedAcousticPlumbingIdDefault
                                                    && earPiece == acousticOptionsCombo.EarpieceType
                                                    && earBud == acousticOptionsCombo.EarbudType);
                        if (acouOptList2.Count() > 0)
                        {
                            acouOpt = acouOptList2.First() as AcousticOptionWithVent;
                        }
                        else
                        {
                            var acouOptList3 = aiDestination.Model.AvailableAcousticOptionsWithVent.Where(
                                acousticOptionsCombo => acousticOptionsCombo.Vent == modelingVent
                                                        && earPiece == acousticOptionsCombo.EarpieceType
                                                        && earBud == acousticOptionsCombo.EarbudType);
                            if (acouOptList3.Count() > 0)
                            {
                                acouOpt = acouOptList3.First() as AcousticOptionWithVent;
                            }
                        }
                    }
                }
                else
                {
                    // Other CIC shells require a real connector, and Connector.None raises
                    // AudiologyException before any search.
                    if (connector == Connector.None)
                    {
                        throw new AudiologyException(string.Format(
                            CultureInfo.InvariantCulture,
                            "In SetAcousticOptionWithVent, BTE cannot accept a Connector of None (instrument: {0})",
                            aiDestination.Definition.AudiologyInstrumentConfig.ToString()));
                    }

                    var acouOptList1 = aiDestination.Model.AvailableAcousticOptionsWithVent.Where(
                        acousticOptionsCombo => acousticOptionsCombo.Vent == modelingVent
                                                && acousticOptionsCombo.ConnectorType == connector
                                                && (tubeSize.Length > 0 ? acousticOptionsCombo.TubeSizeString == tubeSize : true)
                                                && acousticOptionsCombo.AcousticPlumbingItem.Id == selectedAcousticPlumbingId
                                                && earPiece == acousticOptionsCombo.EarpieceType
                                                && earBud == acousticOptionsCombo.EarbudType);
                    if (acouOptList1.Count() > 0)
                    {
                        acouOpt = acouOptList1.First() as AcousticOptionWithVent;
                    }
                    else
                    {
                        var acouOptList2 = aiDestination.Model.AvailableAcousticOptionsWithVent.Where(
                            acousticOptionsCombo => acousticOptionsCombo.Vent == modelingVent
                                                    && acousticOptionsCombo.ConnectorType == connector
                                                    && (tubeSize.Length > 0 ? acousticOptionsCombo.TubeSizeString == tubeSize : true)
                                                    && acousticOptionsCombo.AcousticPlumbingItem.Id == selectedAcousticPlumbingIdDefault
                                                    && earPiece == acousticOptionsCombo.EarpieceType
                                                    && earBud == acousticOptionsCombo.EarbudType);
                        if (acouOptList2.Count() > 0)
                        {
                            acouOpt = acouOptList2.First() as AcousticOptionWithVent;
                        }
                        else
                        {
                            var acouOptList3 = aiDestination.Model.AvailableAcousticOptionsWithVent.Where(
                                acousticOptionsCombo => acousticOptionsCombo.Vent == modelingVent &&
                                                        acousticOptionsCombo.ConnectorType == connector
                                                        && (tubeSize.Length > 0 ? acousticOptionsCombo.TubeSizeString == tubeSize : true)
                                                        && earPiece == acousticOptionsCombo.EarpieceType
                                                        && earBud == acousticOptionsCombo.EarbudType);
                            if (acouOptList3.Count() > 0)
                            {
                                acouOpt = acouOptList3.First() as AcousticOptionWithVent;
                            }
                        }
                    }
                }
            }
            else
            {
                // must be a BTE, only search on apID, vent. No connector,tubesize or earpiece/bud.

                var acouOptList4 = aiDestination.Model.AvailableAcousticOptionsWithVent.Where(
                    acousticOptionsCombo => acousticOptionsCombo.Vent == modelingVent);

                if (acouOptList4.Count() > 0)
                {
                    acouOpt = acouOptList4.First() as AcousticOptionWithVent;
                }
            }

            // When no tier finds a candidate, the destination keeps its existing acoustic option.
            if (acouOpt != null)
                aiDestination.Model.AcousticOptionWithVent = acouOpt;

            return true;
        }
    }
}
