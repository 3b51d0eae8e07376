/*
 * Adapts the Topaz Two volume-control beep-tone frequency adjustment for Cros and BiCros devices,
 * fixing the sine-generator value at 1 and the unique-tone value at 0. When the parent is set, it
 * loads the taper, fills the performance strings and enables the control only for more than one
 * position. It then rebuilds the voice flags to the taper length and resets the unique-tone value.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class TeslaVolumeControlBeepTonesFrequencyAdjustment : TopazTwoVolumeControlBeepTonesFrequencyAdjustment, ICrosBiCrosAdjustment
    {
        public TeslaVolumeControlBeepTonesFrequencyAdjustment()
        {
            m_adjustmentSupportsFrequencies = true;
            m_sineGenEnable = 1.0;
            m_uniqueEnable = 0;
        }

        protected override void OnParentSet()
        {
            // If the parent is not an HIAInstrument, this is null and the next line throws
            // NullReferenceException.
            var hiaInstrument = ParentInstrument as HIAInstrument;

            // The taper is looked up by m_name, while the performance strings below use Name.
            m_taper = hiaInstrument.TaperLookup.GetAdjustmentTaper(m_name);
            m_performanceStringList = hiaInstrument.TaperLookup.FillPerformanceStringList(Name, Taper);
            m_performanceString = (string)m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;
            SetEnabled(Taper.Count > 1);

            // Clearing first keeps the flag count equal to the taper length across repeated parent
            // sets.
            m_positionsForVoice.Clear();
            for (var i = 0; i < Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
            // Set to 0 again as the final step, so it holds 0 after the parent is set.
            m_uniqueEnable = 0.0;
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes => new[] {
            CrosBiCrosDeviceType.Cros, CrosBiCrosDeviceType.BiCros
        };
    }
}
