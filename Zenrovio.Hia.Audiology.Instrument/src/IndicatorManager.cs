using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Manages behaviors of the beep and tone indicators.
    /// </summary>
    public class IndicatorManager
    {
        /// <summary>
        /// Determines if an indicator's position changes will trigger automatic actions.
        /// </summary>
        public bool SuppressPositionChangeEvents { get; set; }

        /// <summary>
        /// Determines if an indicator changes are allowed.  This is useful if you know a set of changes
        /// are being made that need to be done together.
        /// </summary>
        public bool SuppressIndicatorChanges { get; set; }

        /// <summary>
        /// The list of indicators being managed.
        /// </summary>
        public Dictionary<IndicatorID, IIndicator> Indicators { get; set; }

        /// <summary>
        /// Returns an enumerable collection of memory indicator IDs.
        /// </summary>
        public IEnumerable<IndicatorID> MemoryIndicators
        {
            // Lazily filters the current key set on each enumeration, so later additions to
            // Indicators show up without a refresh.
            get { return Indicators.Keys.Where(indicator => IndicatorGroupTypeExtensions.IsMemoryIndicator(indicator)); }
        }

        /// <summary>
        /// Returns an enumerable collection of tinnitus indicator IDs.
        /// </summary>
        public IEnumerable<IndicatorID> TinnitusIndicators
        {
            get { return Indicators.Keys.Where(indicator => IndicatorGroupTypeExtensions.IsTinnitusIndicator(indicator)); }
        }

        /// <summary>
        /// Returns an enumerable collection of balance indicator IDs.
        /// </summary>
        public IEnumerable<IndicatorID> BalanceIndicators
        {
            get { return Indicators.Keys.Where(indicator => IndicatorGroupTypeExtensions.IsBalanceIndicator(indicator)); }
        }

        /// <summary>
        /// Allows the level of some indicators to be dependent on the value of the FM input level.
        /// </summary>
        public IAdjustment IndicatorLevelDependency { get; set; }

        /// <summary>
        /// Global settings for Speech.
        /// </summary>
        public GlobalIndicator GlobalSpeech { get; private set; }

        /// <summary>
        /// Global settings for Tones.
        /// </summary>
        public GlobalIndicator GlobalTones { get; private set; }

        /// <summary>
        /// Calculates the speech IndicatorID that should be played from the Global view.
        /// </summary>
        public IndicatorID GlobalSpeechIndicatorToPlay
        {
            get
            {
                // Falls back to LowBattery even when that indicator is absent; only a present
                // LowBattery without speech switches the result to MemChange.
                var indicator = IndicatorID.LowBattery;
                // If the low voltage indicator is not 'IsSpeechAvailable' play the memory change indicator.
                if (Indicators.ContainsKey(IndicatorID.LowBattery))
                {
                    if (!Indicators[IndicatorID.LowBattery].IsSpeechAvailable)
                    {
                        indicator = IndicatorID.MemChange;
                    }
                }

                return indicator;
            }
        }

        /// <summary>
        /// Gets or sets the function used to allow Indicator Manager to handle Special cases for Beep and Tone Frequencies
        /// IE, DSPs Double independency mode.
        /// </summary>
        public Func<IIndicator, bool> HandleSpecialCasesForDetermineBeepToneFrequency { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public IndicatorManager()
        {
            // Defaults to a handler that always returns false, so every indicator goes through the
            // standard frequency rules unless a product replaces this delegate.
            HandleSpecialCasesForDetermineBeepToneFrequency = DefaultHandleSpecialCasesForDetermineBeepToneFrequency;

            Indicators = new Dictionary<IndicatorID, IIndicator>();
            GlobalSpeech = new GlobalIndicator(this, IndicatorPresentationType.Voice);
            GlobalTones = new GlobalIndicator(this, IndicatorPresentationType.PureTone);
            SuppressIndicatorChanges = false;
        }

        /// <summary>
        /// Initializes the common indicator functionality for this audiology instrument.
        /// </summary>
        /// <param name="commonIndicatorUpdateFunction">the common indicator update function</param>
        public void InitializeCommonAdjustmentFunctions(Action<IAudiologyInstrument, List<string>, bool> commonIndicatorUpdateFunction)
        {
            CommonIndicatorUpdateFunction = commonIndicatorUpdateFunction;
        }

        /// <summary>
        /// Initializes the global indicator collections with references
        /// to the <see cref="IAudiologyInstrument"/> and <see cref="IIndicator"/>.
        /// </summary>
        /// <param name="ai">the audiology instrument</param>
        public void InitializeGlobalIndicators(IAudiologyInstrument ai)
        {
            GlobalSpeech.AudiologyInstrument = ai;
            GlobalTones.AudiologyInstrument = ai;
            // Throws InvalidCastException if the fitting MDA does not implement IFittingMdaV1.
            var pediatric = ((IFittingMdaV1) ai.FittingMDA).PediatricGroup;
            // Each indicator lands in exactly one global list, speech if IsVoice and tones
            // otherwise; calling this twice adds duplicate IDs, which RefreshIndicatorLists avoids
            // by clearing first.
            foreach (var iind in Indicators.Values)
            {
                if (iind.IsVoice)
                {
                    GlobalSpeech.IndicatorList.Add(iind.ID);
                }
                else
                {
                    GlobalTones.IndicatorList.Add(iind.ID);
                }

                iind.AudiologyInstrument = ai;
            }

            // Reads through ai.IndicatorMgr, not this manager, so the Reminder state is computed
            // on whichever manager the instrument points to.
            if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.Reminder))
            {
                ((IndicatorBase) ai.IndicatorMgr.Indicators[IndicatorID.Reminder]).CalculateAvailableState(pediatric);
            }

            // Subscribes each time this runs, so repeated initialization makes one vent change run
            // ResetToneTaperEnabledState several times.
            ai.Model.AcousticOptionWithVentItemChanged += Model_AcousticOptionWithVentItemChanged;
        }

        private void Model_AcousticOptionWithVentItemChanged(object o, EventArgs e)
        {
            ResetToneTaperEnabledState();
        }

        /// <summary>
        /// Refreshes the tone and speech indicator lists for the global indicator view.
        /// </summary>
        public void RefreshIndicatorLists()
        {
            GlobalTones.IndicatorList.Clear();
            GlobalSpeech.IndicatorList.Clear();
            foreach (var ind in Indicators.Values)
            {
                if (ind.IsVoice)
                {
                    GlobalSpeech.IndicatorList.Add(ind.ID);
                }
                else
                {
                    GlobalTones.IndicatorList.Add(ind.ID);
                }
            }
        }

        /// <summary>
        /// Sets the LEVEL of the indicator that was just enabled to either the average level of other enabled indicators
        /// in the group OR (if none enabled in the group) the global value.
        /// </summary>
        /// <param name="beepToneLevelAdjName">The BeepToneLevel Adjustment Name.</param>
        public virtual void SetNewlyEnabledIndicatorToAverageLevel(string beepToneLevelAdjName)
        {
            // Only the first indicator whose level adjustment has this name is adjusted; an
            // unknown name leaves everything unchanged.
            var ind = Indicators.Values.FirstOrDefault(a => a.Level.Name == beepToneLevelAdjName);
            if (ind != null)
            {
                var enabledIndicators = new List<IIndicator>();
                // Find all enabled indicators in the same group with the same type, if the indicator is in a group
                if (!ind.Group.IsUngrouped())
                {
                    // Peers must share group, presentation type and the same enable position,
                    // excluding the indicator itself by level name.
                    enabledIndicators = Indicators.Values
                        .Where(i => i.Group == ind.Group &&
                            i.IsIndicatorAvailable &&
                            i.IsVisible &&
                            i.Level.Name != ind.Level.Name &&
                            i.Enable.Position == ind.Enable.Position &&
                            i.IsVoice == ind.IsVoice)
                        .ToList();
                    var memoryInd = ind as IMemoryIndicator;
                    if (memoryInd != null)
                    {
                        // The cast assumes every peer in a memory indicator's group is also an
                        // IMemoryIndicator; a non-memory peer throws InvalidCastException.
                        enabledIndicators = enabledIndicators
                            .Where(i => ((IMemoryIndicator)i).MemoryIndicatorType == memoryInd.MemoryIndicatorType)
                            .ToList();
                    }
                }

                // Falls back to any group, taking one representative per group plus all ungrouped
                // indicators, so a large group cannot outweigh the others in the average.
                if (!enabledIndicators.Any())
                {
                    // If no enabled indicators of the same type exist in the same group, search groups to find another type
                    var otherIndicators = Indicators.Values
                        .Where(i => i.IsVoice == ind.IsVoice &&
                            i.IsIndicatorAvailable &&
                            i.IsVisible &&
                            i.Level.Name != ind.Level.Name &&
                            i.Enable.Position == ind.Enable.Position)
                        .ToList();
                    // Find all enabled indicators in any group, with the same type
                    enabledIndicators = otherIndicators
                        .Where(i => !i.Group.IsUngrouped())
                        .GroupBy(i => i.Group)
                        .Select(g => g.First())
                        .Union(otherIndicators.Where(i => i.Group.IsUngrouped()))
                        .ToList();
                }

                if (enabledIndicators.Any())
                {
                    // Averages real level values, not positions, then snaps to this taper; for
                    // example peers at 60 and 70 give 65, rounded to the nearest step this taper
                    // offers.
                    var avgLevel = enabledIndicators.Average(i => Indicators[i.ID].Level.Value);
                    ind.Level.Position = ind.Level.Taper.FindNearestPositionForValue(avgLevel);
                }
                else
                {
                    // With no peers at all the global default for the presentation type is used.
                    var globalLevel = ind.IsVoice
                        ? GlobalSpeech.DefaultLevel
                        : GlobalTones.DefaultLevel;
                    ind.Level.Position = ind.Level.Taper.FindNearestPositionForValue(globalLevel);
                }
            }
        }

        /// <summary>
        /// Recalculates the global default levels and resets the performance strings of the global indicators.
        /// </summary>
        public void ResetGlobalDefaultLevels()
        {
            var fdata = (IFittingMdaV1) GlobalTones.AudiologyInstrument.FittingMDA;
            UpdateDefaultLevels(fdata.PediatricGroup, fdata);
            GlobalTones.ResetPerformanceString();
            GlobalSpeech.ResetPerformanceString();
        }

        /// <summary>
        /// Resets the pair of ToneTaperEnabled levels whenever the Acoustic Option is changed.
        /// </summary>
        public void ResetToneTaperEnabledState()
        {
            foreach (var ind in Indicators.Values)
            {
                var level = ind.Level as IIndicatorLevel;

                if (level != null)
                {
                    level.CalculateToneLevels(ind.ID);
                }
            }
        }

        /// <summary>
        /// This sets info that the individual tone taper sequence can derive from the frequency adjustment directly: IsMin, IsMax, and MinMax.  
        /// </summary>
        /// <param name="adjFreq">The Frequency Adjustment determining the resulting levels.</param>
        public void ResetIndividualToneTaperEnabledState(IAdjustment adjFreq)
        {
            foreach (var ind in Indicators.Values)
            {
                // Matches by reference and stops at the first indicator sharing the adjustment;
                // the cast throws if that level is not an IIndicatorLevel.
                if (ind.Frequency == adjFreq)
                {
                    ((IIndicatorLevel) ind.Level).CalculateToneLevels(ind.ID);
                    return;
                }
            }
        }

        /// <summary>
        /// Performs the same as DetermineBeepToneLevels but passes the
        /// IndicatorID associated with the given adjustment.
        /// </summary>
        /// <param name="adjustmentName">the name of the adjustment</param>
        /// <param name="pediatricGroup">the current pediatric group</param>
        public void DetermineBeepToneLevels(string adjustmentName, PediatricGroup pediatricGroup)
        {
            // An empty name or one matching no level falls through as AllIndicators, so every
            // indicator is reset.
            var id = IndicatorID.AllIndicators;
            if (!string.IsNullOrEmpty(adjustmentName))
            {
                foreach (var key in Indicators.Keys)
                {
                    if (Indicators[key].Level.Name == adjustmentName)
                    {
                        id = key;
                        break;
                    }
                }
            }

            DetermineBeepToneLevels(id, pediatricGroup);
        }

        /// <summary>
        /// Determines the tone level based on your averaged levels and the currently selected pediatric age group
        /// on a given indicator, or all the indicators if one wishes to set them all.
        /// </summary>
        /// <param name="indicators">Indicator IDs to set</param>
        /// <param name="pediatricGroup">pediatric group selection </param>
        public void DetermineBeepToneLevelsForSpecifiedIndicatorIDs(IEnumerable<IndicatorID> indicators, PediatricGroup pediatricGroup)
        {
            foreach (var ind in indicators)
            {
                if (Indicators.ContainsKey(ind))
                {
                    DetermineBeepToneLevels(ind, pediatricGroup);
                }
            }
        }

        /// <summary>
        /// Determines the tone level based on your averaged levels and the currently selected pediatric age group
        /// on a given indicator, or all the indicators if one wishes to set them all.
        /// </summary>
        /// <param name="currentIndicator">Indicator ID used to determine the beep tone level.</param>
        /// <param name="pediatricGroup">pediatric group used when determining the default level</param>
        public void DetermineBeepToneLevels(IndicatorID currentIndicator, PediatricGroup pediatricGroup)
        {
            var fdata = (IFittingMdaV1)GlobalTones.AudiologyInstrument.FittingMDA;
            // Defaults are recomputed before every use so they reflect the current audiogram and
            // pediatric group.
            UpdateDefaultLevels(pediatricGroup, fdata);

            // make a local copy so that we don't have to keep a reference to global tones
            var toneLevel = GlobalTones.DefaultLevel;
            var speechLevel = GlobalSpeech.DefaultLevel;

            if (currentIndicator == IndicatorID.AllIndicators)
            {
                foreach (var ind in Indicators.Values)
                {
                    if (ind.IsVoice)
                    {
                        SetIndicatorSpeechLevel(speechLevel, ind);
                    }
                    else
                    {
                        //we need to set the indicators enabled level here.
                        //DetermineBeepToneAlertCue cares about this particular setting,
                        //change only if you're sure you need to.
                        var level = ind.Level as IIndicatorLevel;
                        if (level != null)
                        {
                            // Tone enabled levels are recalculated before the level is set, so the
                            // taper limits used for the position are current.
                            level.CalculateToneLevels(ind.ID);
                        }
                        SetIndicatorToneLevel(toneLevel, ind);
                    }
                }
            }
            else
            {
                // A single ID not present in Indicators throws KeyNotFoundException; the
                // specified-IDs overload filters those out first.
                if (Indicators[currentIndicator].IsVoice)
                {
                    SetIndicatorSpeechLevel(speechLevel, Indicators[currentIndicator]);
                }
                else
                {
                    SetIndicatorToneLevel(toneLevel, Indicators[currentIndicator]);
                }
            }
        }

        /// <summary>
        /// This function sets the tone level of the indicator,
        /// converting the level to the nearest position within the tone indicator's taper.
        /// If the taper is not configured this method will fail.
        /// </summary>
        /// <param name="toneLevel">the level to set</param>
        /// <param name="indicator">the indicator of which to set the level</param>
        private static void SetIndicatorToneLevel(double toneLevel, IIndicator indicator)
        {
            var level = toneLevel;
            if (indicator.ID == IndicatorID.CommunicationFailure)
            {
                // CommunicationFailure keeps its own default level and ignores the global tone
                // default.
                level = indicator.DefaultLevel;
            }

            indicator.Level.Position = indicator.Level.Taper
                .FindNearestPositionForValue(level);
        }

        /// <summary>
        /// This function sets the speech level of the indicator,
        /// converting the level to the nearest position within the voice indicator's taper.
        /// If the taper is not configured this method will fail.
        /// </summary>
        /// <param name="speechLevel">the level to set</param>
        /// <param name="indicator">the indicator of which to set the level</param>
        private static void SetIndicatorSpeechLevel(double speechLevel, IIndicator indicator)
        {
            indicator.Level.Position = indicator.Level.Taper.FindNearestPositionForValue(speechLevel);
        }

        /// <summary>
        /// Updates the default levels for speech and tone indicators
        /// </summary>
        /// <param name="pediatricGroup">The fit setting pediatric group</param>
        /// <param name="mda">The MDA to use when generating default values</param>
        protected virtual void UpdateDefaultLevels(PediatricGroup pediatricGroup, IFittingMdaV1 mda)
        {
            // The FittingFeature flag is treated as input-referred here, which fixes the speech
            // level at 70 instead of the audiogram average.
            var inputReferred = GlobalSpeech.AudiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FittingFeature);
            //use audiogram/tone-specific algorithm if possible
            var toneLevel = GlobalTones.CurrentAverageLevelUsingAudiogram(mda);
            //input-referred instruments use the default speech level instead of the audiogram
            var speechLevel = inputReferred ? INPUT_REFERRED_DEFAULT_SPEECH_LEVEL : GlobalSpeech.CurrentAverageLevelUsingAudiogram(mda);
            
            IAdjustment voiceLevelAdj = null;
            IAdjustment toneLevelAdj = null;
            var maxToneEnabledPosition = int.MinValue;
            // If several indicators match, the last voice level adjustment found wins, while for
            // tones only the enabled-position maximum is collected across all of them.
            foreach (var ind in Indicators)
            {
                var adj = ind.Value;
                var presentationAdj = adj.Frequency as IPresentationAdjustment;
                if (presentationAdj != null)
                {
                    var presentation = presentationAdj.CurrentPresentationType;
                    if (presentation == IndicatorPresentationType.Voice)
                    {
                        voiceLevelAdj = adj.Level;
                    }
                    else if (presentation == IndicatorPresentationType.PureTone ||
                             presentation == IndicatorPresentationType.WarbleTone)
                    {
                        toneLevelAdj = adj.Level;
                        maxToneEnabledPosition = Math.Max(maxToneEnabledPosition, toneLevelAdj.MaxEnabledPosition);
                    } //else case ignored
                }
            }

            // Adults are capped at the highest level any enabled tone position reaches, or at the
            // global defaults when no such adjustment exists.
            if (pediatricGroup == PediatricGroup.Adult)
            {
                //for the new Default Level scheme, we need to consider new indicators and the max of their
                //currently enabled-states -- those not enabled may fall outside of the range of existing
                //indicators and thus need sanity checking against the taper
                if (maxToneEnabledPosition != int.MinValue && toneLevelAdj != null)
                {
                    // The position is the largest MaxEnabledPosition across tones but is looked up
                    // in the last tone taper, so tapers are taken to share their index range.
                    toneLevel = Math.Min(toneLevelAdj.Taper[maxToneEnabledPosition], toneLevel);
                }
                else
                {
                    toneLevel = Math.Min(GlobalIndicator.TONE_DEFAULT_LEVEL, toneLevel);
                }

                if (voiceLevelAdj != null)
                {
                    int maxVoiceEnabledPosition = voiceLevelAdj.MaxEnabledPosition;
                    speechLevel = Math.Min(voiceLevelAdj.Taper[maxVoiceEnabledPosition], speechLevel);
                }
                else
                {
                    speechLevel = inputReferred ? INPUT_REFERRED_DEFAULT_SPEECH_LEVEL : Math.Min(GlobalIndicator.VOICE_DEFAULT_LEVEL, speechLevel);
                }
            }
            else
            {
                if (toneLevelAdj != null)
                {
                    // Children are capped at the taper step nearest 60, so a taper with steps 58
                    // and 62 caps at whichever is closer to 60.
                    toneLevel = Math.Min(toneLevelAdj.Taper[toneLevelAdj.Taper.FindNearestPositionForValue(PEDIATRIC_TONE_VALUE)], toneLevel);
                }
                else
                {
                    toneLevel = Math.Min(PEDIATRIC_TONE_VALUE, toneLevel);
                }

                //don't use default speech levels
                if (!inputReferred)
                {                    
                    if (voiceLevelAdj != null)
                    {
                        speechLevel = Math.Min(voiceLevelAdj.Taper[voiceLevelAdj.Taper.FindNearestPositionForValue(PEDIATRIC_TONE_VALUE)], speechLevel);
                    }
                    else
                    {
                        speechLevel = Math.Min(PEDIATRIC_TONE_VALUE, speechLevel);
                    }
                }
            }

            GlobalTones.DefaultLevel = toneLevel;
            GlobalSpeech.DefaultLevel = speechLevel;
        }

        /// <summary>
        /// Sets the default frequency of every indicator.
        /// </summary>
        public void DetermineBeepToneFrequencies()
        {
            foreach (var ind in Indicators.Values)
            {
                SetDefaultFrequencyForSingleIndicator(ind);
            }
        }

        /// <summary>
        /// Performs the same as <see cref="DetermineBeepToneFrequencies"/> but
        /// passes an array of specific <see cref="IndicatorID"/>'s to operate on.
        /// IndicatorID's not managed here are skipped.
        /// </summary>
        /// <param name="indicators">the target indicators</param>
        public void DetermineBeepToneFrequenciesForSpecifiedIndicatorIDs(IEnumerable<IndicatorID> indicators)
        {
            foreach (var ind in indicators)
            {
                if (Indicators.ContainsKey(ind))
                {
                    SetDefaultFrequencyForSingleIndicator(Indicators[ind]);
                }
            }
        }

        /// <summary>
        /// Sets <see cref="IIndicator.Frequency"/> default <see cref="IAdjustment.Position"/>
        /// based on the indicator type.
        /// This method uses the item list values and assumes they are written from lowest to highest
        /// frequency.  The item at the 0 position should always represent the lowest frequency.
        /// </summary>
        /// <param name="indicator">an <see cref="IIndicator"/> instance</param>
        private void SetDefaultFrequencyForSingleIndicator(IIndicator indicator)
        {
            if (HandleSpecialCasesForDetermineBeepToneFrequency(indicator))
            {
                return;
            }

            if (indicator.ID == IndicatorID.MemChange ||
                indicator.ID == IndicatorID.PowerOn)
            {
                if (((AudiologyInstrumentBase)GlobalTones.AudiologyInstrument).IsVoiceLanguageSelected ||
                    (((AudiologyInstrumentBase)GlobalTones.AudiologyInstrument).Definition.SupportsAudiologyFeature(AudiologyFeature.FittingFeature) && indicator.ID == IndicatorID.PowerOn))
                {
                    // Uses the last, highest frequency item; the item lists run from lowest to
                    // highest.
                    indicator.Frequency.Position = indicator.Frequency.Taper.Count - 1;
                    return;
                }

                // A fixed item index; it needs at least four frequency items or the position is
                // out of range.
                indicator.Frequency.Position = 3;
                return;
            }

            if (indicator.ID == IndicatorID.Reminder ||
                indicator.ID == IndicatorID.SelfCheckFail ||
                indicator.ID == IndicatorID.SelfCheckPass ||
                indicator.ID == IndicatorID.GenericFail ||
                indicator.ID == IndicatorID.None)
            {
                // use the highest frequency if a voice language is selected, otherwise the lowest
                if (((AudiologyInstrumentBase)GlobalTones.AudiologyInstrument).IsVoiceLanguageSelected)
                {
                    indicator.Frequency.Position = indicator.Frequency.Taper.Count - 1;
                    return;
                }

                indicator.Frequency.Position = 0;
                return;
            }

            // Set the lowest frequency by default on all remainder cases.
            indicator.Frequency.Position = 0;
        }

        /// <summary>
        /// Method that allows products that have specific indicators that handle frequencies differently, to do so
        /// by overriding this, returning true this will skip the method below for them.
        /// </summary>
        /// <param name="indicator">The Indicator to allow skipping.</param>
        /// <returns>Return true to skip.</returns>
        private bool DefaultHandleSpecialCasesForDetermineBeepToneFrequency(IIndicator indicator)
        {
            return false;
        }

        /// <summary>
        /// Determines which audible indicators should be enabled.  Indicators are set to available and enabled
        /// if the current memory is enabled for their use and the indicator is in the user group.  If an indicator
        /// is available and disabled then the lowest group tone is turned on.
        /// </summary>
        public void DetermineBeepToneEnabledState(PediatricGroup pediatricGroup)
        {
            foreach (IndicatorBase ind in Indicators.Values)
            {
                ind.CalculateAvailableStateAndEnabledPosition(true, pediatricGroup);
            }
        }

        /// <summary>
        /// Sets the available status of available beep/tone indicators in the instrument as determined by memory.
        /// </summary>
        /// <param name="memory">a <see cref="IMemory"/> instance to use</param>
        /// <param name="pediatricGroup">the current pediatric group</param>
        public void DetermineBeepToneEnabledStateForMemory(IMemory memory, PediatricGroup pediatricGroup)
        {
            var useMemoryIndicatorTelephone = memory.ParentInstrument.Has(AudiologyFeature.FittingFeature);
            foreach (IndicatorBase indicator in Indicators.Values)
            {
                bool isTelephoneIndicator;
                if (useMemoryIndicatorTelephone && indicator.ID.IsMemoryIndicator())
                {
                    // With FittingFeature, telephone status comes from the memory indicator type
                    // rather than the dedicated Telephone ID.
                    isTelephoneIndicator = indicator is IMemoryIndicator memIndicator &&
                                           memIndicator.MemoryIndicatorType == MemoryIndicatorType.Telephone;
                }
                else
                {
                    isTelephoneIndicator = indicator.ID == IndicatorID.Telephone;
                }

                // Telephone indicators are recalculated only in telephone-compatible environments;
                // otherwise their state is left as it was.
                if (!isTelephoneIndicator || memory.MemoryEnvironment.IsTelephoneIndicatorCompatibleEnvironment())
                {
                    indicator.CalculateAvailableStateAndEnabledPosition(true, pediatricGroup);
                }
            }
        }

        /// <summary>
        /// Sets the alert state of the beep and tone indicators for the instrument.
        /// </summary>
        public void DetermineBeepToneAlertCue()
        {
            foreach (var ind in Indicators.Values)
            {
                // Only voice indicators with an alert adjustment are touched; tone alerts are
                // never changed here.
                if (ind.Alert != null && ind.IsVoice)
                {
                    if (ind.ID == IndicatorID.None ||
                        ind.ID == IndicatorID.Reminder ||
                        ind.ID.IsFallManagementIndicator())
                    {
                        ind.Alert.Position = 1;
                    }
                    else
                    {
                        ind.Alert.Position = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Determines if an indictor is the only one of its type turned on.
        /// </summary>
        /// <param name="id">the id</param>
        /// <returns>true if it is the only one turned on</returns>
        public bool IsOnlyOneIndicatorOfTypeTurnedOn(IndicatorID id)
        {
            var glob = GlobalTones;
            // IDs not in the speech list are counted against the tone list, including IDs in
            // neither.
            if (GlobalSpeech.IndicatorList.Contains(id))
            {
                glob = GlobalSpeech;
            }

            var count = 0;
            foreach (var indOnID in glob.IndicatorList.ToArray())
            {
                // GenericFail is excluded from the count, so it never makes another indicator seem
                // not alone.
                if (Indicators[indOnID].Enable.Enabled &&
                    Indicators[indOnID].Enable.Position == 1 &&
                    Indicators[indOnID].ID != IndicatorID.GenericFail)
                {
                    count += 1;
                }
            }

            return count == 1;
        }

        /// <summary>
        /// Used to sync the 2nd indicators state to the 1st
        /// </summary>
        /// <param name="parentIndicatorID">The first indicator in the pair.</param>
        /// <param name="dependencyType">Which property to sync.</param>
        public void SyncDependentIndicators(IndicatorID parentIndicatorID, IndicatorDependencyType dependencyType)
        {
            if (_dependencies.ContainsKey(parentIndicatorID) &&
                _dependencies[parentIndicatorID].ContainsKey(dependencyType))
            {
                var parentIndicator = Indicators[parentIndicatorID];
                // Lazy lookup: a dependent ID missing from Indicators throws when the loop reaches
                // it, after earlier dependents were already synced.
                var dependentIndicators = _dependencies[parentIndicatorID][dependencyType]
                    .Select(d => Indicators[d]);
                foreach (var indicator in dependentIndicators)
                {
                    switch (dependencyType)
                    {
                        case IndicatorDependencyType.EnablePosition:
                            indicator.Enable.Position = parentIndicator.Enable.Position;
                            break;
                        case IndicatorDependencyType.AvailableState:
                            ((IndicatorBase)indicator).SetIndicatorAvailable(parentIndicator.IsIndicatorAvailable);
                            break;
                        default:
                            throw new AudiologyException(string.Format(CultureInfo.InvariantCulture,
                                "Unsupported dependency type '{0}' passed to SyncDependentIndicators",
                                dependencyType));
                    }
                }
            }
        }

        /// <summary>
        /// Used to add a property dependency to the IndicatorManager
        /// </summary>
        /// <param name="parentIndicatorID">The first indicator in the pair.</param>
        /// <param name="dependentIndicatorID">The second indicator in the pair.</param>
        /// <param name="dependencyType">Which Property to sync.</param>
        public void AddDependency(IndicatorID parentIndicatorID, IndicatorID dependentIndicatorID, IndicatorDependencyType dependencyType)
        {
            if (!_dependencies.ContainsKey(parentIndicatorID))
            {
                _dependencies.Add(parentIndicatorID, new Dictionary<IndicatorDependencyType, List<IndicatorID>>());
            }
            if (!_dependencies[parentIndicatorID].ContainsKey(dependencyType))
            {
                _dependencies[parentIndicatorID].Add(dependencyType, new List<IndicatorID>());
            }

            // Duplicates are not checked; adding the same pair twice syncs that dependent twice.
            _dependencies[parentIndicatorID][dependencyType].Add(dependentIndicatorID);
        }

        /// <summary>
        /// Gets the warble tone frequencies of the given indicator.
        /// </summary>
        /// <param name="indicatorID">The IndicatorID</param>
        /// <returns>the warble tone frequencies</returns>
        public int[] GetWarbleFrequenciesForIndicator(IndicatorID indicatorID)
        {
            lock (m_warbleToneLock)
            {
                // The cache is rebuilt in full whenever an ID is missing, and IDs skipped by the
                // loader are still missing, so their lookup then throws KeyNotFoundException.
                if (m_warbleToneFreqsForIndicator.Count == 0 || !m_warbleToneFreqsForIndicator.ContainsKey(indicatorID))
                {
                    m_warbleToneFreqsForIndicator.Clear();
                    LoadWarbleToneFreqsForIndicator();
                }

                return m_warbleToneFreqsForIndicator[indicatorID];
            }
        }

        private void LoadWarbleToneFreqsForIndicator()
        {
            // Re-entering the same lock from GetWarbleFrequenciesForIndicator is allowed because
            // Monitor locks are reentrant.
            lock (m_warbleToneLock)
            {
                // Only IDs in this list can be cached; a new warble indicator must be added here.
                AddWarbleToneFrequency(IndicatorID.LowBattery);
                AddWarbleToneFrequency(IndicatorID.Telephone);
                AddWarbleToneFrequency(IndicatorID.VCMax);
                AddWarbleToneFrequency(IndicatorID.VCMin);
                AddWarbleToneFrequency(IndicatorID.TinnitusMax);
                AddWarbleToneFrequency(IndicatorID.TinnitusMin);
                AddWarbleToneFrequency(IndicatorID.BalanceMax);
                AddWarbleToneFrequency(IndicatorID.BalanceMin);
                AddWarbleToneFrequency(IndicatorID.VCIncrease);
                AddWarbleToneFrequency(IndicatorID.VCProgrammed);
                AddWarbleToneFrequency(IndicatorID.VCDecrease);
                AddWarbleToneFrequency(IndicatorID.VCIntermediate);
                AddWarbleToneFrequency(IndicatorID.TinnitusHome);
                AddWarbleToneFrequency(IndicatorID.TinnitusStep);
                AddWarbleToneFrequency(IndicatorID.BalanceHome);
                AddWarbleToneFrequency(IndicatorID.BalanceStep);
                AddWarbleToneFrequency(IndicatorID.Standby);
                AddWarbleToneFrequency(IndicatorID.SelfCheckPass);
                AddWarbleToneFrequency(IndicatorID.CrosStreamStart);
                AddWarbleToneFrequency(IndicatorID.SelfCheckFail);
                AddWarbleToneFrequency(IndicatorID.CrosStreamStop);
                AddWarbleToneFrequency(IndicatorID.T2Wake);
                AddWarbleToneFrequency(IndicatorID.SpecialFeature);
                AddWarbleToneFrequency(IndicatorID.PhoneAlertIndicator);
                AddWarbleToneFrequency(IndicatorID.ANCSAlert);
                AddWarbleToneFrequency(IndicatorID.TruLinkStreamBoostMemoryChange);
                AddWarbleToneFrequency(IndicatorID.NoiseControl);
                AddWarbleToneFrequency(IndicatorID.Reminder);
                AddWarbleToneFrequency(IndicatorID.GenericFail);
                AddWarbleToneFrequency(IndicatorID.PowerOn);
                AddWarbleToneFrequency(IndicatorID.Memory1);
                AddWarbleToneFrequency(IndicatorID.Memory2);
                AddWarbleToneFrequency(IndicatorID.Memory3);
                AddWarbleToneFrequency(IndicatorID.Memory4);
                AddWarbleToneFrequency(IndicatorID.Memory5);
                AddWarbleToneFrequency(IndicatorID.Memory6);
                AddWarbleToneFrequency(IndicatorID.PowerOff);
                AddWarbleToneFrequency(IndicatorID.AccessoryStream);
                AddWarbleToneFrequency(IndicatorID.CommunicationFailure);
                AddWarbleToneFrequency(IndicatorID.AlertReceived);
                AddWarbleToneFrequency(IndicatorID.AlertSent);
                AddWarbleToneFrequency(IndicatorID.AlertCancelled);
                AddWarbleToneFrequency(IndicatorID.PersonalAssistantReadyToAssist);
                AddWarbleToneFrequency(IndicatorID.PersonalAssistantCommunicationFailure);
                AddWarbleToneFrequency(IndicatorID.TuningAssistantReadyToAssist);
            }
        }
        
        private void AddWarbleToneFrequency(IndicatorID indicatorId)
        {
            if (Indicators.ContainsKey(indicatorId))
            {
                var indicatorFrequency = Indicators[indicatorId].Frequency as IIndicatorFrequency;
                if (indicatorFrequency != null)
                {
                    // Add throws on a repeated ID, so the cache must be cleared before each load.
                    m_warbleToneFreqsForIndicator.Add(indicatorId, indicatorFrequency.GetWarbleToneFrequencies());
                }
            }
        }

        /// <summary>
        /// Used to recalculate the settings necessary to properly set the MAX and MIN flags on volume tone and speech.
        /// </summary>
        public void RecalcGlobal()
        {
            GlobalSpeech.RepopulateIndicatorList();
            GlobalTones.RepopulateIndicatorList();
            GlobalSpeech.RecalculateAndSetIsMaxAndIsMin();
            GlobalTones.RecalculateAndSetIsMaxAndIsMin();
        }

        /// <summary>
        /// The default speech level used by input-referred instruments
        /// </summary>
        public const double INPUT_REFERRED_DEFAULT_SPEECH_LEVEL = 70;

        /// <summary>
        /// The default speech level used by output-referred instruments
        /// </summary>
        public const double OUTPUT_REFERRED_DEFAULT_SPEECH_LEVEL = 75;

        /// <summary>
        /// Pediatric cap for both tone and speech levels.
        /// </summary>
        protected const int PEDIATRIC_TONE_VALUE = 60;
        private readonly Dictionary<IndicatorID, Dictionary<IndicatorDependencyType, List<IndicatorID>>> _dependencies = 
            new Dictionary<IndicatorID, Dictionary<IndicatorDependencyType, List<IndicatorID>>>();

        private Dictionary<IndicatorID, int[]> m_warbleToneFreqsForIndicator = new Dictionary<IndicatorID, int[]>();
        readonly object m_warbleToneLock = new object();

        // Allow specific Indicator Managers to override a generic action in place of the sync'ing the indicators to the min enabled indicator
        public Action<IAudiologyInstrument, List<string>, bool> CommonIndicatorUpdateFunction;
    }
}
