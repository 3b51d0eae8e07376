/*
 * Keeps a Tesla instrument's experience level in step with the fitting data and applies the gain
 * change that a new level brings. Positions are ExperienceLevelGeneration2 values, and the
 * matching ExperienceManagerLevel is written alongside them. Any set writes both values to the
 * fitting data and refreshes the performance string. An external set also runs competitive fitting
 * and then offsets the bands of the memories. Syncing reads both fields back, falling back to
 * Experienced. Swap and push convert between this scale and the one used by
 * HIAExperienceManagerLevelAdjustment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// This class is implementation for the Experience Level Adjustment.
    /// </summary>
    public class TeslaExperienceManagerLevelAdjustment : TatraExperienceManagerLevelAdjustment
    {
        /// <summary>
        /// Starts at Experienced, the same level that syncing falls back to.
        /// </summary>
        public TeslaExperienceManagerLevelAdjustment() : base()
        {
            m_position = (int)ExperienceLevelGeneration2.Experienced;
        }

        /// <summary>
        /// Runs only when the old or the new position is a migration option. When moving from a
        /// migration option to a numeric level, CompetitiveFitProcessing runs with m_position set
        /// to Experienced, and m_position becomes the new level afterwards. When the new position
        /// is itself a migration option, m_position is left as it was.
        /// </summary>
        protected override void DoCompetitiveFit(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (IsMigrationOption(e.NewPosition) || IsMigrationOption(e.OldPosition))
            {
                bool restoreNt = false;
                if (!IsMigrationOption(e.NewPosition))
                {
                    restoreNt = true;
                    m_position = (int)ExperienceLevelGeneration2.Experienced;
                }

                CompetitiveFitProcessing();

                if (restoreNt)
                {
                    m_position = e.NewPosition;
                }

            }           
        }

        /// <summary>
        /// The taper is looked up before the performance string is computed, because that
        /// computation fills its list from Taper.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = Instrument.TaperLookup.GetAdjustmentTaper(this.Name + "_Generation2");
            LoadToolTipList();
            CalculateAndSetPerformanceString(m_position);
        }

        private void LoadToolTipList()
        {
            // Six entries: the first is an untranslated text and the last is empty.
            var toolTipList = new List<string>
                {
                    "Unknown Experience Level",
                    AudiologyTranslator.GetString(AudiologyStringKeys.EXPERIENCE_LEVEL_MODIFIED),
                    AudiologyTranslator.GetString(AudiologyStringKeys.EXPERIENCE_LEVEL_NEW),
                    AudiologyTranslator.GetString(AudiologyStringKeys.EXPERIENCE_LEVEL_EXPERIENCED),
                    AudiologyTranslator.GetString(AudiologyStringKeys.EXPERIENCE_LEVEL_OFF),
                    string.Empty
                };

            m_ToolTipList = toolTipList.ToArray();
        }

        /// <summary>
        /// The list is filled once per instance, on the first call. Every later call only indexes
        /// it by position, so a position outside the list throws.
        /// </summary>
        private void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = Instrument.TaperLookup.FillPerformanceStringList(this.Name + "_Generation2", Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// Manager levels 0, 1 and 3, and a stored Unknown, all resolve to Experienced. Otherwise
        /// the stored Generation2 level is used, so manager level 2 with Novice gives Novice. The
        /// position is set only when it differs, and this path changes no parameters.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            ExperienceLevelGeneration2 experienceLevelGeneration2 = FittingMDA.ExperienceLevelGeneration2;
            var experienceManagerLevel = FittingMDA.ExperienceManagerLevel;

            if (experienceManagerLevel == 0 || experienceManagerLevel == 1)
            {
                experienceLevelGeneration2 = ExperienceLevelGeneration2.Experienced;
            }

            if (experienceManagerLevel == 3)
            {
                experienceLevelGeneration2 = ExperienceLevelGeneration2.Experienced;
            }

            if (experienceLevelGeneration2 == ExperienceLevelGeneration2.Unknown)
            {
                experienceLevelGeneration2 = ExperienceLevelGeneration2.Experienced;
            }

            int parameterLevel = (int)experienceLevelGeneration2;
            if (Position != parameterLevel)
            {
                SetPositionInternallyWithoutParameterChanges(parameterLevel);
                CalculateAndSetPerformanceString(parameterLevel);
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// Unknown is written alone, leaving ExperienceManagerLevel as it was. Experienced pairs
        /// with Expert, and every other level pairs with Both, which is the same mapping
        /// PushPositionInto uses.
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            IFittingMdaV6 FittingMda = FittingMDA;
            ExperienceLevelGeneration2 exp = (ExperienceLevelGeneration2)e.NewPosition;

            if (exp == ExperienceLevelGeneration2.Unknown)
            {
                FittingMda.ExperienceLevelGeneration2 = exp;
            }
            else if (exp == ExperienceLevelGeneration2.Experienced)
            {
                FittingMda.ExperienceLevelGeneration2 = ExperienceLevelGeneration2.Experienced;
                FittingMda.ExperienceManagerLevel = (uint)ExperienceLevelGeneration.Expert;
            }
            else//Modified, New, Experienced, Off
            {
                FittingMda.ExperienceLevelGeneration2 = exp;
                FittingMda.ExperienceManagerLevel = (uint)ExperienceLevelGeneration.Both;
            }

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Competitive fitting runs before the gain offset.
        /// </summary>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.DoCompetitiveFit(e);
            PerformExperienceLevelOffset(e);
        }


        /// <summary>
        /// Does nothing unless the new level is numeric. An old level that is not numeric counts as
        /// Experienced, so going from a migration option to Novice offsets gain as if from
        /// Experienced. Gain is rising when the new enum value is larger than the old one. All
        /// memory changes share one adjustment-change transaction.
        /// </summary>
        private void PerformExperienceLevelOffset(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (!IsNumericExperienceLevel((ExperienceLevelGeneration2)e.NewPosition))
            {
                return;
            }

            using (Instrument.BeginAdjustmentChangeTransaction())
            {
                ExperienceLevelGeneration2 oldPosition = (ExperienceLevelGeneration2)e.OldPosition;
                oldPosition = IsNumericExperienceLevel(oldPosition) ? oldPosition : ExperienceLevelGeneration2.Experienced;

                ExperienceLevelGeneration2 newPosition = (ExperienceLevelGeneration2)e.NewPosition;

                Curve positionChangeCurve = ExperienceLevelGeneration2Calculator.GetPositionChangeCurve(ParentInstrument, oldPosition, newPosition, TargetFrequencies);
                bool isGainIncreasing = ((int)newPosition - (int)oldPosition) > 0;

                bool linkedMemoryProcessing = false;
                // Memories are visited star-normal first, skipping disabled and custom ones. Of
                // the linked memories, only the first one met is offset and the rest are skipped.
                foreach (IMemory memory in ParentInstrument.GetAllMemoriesWithStarNormalFirst().Where(memory => { return memory.Enabled && !memory.IsCustomMemory; }))
                {
                    if (ParentInstrument.Memories.LinkedMemories.Contains(memory))
                    {
                        if (linkedMemoryProcessing)
                        {
                            continue;
                        }
                        else
                        {
                            linkedMemoryProcessing = true;
                        }
                    }
                    PerformExperienceLevelOffsetOnMemory(memory, positionChangeCurve, isGainIncreasing);
                }
            }
        }

        /// <summary>
        /// For each band, only the curve points whose frequency lies within the band's inclusive
        /// range are used. The method takes their minimum when gain rises and their maximum when it
        /// falls. For example, points 2, 3 and 4 dB with gain rising give 2. The value is truncated
        /// to int, so 2.7 becomes 2. A band with no curve point inside it makes Min or Max throw
        /// InvalidOperationException.
        /// </summary>
        private void PerformExperienceLevelOffsetOnMemory(IMemory memory, Curve positionChangeCurve, bool isGainIncreasing)
        {
            int bandCount = memory.Bands.Count;
            for (int index = 0; index < bandCount; index++)
            {
                int lowF = memory.Bands[index].LowFrequency;
                int highF = memory.Bands[index].HighFrequency;

                var curveValues = from freq in positionChangeCurve.Keys
                                  where freq >= lowF && freq <= highF
                                  select positionChangeCurve[freq];

                double firstValidIndex = isGainIncreasing ? curveValues.Min() :
                                                                curveValues.Max();

                if (firstValidIndex != 0)
                {
                    // Music MECO memories are offset through the soft and loud fine-tuning of the
                    // channel that holds the band. A channel spanning several bands gets one
                    // addition per band.
                    if (memory.IsMusicMECOMemory())
                    {
                        IChannel channel = GetChannelContainingBand(memory, memory.Bands[index]);
                        IFineTuningAdjustment softFineTuningAdjustment = channel.SoftFineTuningAdjustment;
                        IFineTuningAdjustment looudFineTuningAdjustment = channel.LoudFineTuningAdjustment;

                        int nextMecoSoftAdjustmentPosition = softFineTuningAdjustment.Position + (int)firstValidIndex;
                        int nextMecoLoudAdjustmentPosition = looudFineTuningAdjustment.Position + (int)firstValidIndex;

                        // Writes through the channel found above.
                        softFineTuningAdjustment.Position = nextMecoSoftAdjustmentPosition;
                        looudFineTuningAdjustment.Position = nextMecoLoudAdjustmentPosition;
                    }
                    else
                    {
                        // The band adjustment is found by name, for example "Band0" for the first
                        // band.
                        IMemoryAdjustment bandAdjustment = memory.Adjustments["Band" + index];
                        bandAdjustment.Position += (int)firstValidIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first channel whose inclusive range holds the band's display frequency.
        /// Every channel is cast to HIAChannel, and AudiologyException is thrown when none matches.
        /// </summary>
        private IChannel GetChannelContainingBand(IMemory memory, Band band)
        {
            foreach (Hia.HIAChannel channel in memory.Channels)
            {
                if(channel.LowFrequency <= band.DisplayFrequency &&
                   channel.HighFrequency >= band.DisplayFrequency)
                {
                    return channel;
                }
            }

            throw new AudiologyException("Cannot find Channel which contains this Band.");
        }

       private static int[] TargetFrequencies
        {
            get
            {
                return Constants.DEFAULT_TARGET_FREQUENCIES_TESLA;
            }
        }

        /// <summary>
        /// The four levels that have a place on the gain scale.
        /// </summary>
        private static bool IsNumericExperienceLevel(ExperienceLevelGeneration2 level)
        {
            return level == ExperienceLevelGeneration2.Modified || 
                   level == ExperienceLevelGeneration2.Novice ||
                   level == ExperienceLevelGeneration2.Experienced ||
                   level == ExperienceLevelGeneration2.Off;
        }

        /// <summary>
        /// Works on raw ints, so Unknown and any value outside the four numeric levels count as a
        /// migration option.
        /// </summary>
        private static bool IsMigrationOption(int value)
        {
            return (value != (int)ExperienceLevelGeneration2.Modified) &&
                   (value != (int)ExperienceLevelGeneration2.Novice) &&
                   (value != (int)ExperienceLevelGeneration2.Experienced) &&
                   (value != (int)ExperienceLevelGeneration2.Off);
        }

         /// <summary>
         /// The casts here and in Instrument throw if the parent is of another type.
         /// </summary>
         private IFittingMdaV6 FittingMDA
        {
            get
            {
                return (IFittingMdaV6)Instrument.FittingMDA;
            }
        }

        private Hia.HIAInstrument Instrument
        {
            get
            {
                return (Hia.HIAInstrument)m_parentInstrument;
            }
        }

        /// <summary>
        /// Refuses a swap with another Tesla adjustment and hands non-HIA sources to the base
        /// class. Any HIA source sets this adjustment to Experienced, whatever that source's
        /// position is.
        /// </summary>
        public override bool TrySwapFitPosition(IAdjustment sourceAdjustment)
        {
            if(sourceAdjustment is TeslaExperienceManagerLevelAdjustment)
            {
                //Only swap off positions with general purpose migration positions
                return false;
            }

            if(!(sourceAdjustment is HIAExperienceManagerLevelAdjustment))
            {
                return base.TrySwapFitPosition(sourceAdjustment);
            }

            //source adjustment is HIAExperienceManagerLevelAdjustment
            //and this adjustment is TeslaExperienceManagerLevelAdjustment
            if(sourceAdjustment.Position == (int)ExperienceLevelGeneration.Expert)
            {
                Position = (int)ExperienceLevelGeneration2.Experienced;
            }
            else
            {
                Position = (int)ExperienceLevelGeneration2.Experienced;
            }

            return true;
        }

        /// <summary>
        /// Experienced maps to Expert on the HIA scale, and every other position maps to Both.
        /// </summary>
        public override bool PushPositionInto(IAdjustment destinationAdjustment)
        {
            if(destinationAdjustment is TeslaExperienceManagerLevelAdjustment)
            {
                //Only swap off positions with general purpose migration positions
                return false;
            }

            if(!(destinationAdjustment is HIAExperienceManagerLevelAdjustment))
            {
                return base.PushPositionInto(destinationAdjustment);
            }

            //destination adjustment is HIAExperienceManagerLevelAdjustment
            //and this adjustment is TeslaExperienceManagerLevelAdjustment
            if(Position == (int)ExperienceLevelGeneration2.Experienced)
            {
                destinationAdjustment.Position = (int)ExperienceLevelGeneration.Expert;
            }
            else
            {
                destinationAdjustment.Position = (int)ExperienceLevelGeneration.Both;
            }

            return true;
        }
    }
}
