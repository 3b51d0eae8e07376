/*
 * Adapts the Tatra VC max beep-tone frequency adjustment for Cros and BiCros devices, with fixed
 * sine-generator and unique-tone values. When the parent is set, it loads the taper by name and
 * fills the performance strings. It then enables the control only for more than one position,
 * resets one voice flag per position, and forces the unique-tone value back to 0.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class TeslaVCMaxBeepTonesFrequencyAdjustment : TatraVCMaxBeepTonesFrequencyAdjustment, ICrosBiCrosAdjustment
    {
        public TeslaVCMaxBeepTonesFrequencyAdjustment()
        {
            m_adjustmentSupportsFrequencies = true;
            m_sineGenEnable = 1;
            m_uniqueEnable = 0;
        }

        protected override void OnParentSet()
        {
            // With as, a parent that is not an HIAInstrument yields null, and the next line then
            // throws NullReferenceException.
            var hiaInstrument = ParentInstrument as HIAInstrument;

            m_taper = hiaInstrument.TaperLookup.GetAdjustmentTaper(Name);
            m_performanceStringList = hiaInstrument.TaperLookup.FillPerformanceStringList(Name, Taper);
            // The first performance string becomes current; an empty list throws
            // IndexOutOfRangeException.
            m_performanceString = (string)m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;

            SetEnabled(Taper.Count > 1);

            m_positionsForVoice.Clear();
            for (var i = 0; i < Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
            // Assigned again as the last step, so the value is 0 after a parent set no matter what
            // the earlier steps left.
            m_uniqueEnable = 0.0;
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes => new[] {
            CrosBiCrosDeviceType.Cros, CrosBiCrosDeviceType.BiCros
        };
    }
}
