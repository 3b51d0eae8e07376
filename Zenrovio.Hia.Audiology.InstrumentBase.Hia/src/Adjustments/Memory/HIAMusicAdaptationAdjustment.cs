/*
 * Maps a taper position onto a firmware music adaptation level for one memory, and rewrites that
 * memory's default gain, threshold, expansion and compression parameters from their speech
 * counterparts. A position change flows through ChangeThingsThatAffectMyself, which stores the
 * level through the MDA interface and the DSP_ADAPT_STRENGTH parameter, then recomputes gain goals
 * for every channel of the parent memory. OnSyncPositionWithParameters works the other way: it
 * reads the level back from the firmware and moves the position to match. Tooltips, taper enabled
 * states and performance strings depend on the taper size and on whether the parent memory is a
 * music MECO memory. The parent must be set before most members work, because nearly every member
 * reaches the instrument through ParentMemory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory
{
    public sealed class HIAMusicAdaptationAdjustment : HIAMemoryAdjustmentBase
    {
        /// <summary>
        /// Upper bound on the compression ratio written in ApplyMusicGainAdaptation; a computed
        /// ratio of 4 is stored as 3.
        /// </summary>
        private const double MaximumCompressionRatio = 3;

        /// <summary>
        /// Only names and texts are set here; the taper and tooltips are loaded later in
        /// OnParentSet, once a parent memory exists.
        /// </summary>
        public HIAMusicAdaptationAdjustment()
            : base()
        {
            m_name = "MusicAdaptation";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.ADJ_MUSICADAPTATION_UNDOTEXT);
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.ADJ_MUSICADAPTATION_TOOL_TIP);
            // False lets every UpdateGainAdaptation call rewrite the gain parameters.
            SuppressGainAdaptationUpdates = false;
        }

        /// <summary>
        /// When true, UpdateGainAdaptationInternal returns at once, including the call made for
        /// each channel inside ChangeThingsThatAffectMyself, so the gain defaults keep whatever
        /// values they already had.
        /// </summary>
        public bool SuppressGainAdaptationUpdates { get; set; }

        public override AdjustmentType AdjustmentType
        {
            get
            {
                return AdjustmentType.Taper;
            }
        }

        protected override void OnParentSet()
        {
            // The taper must be resolved first, because LoadToolTips reads Taper.Count and
            // Taper.EnabledStates.
            SetTaperName();
            LoadToolTips(ParentMemory.IsMusicMECOMemory());
        }

        private void SetTaperName()
        {
            // The adjustment name "MusicAdaptation" is the key used to look up the taper.
            string taperName = m_name;
            m_taper = Instrument.TaperLookup.GetAdjustmentTaper(taperName);
        }

        /// <summary>
        /// Builds one tooltip per taper position: the first entry names the environment (music or
        /// MECO8 text) and each later entry labels a level. For example, a three-position taper
        /// gives environment, LM and HI. It finishes by refreshing the taper enabled states, so
        /// every tooltip reload also re-evaluates which positions can be selected.
        /// </summary>
        private void LoadToolTips(bool isMusic)
        {
            List<string> toolTipList = new List<string>();
            string EnvironmentText = isMusic ? AudiologyTranslator.GetString(AudiologyStringKeys.ENVIRONMENT_MUSIC_TEXT) : AudiologyTranslator.GetString(AudiologyStringKeys.ENVIRONMENT_MECO8_TEXT);
            int count = Taper.Count;
            switch (count)
            {
                case 2:
                    {
                        toolTipList.Add(EnvironmentText);
                        toolTipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.ADJ_MUSICADAPTATION_TOOL_TIP_LEVEL_LO));
                        break;
                    }
                case 3:
                    {
                        toolTipList.Add(EnvironmentText);
                        toolTipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.ADJ_MUSICADAPTATION_TOOL_TIP_LEVEL_LM));
                        toolTipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.ADJ_MUSICADAPTATION_TOOL_TIP_LEVEL_HI));
                        break;
                    }
                case 4:
                    {
                        toolTipList.Add(EnvironmentText);
                        toolTipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.ADJ_MUSICADAPTATION_TOOL_TIP_LEVEL_LM));
                        toolTipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.ADJ_MUSICADAPTATION_TOOL_TIP_LEVEL_MD));
                        toolTipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.ADJ_MUSICADAPTATION_TOOL_TIP_LEVEL_HI));
                        break;
                    }
                case 5:
                    {
                        toolTipList.Add(EnvironmentText);
                        toolTipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.ADJ_MUSICADAPTATION_TOOL_TIP_LEVEL_LM));
                        toolTipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.ADJ_MUSICADAPTATION_TOOL_TIP_LEVEL_MD));
                        toolTipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.ADJ_MUSICADAPTATION_TOOL_TIP_LEVEL_MH));
                        toolTipList.Add(AudiologyTranslator.GetString(AudiologyStringKeys.ADJ_MUSICADAPTATION_TOOL_TIP_LEVEL_HI));
                        break;
                    }
                default:
                    // Taper sizes other than 2 to 5 positions have no tooltip layout and stop the
                    // load with an exception.
                    throw new AudiologyException("Taper count " + Taper.Count + " not handled for music adaptation");
            }

            m_ToolTipList = toolTipList.ToArray();

            UpdateTaperEnableState();
        }

        /// <summary>
        /// When the adjustment is disabled, only position 0 stays selectable. When it is enabled,
        /// every position is selectable.
        /// </summary>
        private void UpdateTaperEnableState()
        {
            bool[] enabledStates = new bool[Taper.EnabledStates.Length];
            if (Enabled)
            {
                for (int index = 0; index < enabledStates.Length; ++index)
                {
                    enabledStates[index] = true;
                }
            }
            else
            {
                enabledStates[0] = true;
            }

            // The taper is replaced and the change event is raised only when the states really
            // differ, so repeated reloads do not send redundant notifications.
            if (!Taper.EnabledStates.SequenceEqual(enabledStates))
            {
                Taper.EnabledStates = enabledStates;
                OnTaperChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Brings the position in line with what the firmware holds. A zero DSP_ADAPT_STRENGTH
        /// means off (taper value 0); otherwise the taper value is the MDA level plus one. The
        /// method then either rewrites the settings, moves the position, or only refreshes the
        /// performance string.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument inst = Instrument;
            MemoryTypeID memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex);
            double currentValue = Value;

            IFittingMdaV5 instrumentImplementation = FittingMdaV5;
            int adaptationStrength = instrumentImplementation.GetMusicAdaptationLevel(MemoryIndex);

            double adaptationStrengthParamValue = inst.GetParamValue(memoryTypeID, ParamIdentifier.DSP_ADAPT_STRENGTH);
            // Example: strength parameter 1 and MDA level 2 give taper value 3. A strength
            // parameter of 0 gives 0 whatever the MDA level is.
            double newValue = adaptationStrengthParamValue == 0 ? 0 : adaptationStrength + 1;

            int oldPosition = Position;
            int newPosition = Taper.FindNearestPositionForValue(newValue);

            bool proceedToChangeSettings = true;
            // This reloads tooltips and enabled states and clears the performance strings before
            // the positions are compared, so the later CalculateAndSetPerformanceString call
            // rebuilds the list.
            SetMyEnabledState();

            // When the positions match, only an untrusted sync whose current value has drifted
            // rewrites the settings from the unchanged position.
            if (oldPosition == newPosition)
            {
                if (trusted == false && currentValue != newValue)
                {
                    // The value has been modified and we have to put it back to where it was.
                    // take note that the position doesn't change and we ignore any value of trusted that was sent in with this call.
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                    proceedToChangeSettings = false;
                }
            }
            else
            {
                // When the positions differ, a trusted sync moves the position without writing
                // parameters and then refreshes the performance string. An untrusted sync goes
                // through SetPositionInternally, and this method sets no performance string on
                // that path.
                if (trusted)
                {
                    // it isn't REALLY trusted.  It thinks that the position has changed but it hasn't.
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    proceedToChangeSettings = true;
                }
                else
                {
                    SetPositionInternally(newPosition);
                    proceedToChangeSettings = false;
                }
            }

            if (proceedToChangeSettings)
            {
                CalculateAndSetPerformanceString(newPosition, ParentMemory.IsMusicMECOMemory());
            }
        }

        /// <summary>
        /// Returns the music offset curve for an input level of 50, 65 or 80 dB across the firmware
        /// channel center frequencies. A new CurveData is created on every call.
        /// </summary>
        private static Curve AMusicOffsets(int level, IFrequencySetProvider freqSetProvider)
        {
            CurveData curvedata = new CurveData();

            return curvedata.Get_AMusicOffset(level, freqSetProvider.FirmwareChannelCenterDisplayedFrequencies);
        }

        /// <summary>
        /// An internal position change rewrites only this memory's own settings. Unlike the
        /// external path, it does not assign m_position here.
        /// </summary>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // really all I do is take care of the memory inside me.  I then let the parent memory take care of 
            // its memory fixups.
            // m_position is assigned before this memory's settings are rewritten.
            m_position = e.NewPosition;

            // The position is stored before this call because UpdateGainAdaptationInternal reads
            // the strength from Taper[Position], not from e.
            ChangeThingsThatAffectMyself(e);

            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// Makes all of the changes that affect myself.  The modifications of my own memory.
        /// </summary>
        /// <param name="e"></param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Writes the level for e.NewPosition to the firmware model, then recomputes gains,
            // enabled state, performance string and environment flags, in that order.
            HIAInstrument inst = Instrument;
            MemoryTypeID memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(MemoryIndex);
            // The taper value is the level: 0 means off, and any value n from 1 upward becomes MDA
            // index n - 1.
            int pos = (int)Taper[e.NewPosition];

            // update the firmware model to reflect the change; a zero value means disabled
            IFittingMdaV5 instrumentImplementation = FittingMdaV5;
            // Example: taper value 3 gives enabled 1 and index 2. Taper value 0 gives enabled 0
            // and index 0, so the strength parameter alone carries the off state.
            int enabled = pos == 0 ? 0 : 1;
            int adaptationIndex = enabled == 0 ? 0 : pos - 1;
            instrumentImplementation.SetMusicAdaptationLevel(MemoryIndex, adaptationIndex);
            inst.SetParamValue(memoryTypeID, ParamIdentifier.DSP_ADAPT_STRENGTH, enabled);

            // since the gain stuff is based on what we want for the adaptation level
            // we call it post modification
            foreach (IChannel c in ParentMemory.Channels)
            {
                // Gains are recomputed only after the level is written, because
                // UpdateGainAdaptation reads the strength from the current position.
                UpdateGainAdaptation(c);
            }

            SetMyEnabledState();
            CalculateAndSetPerformanceString(e.NewPosition, ParentMemory.IsMusicMECOMemory());
            // Environment flags are updated last so they see the final parameter values.
            CommonAdjustmentFunctions.SetCommonEnvironmentFlags(inst, MemoryIndex);
        }

        /// <summary>
        /// Copies the speech threshold parameters (SPEECH_PCGTK at 50, 65 and 80 dB) into the
        /// default thresholds for each DSP channel of the given memory channel, whatever the level.
        /// The channel must be an HIAChannel, or the cast throws.
        /// </summary>
        public void UpdateThresholdAdaptation(IChannel channel)
        {
            HIAInstrument instrumentImpl = Instrument;
            int memoryIndex = MemoryIndex;
            HIAChannel channelLocal = (HIAChannel)channel;
            foreach (HIAChannelFrequency dspChannel in channelLocal.DSPChannels)
            {
                ApplyMusicThresholdAdaptation(instrumentImpl, memoryIndex, dspChannel.ChannelIndex);
            }
        }

        /// <summary>
        /// Copies the speech mid-channel expansion value into the expansion default for each DSP
        /// channel of the given memory channel. The channel must be an HIAChannel.
        /// </summary>
        public void UpdateExpansionAdaptation(IChannel channel)
        {
            HIAInstrument instrumentImpl = Instrument;
            int memoryIndex = MemoryIndex;
            HIAChannel channelLocal = (HIAChannel)channel;
            foreach (HIAChannelFrequency dspChannel in channelLocal.DSPChannels)
            {
                ApplyMusicExpansionAdaptation(instrumentImpl, memoryIndex, dspChannel.ChannelIndex);
            }
        }

        /// <summary>
        /// Explicit goals replace the targets derived from speech gain plus music offset, but they
        /// are still clamped by the same limits.
        /// </summary>
        public void UpdateGainAdaptation(IChannel channel, double musicSoftGainGoal, double musicAverageGainGoal, double musicLoudGainGoal)
        {
            UpdateGainAdaptationInternal((HIAChannel)channel, musicSoftGainGoal, musicAverageGainGoal, musicLoudGainGoal);
        }

        /// <summary>
        /// Null goals make ApplyMusicGainAdaptation derive every target from the speech gain plus
        /// the music offset curves.
        /// </summary>
        public void UpdateGainAdaptation(IChannel channel)
        {
            UpdateGainAdaptationInternal((HIAChannel)channel, default(double?), default(double?), default(double?));
        }

        private void UpdateGainAdaptationInternal(HIAChannel channel, double? musicSoftGainGoal, double? musicAverageGainGoal, double? musicLoudGainGoal)
        {
            if (SuppressGainAdaptationUpdates)
            {
                return;
            }

            // The strength is the taper value at the current position, not the MDA level.
            int adaptationStrength = (int)Taper[Position];
            HIAInstrument instrumentImpl = Instrument;
            int memoryIndex = MemoryIndex;

            foreach (HIAChannelFrequency dspChannel in channel.DSPChannels)
            {
                ApplyMusicGainAdaptation(adaptationStrength, instrumentImpl, memoryIndex, dspChannel.ChannelIndex, musicSoftGainGoal, musicAverageGainGoal, musicLoudGainGoal);
            }
        }

        /// <summary>
        /// Writes the music gain defaults for one DSP channel. For strength 0 or 1 it copies the
        /// speech gains and the speech compression ratio. For higher strengths it computes the
        /// average (65 dB) goal first, then the soft (50 dB) and loud (80 dB) goals clamped around
        /// it, and finally derives the compression ratio from the average and loud points.
        /// </summary>
        private static void ApplyMusicGainAdaptation(int adaptationStrength, HIAInstrument hiaInstrument, int memoryIndex, int channelIndex, double? musicSoftGainGoal, double? musicAverageGainGoal, double? musicLoudGainGoal)
        {
            MemoryTypeID memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex);

            double gainValue;

            if (adaptationStrength < 2)
            {
                // if the level is Off, or 1, 
                // there is no adaptation and the target is the speech gain goal
                gainValue = hiaInstrument.GetParamValue(memoryTypeID, ParamIdentifier.SPEECH_GTK_50, channelIndex);
                hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.GTK_DEFAULT, channelIndex, gainValue, true);

                gainValue = hiaInstrument.GetParamValue(memoryTypeID, ParamIdentifier.SPEECH_GTK_65, channelIndex);
                hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.GTK_DEFAULT_65DB, channelIndex, gainValue, true);

                gainValue = hiaInstrument.GetParamValue(memoryTypeID, ParamIdentifier.SPEECH_GTK_80, channelIndex);
                hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.GTK_DEFAULT_80DB, channelIndex, gainValue, true);

                gainValue = hiaInstrument.GetParamValue(memoryTypeID, ParamIdentifier.SPEECH_COMPRESSION_RATIO, channelIndex);
                hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.COMPRESSION_RATIO_DEFAULT, channelIndex, gainValue, true);

                return;
            }

            // The gain limit is read from the memory channel that holds the DSP channel being set.
            HIAChannel channel = (HIAChannel)hiaInstrument.GetMemory(memoryIndex).Channels[0];
            foreach (HIAChannel memoryChannel in hiaInstrument.GetMemory(memoryIndex).Channels)
            {
                foreach (HIAChannelFrequency dspChannel in memoryChannel.DSPChannels)
                {
                    if (dspChannel.ChannelIndex == channelIndex)
                    {
                        channel = memoryChannel;
                    }
                }
            }
            double maxChannelGain = channel.MaxChannelGain;

            Curve aMusicOffset50 = AMusicOffsets(50, hiaInstrument.Model.FrequencySetProvider);
            Curve aMusicOffset65 = AMusicOffsets(65, hiaInstrument.Model.FrequencySetProvider);
            Curve aMusicOffset80 = AMusicOffsets(80, hiaInstrument.Model.FrequencySetProvider);

            // Multipliers are loaded on every call. Each First below throws when there is no entry
            // for the input level or the strength.
            MusicOffsetMultiplierData musicMultiplers = new CurveData().GetMusicOffsetMultipliersFromXml();

            // This is the multiplier correction to bring the overall MusicOffset to the level of spec
            double adaptationyLevelAAdjustment = ((MusicOffsetMultiplier)((IEnumerable<MusicOffsetMultiplier>)musicMultiplers.MusicOffsetMultipliers).First(mom => mom.InputLevel == 50)).AdaptationLevel.First(al => al.Level == adaptationStrength).PercentageDecreaseOffsetMultiplier;
            double adaptationyLevelBAdjustment = ((MusicOffsetMultiplier)((IEnumerable<MusicOffsetMultiplier>)musicMultiplers.MusicOffsetMultipliers).First(mom => mom.InputLevel == 65)).AdaptationLevel.First(al => al.Level == adaptationStrength).PercentageDecreaseOffsetMultiplier;
            double adaptationyLevelCAdjustment = ((MusicOffsetMultiplier)((IEnumerable<MusicOffsetMultiplier>)musicMultiplers.MusicOffsetMultipliers).First(mom => mom.InputLevel == 80)).AdaptationLevel.First(al => al.Level == adaptationStrength).PercentageDecreaseOffsetMultiplier;

            // The 65 and 80 dB curves are indexed with the keys of the 50 dB curve. Example: an
            // offset of 6 with multiplier 0.25 becomes 6 - 1.5 = 4.5.
            foreach (int frequency in aMusicOffset50)
            {
                // Set offset Based on music percentage reductions
                aMusicOffset50[frequency] -= aMusicOffset50[frequency] * adaptationyLevelAAdjustment;
                aMusicOffset65[frequency] -= aMusicOffset65[frequency] * adaptationyLevelBAdjustment;
                aMusicOffset80[frequency] -= aMusicOffset80[frequency] * adaptationyLevelCAdjustment;
            }

            //======================================================
            // GTK, Gain, and AVR (Average Gain Goal) calculations
            //======================================================

            // ayGTK = "average" (65 dB) gain goal; myGTK = speech 65 dB gain goal
            double myGTK = hiaInstrument.GetParamValue(memoryTypeID, ParamIdentifier.SPEECH_GTK_65, channelIndex);
            // Example: speech 65 dB gain 20 with offset 3 gives 23, which is then capped at the
            // channel maximum gain.
            double ayGTK = musicAverageGainGoal ?? (myGTK + aMusicOffset65.GetByIndex(channelIndex));
            ayGTK = Math.Min(ayGTK, maxChannelGain);
            ayGTK = AdjustForMaxChannelGain(ayGTK, myGTK, maxChannelGain);
            // The firmware returns the value it actually stored, possibly quantized, and all later
            // limits are built from that stored value.
            ayGTK = hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.GTK_DEFAULT_65DB, channelIndex, ayGTK, true);

            // axGTK = "soft" (50 dB) gain goal; xGTK = speech 50 dB gain goal
            double xGTK = hiaInstrument.GetParamValue(memoryTypeID, ParamIdentifier.SPEECH_GTK_50, channelIndex);
            double axGTK = musicSoftGainGoal ?? (xGTK + aMusicOffset50.GetByIndex(channelIndex));
            axGTK = AdjustForMaxChannelGain(axGTK, xGTK, maxChannelGain);

            double softThreshold = hiaInstrument.GetParamValue(memoryTypeID, ParamIdentifier.PCGTK_DEFAULT, channelIndex);
            double averageThreshold = hiaInstrument.GetParamValue(memoryTypeID, ParamIdentifier.PCGTK_DEFAULT_65DB, channelIndex);
            // Example: average threshold 55, ayGTK 20 and soft threshold 45 give 55 + 20 - 5 - 45
            // = 25. The soft gain is then kept between 20 and 25, so it is never below the average
            // gain.
            double highLevel = averageThreshold + ayGTK - 5d /*ANSI UAF*/ - softThreshold;
            double lowLevel = ayGTK;

            axGTK = Math.Min(axGTK, highLevel);
            axGTK = Math.Max(axGTK, lowLevel);
            axGTK = Math.Min(axGTK, maxChannelGain);     // just in case

            // If the stored value falls outside the window after quantizing, it is nudged by one
            // firmware step in the other direction.
            double amgaey = hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.GTK_DEFAULT, channelIndex, axGTK, true);

            if (amgaey > highLevel)
            {
                // the value the firmware tells us we set is above our increment from ayGTK, so step it down once
                AdjustGainByOneStep(hiaInstrument, ParamIdentifier.GTK_DEFAULT, memoryIndex, channelIndex, amgaey, maxChannelGain,
                    false);
            }

            if (amgaey < lowLevel)
            {
                // the value the firmware tells us we set is below our increment from ayGTK, so step it up once
                AdjustGainByOneStep(hiaInstrument, ParamIdentifier.GTK_DEFAULT, memoryIndex, channelIndex, amgaey, maxChannelGain, true);
            }

            // "loud" (80 dB) gain goal; maxGain = speech 80 dB gain goal
            double loudThreshold = hiaInstrument.GetParamValue(memoryTypeID, ParamIdentifier.PCGTK_DEFAULT_80DB, channelIndex);
            double maxGain = hiaInstrument.GetParamValue(memoryTypeID, ParamIdentifier.SPEECH_GTK_80, channelIndex);
            double MusicMaxGainLevel = musicLoudGainGoal ?? (maxGain + aMusicOffset80.GetByIndex(channelIndex));
            MusicMaxGainLevel = AdjustForMaxChannelGain(MusicMaxGainLevel, maxGain, maxChannelGain);

            double MusicMaxGainUpperLevel = ayGTK;
            // Example: loud threshold 70, average threshold 55 and ayGTK 20 give a lower bound of
            // 20 - (70 - 55 - 5) = 10. The loud gain is kept between 10 and 20.
            double MusicMaxGainLowerLevel = ayGTK - (loudThreshold - averageThreshold - 5d /*ANSI UAF*/);

            MusicMaxGainLevel = Math.Min(MusicMaxGainLevel, MusicMaxGainUpperLevel);
            MusicMaxGainLevel = Math.Max(MusicMaxGainLevel, MusicMaxGainLowerLevel);
            MusicMaxGainLevel = Math.Min(MusicMaxGainLevel, maxChannelGain);

            // The stored value, adjusted by at most one step, is the one used for the slope below.
            double actualMusicMaxGainLevel = hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.GTK_DEFAULT_80DB, channelIndex, MusicMaxGainLevel, true);

            if (actualMusicMaxGainLevel > MusicMaxGainUpperLevel)
            {
                // the value the firmware tells us we set is above our increment from Music maximum gain level, so step it down once
                actualMusicMaxGainLevel = AdjustGainByOneStep(hiaInstrument, ParamIdentifier.GTK_DEFAULT_80DB, memoryIndex, channelIndex, actualMusicMaxGainLevel, maxChannelGain,
                    false);
            }

            if (actualMusicMaxGainLevel < MusicMaxGainLowerLevel)
            {
                // the value the firmware tells us we set is below our increment from Music maximum gain level, so step it up once
                actualMusicMaxGainLevel = AdjustGainByOneStep(hiaInstrument, ParamIdentifier.GTK_DEFAULT_80DB, memoryIndex, channelIndex, actualMusicMaxGainLevel, maxChannelGain, true);
            }

            // The slope runs between the average point (averageThreshold, ayGTK) and the loud
            // point (loudThreshold, stored loud gain).
            double amcr = CommonAdjustmentFunctions.CalculateSlope(averageThreshold, ayGTK, loudThreshold, actualMusicMaxGainLevel);

            // Example: a slope of -0.5 gives 1 / 0.5 = 2. A slope of exactly -1 divides by zero
            // and gives infinity, which is rejected below.
            double compressionRatio = 1.0 / (amcr + 1.0);

            if (double.IsInfinity(compressionRatio))
            {
                throw new AudiologyException("The speech compression slope results in a speech compression ratio of infinity.");
            }
            // Ratios just under 1 snap to 1: 0.995 becomes 1, while 0.99 or lower is kept.
            if (compressionRatio < 1 && Math.Abs(1 - compressionRatio) < 0.01)
            {
                compressionRatio = 1;
            }
            if (compressionRatio > MaximumCompressionRatio)
            {
                compressionRatio = MaximumCompressionRatio;
            }

            hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.COMPRESSION_RATIO_DEFAULT, channelIndex, compressionRatio, true);
        }

        /// <summary>
        /// The cap is the larger of the speech goal and the channel maximum. Example: music goal
        /// 30, speech goal 25 and maximum 22 give a cap of 25, so the result is 25, and the callers
        /// apply the maximum separately.
        /// </summary>
        private static double AdjustForMaxChannelGain(double musicGtkValue, double gtkValue, double maxChannelGain)
        {
            // if the user set the channel maximum gain below GTK, modify the calculation
            double lowerCap = Math.Max(gtkValue, maxChannelGain);
            return Math.Min(musicGtkValue, lowerCap);
        }

        /// <summary>
        /// Moves a stored gain by one firmware step up or down and returns the value the firmware
        /// reports. The step size is read for parameter index 0.
        /// </summary>
        private static double AdjustGainByOneStep(HIAInstrument hiaInstrument, ParamIdentifier paramIdentifier, int memoryIndex, int channelIndex, double amgaet, double maxChannelGain, bool adjustUp)
        {
            MemoryTypeID memoryTypeID = hiaInstrument.GetMemoryType(CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex));
            IFirmwareSpecification fwSpec = hiaInstrument.EngineeringInstrument.FirmwareSpecification;
            double stepSize = fwSpec.GetParameterStepSize(memoryTypeID, paramIdentifier, 0);

            double valueAfterStep = adjustUp ? (amgaet + stepSize) : (amgaet - stepSize);
            // When the stepped value would reach or pass the channel maximum, nothing is written
            // and the input value is returned. Example: value 20, step 1 and maximum 30 writes 21
            // upward.
            if (valueAfterStep >= maxChannelGain)
            {
                return amgaet;
            }

            double gainAfterChange = hiaInstrument.SetParamValue(memoryTypeID, paramIdentifier, channelIndex, valueAfterStep
                , true);

            return gainAfterChange;
        }

        /// <summary>
        /// Copies the speech thresholds into the threshold defaults for one DSP channel, passing
        /// false as the last argument, where the gain writes pass true.
        /// </summary>
        private static void ApplyMusicThresholdAdaptation(HIAInstrument hiaInstrument, int memoryIndex, int channelIndex)
        {
            MemoryTypeID memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex);

            double gainValue = hiaInstrument.GetParamValue(memoryTypeID, ParamIdentifier.SPEECH_PCGTK_65, channelIndex);
            hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.PCGTK_DEFAULT_65DB, channelIndex, gainValue, false);

            gainValue = hiaInstrument.GetParamValue(memoryTypeID, ParamIdentifier.SPEECH_PCGTK_50, channelIndex);
            hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.PCGTK_DEFAULT, channelIndex, gainValue, false);

            gainValue = hiaInstrument.GetParamValue(memoryTypeID, ParamIdentifier.SPEECH_PCGTK_80, channelIndex);
            hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.PCGTK_DEFAULT_80DB, channelIndex, gainValue, false);
        }

        private static void ApplyMusicExpansionAdaptation(HIAInstrument hiaInstrument, int memoryIndex, int channelIndex)
        {
            MemoryTypeID memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex);
            double gainValue = hiaInstrument.GetParamValue(memoryTypeID, ParamIdentifier.EXPAND_MID_CHAN, channelIndex);
            hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.EXPANSION_MID_CHAN_DEFAULT, channelIndex, gainValue, false);
        }

        /// <summary>
        /// The list is built at most once until the filled flag is reset. Music memories look it up
        /// under the name with the "_MusicMemoryEnvironment" suffix, and the position indexes into
        /// it.
        /// </summary>
        private void CalculateAndSetPerformanceString(int position, bool isMusic)
        {
            if (m_performanceListFilled == false)
            {
                // fill up the list
                string fullTaperName = isMusic ? Name + "_MusicMemoryEnvironment" : Name;
                m_performanceStringList = Instrument.TaperLookup.FillPerformanceStringList(fullTaperName, Taper);
                m_performanceListFilled = true;
            }

            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// The adjustment is disabled in music MECO memories. Reloading the tooltips then leaves
        /// only the first taper position selectable.
        /// </summary>
        private void SetMyEnabledState()
        {
            bool isMusic = ParentMemory.IsMusicMECOMemory();

            SetEnabled(!isMusic);
            ClearPerformanceStringList();
            LoadToolTips(isMusic);
        }

        /// <summary>
        /// The caller chooses the enabled state. Music tooltips are used only when the instrument
        /// is Tesla or newer and the environment is Music.
        /// </summary>
        public void SetEnabledToCallInternalMethod(bool enable, MemoryEnvironment memoryEnvironment)
        {
            SetEnabled(enable);
            ClearPerformanceStringList();

            bool useMusic = Instrument.IsTeslaOrNewer() &&
                            memoryEnvironment == MemoryEnvironment.Music;

            LoadToolTips(useMusic);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {   
        }

        /// <summary>
        /// Best-fit positions by tier: Riser4 goes to 3, Riser3 to 2 and Riser2 to 1. Any other
        /// tier leaves the position unchanged.
        /// </summary>
        public void SetToBestFitSetting()
        {
            switch (Tier)
            {
                case ProductTier.Riser4:
                    SetPositionInternally(3);
                    break;

                case ProductTier.Riser3:
                    SetPositionInternally(2);
                    break;

                case ProductTier.Riser2:
                    SetPositionInternally(1);
                    break;
                default:
                    break;
            }
        }

        #region InstrumentWrappers

        /// <summary>
        /// These wrappers resolve through ParentMemory on every access, so they need a parent, and
        /// each cast throws if the object is of another type.
        /// </summary>
        private Zenrovio.Hia.Audiology.Instrument.IFittingMdaV5 FittingMdaV5
        {
            get
            {
                return (IFittingMdaV5)ParentMemory.ParentInstrument.FittingMDA;
            }
        }

        private HIAInstrument Instrument
        {
            get
            {
                return (HIAInstrument)ParentMemory.ParentInstrument;
            }
        }

        private int MemoryIndex
        {
            get
            {
                return ParentMemory.MemoryIndex;
            }
        }

        private ProductTier Tier
        {
            get
            {
                // The tier is read through m_parentInstrument rather than through ParentMemory.
                return m_parentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.Tier();
            }
        }
        #endregion
    }
}
