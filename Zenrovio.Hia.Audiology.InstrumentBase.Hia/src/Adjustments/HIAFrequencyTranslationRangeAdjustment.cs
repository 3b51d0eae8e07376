/*
 * Chooses one of a list of range parameter sets that
 * FrequencyTranslation.UniversalFittingAlgorithm builds from this instrument side's audiogram, and
 * writes that set's knee frequency, warping ratio and splitting-filter values into firmware
 * memory. The sets are rebuilt on OnParentSet, on each sync and on each AudiogramChanged event,
 * and the position is an index into them. Sync works backwards: it reads the knee frequency, warp
 * ratio and one splitting-filter value from the instrument and infers the matching position.
 * ChangeThingsThatAffectMyself writes parameters only when the set at the new position differs
 * from RangeParamSet, the set recorded as in use.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    using System;
    using System.Collections.Generic;
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using static Zenrovio.Hia.Audiology.Instrument.FrequencyTranslation;

    /// <summary>
    /// IFrequencyTranslationRangeAdjustment implementation
    /// </summary>
    public class HIAFrequencyTranslationRangeAdjustment : HIAFrequencyTranslationBase, IFrequencyTranslationRangeAdjustment
    {
        /// <summary>
        /// Maps splitting frequency value to values that the splitting frequency filter
        /// should take to support it for anti-aliasing
        /// </summary>
        protected readonly Dictionary<int, int[]> _splittingFreqTranslation = new Dictionary<int, int[]>();

        /// <summary>
        /// Set once the AudiogramChanged handler is attached in OnParentSet or on the first sync;
        /// sync checks it before subscribing, and PerformDispose checks it before unsubscribing.
        /// </summary>
        private bool _audiogramChangeSubscribed;
        /// <summary>
        /// Indexed by adjustment position, so position n selects the n-th set; replaced wholesale
        /// by ResetRangeParams.
        /// </summary>
        private RangeParamSet[] _rangeParamSets;
        /// <summary>
        /// Stays -1 until a sync reads it from the instrument or a set is written.
        /// </summary>
        private int _splittingFrequency = -1;

        /// <summary>
        /// Initializes a new instance of the HIAFrequencyTranslationRangeAdjustment class.
        /// </summary>
        public HIAFrequencyTranslationRangeAdjustment()
        {
            m_name = "FrequencyTranslationRange";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.FTRangeTranslation);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.FTRange);
            // Called from the constructor, so an override runs before any subclass constructor
            // body has executed.
            InitializeSplittingFilter();
        }

        /// <summary>
        /// Gets the current splitting frequency or -1 if it could not be determined
        /// </summary>
        public int SplittingFrequency
        {
            get { return _splittingFrequency; }
        }

        /// <summary>
        /// Gets the range param set currently in use
        /// </summary>
        public RangeParamSet RangeParamSet
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a dictionary with the given mapping from splitting frequency
        /// value to a list of filter values
        /// </summary>
        protected virtual void InitializeSplittingFilter()
        {
            // Each array holds one value per index of eltFilterSplitFreqValues and is written in
            // full in ChangeThingsThatAffectMyself; the two arrays differ only at index 4 (-8
            // against -40) and index 5 (0 against -8).
            _splittingFreqTranslation.Add(
                2500,
                new[] { -60, -40, -40, -40, -8, 0, 0, 0, 0 });
            _splittingFreqTranslation.Add(
                3000,
                new[] { -60, -40, -40, -40, -40, -8, 0, 0, 0 });
        }

        /// <summary>
        /// Called when ParentMemory is set.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();

            IFittingMdaV1 fittingMda = (IFittingMdaV1)ParentMemory.ParentInstrument.FittingMDA;
            // This handler rebuilds the sets and rewrites the set at the current position whenever
            // the audiogram changes.
            fittingMda.AudiogramChanged += new EventHandler<ACAudiogramChangedEventArgs>(fittingMda_AudiogramChanged);
            _audiogramChangeSubscribed = true;

            // The sets depend only on the air-conduction threshold curve of this instrument's
            // side.
            AudiogramCurve audiogramCurve = fittingMda.GetAudiogramCopy(true).GetATLCurve(ParentMemory.ParentInstrument.Side);
            ResetRangeParams(audiogramCurve);
        }

        /// <summary>
        /// Synchronizes the position of this adjustment with its parameters.
        /// </summary>
        /// <param name="trusted">true if the parameter values are trusted; otherwise, false.</param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            IFittingMdaV1 fittingMda = (IFittingMdaV1)ParentMemory.ParentInstrument.FittingMDA;

            AudiogramCurve audiogramCurve = fittingMda.GetAudiogramCopy(true).GetATLCurve(ParentMemory.ParentInstrument.Side);

            // On the first sync with no subscription yet, the handler is also run at once so the
            // sets and firmware values match the current audiogram before position matching.
            if (!_audiogramChangeSubscribed)
            {
                fittingMda.AudiogramChanged += new EventHandler<ACAudiogramChangedEventArgs>(fittingMda_AudiogramChanged);
                _audiogramChangeSubscribed = true;
                fittingMda_AudiogramChanged(this, new ACAudiogramChangedEventArgs(audiogramCurve));
            }

            HIAInstrument hiaInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

            // The splitting frequency is inferred from a single filter value: it is rounded away
            // from zero and compared with the 2500 table. For example, a read of -0.4 rounds to 0,
            // which matches the 2500 entry at index 5; a read of -7.6 rounds to -8 and gives 3000.
            // Any value that does not match the 2500 entry, including values from neither table,
            // yields 3000.
            int toCheckForSplittingFrequencyGroup = GetSplittingFreqValuesIndexToDetermineReflectSplittingFrequency();
            int instrumentSplittingFrequencyGroup = (int)Math.Round(
                    hiaInstrument.GetParamValue(firmwareMemory, ParamIdentifier.eltFilterSplitFreqValues, toCheckForSplittingFrequencyGroup),
                    MidpointRounding.AwayFromZero);
            int[] splittingFrequency2500Filters = _splittingFreqTranslation[2500];
            _splittingFrequency = instrumentSplittingFrequencyGroup == splittingFrequency2500Filters[toCheckForSplittingFrequencyGroup]
                ? 2500
                : 3000;
            // Rebuilt here as well, so the matching below uses sets from the current audiogram.
            ResetRangeParams(audiogramCurve);

            double kneeFrequency = hiaInstrument.GetParamValue(firmwareMemory, ParamIdentifier.eltIndirectAudKneeFreq1);
            double warpRatio = hiaInstrument.GetParamValue(firmwareMemory, ParamIdentifier.eltIndirectAudWarpRatio1);

            int candidateMatchIndex = -1;
            // Takes the first set whose knee frequency is strictly within 5 of the firmware value.
            // The last set is never tested as a knee match.
            for (int i = 0; i < _rangeParamSets.Length - 1; i++)
            {
                RangeParamSet rangeParamSet = _rangeParamSets[i];

                if (Math.Abs(rangeParamSet.KneeFrequency - kneeFrequency) < 5)
                {
                    candidateMatchIndex = i;
                    break;
                }
            }

            int newPosition = 0;
            // With no knee match, a firmware knee above the first set's knee gives position 0, and
            // anything else gives position 6.
            if (candidateMatchIndex == -1)
            {
                if (kneeFrequency > _rangeParamSets[0].KneeFrequency)
                {
                    newPosition = 0;
                }
                else
                {
                    newPosition = 6;
                }
            }
            else
            {
                int upIndex = candidateMatchIndex + 1;
                int downIndex = candidateMatchIndex - 1;

                RangeParamSet rSet2;
                // Neighbours exist only inside the bounds: no upper neighbour from index 6 upward,
                // and no lower neighbour at index 0.
                if (candidateMatchIndex >= 6)
                {
                    rSet2 = null;
                }
                else
                {
                    rSet2 = _rangeParamSets[upIndex];
                }

                RangeParamSet rSet;
                rSet = _rangeParamSets[candidateMatchIndex];
                RangeParamSet rSet3;
                if (candidateMatchIndex <= 0)
                {
                    rSet3 = null;
                }
                else
                {
                    rSet3 = _rangeParamSets[downIndex];
                }

                // Knee frequencies can be close between neighbouring sets, so warp ratio (within
                // 0.5) and splitting frequency decide among the candidate, then the next set, then
                // the previous set. For example, a knee match at index 2 with a warp ratio that
                // fits only index 3 at the same splitting frequency gives position 3. If none
                // fits, the knee match is kept.
                if (Math.Abs(rSet.WarpingRatio - warpRatio) < 0.5 && _splittingFrequency == rSet.SplittingFrequency)
                {
                    newPosition = candidateMatchIndex;
                }
                else if (rSet2 != null && Math.Abs(rSet2.WarpingRatio - warpRatio) < 0.5 &&
                         _splittingFrequency == rSet2.SplittingFrequency)
                {
                    newPosition = upIndex;
                }
                else if (rSet3 != null && Math.Abs(rSet3.WarpingRatio - warpRatio) < 0.5 &&
                         _splittingFrequency == rSet3.SplittingFrequency)
                {
                    newPosition = downIndex;
                }
                else
                {
                    newPosition = candidateMatchIndex;
                }
            }

            // Untrusted parameters leave no set in use, so the change path writes the chosen set.
            RangeParamSet = trusted ? _rangeParamSets[newPosition] : null;

            int oldPosition = Position;
            if (oldPosition != newPosition)
            {
                // Trusted values are already in firmware, so only the position, performance string
                // and change notification are updated.
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
                    OnFrequencyTranslationChanged();
                }
                else
                {
                    SetPositionInternally(newPosition);
                }
            }
            else
            {
                // Even without a position change, untrusted values go through
                // OnSetPositionInternally, whose base implementation calls
                // ChangeThingsThatAffectMyself and can rewrite the chosen set.
                if (!trusted)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
            }
        }

        /// <summary>
        /// Gets the index into the splitting frequency values to check when determining what the
        /// splitting frequency is.
        /// </summary>
        /// <returns>The index into the splitting frequency values to check when determining what the
        /// splitting frequency is.</returns>
        protected virtual int GetSplittingFreqValuesIndexToDetermineReflectSplittingFrequency()
        {
            // Index 5 is one of the two indices where the 2500 and 3000 tables differ; an override
            // must return an index where they differ, or every read resolves to one frequency.
            return 5;
        }

        /// <summary>
        /// Changes things that affect this adjustment when the position of this adjustment
        /// has been changed internally, and we need to change other adjustments.
        /// </summary>
        /// <param name="e">details of the position change attempt</param>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentMemory.ParentInstrument;

            MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            // A position change alone refreshes the performance string; a set change below also
            // forces it.
            bool changedCausesPerformanceUpdate = e.NewPosition != e.OldPosition;

            // Firmware is written only when the selected set differs from the one recorded as in
            // use, so re-applying the same set writes nothing.
            if (!this._rangeParamSets[e.NewPosition].Equals(RangeParamSet))
            {
                RangeParamSet = _rangeParamSets[e.NewPosition];
                changedCausesPerformanceUpdate = true;

                // The set's splitting frequency must be a key of the table, 2500 or 3000 unless an
                // override adds keys; otherwise the dictionary indexer throws.
                int[] splittingFilterValues = _splittingFreqTranslation[RangeParamSet.SplittingFrequency];
                for (int i = 0; i < splittingFilterValues.Length; i++)
                {
                    hiaInstrument.SetParamValue(
                        firmwareMemory,
                        ParamIdentifier.eltFilterSplitFreqValues,
                        i,
                        splittingFilterValues[i],
                        false);
                }

                // Kept equal to what was just written, so SplittingFrequency matches the firmware
                // without another sync.
                _splittingFrequency = RangeParamSet.SplittingFrequency;

                hiaInstrument.SetParamValue(
                    firmwareMemory,
                    ParamIdentifier.eltIndirectAudKneeFreq1,
                    RangeParamSet.KneeFrequency);

                hiaInstrument.SetParamValue(
                    firmwareMemory,
                    ParamIdentifier.eltIndirectAudWarpRatio1,
                    RangeParamSet.WarpingRatio);
            }

            if (changedCausesPerformanceUpdate)
            {
                CalculateAndSetPerformanceString(e.NewPosition);
                OnFrequencyTranslationChanged();
            }
        }

        /// <summary>
        /// Cleans everything up
        /// </summary>
        protected override void PerformDispose()
        {
            // The subscription is removed only when it was made and the whole chain to the fitting
            // MDA is still present. A new delegate for the same method and target compares equal,
            // so it removes the attached handler.
            if (_audiogramChangeSubscribed && this.ParentMemory != null && this.ParentMemory.ParentInstrument != null &&
                this.ParentMemory.ParentInstrument.FittingMDA != null)
            {
                IFittingMdaV1 fittingMda = (IFittingMdaV1)ParentMemory.ParentInstrument.FittingMDA;
                fittingMda.AudiogramChanged -= new EventHandler<ACAudiogramChangedEventArgs>(fittingMda_AudiogramChanged);
            }

            base.PerformDispose();
        }

        private void fittingMda_AudiogramChanged(object sender, ACAudiogramChangedEventArgs e)
        {
            UpdateRangeParamSets(e.ACAudiogramCurve);
        }

        private void UpdateRangeParamSets(AudiogramCurve audiogramCurve)
        {
            ResetRangeParams(audiogramCurve);
            // Old and new positions are both the current position, so firmware is rewritten only
            // if the rebuilt set at that position differs from the recorded one.
            AdjustmentPositionChangeAttemptedEventArgs e = new AdjustmentPositionChangeAttemptedEventArgs(Position, Position, Position);
            ChangeThingsThatAffectMyself(e);
        }

        private void ResetRangeParams(AudiogramCurve audiogramCurve)
        {
            // Copies each audiogram point's value into a plain Curve keyed by the same
            // frequencies, the input form UniversalFittingAlgorithm takes.
            Curve curve = new Curve(audiogramCurve.Keys);
            foreach (int frequency in audiogramCurve.Keys)
            {
                curve[frequency] = audiogramCurve[frequency].Value;
            }

            this._rangeParamSets = FrequencyTranslation.UniversalFittingAlgorithm(curve);
        }
    }
}
