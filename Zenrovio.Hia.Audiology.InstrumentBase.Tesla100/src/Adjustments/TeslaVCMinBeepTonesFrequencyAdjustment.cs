/*
 * Adapts the Tatra VC min beep-tone frequency adjustment for Cros and BiCros devices, with fixed
 * sine-generator and unique-tone values. Setting the parent loads the taper by name, fills the
 * performance strings, and enables the control only when the taper has more than one position. It
 * also rebuilds one false voice flag per position and sets the unique-tone value to 0 again.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class TeslaVCMinBeepTonesFrequencyAdjustment : TatraVCMinBeepTonesFrequencyAdjustment, ICrosBiCrosAdjustment
    {
        public TeslaVCMinBeepTonesFrequencyAdjustment()
        {
            m_adjustmentSupportsFrequencies = true;
            m_sineGenEnable = 1;
            m_uniqueEnable = 0;
        }

        protected override void OnParentSet()
        {
            // A non-HIAInstrument parent gives null here, so the following taper lookup throws
            // NullReferenceException.
            var hiaInstrument = ParentInstrument as HIAInstrument;

            m_taper = hiaInstrument.TaperLookup.GetAdjustmentTaper(Name);
            m_performanceStringList = hiaInstrument.TaperLookup.FillPerformanceStringList(Name, Taper);
            m_performanceString = (string)m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;
            // For example, a single-position taper gives false and disables the control, since
            // there is nothing to choose.
            SetEnabled(Taper.Count > 1);

            m_positionsForVoice.Clear();
            for (var i = 0; i < Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
            // Reassigned last, so it reads 0 once the parent is set.
            m_uniqueEnable = 0.0;
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes => new[] {
            CrosBiCrosDeviceType.Cros, CrosBiCrosDeviceType.BiCros
        };
    }
}
