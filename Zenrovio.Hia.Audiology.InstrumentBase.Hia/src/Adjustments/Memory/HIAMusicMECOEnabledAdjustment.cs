/*
 * Switches music MECO on or off for one memory by writing the taper value to the firmware
 * MECO_MusicEnabled parameter and reading it back during sync. An external change from 0 to 1 also
 * moves the memory's thresholds to MusicStreamingEmulation and sets music gain targets on each
 * channel's GLoud and GSoft adjustments. A change from 1 to 0 moves the thresholds to HADP.
 * OnParentSet must run first, since it loads the taper that the other methods index.
 */
using System;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Framework;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory
{
    public class HIAMusicMECOEnabledAdjustment : HIAMemoryAdjustmentBase
    {
        #region Constructor

        public HIAMusicMECOEnabledAdjustment()
        {
            m_name = "MusicMECOEnabled";
            m_undoText = "MusicMECOEnabled_zzz";
        }

        #endregion

        #region Properties

        public override AdjustmentType AdjustmentType
        {
            get
            {
                return AdjustmentType.SwitchSelector;
            }
        }

        #endregion

        #region Member Functions
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        /// <summary>
        /// A trusted sync with a new position moves without writing parameters, so the performance
        /// string is set here. An untrusted sync writes the taper value back even when the position
        /// is unchanged.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)ParentMemory.ParentInstrument;
            var fwMemory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

            double fwValue = instrument.GetParamValue(fwMemory, ParamIdentifier.MECO_MusicEnabled);

            int oldPosition = Position;
            int newPosition = Taper.FindNearestPositionForValue(fwValue);

            if (oldPosition == newPosition)
            {
                if (!trusted)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
            }
            else
            {
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    SetPositionInternally(newPosition);
                }
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            // Position is stored before other adjustments change, so code reached from there that
            // reads this adjustment's Position sees the new value.
            m_position = e.NewPosition;
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument instrument = (HIAInstrument)ParentMemory.ParentInstrument;
            var fwMemory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

            // The firmware value is the taper entry at the new position, not the position itself.
            double fwValue = m_taper[e.NewPosition];
            instrument.SetParamValue(fwMemory, ParamIdentifier.MECO_MusicEnabled, fwValue);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Fills the list once from the taper lookup, then indexes it by position.
        /// </summary>
        private void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }

            SetPerformanceString(m_performanceStringList[position]);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Only 0-to-1 and 1-to-0 transitions act; other position pairs change nothing outside
            // this adjustment.
            if (e.NewPosition == 1 && e.OldPosition == 0)
            {
                ParentMemory.UpdateThresholds(MemoryEnvironment.MusicStreamingEmulation);

                var instrument = ParentMemory.ParentInstrument as HIAInstrument;
                var target = instrument.GetMusicTarget(ParentMemory.MemoryIndex);

                UpdateGainTargets(instrument, ParentMemory.MemoryIndex, target);
            }
            else if (e.NewPosition == 0 && e.OldPosition == 1)
            {
                ParentMemory.UpdateThresholds(MemoryEnvironment.HADP);
            }            
        }

        /// <summary>
        /// Returns without changes unless three things hold: the instrument supports
        /// FittingGoalMusic, this memory's MusicMECOEnabled adjustment sits at 1, and any given
        /// target uses a music MECO fitting rule. With a null target, it falls back to lowest gain
        /// targets only when a target-match provider exists and its audiogram is not valid for
        /// MusicMECOTarget.
        /// </summary>
        public void UpdateGainTargets(IAudiologyInstrument instrument, int memoryIndex, Target target)
        {
            if (instrument == null)
            {
                return;
            }
            var memory = instrument.GetMemory(memoryIndex);
            var meco = memory.Adjustments[AdjustmentID.MusicMECOEnabled];
            if (meco == null)
            {
                return;
            }
            if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FittingGoalMusic)
                || ((IPositionAdjustment)meco).Position != 1
                || (target != null && target.FittingRule != FittingFormula.MusicMECOTarget && target.FittingRule != FittingFormula.MusicMECOModeTarget)
            )
            {
                return;
            }
            
            if (target != null)
            {
                // Save the current mode, coupler and input stimulus so they can be overridden for the gain calculation.
                // Restore them afterwards.

                var savedMode = target.Mode;
                var savedCoupler = target.Coupler;
                var savedInputStimulus = target.InputStimulus;

                target.Mode = TargetMode.Canal;
                target.Coupler = Coupler.None;
                target.InputStimulus = InputStimulus.SPL_BTE_Equiv;

                // The 2cc gain cap is applied before Refresh, so the curves read next reflect both
                // the cap and the overridden settings.
                var max2ccGainAllowed = instrument.GetMax2ccGainWithoutEnteringOCL(memoryIndex);

                target.Max2ccGainAllowed = max2ccGainAllowed;
                target.Refresh();

                var firmwareFrequencies = instrument.Model.FrequencySetProvider.FirmwareChannelCenterFrequencies;

                // Curves are resampled to the firmware channel centre frequencies, extending flat
                // past the ends, so they can be indexed by DSP channel index below.
                Curve targetAverageCurve = Curve.SpectralConvert(target.AverageTargetCurve, firmwareFrequencies, ExtensionMethod.Flat);
                Curve targetLoudCurve = Curve.SpectralConvert(target.LoudTargetCurve, firmwareFrequencies, ExtensionMethod.Flat);

                // Restores and refreshes again, so the target shows its own settings once the
                // calculation is done.
                target.Mode = savedMode;
                target.InputStimulus = savedInputStimulus;
                target.Coupler = savedCoupler;
                target.Refresh();

                double[] averages = targetAverageCurve.Values.ToArray();
                double[] louds = targetLoudCurve.Values.ToArray();

                foreach (HIAChannel channel in memory.Channels)
                {
                    HIAChannelFrequency[] activeDspChannels = channel.DSPChannels;
                    // Averages the target values starting at the channel's first DSP channel
                    // index, over as many entries as it has DSP channels. Example: DSP indices 4,
                    // 5 and 6 average entries 4 to 6. The soft gain target takes the average
                    // curve.
                    var averageGain = averages.Where((x, i) => i >= activeDspChannels.First().ChannelIndex).Take(activeDspChannels.Count()).Average();
                    var loudGain = louds.Where((x, i) => i >= activeDspChannels.First().ChannelIndex).Take(activeDspChannels.Count()).Average();

                    var loudAdjustment = channel.Adjustments[AdjustmentID.GLoud] as IMusicChannelAdjustment;
                    if (loudAdjustment != null)
                    {
                        loudAdjustment.GainTarget = loudGain;
                    }

                    var softAdjustment = channel.Adjustments[AdjustmentID.GSoft] as IMusicChannelAdjustment;
                    if (softAdjustment != null)
                    {
                        softAdjustment.GainTarget = averageGain;
                    }
                }
            }
            else
            {
                var nonAcousticTargetMatchVariableProvider = instrument.ExternalServices.GetService<INonAcousticTargetMatchVariableProvider>();
                if (nonAcousticTargetMatchVariableProvider != null && !nonAcousticTargetMatchVariableProvider.Audiogram.Valid(instrument.Side, FittingFormula.MusicMECOTarget)) {
                    foreach (var channel in memory.Channels.SelectMany(ch => ch.Adjustments.Values.OfType<IMusicChannelAdjustment>())) {
                        channel.SetLowestGainTargetFromCurrentAverageGain();
                    }
                }
                else
                {
                    return;
                }
            }

            // Both branches that reach here changed gain targets, so GLoud and GSoft limits are
            // recalculated, including tandem and adjacent ones.
            foreach (HIAChannel channel in memory.Channels)
            {
                IMinMaxRecalculable ilLoud = channel.Adjustments[AdjustmentID.GLoud] as IMinMaxRecalculable;
                if (ilLoud != null)
                {
                    ilLoud.RecalculateMinMax(RecalcFlags.SelfTandemAdjacent);
                }

                ilLoud = channel.Adjustments[AdjustmentID.GSoft] as IMinMaxRecalculable;
                if (ilLoud != null)
                {
                    ilLoud.RecalculateMinMax(RecalcFlags.SelfTandemAdjacent);
                }
            }
        }
        #endregion
    }
}
