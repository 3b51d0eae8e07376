/*
 * Runs blind target matches and best fits on a memory when its new environment calls for a special
 * rationale (non-acoustic or music MECO), and for the opposite instrument when that side is set to
 * receive streaming. DoProcessingForSpecialTargetRationales saves the global accessory streaming
 * microphone attenuation position. It then runs, in order, the non-acoustic best fit, the
 * receive-stream best fit on the other side and the music best fit, and finally writes the saved
 * position back. Every best fit goes through DoTargetMatch, which builds a target, runs
 * BestFitService with preferences taken from the variable provider and notifies NonAcousticStatus.
 * Opposite-side checks go through DoMemoryEnvironmentCheck, which yields null when there is no
 * other instrument or no memory at the same index.
 */
using System;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.NonAcoustic
{
    public class SpecialTargetMatchProcessor
    {
        /// <summary>
        /// Predicate run against the opposite instrument's memory at the given index;
        /// DoMemoryEnvironmentCheck calls it only after confirming that instrument and that memory
        /// exist, so implementations may dereference the memory directly.
        /// </summary>
        private delegate bool DoEnvironmentCheckDelegate(int memoryIndex, IAudiologyInstrument otherSideInstrument);

        /// <summary>
        /// Backing field for Log, filled on first access and then reused for every later call.
        /// </summary>
        private static IBasicLog _log;

        private static IBasicLog Log
        {
            get
            {
                if (_log == null)
                    _log = BasicLogManager.GetLogger(typeof(SpecialTargetMatchProcessor));

                return _log;
            }
        }

        /// <summary>
        /// When set, is notified each time a best fit has been executed.
        /// </summary>
        public static INonAcousticStatus NonAcousticStatus { get; set; }

        /// <summary>
        /// Executes blind target matches on a memory that has a memory environment
        /// that allows us to process a non-acoustic rationale OR a music meco rationale for the given instrument.
        /// </summary>
        /// <param name="memory">Indicates the target memory to be best fit</param>
        /// <param name="newEnvironment">The new environment that will be assigned to the memory during the memory load</param>
        /// <param name="isBinauralOperation">True if we are operating in a binaural state</param>
        public static void DoProcessingForSpecialTargetRationales(IMemory memory, MemoryEnvironment newEnvironment, bool isBinauralOperation)
        {
            // The operating instrument is the memory's parent. The provider fetched from its
            // services may be null, and each step below checks for null before using it.
            IAudiologyInstrument operatingInstrument = memory.ParentInstrument;
            INonAcousticTargetMatchVariableProvider targetVariableProvider = (INonAcousticTargetMatchVariableProvider) operatingInstrument.ExternalServices.GetService<INonAcousticTargetMatchVariableProvider>();

            // Captured before any best fit runs so it can be written back afterwards. When the
            // instrument has no such adjustment, 0 is saved and the restore step does nothing.
            int savedPosition = GetGlobalStreamingMicAttenuationPosition(operatingInstrument);

            // The three steps run in a fixed order: non-acoustic on this side, receive-stream on
            // the opposite side, then music on this side. Each decides on its own whether to act,
            // so none, some or all of them may run a best fit.
            BestFitNonAcousticMemoryIfNeeded(operatingInstrument, memory, newEnvironment, targetVariableProvider);

            // Only acts when not binaural; it works on the opposite instrument with that
            // instrument's own variable provider, not the one fetched above.
            DoBestFitOnReceiveStreamSideIfNeeded(operatingInstrument, memory, isBinauralOperation);

            DoBestFitMusicMemoryIfNeeded(operatingInstrument, memory, newEnvironment, targetVariableProvider);

            // Runs only after all best fits, so the attenuation position they leave behind is
            // replaced by the one captured at the start.
            RestoreGlobalStreamingMicAttenuationIfNecessary(operatingInstrument, savedPosition);
        }

        /// <summary>
        /// Reads the instrument-level accessory streaming microphone attenuation position, falling
        /// back to 0 when the adjustment is absent.
        /// </summary>
        private static int GetGlobalStreamingMicAttenuationPosition(IAudiologyInstrument ai)
        {
            IPositionAdjustment gAdjust = (IPositionAdjustment) ai.Adjustments["AccessoryStreamingMicrophoneAttenuation"];

            return gAdjust == null ? 0 : gAdjust.Position;
        }

        private static void RestoreGlobalStreamingMicAttenuationIfNecessary(IAudiologyInstrument ai, int savedPosition)
        {
            if (ai.Adjustments["AccessoryStreamingMicrophoneAttenuation"] != null)
            {
                ((IPositionAdjustment) ai.Adjustments["AccessoryStreamingMicrophoneAttenuation"]).Position = savedPosition;
            }
        }

        /// <summary>
        /// Decides whether a spatial hearing change needs a fresh target match on this side. A
        /// match is run only if both this memory and the star normal memory have
        /// SpatialHearingEnabled, and the environment is not None. The provider must also report
        /// the instrument ready.
        /// </summary>
        private static void DoBestFitOnSpatialHearingMemoryIfNeeded(IAudiologyInstrument instrument, IMemory memory, MemoryEnvironment newEnvironment, INonAcousticTargetMatchVariableProvider targetVariableProvider)
        {
            IMemoryAdjustment memoryAdjustment = memory.Adjustments["SpatialHearingEnabled"];

            IMemoryAdjustment standardMemoryAdjustment = instrument.GetMemory(instrument.FindStarNormalMemoryIndex()).Adjustments["SpatialHearingEnabled"];

            // 1 when the current instrument state supports spatial hearing for the new
            // environment, else 0. For example, support gives 1; if the star normal memory's
            // SpatialHearingEnabled position is 0, the values differ and the match runs.
            int unapplied = CommonAdjustmentFunctions.Tesla.DoesCurrentInstrumentStateSupportSpatialHearing(instrument, newEnvironment) ? 1 : 0;

            if (memoryAdjustment != null && standardMemoryAdjustment != null && unapplied != ((IPositionAdjustment) standardMemoryAdjustment).Position && newEnvironment != MemoryEnvironment.None && targetVariableProvider != null && targetVariableProvider.GetIsInstrumentReady(instrument.Side))
            {
                DoTargetMatch(instrument, memory, newEnvironment, targetVariableProvider, instrument.Side);
            }
        }

        /// <summary>
        /// Checks environment for music and then does a blind target match on memories that are in special rationale environments for dedicated music.
        /// </summary>
        /// <param name="instrument">The instrument being operated upon.</param>
        /// <param name="memory">Indicates the target memory to be best fit</param>
        /// <param name="newEnvironment">The new environment that will be assigned to the memory during the memory load</param>
        /// <param name="targetVariableProvider">The target Variable Provider to use for the new target and best fit</param>
        /// <returns>True if a target match occurred, false otherwise</returns>
        private static bool DoBestFitMusicMemoryIfNeeded(IAudiologyInstrument instrument, IMemory memory, MemoryEnvironment newEnvironment, INonAcousticTargetMatchVariableProvider targetVariableProvider)
        {
            Side instrumentSide = instrument.Side;
            bool targetMatchOccurred = false;

            // All three must hold: the instrument supports the MusicMeco feature and the
            // environment is music MECO, a provider exists, and it reports this side ready. After
            // a match, adjustments for this memory index are synced with its per-memory
            // parameters, whether or not a target was produced.
            if (IsMusicMecoEnvironment(newEnvironment, instrument) && targetVariableProvider != null && targetVariableProvider.GetIsInstrumentReady(instrumentSide))
            {
                targetMatchOccurred = DoTargetMatch(instrument, memory, newEnvironment, targetVariableProvider, instrumentSide);

                ((HIAInstrument)instrument).SyncAdjustmentsWithUntrustedParametersPerMemory(memory.MemoryIndex);
            }
            else
            {
                Log.Info("Skipping Memory Target Match because the newEnvironment is a dedicated music environment, we don't have a valid variable provider, or the aid doesn't support dedicated music");
            }

            return targetMatchOccurred;
        }

        /// <summary>
        /// Checks if the opposite side memory environment is set to ReceiveStream and we are not in binaural state. Then does target match best fit if true.
        /// </summary>
        /// <param name="instrument">The instrument operating operation.</param>
        /// <param name="memory">Refers to the memory on the operating instrument.</param>
        /// <param name="isBinauralOperation">True if we are operating in a binaural state.</param>
        /// <returns>True if a target match occurred, false otherwise</returns>
        private static bool DoBestFitOnReceiveStreamSideIfNeeded(IAudiologyInstrument instrument, IMemory memory, bool isBinauralOperation)
        {
            // In binaural operation this step is skipped entirely and false is returned.
            if (!isBinauralOperation)
            {
                bool? handleReceiveStream = IsOppositeSideMemoryEnvironmentSetToReceiveStream(instrument, memory.MemoryIndex);

                // A null result (no opposite instrument, or no memory at that index) is treated
                // the same as false.
                if (handleReceiveStream.HasValue && handleReceiveStream.Value == true)
                {
                    IAudiologyInstrument otherSide = GetOppositeSideInstrument(instrument);
                    // The memory at the same index on the other side is the one matched, using its
                    // current environment rather than a new one.
                    IMemory otherSideMemory = otherSide.GetMemory(memory.MemoryIndex);

                    if (otherSideMemory != null)
                    {
                        Side otherSideSide = otherSide.Side;
                        var variableProvider = (INonAcousticTargetMatchVariableProvider) otherSide.ExternalServices.GetService<INonAcousticTargetMatchVariableProvider>();
                        // The other side's linked memories are copied and cleared for the duration
                        // of the match. The finally block adds them back, so the list is restored
                        // even if the match throws.
                        var currentLinkedMemories = new System.Collections.Generic.List<IMemory>(otherSide.Memories.LinkedMemories);

                        otherSide.Memories.LinkedMemories.Clear();

                        try
                        {
                            return DoTargetMatch(otherSide, otherSideMemory, otherSideMemory.MemoryEnvironment, variableProvider, otherSideSide);
                        }
                        finally
                        {
                            otherSide.Memories.LinkedMemories.AddRange(currentLinkedMemories);
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks environment for non-acoustic output and then does a blind target match.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <param name="memory">Indicates the target memory to be best fit</param>
        /// <param name="newEnvironment">The new environment that will be assigned to the memory during the memory load</param>
        /// <param name="targetVariableProvider">The target variable provider.</param>
        /// <returns>True if a target match occurred, false otherwise</returns>
        private static bool BestFitNonAcousticMemoryIfNeeded(IAudiologyInstrument instrument, IMemory memory, MemoryEnvironment newEnvironment, INonAcousticTargetMatchVariableProvider targetVariableProvider)
        {
            Side instrumentSide = instrument.Side;
            bool targetMatchOccurred = false;

            // Requires the NonAcousticEnvironments feature and a non-acoustic environment, a
            // non-null provider and a ready instrument on this side; otherwise only a log entry is
            // written and false is returned.
            if (IsNonAcousticEnvironment(newEnvironment, instrument) && targetVariableProvider != null && targetVariableProvider.GetIsInstrumentReady(instrumentSide))
            {
                targetMatchOccurred = DoTargetMatch(instrument, memory, newEnvironment, targetVariableProvider, instrumentSide);

                // OCL plus rules are applied after the match attempt even when DoTargetMatch
                // returned false because no target could be built.
                DoOclPlusRules(instrument, memory);
            }
            else
            {
                Log.Info("Skipping Memory Target Match because the newEnvironment is an acoustic environment, we don't have a valid variable provider, or the aid doesn't support non-acoustic output");
            }

            return targetMatchOccurred;
        }

        /// <summary>
        /// Builds a blind target for the environment and, when one exists, best fits the memory to
        /// it. Returns true only when a best fit actually ran.
        /// </summary>
        static bool DoTargetMatch(IAudiologyInstrument instrument, IMemory memory, MemoryEnvironment newEnvironment, INonAcousticTargetMatchVariableProvider targetVariableProvider, Side instrumentSide)
        {
            bool targetMatchOccurred = false;

            Target blindTarget;
            // Music MECO environments use the special-rationales formula through
            // TargetVariableProviderService, except for the product family named in the check.
            // That family, like every other environment, uses GetTarget with the provider's own
            // formula.
            if(newEnvironment.IsMusicMECOEnvironment() && !instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsPelvitixMedBoneProductFamily())
            {
                blindTarget = TargetVariableProviderService.GetTarget(instrument, memory.MemoryIndex, newEnvironment, FittingFormula.SpecialRationales, targetVariableProvider);
                
            }
            else
            {
                blindTarget = GetTarget(instrument, memory.MemoryIndex, newEnvironment, targetVariableProvider);
            }
            // A null target means no provider, no instrument or no valid audiogram for this side
            // and formula (see GetTarget).
            if (blindTarget != null)
            {
                Log.Info("Starting a target match due to environment change");

                BestFitService bfService = new BestFitService();

                // Preferences are rebuilt on each call from the provider, and the other side's
                // audiogram is passed along with them.
                bfService.BestFitMemory(
                    instrument,
                    blindTarget,
                    memory.MemoryIndex,
                    GetBestFitPreferences(targetVariableProvider, instrumentSide),
                    targetVariableProvider.GetOtherSideAudiogram(instrumentSide),
                    false);
                
                // NonAcousticStatus is optional; when set, it is told about each completed best
                // fit.
                if (NonAcousticStatus != null)
                {
                    NonAcousticStatus.ExecutedBestFit();
                }

                targetMatchOccurred = true;

                Log.Info("Ending a target match due to an environment change");
            }
            else
            {
                // Without a target no best fit happens. Instead, the memory is flagged so its gain
                // targets are recomputed, and its music MECO gain targets are refreshed
                // immediately.
                memory.DoGainTargetsNeedUpdate = true;
                memory.UpdateMusicMECOGainTargets();

                Log.Info(
                    "Target match is not processing due to a null target. This is most likely because there isn't a valid audiogram within the TargetManager object.");
            }

            return targetMatchOccurred;
        }

        /// <summary>
        /// When the instrument's WidebandOCLPlusEnabled adjustment exists and sits at position 1,
        /// every channel of the memory gets its MaxOutput set to the maximum. In any other state,
        /// nothing changes.
        /// </summary>
        static void DoOclPlusRules(IAudiologyInstrument instrument, IMemory memory)
        {
            IInstrumentAdjustment wQAdjust = instrument.Adjustments["WidebandOCLPlusEnabled"];

            if (wQAdjust != null && ((IPositionAdjustment) wQAdjust).Position == 1)
            {
                foreach (IChannel channel in memory.Channels)
                {
                    ((IMinMaxMeasurableAdjustment) channel.Adjustments["MaxOutput"]).SetToMax();
                }
            }
        }

        static BestFitPreferences GetBestFitPreferences(INonAcousticTargetMatchVariableProvider targetVariableProvider, Side instrumentSide)
        {
            // Only the average-level target is weighted (1); loud and soft get 0. Simple
            // optimization is used, and the experience manager level is left unchanged. The
            // remaining values come from the provider for this side.
            return new BestFitPreferences()
            {
                LoudTargetWeight = 0,
                AverageTargetWeight = 1,
                SoftTargetWeight = 0,
                BestFitType = BestFitType.SimpleOptimization,
                ExperienceManagerLevelChangeType = ExperienceManagerChangeType.NoChange,
                DesiredReserveGain = targetVariableProvider.GetDesiredReserveGain(instrumentSide),
                IncludeMaxOutput = targetVariableProvider.IncludeMaxOutput,
                DefaultDigitalVCRange = targetVariableProvider.GetDefaultDigitalVCRange(instrumentSide),
                ExperienceManagerLevel = targetVariableProvider.GetExperienceManagerLevel(instrumentSide),
                PediatricGroup = targetVariableProvider.GetPediatricGroup(instrumentSide),
                BestFitFitting = targetVariableProvider.GetBestFitFitting(instrumentSide),
                TargetFit = true,
                IsNonAcousticTargetMatchFromEnvironmentSet = true
            };
        }

        /// <summary>
        /// Produces the target a memory would have in the normal acoustic environment; the index
        /// passed is used as the memory index when building creation parameters.
        /// </summary>
        public static Target GetAcousticTarget(IAudiologyInstrument instrument, int starNormalMemoryIndex, INonAcousticTargetMatchVariableProvider targetVariableProvider)
        {
            Log.Info("Generating an acoustic target.");

            return GetTarget(instrument, starNormalMemoryIndex, MemoryEnvironment.NormalAcoustic, targetVariableProvider);
        }

        public static Target GetTarget(IAudiologyInstrument instrument, int memoryIndex, MemoryEnvironment newMemoryEnvironment, INonAcousticTargetMatchVariableProvider targetVariableProvider)
        {
            // Either argument being null yields a null target.
            if (targetVariableProvider != null && instrument != null)
            {
                Side instrumentSide = instrument.Side;
                FittingFormula fitting = targetVariableProvider.GetFittingFormula(instrumentSide);

                // Nothing is built unless the audiogram is valid for this side under the
                // provider's fitting formula.
                if (targetVariableProvider.Audiogram.Valid(instrumentSide, fitting))
                {
                    // A fresh target manager is created and initialised from the provider on each
                    // call, so no target state carries over between calls.
                    TargetManager blindTargetManager = new TargetManager(false);
                    TargetVariableProviderService.InitializeTargetManagerFromTargetVariableProvider(targetVariableProvider, fitting, instrumentSide, blindTargetManager);

                    // Whether binaural correction applies depends on the side the fitting
                    // supports, as reported by the provider.
                    bool isBinauralCorrectionToBeApplied = instrument.IsBinauralCorrectionToBeAppliedToTarget(targetVariableProvider.FittingSupportedSide);
                    TargetCreationParameters tcp = instrument.ConstructTargetCreationParameters(memoryIndex, isBinauralCorrectionToBeApplied);
                    // The environment is overwritten with the one being assigned, so the target
                    // reflects the incoming environment rather than whatever the creation
                    // parameters were built with.
                    tcp.MemoryEnvironment = newMemoryEnvironment;

                    Target blindTarget = blindTargetManager.GetTarget(tcp);

                    // The target mode is aligned with the provider's view mode, and Refresh is
                    // called after each change. For example, a Peak target with an RMS view
                    // becomes Rms; a target already matching the view is left as is.
                    if (blindTarget.Mode == TargetMode.Peak && targetVariableProvider.ViewMode == ViewMode.RMS)
                    {
                        blindTarget.Mode = TargetMode.Rms;
                        blindTarget.Refresh();
                    }
                    else if (blindTarget.Mode == TargetMode.Rms && targetVariableProvider.ViewMode == ViewMode.Peak)
                    {
                        blindTarget.Mode = TargetMode.Peak;
                        blindTarget.Refresh();
                    }

                    return blindTarget;
                }
            }
            return null;
        }

        private static IOtherInstrumentProvider GetOtherInstrumentProvider(IAudiologyInstrument instrument)
        {
            return instrument.ExternalServices.GetService<IOtherInstrumentProvider>();
        }

        private static IAudiologyInstrument GetOppositeSideInstrument(IAudiologyInstrument instrument)
        {
            IOtherInstrumentProvider otherSideProvider = GetOtherInstrumentProvider(instrument);

            // Null when the instrument's services offer no IOtherInstrumentProvider.
            return otherSideProvider != null ? otherSideProvider.GetOtherInstrument(instrument) : null;
        }

        /// <summary>
        /// Runs the check only when an opposite instrument exists and has a memory at the same
        /// index; otherwise it returns null, so callers can tell an unknown result from false.
        /// </summary>
        private static bool? DoMemoryEnvironmentCheck(DoEnvironmentCheckDelegate environmentCheck, int memoryIndex, IAudiologyInstrument instrument)
        {
            IAudiologyInstrument otherInstrument = GetOppositeSideInstrument(instrument);

            if (otherInstrument != null && otherInstrument.GetMemory(memoryIndex) != null)
            {
                return environmentCheck(memoryIndex, otherInstrument);
            }
            else
            {
                return null;
            }
        }

        private static bool? IsOppositeSideMemoryAcoustic(IAudiologyInstrument instrument, int memoryIndex)
        {
            return DoMemoryEnvironmentCheck((memoryIndexToCheck, otherSideInstrument) =>
                {
                    // True when the opposite memory's environment is not a non-acoustic one.
                    return !otherSideInstrument.GetMemory(memoryIndexToCheck).MemoryEnvironment.IsNonAcousticEnvironment();
                },
                memoryIndex,
                instrument);
        }

        private static bool? IsOppositeSideMemoryEnvironmentSetToReceiveStream(IAudiologyInstrument instrument, int memoryIndex)
        {
            return DoMemoryEnvironmentCheck((memoryIndexToCheck, otherSideInstrument) =>
                {
                    IMemory otherSideMemory = otherSideInstrument.GetMemory(memoryIndexToCheck);
                    // The environment is wrapped with its name so its environment type can be
                    // read; the check passes only for the ReceiveStreamingOffsets type.
                    EnvironmentItem memoryEnvironment = new EnvironmentItem(otherSideMemory.MemoryEnvironment, otherSideMemory.MemoryEnvironment.ToString());

                    return memoryEnvironment.MemoryEnvironmentType == MemoryEnvironmentType.ReceiveStreamingOffsets;
                },
                memoryIndex,
                instrument);
        }

        /// <summary>
        /// The instrument must support non-acoustic environments and the environment itself must be
        /// non-acoustic; failing either gives false.
        /// </summary>
        private static bool IsNonAcousticEnvironment(MemoryEnvironment targetMemoryEnvironment, IAudiologyInstrument instrument)
        {
            return instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.NonAcousticEnvironments) && targetMemoryEnvironment.IsNonAcousticEnvironment();
        }

        /// <summary>
        /// Same pattern as the non-acoustic check, using the MusicMeco feature and the music MECO
        /// environment test.
        /// </summary>
        private static bool IsMusicMecoEnvironment(MemoryEnvironment targetMemoryEnvironment, IAudiologyInstrument instrument)
        {
            return instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MusicMeco) && targetMemoryEnvironment.IsMusicMECOEnvironment();

        }

        /// <summary>
        /// Determines if the target on process is a MusicMeco or NonAcousticEnvironment type of target.
        /// </summary>
        /// <param name="targetMemoryEnvironment">Memory environment on parameter process</param>
        /// <param name="instrument">Instrument under operation</param>
        /// <returns><c>true</c> if the target matched on process is either a MusicMeco or NonAcousticEnvironment type, <c>false</c> otherwise</returns>
        internal static bool IsTargetMatchedOnProcess(MemoryEnvironment targetMemoryEnvironment, IAudiologyInstrument instrument)
        {
            // True when either special rationale applies to this environment on this instrument,
            // matching the conditions under which the non-acoustic and music steps of
            // DoProcessingForSpecialTargetRationales proceed, apart from their provider checks.
            return IsNonAcousticEnvironment(targetMemoryEnvironment, instrument) || IsMusicMecoEnvironment(targetMemoryEnvironment, instrument);
        }
    }
}
