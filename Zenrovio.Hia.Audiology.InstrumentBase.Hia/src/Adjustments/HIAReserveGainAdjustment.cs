using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Reserve gain for aids without a digital rotary volume control: as the DRVC reserve gain,
    /// but the volume control step size may also be 4 dB, which takes the 4 dB taper
    /// (0, 4, 8, 12) instead of the 2 dB one.
    /// </summary>
    public class HIAReserveGainAdjustment : HIAReserveGainForDRVCAdjustment
    {
        private const string TaperNameFor4dBStepSize = "HIAReserveGainAdjustment_Step4dB";

        public HIAReserveGainAdjustment()
        {
            ValidStepSizes = new List<int>() { 2, 4 };
        }

        public override int StepSize
        {
            get { return base.StepSize; }
            set
            {
                base.StepSize = value;
                if (_stepSize != 2)
                {
                    LoadTaperFor4dBStepSize();
                    OnTaperChanged(EventArgs.Empty);
                }
            }
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (_stepSize != 2)
            {
                LoadTaperFor4dBStepSize();
            }
        }

        private void LoadTaperFor4dBStepSize()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(TaperNameFor4dBStepSize);
            m_position = EnsureValidNewPosition(m_position);
            m_performanceListFilled = false;
            CalculateAndSetPerformanceString(m_position);
        }
    }
}
