/*
 * Exposes instrument reserve gain as a position on a taper of gain values. Each move is applied
 * through a ReserveGainBandSynchronizer. An internal set retries at lower positions while the
 * synchronizer asks to flatten the response curve. An external set falls back to the old position
 * if the instrument's reserve gain did not change. Syncing from parameters picks the nearest
 * position not above the instrument value.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HydraReserveGainAdjustment : HIAReserveGainForDRVCAdjustment
    {
        /// <summary>
        /// Set by the flatten event handler during SetReserveGain and cleared before each attempt,
        /// so it reflects only the latest attempt.
        /// </summary>
        private bool _iterateOnRGReduction;
        public HydraReserveGainAdjustment()
        {
            m_name = "ReserveGain";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.RG_DynamicRange_ToolTipText);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.RG_DynamicRange_UndoText);
            m_position = 3;
            m_reverseUndoSuffix = true;
        }
        public override AdjustmentType AdjustmentType
        {
            get
            {
                return AdjustmentType.DynamicRangeReserveGain;
            }
        }
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            using (ReserveGainBandSynchronizer reserveGainBandSynchronizer = new ReserveGainBandSynchronizer(base.ParentInstrument, 0))
            {
                try
                {
                    // The handler is attached before the first attempt and detached in finally, so
                    // it is removed even if SetReserveGain throws.
                    reserveGainBandSynchronizer.FlattenResponseCurveEvent += new EventHandler<FlattenResponseCurveEventArgs>(this.InternalReserveGainBandSynchronizer_FlattenResponseCurveEvent);
                    do
                    {
                        this._iterateOnRGReduction = false;
                        // The cast truncates the taper value toward zero.
                        reserveGainBandSynchronizer.SetReserveGain((int)base.Taper[e.NewPosition]);
                        if (this._iterateOnRGReduction)
                        {
                            // Each flatten request lowers the position by one and retries; at the
                            // first taper entry the loop stops instead.
                            if (e.NewPosition > 0)
                            {
                                e.NewPosition--;
                            }
                            else
                            {
                                this._iterateOnRGReduction = false;
                            }
                        }
                    }
                    while (this._iterateOnRGReduction);
                    // The stored position is the one last applied. For example, a request for 4
                    // that meets two flatten requests ends at 2.
                    this.m_position = e.NewPosition;
                    this.CalculateAndSetPerformanceString(e.NewPosition);
                    base.UpdateEnabledState();
                }
                finally
                {
                    reserveGainBandSynchronizer.FlattenResponseCurveEvent -= new EventHandler<FlattenResponseCurveEventArgs>(this.InternalReserveGainBandSynchronizer_FlattenResponseCurveEvent);
                }
            }
        }
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            using (ReserveGainBandSynchronizer reserveGainBandSynchronizer = new ReserveGainBandSynchronizer(base.ParentInstrument, 0))
            {
                // The value is taken before the write. If the value afterwards is exactly equal,
                // the write had no effect, so the old position is restored and the performance
                // string is left unchanged.
                double instrumentReserveGain = base.ParentInstrument.InstrumentReserveGain;
                reserveGainBandSynchronizer.SetReserveGain((int)base.Taper[e.NewPosition]);
                if (base.ParentInstrument.InstrumentReserveGain == instrumentReserveGain)
                {
                    e.NewPosition = e.OldPosition;
                    return;
                }
                this.CalculateAndSetPerformanceString(e.NewPosition);
                base.UpdateEnabledState();
            }
        }
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            // The nearest taper position may sit above the instrument value; step down one, when a
            // lower position exists, so the shown position does not exceed the actual reserve gain.
            int position = base.Taper.FindNearestPositionForValue(base.ParentInstrument.InstrumentReserveGain);
            if (position > 0 && base.Taper[position] > base.ParentInstrument.InstrumentReserveGain)
            {
                position--;
            }
            // Both casts throw if the instrument's MDAs do not implement these interfaces.
            IAudiologyIdentityMdaV1 identityMda = (IAudiologyIdentityMdaV1)base.ParentInstrument.IdentityMDA;
            IFittingMdaV1 fittingMda = (IFittingMdaV1)base.ParentInstrument.FittingMDA;
            // For an aid in test state or test mode, only the shown position is updated and
            // nothing is written to the instrument.
            if (identityMda.AidState == AidStateEnum.Test || fittingMda.AidInTestMode)
            {
                this.m_position = position;
                return;
            }
            this.SetPositionInternally(position);
        }
        protected override void OnParentSet()
        {
            // The taper is fetched when the parent is attached, so Taper is only valid after this
            // runs.
            this.m_taper = ((HIAInstrument)this.m_parentInstrument).TaperLookup.GetAdjustmentTaper("HIAReserveGainAdjustment_Hydra");
            this.CalculateAndSetPerformanceString(this.m_position);
            base.UpdateEnabledState();
        }
        protected override void CalculateAndSetPerformanceString(int position)
        {
            // The performance strings are built once on first use and reused; the position must
            // index inside that list.
            if (!this.m_performanceListFilled)
            {
                this.m_performanceStringList = ((HIAInstrument)this.m_parentInstrument).TaperLookup.FillPerformanceStringList("HIAReserveGainAdjustment_Hydra", base.Taper);
                this.m_performanceListFilled = true;
            }
            base.SetPerformanceString(this.m_performanceStringList[position]);
        }
        private void InternalReserveGainBandSynchronizer_FlattenResponseCurveEvent(object sender, FlattenResponseCurveEventArgs e)
        {
            // Cancels the flatten request and marks the attempt for a retry one position lower.
            e.Cancel = true;
            this._iterateOnRGReduction = true;
        }
    }
}
