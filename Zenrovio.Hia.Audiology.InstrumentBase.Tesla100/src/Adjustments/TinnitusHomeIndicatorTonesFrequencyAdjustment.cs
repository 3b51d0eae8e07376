/*
 * Defines the frequency adjustment for the right-side Tinnitus Home indicator tone, offered for
 * Cros and BiCros devices and kept in FineTune memory. The constructor binds the tone's frequency,
 * channel-index, sine-generator and unique-tone firmware parameters, plus two right-side volume
 * parameters. OnParentSet reads the taper for this name and fills the performance strings. It
 * enables the control only when there is more than one position, and sizes the voice-position
 * flags to the taper. Two fixed warble frequencies are exposed through IIndicatorFrequency.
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
    /// Adjusts the Tinnitus Home indicator tones frequency.
    /// </summary>
    public class TinnitusHomeIndicatorTonesFrequencyAdjustment : HIABeepTonesFrequencyAdjustmentBase, ICrosBiCrosAdjustment, IIndicatorFrequency
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TinnitusHomeIndicatorTonesFrequencyAdjustment"/> class.
        /// </summary>
        public TinnitusHomeIndicatorTonesFrequencyAdjustment()
        {
            m_name = "TinnitusHomeIndicatorTonesFrequency";

            m_frequencyFirmwareParameter = ParamIdentifier.NoiseInjectTone_Right_Tinnitus_HomeIndicatorTone_Frequency;
            m_chanIndexFirmwareParameter = ParamIdentifier.NoiseInjectTone_Right_Tinnitus_HomeIndicatorTone_ChannelIndex;
            m_sineGeneratorEnableFirmwareParameter = ParamIdentifier.NoiseInjectEnable_Right_Tinnitus_HomeIndicatorTone_SineGeneratorEnable;
            m_uniqueToneEnableFirmwareParameter = ParamIdentifier.NoiseInjectEnable_Right_Tinnitus_HomeIndicatorTone_UniqueToneEnable;
            // This uses the general right-side volume parameter, whereas the Tinnitus Max
            // frequency adjustment uses one specific to its tone.
            m_asToneParameter = ParamIdentifier.NoiseInjectVolume1_Right;
            // TinnitusHomeIndicatorTonesLevelAdjustment uses this same acoustic level parameter.
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.NoiseInjectVolume3_Right;

            m_sineGenEnable = 1;
            m_uniqueEnable = 0;
            m_adjustmentSupportsFrequencies = true;

            // The list is allocated here because OnParentSet only clears and refills it.
            m_positionsForVoice = new List<bool>();
            m_ToolTipTextBase = "zzz Adjust Tinnitus Home indicator tones frequency";
            m_memoryTypeID = MemoryTypeID.FineTune;
        }

        /// <summary>
        /// Initializes adjustment after the parent instrument has been set.
        /// </summary>
        protected override void OnParentSet()
        {
            // When the parent is not an HIAInstrument, this block is skipped and the earlier
            // taper, strings and enabled state remain.
            if (ParentInstrument is HIAInstrument hiaInstrument)
            {
                m_taper = hiaInstrument.TaperLookup.GetAdjustmentTaper(m_name);

                m_performanceStringList = hiaInstrument.TaperLookup.FillPerformanceStringList(Name, Taper);
                // The first entry becomes the current performance string; an empty list throws
                // IndexOutOfRangeException.
                m_performanceString = (string)(m_performanceStringList.GetValue(0));
                m_performanceListFilled = true;

                // A taper with zero or one position disables the control; for example, two
                // positions enable it.
                SetEnabled(Taper.Count > 1);

                // Clearing before refilling keeps exactly one false flag per taper position; five
                // positions give five flags, even after repeated parent sets.
                m_positionsForVoice.Clear();
                for (var i = 0; i < Taper.Count; i++)
                {
                    m_positionsForVoice.Add(false);
                }
            }
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes => new[] {
            CrosBiCrosDeviceType.Cros, CrosBiCrosDeviceType.BiCros
        };

        /// <summary>Gets the warble tone frequencies.</summary>
        /// <returns>The warble tone frequencies</returns>
        public virtual int[] GetWarbleToneFrequencies() =>
            new[] { 1500, 2000 };
    }
}
