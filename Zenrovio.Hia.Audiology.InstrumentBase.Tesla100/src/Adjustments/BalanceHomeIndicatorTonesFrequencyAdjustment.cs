/*
 * Defines the frequency adjustment for the left-side Balance Home indicator tone, offered only for
 * BiCros devices. The constructor binds the tone's frequency, channel-index, sine-generator and
 * unique-tone firmware parameters, plus two volume parameters. OnParentSet then reads the taper
 * for this name and fills the performance strings. It enables the control only when there is a
 * choice to make, and sizes the voice-position flags to the taper. GetWarbleToneFrequencies
 * supplies two fixed frequencies through IIndicatorFrequency.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// Adjusts the Balance Home indicator tones frequency.
    /// </summary>
    public class BalanceHomeIndicatorTonesFrequencyAdjustment : HIABeepTonesFrequencyAdjustmentBase, ICrosBiCrosAdjustment, IIndicatorFrequency
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BalanceHomeIndicatorTonesFrequencyAdjustment"/> class.
        /// </summary>
        public BalanceHomeIndicatorTonesFrequencyAdjustment()
        {
            m_name = "BalanceHomeIndicatorTonesFrequency";

            m_frequencyFirmwareParameter = ParamIdentifier.NoiseInjectTone_Left_Balance_HomeIndicatorTone_Frequency;
            m_chanIndexFirmwareParameter = ParamIdentifier.NoiseInjectTone_Left_Balance_HomeIndicatorTone_ChannelIndex;
            m_sineGeneratorEnableFirmwareParameter = ParamIdentifier.NoiseInjectEnable_Left_Balance_HomeIndicatorTone_SineGeneratorEnable;
            m_uniqueToneEnableFirmwareParameter = ParamIdentifier.NoiseInjectEnable_Left_Balance_HomeIndicatorTone_UniqueToneEnable;
            m_asToneParameter = ParamIdentifier.NoiseInjectVolume1_Left;
            // BalanceHomeIndicatorTonesLevelAdjustment uses this same acoustic level parameter.
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.NoiseInjectVolume3_Left;

            m_sineGenEnable = 1;
            m_uniqueEnable = 0;
            m_adjustmentSupportsFrequencies = true;
            // The list is created here because OnParentSet clears and refills it rather than
            // allocating it.
            m_positionsForVoice = new List<bool>();
            m_ToolTipTextBase = "zzz Adjust Balance Home indicator tones frequency";
        }

        /// <summary>
        /// Initializes adjustment after the parent instrument has been set.
        /// </summary>
        protected override void OnParentSet()
        {
            // If the parent is not an HIAInstrument, none of this runs, and the previous taper,
            // performance strings and enabled state stay as they were.
            if (ParentInstrument is HIAInstrument hiaInstrument)
            {
                m_taper = hiaInstrument.TaperLookup.GetAdjustmentTaper(m_name);

                m_performanceStringList = hiaInstrument.TaperLookup.FillPerformanceStringList(Name, Taper);
                // The first entry becomes the current performance string, so an empty list throws
                // IndexOutOfRangeException here.
                m_performanceString = (string)(m_performanceStringList.GetValue(0));
                m_performanceListFilled = true;

                // A taper with zero or one position leaves nothing to choose, so the control is
                // disabled. For example, a three-position taper gives true and enables it.
                SetEnabled(Taper.Count > 1);

                // Clearing first means a repeated parent set ends with exactly one false flag per
                // taper position instead of appending more. For example, a four-position taper
                // leaves four flags.
                m_positionsForVoice.Clear();
                for (var i = 0; i < Taper.Count; i++)
                {
                    m_positionsForVoice.Add(false);
                }
            }
        }

        /// <summary>
        /// Only BiCros is listed, so Cros devices are not included; a new array is returned on each
        /// read.
        /// </summary>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes => new[] {
            CrosBiCrosDeviceType.BiCros
        };

        /// <summary>Gets the warble tone frequencies.</summary>
        /// <returns>The warble tone frequencies</returns>
        public virtual int[] GetWarbleToneFrequencies() =>
            new [] { 1500, 2000 };
    }
}
