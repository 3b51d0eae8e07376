/*
 * Runs a timed, stepwise gain acclimatization on a Tatra instrument. Two locked adjustments hold
 * the mode (off, on, paused) and the per-step duration. Firmware parameters hold one gain offset
 * per DSP channel, six vector-step increments per channel, a step counter and a time stamp.
 * Offsets come from XML tables chosen by channel count, start level and pure-tone average on
 * generation 1 instruments, or from an experience-level change curve on generation 2 instruments.
 * Progress, remaining time and state are derived from the step counter and time stamp. Best-fit
 * handling snapshots all of this into a token before the fit and restores it, fully or partly,
 * afterwards.
 */
namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.AutoAcclimatization
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;
    using Adjustments;
    using TaperLookup;
    using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
    using Zenrovio.Hia.Audiology.FeatureNotification;
    using Zenrovio.Hia.Audiology.Feature.Common;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
    using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
    using Zenrovio.Hia.Audiology.InternalProviders;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
    using Zenrovio.Hia.Audiology;

    /// <summary>
    /// Subscribes itself in the constructor to adjustment-sync notifications, so Signal keeps both
    /// locked adjustments aligned with the instrument parameters.
    /// </summary>
    public abstract class AutoAccFeatureProviderBase<I> : IFeatureNotification<ISyncInstrumentAdjustmentsNotification>, IInstrumentAutoAcclimatizationProvider
        where I : TatraInstrument
    {
        /// <summary>
        /// Total duration is this many steps times the per-step duration; it matches the six
        /// vector-step parameters below. Declared as double so the duration products stay in
        /// floating point.
        /// </summary>
        private const double MAX_NUMBER_OF_STEPS = 6;
        /// <summary>
        /// Divisor that turns remaining hours into whole days, for example 25 hours gives 3 days.
        /// </summary>
        private const double NUMBER_OF_HOURS_PER_DAY = 10;

        private readonly LockedAdjustment<AutoAcclimatizationModeAdjustment> autoAcclimatizationModeAdj;
        private readonly LockedAdjustment<AutoAccDurationAdjustment> autoAcclimatizationDurationAdj;

        /// <summary>
        /// Filled lazily by VectorStepParameters; read it only through that property.
        /// </summary>
        private readonly IList<ParamIdentifier> _vectorStepParameters = new List<ParamIdentifier>();
        /// <summary>
        /// Static fields of a generic class are separate for each closed type, so each instrument
        /// type argument gets its own cache, keyed by the serialized type.
        /// </summary>
        private static readonly Dictionary<Type, System.Xml.Serialization.XmlSerializer> _xmlSerializerCache = new Dictionary<Type, System.Xml.Serialization.XmlSerializer>();

        /// <summary>
        /// Set by CreateSaveToken during RespondToPreBestFitRules, then consumed and cleared by
        /// RespondToPostBestFitRules.
        /// </summary>
        private BestFitSaveToken _bestFitSaveToken = null;

        public AudiologyAdjustmentOption SelectedTotalDurationOption
        {
            get
            {
                var currentPosition = this.autoAcclimatizationDurationAdj.Position;
                // The display string is the performance string at the current position, so
                // positions and strings must stay index-aligned.
                var optionString = this.autoAcclimatizationDurationAdj.PerformanceStringList[currentPosition];

                var selectedOption = new AudiologyAdjustmentOption
                {
                    DisplayString = optionString,
                    Position = currentPosition,
                };

                return selectedOption;
            }

            set
            {
                // Only Position is used; a DisplayString on the incoming option is ignored.
                this.autoAcclimatizationDurationAdj.SetPositionWithLock(value.Position);
            }
        }

        public IEnumerable<AudiologyAdjustmentOption> TotalDurationOptions
        {
            get
            {
                // Positions are assigned in list order starting at 0, matching the index that
                // SelectedTotalDurationOption uses.
                var count = 0;
                var optionStrings = this.autoAcclimatizationDurationAdj.PerformanceStringList;

                foreach (var optionString in optionStrings)
                {
                    var option = new AudiologyAdjustmentOption()
                    {
                        DisplayString = optionString,
                        Position = count,
                    };

                    yield return option;
                    count++;
                }
            }
        }

        public int TimeRemainingInDays
        {
            get
            {
                // Any positive remaining time up to one 10-hour day reports as 1 day. For example,
                // 7.5 hours returns 1 instead of rounding down.
                if (this.TotalTimeRemainingInHours > 0 && this.TotalTimeRemainingInHours <= AutoAccFeatureProviderBase<I>.NUMBER_OF_HOURS_PER_DAY)
                {
                    return 1;
                }

                // Hours are first rounded, with halves going up, and then the ceiling of days is
                // taken. For example, 23.4 h rounds to 23, 23/10 = 2.3 and the result is 3. A
                // remaining time of 0 gives 0 days.
                var rawNumberOfDays = Math.Ceiling(Convert.ToDouble(Math.Round(this.TotalTimeRemainingInHours, MidpointRounding.AwayFromZero), CultureInfo.InvariantCulture) / AutoAccFeatureProviderBase<I>.NUMBER_OF_HOURS_PER_DAY);

                var castDays = Convert.ToInt32(rawNumberOfDays, CultureInfo.InvariantCulture);

                return castDays;
            }
        }

        private void SetTotalDurationOptionToDefault()
        {
            // Uses the taper's own default position and goes through the lock like every other
            // write to this adjustment.
            this.autoAcclimatizationDurationAdj.SetPositionWithLock(this.autoAcclimatizationDurationAdj.RawAdjustment.DefaultPosition);
        }

        private double DurationPerStepInHours
        {
            get
            {
                var selectedDurationPosition = this.autoAcclimatizationDurationAdj.Position;

                // Takes the unrounded taper value at the selected position and converts it with
                // the instrument-dependent scale factor, which is the same conversion applied to
                // the firmware time stamp.
                return AutoAccDurationHelperFunctions<AutoAccDurationAdjustment>.ApplyScaleFactorTo(this.autoAcclimatizationDurationAdj.RawAdjustment.TaperBeforeRounding[selectedDurationPosition], this.Instrument);
            }
        }

        /// <summary>
        /// For example, with a per-step duration of 20 hours the total is 6 × 20 = 120 hours.
        /// </summary>
        private double TotalDurationInHours => AutoAccFeatureProviderBase<I>.MAX_NUMBER_OF_STEPS * this.DurationPerStepInHours;

        /// <summary>
        /// Elapsed time is the scaled firmware time stamp plus whole completed steps. For example,
        /// step counter 2, 20 h per step and a scaled stamp of 5 give 45 h.
        /// </summary>
        private double TotalTimeElapsedInHours
        {
            get
            {
                var instrument = this.Instrument;

                var rawStepCounter = instrument.GetParamValue(MemoryTypeID.OTTONDefault, ParamIdentifier.SimpsonStepCounter, 0);
                var rawTimeStamp = instrument.GetParamValue(MemoryTypeID.OTTONDefault, ParamIdentifier.SimpsonTimeStamp, 0);

                var scaledTimeStamp = AutoAccDurationHelperFunctions<AutoAccDurationAdjustment>.ApplyScaleFactorTo(rawTimeStamp, this.Instrument);

                return scaledTimeStamp + rawStepCounter * this.DurationPerStepInHours;
            }
        }

        private double TotalTimeRemainingInHours
        {
            get
            {
                var timeRemaining = this.TotalDurationInHours - this.TotalTimeElapsedInHours;

                // An elapsed time beyond the total returns the full duration, not a negative
                // value. For example, 130 h elapsed of 120 gives 120.
                // CurrentAutoAcclimatizationState then reports Setup, because remaining equals
                // total.
                if (timeRemaining < 0)
                {
                    return this.TotalDurationInHours;
                }

                return timeRemaining;
            }
        }

        private IList<ParamIdentifier> VectorStepParameters
        {
            get
            {
                // The order matters. Index j here pairs with index j of the gain-increment arrays
                // and with column j of the token's VectorPositions.
                if (this._vectorStepParameters.Count == 0)
                {
                    this._vectorStepParameters.Add(ParamIdentifier.SimpsonVectorStep1);
                    this._vectorStepParameters.Add(ParamIdentifier.SimpsonVectorStep2);
                    this._vectorStepParameters.Add(ParamIdentifier.SimpsonVectorStep3);
                    this._vectorStepParameters.Add(ParamIdentifier.SimpsonVectorStep4);
                    this._vectorStepParameters.Add(ParamIdentifier.SimpsonVectorStep5);
                    this._vectorStepParameters.Add(ParamIdentifier.SimpsonVectorStep6);
                }

                return this._vectorStepParameters;
            }
        }

        /// <summary>
        /// Only 16 and 24 DSP bands have offset tables; any other count throws InvalidDataException
        /// before any file is touched.
        /// </summary>
        public AutoAcclimatizationGainOffsets ParseGainOffsetsXML(int maxDSPBands)
        {
            string xmlFileName;
            switch (maxDSPBands)
            {
                case 16:
                    xmlFileName = "AutoAcclimatizationGainOffsetsSixteenChannel.xml";
                    break;
                case 24:
                    xmlFileName = "AutoAcclimatizationGainOffsetsTwentyFourChannel.xml";
                    break;
                default:
                    throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "Auto acclimatization gain offsets are not defined for {0}-channel devices", maxDSPBands));
            }

            string xmlFilePath = Path.Combine(SDKAppSettings.ConfigPath, xmlFileName);

            // A missing file raises FileNotFoundException; reached from the constructor, it makes
            // construction fail.
            if (!File.Exists(xmlFilePath))
            {
                throw new FileNotFoundException($"Could not locate {xmlFileName}");
            }

            using (var stream = new FileStream(xmlFilePath, FileMode.Open, FileAccess.Read))
            {
                // The stream is opened read-only and disposed after deserialization, and the
                // serializer comes from the shared cache.
                return (AutoAcclimatizationGainOffsets)CreateDefaultXmlSerializer(typeof(AutoAcclimatizationGainOffsets))
                .Deserialize(stream);
            }
        }

        /// <summary>
        /// Loads a single increments table that does not depend on channel count; the same
        /// missing-file rule applies.
        /// </summary>
        public AutoAcclimatizationGainIncrements ParseGainIncrementsXML()
        {
            string xmlFileName = "AutoAcclimatizationGainIncrements.xml";
            string xmlFilePath = Path.Combine(SDKAppSettings.ConfigPath, xmlFileName);

            if (!File.Exists(xmlFilePath))
            {
                throw new FileNotFoundException($"Could not locate {xmlFileName}");
            }

            using (var stream = new FileStream(xmlFilePath, FileMode.Open, FileAccess.Read))
            {
                return (AutoAcclimatizationGainIncrements)CreateDefaultXmlSerializer(typeof(AutoAcclimatizationGainIncrements))
                .Deserialize(stream);
            }
        }

        /// <summary>
        /// Serializers built from an XmlTypeMapping are not reused by the framework the way
        /// XmlSerializer(Type) instances are, so this dictionary keeps one per type. A repeated
        /// call for the same type returns the stored instance.
        /// </summary>
        public static XmlSerializer CreateDefaultXmlSerializer(Type type)
        {
            if (AutoAccFeatureProviderBase<I>._xmlSerializerCache.TryGetValue(type, out XmlSerializer serializer))
            {
                return serializer;
            }

            var importer = new XmlReflectionImporter();
            var mapper = importer.ImportTypeMapping(type);
            var newSerializer = new XmlSerializer(mapper);
            // The assignment expression both stores the new serializer and yields it as the return
            // value.
            return AutoAccFeatureProviderBase<I>._xmlSerializerCache[type] = newSerializer;
        }

        /// <summary>
        /// Instrument must be set first, because the adjustment creation, IsGeneration2 and the
        /// offset-table channel count all read it. Generation 2 instruments never load the offset
        /// table, so AutoAccGainOffsetsGeneration1 stays null for them.
        /// </summary>
        protected AutoAccFeatureProviderBase(I instrument, IFeatureNotificationCenter<ISyncInstrumentAdjustmentsNotification> syncInstrumentAdjustmentNotificationCenter)
        {
            this.Instrument = instrument;

            var autoAcclimatizationModeTaper = new AutoAcclimatizationModeAdjustmentTaperLookup<TatraInstrument>(instrument);
            var autoAccDurationAdjTaper = AutoAccDurationHelperFunctions<AutoAccDurationAdjustment>.CreateAutoAccDurationTaper(instrument);

            // Both adjustments are registered on the instrument and wrapped with a change handler
            // that always returns false.
            this.autoAcclimatizationModeAdj = this.AddInstrumentAdjustment(instrument, new AutoAcclimatizationModeAdjustment(autoAcclimatizationModeTaper), (s, e) => false);
            this.autoAcclimatizationDurationAdj = this.AddInstrumentAdjustment(instrument, new AutoAccDurationAdjustment(autoAccDurationAdjTaper, enabled: false), (s, e) => false);

            syncInstrumentAdjustmentNotificationCenter.SubscribeToNotification(this);

            if (!this.IsGeneration2)
            {
                // Table choice uses the firmware's maximum DSP band count, not the count of
                // channels in memory 0.
                this.AutoAccGainOffsetsGeneration1 = this.ParseGainOffsetsXML(this.Instrument.Model.FrequencySetProvider.MaxFirmwareDSPBands);
            }

            this.AutoAccGainIncrements = this.ParseGainIncrementsXML();
        }

        private I Instrument { get; }

        private bool IsGeneration2 => this.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ExperienceLevelGeneration2);

        /// <summary>
        /// Returns one offset per DSP channel; callers index it from 0 to DSPChannelCount - 1.
        /// Generation 1 looks up the table by the channel count of memory 0, the start level and
        /// the bucketed pure-tone average.
        /// </summary>
        private double[] GetAutoAccGainOffsets(int level)
        {
            if (this.IsGeneration2)
            {
                return this.CalculateGainOffsetsGeneration2(levelValue: level);
            }
            else
            {
                //  For Generation 1
                return this.AutoAccGainOffsetsGeneration1.SpecificGainOffsets(channelCount: this.Instrument.Memories[0].Channels.Count, startLevel: level, PTA: this.PureToneAverage);
            }
        }

        private double[] CalculateGainOffsetsGeneration2(int levelValue)
        {
            //  For now, since Auto-Acc Level in Generation 2 ranges in [0-1], then Value 0 corresponds to AccLevel1,
            //  and Value 1 corresponds to AccLevel2 (no mapping needed so far)

            var position = (levelValue == (int)AutoAcclimatizationStartLevel.One) ? ExperienceLevelGeneration2.MildExperience : ExperienceLevelGeneration2.ModerateExperience;

            // The curve holds the per-frequency change when going from HighExperience down to the
            // chosen level, sampled at the fixed target frequencies.
            var positionChangeCurve = ExperienceLevelGeneration2Calculator.GetPositionChangeCurve(ai: this.Instrument, oldLevel: ExperienceLevelGeneration2.HighExperience, newLevel: position, frequencies: AutoAccFeatureProviderBase<I>.TargetFrequencies);
            // Band edges for the offsets come from the STAR normal memory, while the output length
            // comes from DSPChannelCount.
            var indexSTAR = this.Instrument.FindStarNormalMemoryIndex();
            var memory = this.Instrument.GetMemory(indexSTAR);

            return Calculate_dB_Offsets(memory, positionChangeCurve);
        }

        private double[] Calculate_dB_Offsets(IMemory memory, Curve positionChangeCurve)
        {
            // Each band's offset is spread over all DSP channels of the channel with the same
            // index, written in consecutive slots.
            var numberOfBands = memory.Bands.Count;
            var all_dB_Offsets = new double[this.DSPChannelCount];

            var nextIndexToWrite = 0;

            for (var bandIndex = 0; bandIndex < numberOfBands; bandIndex++)
            {
                var lowFrequency = memory.Bands[bandIndex].LowFrequency;
                var highFrequency = memory.Bands[bandIndex].HighFrequency;

                // Frequencies on either band edge count as inside the band. If no curve frequency
                // falls in a band, Max on the empty sequence throws InvalidOperationException.
                var maxValueFound = positionChangeCurve.Keys.Where(freq => freq >= lowFrequency && freq <= highFrequency)
                                                .Select(freq => positionChangeCurve[freq])
                                                .Max();

                var numberOfDSPChannelsForBand = ((HIAChannel)memory.Channels[bandIndex]).DSPChannels.Length;

                if (maxValueFound != 0.0d)
                {
                    // The curve maximum is doubled and clamped to the range 0 to 12. For example,
                    // 4.5 gives 9, 7 gives 14 which becomes 12, and -1 gives -2 which becomes 0.
                    var dB_orBoth = maxValueFound * 2.0d;

                    if (dB_orBoth > 12.0d)
                    {
                        dB_orBoth = 12.0d;
                    }

                    if (dB_orBoth < 0.0d)
                    {
                        dB_orBoth = 0.0d;
                    }

                    for (int i = 0; i < numberOfDSPChannelsForBand; i++)
                    {
                        all_dB_Offsets[nextIndexToWrite + i] = dB_orBoth;
                    }
                }

                // The index advances even for zero-valued bands, whose slots stay 0, so later
                // bands land in the right DSP channels.
                nextIndexToWrite += numberOfDSPChannelsForBand;
            }

            return all_dB_Offsets;
        }

        private static int[] TargetFrequencies => Constants.DEFAULT_TARGET_FREQUENCIES_TESLA;

        private AutoAcclimatizationGainOffsets AutoAccGainOffsetsGeneration1 { get; }

        private AutoAcclimatizationGainIncrements AutoAccGainIncrements { get; }

        /// <summary>
        /// Registers the adjustment on the instrument and then wraps it. A null instrument
        /// registers nothing and returns null.
        /// </summary>
        protected LockedAdjustment<T> AddInstrumentAdjustment<T>(TatraInstrument instrument, T instrumentAdjustment, Func<int, int, bool> externalAdjustmentChangedHandler)
            where T : HIAInstrumentAdjustmentBase
        {
            if (instrument != null)
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(instrumentAdjustment, instrument);
                var lockedAdjustment = new LockedAdjustment<T>(instrumentAdjustment, externalAdjustmentChangedHandler);
                return lockedAdjustment;
            }

            return null;
        }

        /// <summary>
        /// Both adjustments re-read their positions from the instrument parameters, passing on the
        /// notification's Trusted flag.
        /// </summary>
        public void Signal(ISyncInstrumentAdjustmentsNotification notification)
        {
            this.autoAcclimatizationModeAdj.LockedSyncPositionWithParameters(notification.Trusted);
            this.autoAcclimatizationDurationAdj.LockedSyncPositionWithParameters(notification.Trusted);
        }

        public void RespondToPreBestFitRules(bool saveState, bool useFullState)
        {
            // Any earlier token is dropped first, so an Off instrument leaves no stale token for
            // RespondToPostBestFitRules.
            this._bestFitSaveToken = null;

            if (this.CurrentAutoAcclimatizationState != AutoAcclimatizationProgressState.Off)
            {
                if (saveState)
                {
                    // The snapshot has to come before the resets below, because it reads the live
                    // step counter, offsets and positions.
                    this.CreateSaveToken(useFullState);
                }

                this.ResetAutoAccFirmwareParameters();
                this.SetTotalDurationOptionToDefault();
                // Setting the start level also rewrites the offsets and increments for level One
                // through the SelectedStartLevel setter, after the zeroing above.
                this.SetStartLevelToDefault();
                this.autoAcclimatizationModeAdj.SetPositionWithLock((int)AutoAcclimatizationMode.AutoAccOff);
            }
        }

        public void CreateSaveToken(bool doFullRestore)
        {
            // The closest levels are computed now, while the mode is still on and the step counter
            // intact. Both depend on those values, and they are needed later for a partial
            // restore.
            this._bestFitSaveToken = new BestFitSaveToken
            {
                DoFullRestore = doFullRestore,
                DurationPosition = this.autoAcclimatizationDurationAdj.Position,
                ModePosition = this.autoAcclimatizationModeAdj.Position,
                StartLevel = this.SelectedStartLevel,
                ClosestExperienceManagerLevel = this.GetClosestExperienceManagerLevel(),
                ClosestExperienceLevelGeneration2 = this.GetClosestExperienceLevelGeneration2()
            };
            this.GetGainOffsetValues(this._bestFitSaveToken);
        }

        public void RespondToPostBestFitRules()
        {
            if (this._bestFitSaveToken != null)
            {
                // A full restore brings back mode, duration, start level and all firmware values.
                // A partial restore only moves the experience-level adjustment to the level
                // matching the saved progress.
                if (this._bestFitSaveToken.DoFullRestore)
                {
                    this.RestoreToken();
                }
                else
                {
                    if (IsGeneration2)
                    {
                        // On generation 2 the same adjustment is set from the generation 2 level
                        // cast to an int.
                        this.Instrument.Adjustments["ExperienceManagerLevel"].Position = (int)this._bestFitSaveToken.ClosestExperienceLevelGeneration2;
                    }
                    else
                    {
                        //  For Generation 1
                        this.Instrument.Adjustments["ExperienceManagerLevel"].Position = (int)this._bestFitSaveToken.ClosestExperienceManagerLevel;
                    }
                }
            }

            // The token is cleared whether or not it was used, so a second call does nothing.
            this._bestFitSaveToken = null;
        }

        public void RestoreToken()
        {
            if (this._bestFitSaveToken != null)
            {
                var token = this._bestFitSaveToken;

                this.autoAcclimatizationModeAdj.SetPositionWithLock(token.ModePosition);
                this.autoAcclimatizationDurationAdj.SetPositionWithLock(token.DurationPosition);

                // The start level setter writes the table offsets for the level.
                // RestoreGainOffsetValues runs afterwards so the saved firmware values win;
                // reversing the two would leave table values in place.
                this.SelectedStartLevel = token.StartLevel;
                this.RestoreGainOffsetValues(token);
            }
        }

        public void ClearAutoAcclimatizationData()
        {
            // Zeros the offsets, increments, step counter and time stamp without changing the mode
            // or duration.
            this.ResetAutoAccFirmwareParameters();
        }

        public void StopAutoAcclimatization()
        {
            // When Off, nothing happens. When Completed, the gain rollback is skipped and the
            // method only switches the mode off and refreshes music memories.
            if (this.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Off)
            {
                return;
            }

            if (this.CurrentAutoAcclimatizationState != AutoAcclimatizationProgressState.Completed)
            {
                // The still-applied offsets are taken out of the final settings, then the channel
                // gain adjustments, the adjacent-channel constraint and the band adjustments are
                // re-derived in every memory.
                this.Instrument.SubtractGainOffsetsFromFinalSettingsOnStopAutoAcc(this.DSPChannelCount);

                foreach (var memory in this.Instrument.GetAllMemories())
                {
                    foreach (HIAChannel channel in memory.Channels)
                    {
                        HIAInstrumentBuilder.ReflectChannelGainAdjustments(channel, false);
                    }

                    memory.ApplyAdjacentChannelConstraint();
                    foreach (HIAAdjustmentBase adjustment in memory.Bands.Select(b => b.Adjustment).OfType<HIAAdjustmentBase>())
                    {
                        adjustment.SyncPositionWithParameters(true);
                    }
                }

                this.Instrument.FireParameterDataChanged();
                // This has to run before the reset and before the mode goes off: the closest level
                // reads the step counter and needs the modeling offsets, which are null when off.
                this.SnapToClosestExperienceMgrLevelCurve();
                this.ResetAutoAccFirmwareParameters();
                this.SetTotalDurationOptionToDefault();
                // As elsewhere, this rewrites the level One offsets and increments after the
                // reset.
                this.SetStartLevelToDefault();
            }

            this.autoAcclimatizationModeAdj.SetPositionWithLock((int)AutoAcclimatizationMode.AutoAccOff);
            this.RefreshMusicMemories();
        }

        private ExperienceManagerLevel GetClosestExperienceManagerLevel()
        {
            // Generation 2 instruments and an inactive feature both return Experienced.
            if (this.IsGeneration2)
            {
                return ExperienceManagerLevel.Experienced;
            }

            //  For Generation 1
            if (this.GetCurrentModelingOffsetsIfAutoAccIsOn() == null)
            {
                return ExperienceManagerLevel.Experienced;
            }

            // Maps the step counter (0 to 6) to a level. For example, start level One at step 3
            // gives Familiar, while the other start level reaches Experienced from step 4. A
            // counter outside 0 to 6 throws KeyNotFoundException.
            var levelByStep = new Dictionary<int, ExperienceManagerLevel>();

            if (this.SelectedStartLevel == AutoAcclimatizationStartLevel.One)
            {
                levelByStep.Add(0, ExperienceManagerLevel.Inexperienced);
                levelByStep.Add(1, ExperienceManagerLevel.Inexperienced);
                levelByStep.Add(2, ExperienceManagerLevel.Familiar);
                levelByStep.Add(3, ExperienceManagerLevel.Familiar);
                levelByStep.Add(4, ExperienceManagerLevel.Familiar);
                levelByStep.Add(5, ExperienceManagerLevel.Experienced);
                levelByStep.Add(6, ExperienceManagerLevel.Experienced);
            }
            else
            {
                levelByStep.Add(0, ExperienceManagerLevel.Familiar);
                levelByStep.Add(1, ExperienceManagerLevel.Familiar);
                levelByStep.Add(2, ExperienceManagerLevel.Familiar);
                levelByStep.Add(3, ExperienceManagerLevel.Familiar);
                levelByStep.Add(4, ExperienceManagerLevel.Experienced);
                levelByStep.Add(5, ExperienceManagerLevel.Experienced);
                levelByStep.Add(6, ExperienceManagerLevel.Experienced);
            }

            return levelByStep[this.GetStepCounter()];
        }

        /// <summary>
        /// Mirrors GetClosestExperienceManagerLevel with generation 2 levels. Non-generation-2
        /// instruments get Unknown, and an inactive feature gets HighExperience.
        /// </summary>
        private ExperienceLevelGeneration2 GetClosestExperienceLevelGeneration2()
        {
            if (!this.IsGeneration2)
            {
                return ExperienceLevelGeneration2.Unknown;
            }

            if (this.GetCurrentModelingOffsetsIfAutoAccIsOn() == null)
            {
                return ExperienceLevelGeneration2.HighExperience;
            }

            var levelByStep = new Dictionary<int, ExperienceLevelGeneration2>();

            if (this.SelectedStartLevel == AutoAcclimatizationStartLevel.One)
            {
                levelByStep.Add(0, ExperienceLevelGeneration2.MildExperience);
                levelByStep.Add(1, ExperienceLevelGeneration2.MildExperience);
                levelByStep.Add(2, ExperienceLevelGeneration2.ModerateExperience);
                levelByStep.Add(3, ExperienceLevelGeneration2.ModerateExperience);
                levelByStep.Add(4, ExperienceLevelGeneration2.ModerateExperience);
                levelByStep.Add(5, ExperienceLevelGeneration2.HighExperience);
                levelByStep.Add(6, ExperienceLevelGeneration2.HighExperience);
            }
            else
            {
                levelByStep.Add(0, ExperienceLevelGeneration2.ModerateExperience);
                levelByStep.Add(1, ExperienceLevelGeneration2.ModerateExperience);
                levelByStep.Add(2, ExperienceLevelGeneration2.ModerateExperience);
                levelByStep.Add(3, ExperienceLevelGeneration2.ModerateExperience);
                levelByStep.Add(4, ExperienceLevelGeneration2.HighExperience);
                levelByStep.Add(5, ExperienceLevelGeneration2.HighExperience);
                levelByStep.Add(6, ExperienceLevelGeneration2.HighExperience);
            }

            return levelByStep[this.GetStepCounter()];
        }

        private void SnapToClosestExperienceMgrLevelCurve()
        {
            if (this.IsGeneration2)
            {
                // Generation 2 stores Experienced in the old field and the closest level in the
                // generation 2 field. The shared adjustment is then resynced from these
                // parameters.
                var fittingMDA = (IFittingMdaV6)this.Instrument.FittingMDA;

                fittingMDA.ExperienceManagerLevel = (uint)ExperienceManagerLevel.Experienced;
                fittingMDA.ExperienceLevelGeneration2 = this.GetClosestExperienceLevelGeneration2();
                ((HIAAdjustmentBase)this.Instrument.Adjustments["ExperienceManagerLevel"]).SyncPositionWithParameters(true);
            }
            else
            {
                //  For Generation 1
                ((IFittingMdaV1)this.Instrument.FittingMDA).ExperienceManagerLevel = (uint)this.GetClosestExperienceManagerLevel();
                ((HIAAdjustmentBase)this.Instrument.Adjustments["ExperienceManagerLevel"]).SyncPositionWithParameters(true);
            }

        }

        public void StartAutoAcclimatization()
        {
            // The step counter and time stamp are zeroed before the offsets are written and the
            // mode goes on, so progress starts from nothing.
            this.ResetAutoAccLogParameters();
            this.SetOffsetAndIncrementParametersForSpecifiedLevel(this.SelectedStartLevel);
            this.autoAcclimatizationModeAdj.SetPositionWithLock((int)AutoAcclimatizationMode.AutoAccOnAndNotPaused);
        }

        /// <summary>
        /// Pause and resume only set the mode and do not check the current state.
        /// </summary>
        public void PauseAutoAcclimatization()
        {
            this.autoAcclimatizationModeAdj.SetPositionWithLock((int)AutoAcclimatizationMode.AutoAccOnAndPaused);
        }

        public void ResumeAutoAcclimatization()
        {
            this.autoAcclimatizationModeAdj.SetPositionWithLock((int)AutoAcclimatizationMode.AutoAccOnAndNotPaused);
        }

        public void ResetAutoAcclimatization()
        {
            // An active feature is forced to on and unpaused. An Off feature stays off while its
            // log, duration and start level are reset.
            if (this.CurrentAutoAcclimatizationState != AutoAcclimatizationProgressState.Off)
            {
                this.autoAcclimatizationModeAdj.SetPositionWithLock((int)AutoAcclimatizationMode.AutoAccOnAndNotPaused);
            }

            // Gain offsets are not zeroed here; the start level reset below rewrites them for
            // level One.
            this.ResetAutoAccLogParameters();
            this.SetTotalDurationOptionToDefault();
            this.SetStartLevelToDefault();
        }

        private void SetStartLevelToDefault()
        {
            this.SelectedStartLevel = AutoAcclimatizationStartLevel.One;
        }

        public AutoAcclimatizationProgressState CurrentAutoAcclimatizationState
        {
            get
            {
                var state = AutoAcclimatizationProgressState.Off;

                // Mode positions other than the three handled leave the state Off.
                switch ((AutoAcclimatizationMode)this.autoAcclimatizationModeAdj.Position)
                {
                    case AutoAcclimatizationMode.AutoAccOnAndNotPaused:

                        // Exact double comparisons decide the state. Remaining equal to total
                        // means Setup, which includes the overshoot case; exactly 0 means
                        // Completed; any other positive value means InProgress.
                        if (this.TotalTimeRemainingInHours == this.TotalDurationInHours)
                        {
                            state = AutoAcclimatizationProgressState.Setup;
                        }
                        else if (this.TotalTimeRemainingInHours == 0)
                        {
                            state = AutoAcclimatizationProgressState.Completed;
                        }
                        else if (this.TotalTimeRemainingInHours > 0)
                        {
                            state = AutoAcclimatizationProgressState.InProgress;
                        }

                        break;

                    case AutoAcclimatizationMode.AutoAccOnAndPaused:
                        state = AutoAcclimatizationProgressState.Paused;
                        break;

                    case AutoAcclimatizationMode.AutoAccOff:
                        state = AutoAcclimatizationProgressState.Off;
                        break;
                }

                return state;
            }
        }

        public bool IsAutoAcclimatizationOn => this.CurrentAutoAcclimatizationState != AutoAcclimatizationProgressState.Off;

        public bool IsAutoAcclimatizationOff => this.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Off;

        public bool IsAutoAcclimatizationOnAndPaused => this.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.Paused;

        /// <summary>
        /// The start level lives in the fitting MDA.
        /// </summary>
        public AutoAcclimatizationStartLevel SelectedStartLevel
        {
            get
            {
                return (AutoAcclimatizationStartLevel)((IFittingMdaV2)this.Instrument.FittingMDA).AutoAcclimatizationStartLevel;
            }

            set
            {
                ((IFittingMdaV2)this.Instrument.FittingMDA).AutoAcclimatizationStartLevel = value;
                // Assigning a start level writes firmware offsets and increments at once, even
                // while the feature is off.
                this.SetOffsetAndIncrementParametersForSpecifiedLevel(value);
            }
        }

        private void SetOffsetAndIncrementParametersForSpecifiedLevel(AutoAcclimatizationStartLevel level)
        {
            var offsets = this.GetAutoAccGainOffsets((int)level);

            for (var i = 0; i < this.DSPChannelCount; i++)
            {
                // Offsets go to the OTTON default memory, while the six increments for each
                // channel go to Control memory, one parameter per step at the channel's index.
                this.Instrument.SetParamValue(MemoryTypeID.OTTONDefault, ParamIdentifier.AutoAccGainOffset, i, offsets[i]);

                // The increments are looked up by this channel's offset value, so channels with
                // equal offsets get equal increment vectors.
                var autoAccGainIncrements = this.AutoAccGainIncrements.SpecificGainIncrements(offsets[i]);
                for (var j = 0; j < this.VectorStepParameters.Count; j++)
                {
                    this.Instrument.SetParamValue(MemoryTypeID.Control, this.VectorStepParameters[j], i, autoAccGainIncrements[j]);
                }
            }

            this.Instrument.FireParameterDataChanged();

            // Runs after every offset change so music memories rebuild their model from the new
            // values.
            this.RefreshMusicMemories();
        }

        private void RefreshMusicMemories()
        {
            // Fires a model-changed event for each memory that IsMusicMECOMemory accepts.
            var musicMemories = this.Instrument.GetAllMemories().Where(m => m.IsMusicMECOMemory());

            foreach (var m in musicMemories)
            {
                this.Instrument.Model.ModelAdapter.ManuallyFireModelChangedEvent(m.MemoryIndex);
            }
        }

        public int CurrentLevelPercentage
        {
            get
            {
                // Returns 0 instead of dividing by a zero total, and also when elapsed exceeds the
                // total.
                if ((this.TotalDurationInHours == 0) || (this.TotalTimeElapsedInHours > this.TotalDurationInHours))
                {
                    return 0;
                }

                // The result is floored. For example, 45 h of 120 h is 37.5 percent, which returns
                // 37.
                return Convert.ToInt32(Math.Floor(this.TotalTimeElapsedInHours / this.TotalDurationInHours * 100), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Used only on the generation 1 path, since it reads the generation 1 offset table.
        /// </summary>
        private int PureToneAverage
        {
            get
            {
                var audiogram = ((IFittingMdaV1)this.Instrument.FittingMDA).GetAudiogramCopy(true);
                var atlCurve = audiogram.GetATLCurve(this.Instrument.Side);

                var ptaValue = atlCurve.CalculatePureToneAverage(4);
                if (double.IsNaN(ptaValue))
                {
                    // An audiogram with no average falls back to 20.
                    ptaValue = 20;
                }

                var allPTAs = this.AutoAccGainOffsetsGeneration1.GetAllPTAs(this.Instrument.Memories[0].Channels.Count, (int)this.SelectedStartLevel);
                // The values are sorted so FirstOrDefault below picks the smallest tabulated value
                // that is at least the measured average. For example, with values 20, 40 and 60, a
                // measured 35 gives 40 and 70 gives 60.
                allPTAs.Sort();

                var foundLargerValue = ptaValue > allPTAs.Max();
                if (foundLargerValue)
                {
                    return allPTAs.Max();
                }

                return allPTAs.FirstOrDefault(p => ptaValue - p <= 0);
            }
        }

        public void SyncProgressAndState(int stepCounter, int timeStamp, bool isPaused)
        {
            // Offsets are recomputed for the selected level and then reduced to match the reported
            // progress.
            var offsets = this.GetAutoAccGainOffsets((int)this.SelectedStartLevel);
            for (var i = 0; i < this.DSPChannelCount; i++)
            {
                var autoAccGainIncrements = this.AutoAccGainIncrements.SpecificGainIncrements(offsets[i]);

                // Each of the first stepCounter steps whose increment equals 1 removes 2 from the
                // offset. For example, offset 6 with increments 1, 0, 1 and a stepCounter of 2
                // gives 4.
                for (var j = 0; j < stepCounter; j++)
                {
                    if (autoAccGainIncrements[j].Equals(1.0d))
                    {
                        offsets[i] -= 2.0d;
                    }
                }

                this.Instrument.SetParamValue(MemoryTypeID.OTTONDefault, ParamIdentifier.AutoAccGainOffset, i, offsets[i]);
            }

            // Vector-step increments are not rewritten here, only the offsets, counter and time
            // stamp.
            this.Instrument.SetParamValue(MemoryTypeID.OTTONDefault, ParamIdentifier.SimpsonStepCounter, 0, stepCounter);
            this.Instrument.SetParamValue(MemoryTypeID.OTTONDefault, ParamIdentifier.SimpsonTimeStamp, 0, timeStamp);

            // The state is evaluated after the new counter and time stamp are written. A feature
            // that is Off or now Completed keeps its mode, and any other state takes the paused
            // flag.
            if ((this.CurrentAutoAcclimatizationState != AutoAcclimatizationProgressState.Completed) && (this.CurrentAutoAcclimatizationState != AutoAcclimatizationProgressState.Off))
            {
                this.autoAcclimatizationModeAdj.SetPositionWithLock(isPaused ? (int)AutoAcclimatizationMode.AutoAccOnAndPaused : (int)AutoAcclimatizationMode.AutoAccOnAndNotPaused);
            }

            this.Instrument.FireParameterDataChanged();
        }

        /// <summary>
        /// The null return while off is what the closest-level methods treat as the inactive case.
        /// </summary>
        public float[] GetCurrentModelingOffsetsIfAutoAccIsOn()
        {
            if (this.IsAutoAcclimatizationOn)
            {
                var numberOfBands = this.DSPChannelCount;

                var offsets = new float[numberOfBands];

                for (var i = 0; i < numberOfBands; i++)
                {
                    // Reads back one offset per DSP channel from the OTTON default memory,
                    // narrowed to float.
                    offsets[i] = (float)this.Instrument.GetParamValue(MemoryTypeID.OTTONDefault, ParamIdentifier.AutoAccGainOffset, i);
                }

                return offsets;
            }

            return null;
        }

        private void ResetAutoAccFirmwareParameters()
        {
            for (var i = 0; i < this.DSPChannelCount; i++)
            {
                this.Instrument.SetParamValue(MemoryTypeID.OTTONDefault, ParamIdentifier.AutoAccGainOffset, i, 0.0D);

                for (var j = 0; j < this.VectorStepParameters.Count; j++)
                {
                    this.Instrument.SetParamValue(MemoryTypeID.Control, this.VectorStepParameters[j], i, 0.0D);
                }
            }

            // The change event fires once after the gain values are zeroed and again inside
            // ResetAutoAccLogParameters.
            this.Instrument.FireParameterDataChanged();

            this.ResetAutoAccLogParameters();
        }

        private void ResetAutoAccLogParameters()
        {
            this.Instrument.SetParamValue(MemoryTypeID.OTTONDefault, ParamIdentifier.SimpsonStepCounter, 0, 0);
            this.Instrument.SetParamValue(MemoryTypeID.OTTONDefault, ParamIdentifier.SimpsonTimeStamp, 0, 0.0D);

            this.Instrument.FireParameterDataChanged();
        }

        /// <summary>
        /// Recomputed on each access as the sum of DSP channel lengths over the channels of memory
        /// 0. For example, channels with 2, 2 and 1 DSP channels give 5.
        /// </summary>
        private int DSPChannelCount => this.Instrument.Memories[0].Channels.Select(x => ((HIAChannel)x).DSPChannels.Length).Sum();

        private void GetGainOffsetValues(BestFitSaveToken saveToken)
        {
            var dspChannels = this.DSPChannelCount;
            // The arrays are sized from the current channel count, with one row per DSP channel
            // and one column per vector step.
            saveToken.VectorPositions = new double[dspChannels, this.VectorStepParameters.Count];
            saveToken.GainOffsets = new double[dspChannels];
            for (var dspChannel = 0; dspChannel < dspChannels; dspChannel++)
            {
                saveToken.GainOffsets[dspChannel] = this.Instrument.GetParamValue(MemoryTypeID.OTTONDefault, ParamIdentifier.AutoAccGainOffset, dspChannel);
                for (int vectorStepCntr = 0; vectorStepCntr < this.VectorStepParameters.Count; vectorStepCntr++)
                {
                    saveToken.VectorPositions[dspChannel, vectorStepCntr] = this.Instrument.GetParamValue(MemoryTypeID.Control, this.VectorStepParameters[vectorStepCntr], dspChannel);
                }
            }

            // Counter and time stamp are stored as raw doubles, so a restore writes back exactly
            // what was read.
            saveToken.StepCounter = this.Instrument.GetParamValue(MemoryTypeID.OTTONDefault, ParamIdentifier.SimpsonStepCounter, 0);
            saveToken.TimeStamp = this.Instrument.GetParamValue(MemoryTypeID.OTTONDefault, ParamIdentifier.SimpsonTimeStamp, 0);
        }

        private void RestoreGainOffsetValues(BestFitSaveToken saveToken)
        {
            // Iterates over the saved array length, so the restore follows the channel count at
            // save time.
            for (var dspChannel = 0; dspChannel < saveToken.GainOffsets.Length; dspChannel++)
            {
                this.Instrument.SetParamValue(MemoryTypeID.OTTONDefault, ParamIdentifier.AutoAccGainOffset, dspChannel, saveToken.GainOffsets[dspChannel]);
                for (var vectorStepCntr = 0; vectorStepCntr < this.VectorStepParameters.Count; vectorStepCntr++)
                {
                    this.Instrument.SetParamValue(MemoryTypeID.Control, this.VectorStepParameters[vectorStepCntr], dspChannel, saveToken.VectorPositions[dspChannel, vectorStepCntr]);
                }
            }

            this.Instrument.SetParamValue(MemoryTypeID.OTTONDefault, ParamIdentifier.SimpsonStepCounter, 0, saveToken.StepCounter);
            this.Instrument.SetParamValue(MemoryTypeID.OTTONDefault, ParamIdentifier.SimpsonTimeStamp, 0, saveToken.TimeStamp);

            this.Instrument.FireParameterDataChanged();
        }

        /// <summary>
        /// The raw double is truncated by the int cast; GetTimeStamp does the same.
        /// </summary>
        public int GetStepCounter()
        {
            return (int)this.Instrument.GetParamValue(MemoryTypeID.OTTONDefault, ParamIdentifier.SimpsonStepCounter, 0);
        }

        public int GetTimeStamp()
        {
            return (int)this.Instrument.GetParamValue(MemoryTypeID.OTTONDefault, ParamIdentifier.SimpsonTimeStamp, 0);
        }

        #region Private Class BestFitSaveToken

        /// <summary>
        /// Snapshot of adjustment positions, start level, closest experience levels and raw
        /// firmware values taken before a best fit.
        /// </summary>
        private class BestFitSaveToken
        {
            public int DurationPosition { get; set; }

            public int ModePosition { get; set; }

            public ExperienceManagerLevel ClosestExperienceManagerLevel { get; set; }

            public ExperienceLevelGeneration2 ClosestExperienceLevelGeneration2 { get; set; }

            public AutoAcclimatizationStartLevel StartLevel { get; set; }

            public double StepCounter { get; set; }

            public double TimeStamp { get; set; }

            public double[] GainOffsets { get; set; }

            public double[,] VectorPositions { get; set; }

            /// <summary>
            /// Chooses between restoring the whole snapshot and only resetting the experience
            /// level.
            /// </summary>
            public bool DoFullRestore { get; set; }
        }

        #endregion Private Class BestFitSaveToken
    }
}
