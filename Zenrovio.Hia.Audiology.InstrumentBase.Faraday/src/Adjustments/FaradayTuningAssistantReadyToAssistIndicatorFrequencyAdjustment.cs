/*
 * Sets up the tone choice of the tuning-assistant ready-to-assist alert; the HIA beep-tone
 * frequency base does the position handling with the parameters the constructor names. OnParentSet
 * needs the parent instrument, since it loads the taper and the performance strings from it.
 * GetWarbleToneFrequencies finds the alert's voice entry in the tone specification table and
 * passes its index and count to the shared warble-frequency helper.
 */
using System.Collections.Generic;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    /// <summary>
    /// Tone selection for the tuning-assistant ready-to-assist alert, written into
    /// EnvBinaural like the communication-failure alert's tone.
    /// </summary>
    public class FaradayTuningAssistantReadyToAssistIndicatorFrequencyAdjustment :
        HIABeepTonesFrequencyAdjustmentBase,
        ICrosBiCrosAdjustment,
        IIndicatorFrequency
    {
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get { yield return CrosBiCrosDeviceType.HearingAidOnly; yield return CrosBiCrosDeviceType.BiCros; }
        }

        public FaradayTuningAssistantReadyToAssistIndicatorFrequencyAdjustment()
        {
            m_name = "TuningAssistantReadyToAssistIndicatorFrequency";
            m_indicatorLevelAdjustmentName = "TuningAssistantReadyToAssistIndicatorLevel";
            m_indicatorAlertAdjustmentName = string.Empty;
            m_adjustmentSupportsFrequencies = false;
            // The same acoustic level parameter the level adjustment names, so both adjustments
            // act on one firmware value.
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.P_FMW_TA_RTA_OTGT4;
            // Its value selects speech or tone playback, as SpeechOrToneTypes lists.
            m_asToneParameter = ParamIdentifier.P_FMW_TA_RTA_OTYP4;
            m_speechIndexParameter = ParamIdentifier.P_FMW_TA_RTA_SPEECHINDEX;
            m_speechLevelParameter = ParamIdentifierAcoustic.SpeechLevel;
            m_memoryTypeID = MemoryTypeID.EnvBinaural;
        }

        public int[] GetWarbleToneFrequencies()
        {
            // Index and count both use the voice presentation of this indicator, so they describe
            // one table entry.
            var tstToneSpecificationIndex = CommonAdjustmentFunctions.GetToneSpecificationIndexInTST(
                IndicatorID.TuningAssistantReadyToAssist,
                IndicatorPresentationType.Voice);
            var tstToneCount = CommonAdjustmentFunctions.GetToneCountInTST(
                IndicatorID.TuningAssistantReadyToAssist,
                IndicatorPresentationType.Voice);

            return CommonAdjustmentFunctions.GetWarbleToneFrequencies(
                ParentInstrument, tstToneCount, tstToneSpecificationIndex);
        }

        protected override void OnParentSet()
        {
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name);
            // A one-position taper leaves nothing to choose, so the adjustment is enabled only
            // with two or more positions.
            SetEnabled(Taper.Count > 1);
            string toneOffPerformanceString = AudiologyTranslator.GetString(AudiologyStringKeys.BeepTonesTotalToneOff);
            m_performanceStringList = ParentHIAInstrument.TaperLookup.FillPerformanceStringList(
                Name, new[] { toneOffPerformanceString }, Taper);
            // The first entry becomes the initial performance string, and the flag keeps the list
            // from being rebuilt.
            m_performanceString = m_performanceStringList[0];
            m_performanceListFilled = true;
            // One false flag per taper position, so no position counts as a voice position.
            m_positionsForVoice = Enumerable.Repeat(false, Taper.Count).ToList();
        }
    }
}
