/*
 * Defines the frequency adjustment for the right-side Tinnitus Max indicator tone, for Cros and
 * BiCros devices and stored in FineTune memory. The constructor binds the tone's frequency,
 * channel-index, sine-generator and unique-tone firmware parameters. Unlike the Home variant, it
 * uses two volume parameters specific to this tone. OnParentSet reads the taper, fills the
 * performance strings, enables the control only when there is more than one position, and resizes
 * the voice flags. Its warble list has three frequencies, one more than the Home variants.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// Adjusts the Tinnitus Max indicator tones frequency.
    /// </summary>
    public class TinnitusMaxIndicatorTonesFrequencyAdjustment : HIABeepTonesFrequencyAdjustmentBase, ICrosBiCrosAdjustment, IIndicatorFrequency
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TinnitusMaxIndicatorTonesFrequencyAdjustment"/> class.
        /// </summary>
        public TinnitusMaxIndicatorTonesFrequencyAdjustment()
        {
            m_name = "TinnitusMaxIndicatorTonesFrequency";

            m_frequencyFirmwareParameter = ParamIdentifier.NoiseInjectTone_Right_Tinnitus_MaxIndicatorTone_Frequency;
            m_chanIndexFirmwareParameter = ParamIdentifier.NoiseInjectTone_Right_Tinnitus_MaxIndicatorTone_ChannelIndex;
            m_sineGeneratorEnableFirmwareParameter = ParamIdentifier.NoiseInjectEnable_Right_Tinnitus_MaxIndicatorTone_SineGeneratorEnable;
            m_uniqueToneEnableFirmwareParameter = ParamIdentifier.NoiseInjectEnable_Right_Tinnitus_MaxIndicatorTone_UniqueToneEnable;
            // These volume parameters are specific to the Max tone, so its level is held apart
            // from the Tinnitus Home tone's general right-side volumes.
            m_asToneParameter = ParamIdentifier.NoiseInjectVolume1_Right_Tinnitus_MaxIndicatorTone;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.NoiseInjectVolume3_Right_Tinnitus_MaxIndicatorTone;

            m_sineGenEnable = 1;
            m_uniqueEnable = 0;
            m_adjustmentSupportsFrequencies = true;

            // The list is created here because OnParentSet clears it before refilling it.
            m_positionsForVoice = new List<bool>();
            m_ToolTipTextBase = "zzz Adjust Tinnitus Max indicator tones frequency";
            m_memoryTypeID = MemoryTypeID.FineTune;
        }

        /// <summary>
        /// Initializes adjustment after the parent instrument has been set.
        /// </summary>
        protected override void OnParentSet()
        {
            // A parent that is not an HIAInstrument skips setup entirely, leaving the previous
            // taper and enabled state unchanged.
            if (ParentInstrument is HIAInstrument hiaInstrument)
            {
                m_taper = hiaInstrument.TaperLookup.GetAdjustmentTaper(m_name);

                m_performanceStringList = hiaInstrument.TaperLookup.FillPerformanceStringList(Name, Taper);
                // The first performance string becomes current, so an empty list throws
                // IndexOutOfRangeException.
                m_performanceString = (string)(m_performanceStringList.GetValue(0));
                m_performanceListFilled = true;

                // With zero or one taper position there is nothing to pick, so the control is
                // disabled; three positions would enable it.
                SetEnabled(Taper.Count > 1);

                // Clearing first keeps one false flag per taper position across repeated parent
                // sets rather than letting the list grow.
                m_positionsForVoice.Clear();
                for (var i = 0; i < Taper.Count; i++)
                {
                    m_positionsForVoice.Add(false);
                }
            }
        }

        /// <summary>
        /// A fresh two-element array is returned on every read.
        /// </summary>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes => new[] {
            CrosBiCrosDeviceType.Cros, CrosBiCrosDeviceType.BiCros
        };

        /// <summary>Gets the warble tone frequencies.</summary>
        /// <returns>The warble tone frequencies</returns>
        public virtual int[] GetWarbleToneFrequencies() =>
            new[] { 500, 1500, 2000 };
    }
}
