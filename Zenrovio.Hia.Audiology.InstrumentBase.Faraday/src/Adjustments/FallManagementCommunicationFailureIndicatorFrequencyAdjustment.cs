/*
 * Configures the fall-management communication-failure indicator frequency adjustment for the
 * EnvBiCros memory. It names its paired level adjustment and the firmware parameters for tone
 * level, tone type, speech index and speech level. Once a parent instrument is set, it builds its
 * taper, enabled state, performance strings and voice flags. Warble frequencies come from a shared
 * helper, using a tone specification index and count that are read when the instance is built.
 */
using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FallManagementCommunicationFailureIndicatorFrequencyAdjustment :
        HIABeepTonesFrequencyAdjustmentBase,
        ICrosBiCrosAdjustment,
        IIndicatorFrequency
    {
        public FallManagementCommunicationFailureIndicatorFrequencyAdjustment()
        {
            m_name = "FallManagementCommunicationFailureIndicatorFrequency";
            m_indicatorLevelAdjustmentName = "FallManagementCommunicationFailureIndicatorLevel";
            m_indicatorAlertAdjustmentName = string.Empty;
            m_adjustmentSupportsFrequencies = false;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.P_FMW_CFI_OTGT4;
            m_asToneParameter = ParamIdentifier.P_FMW_CFI_OTYP4;
            m_speechIndexParameter = ParamIdentifier.P_FMW_CFI_SPEECHINDEX;
            m_speechLevelParameter = ParamIdentifierAcoustic.SpeechLevel;
            m_memoryTypeID = MemoryTypeID.EnvBiCros;
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes =>
            new[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BiCros };

        /// <summary>
        /// Both TST lookups use the LowBattery voice entry and run once per instance, as field
        /// initialisers, before the constructor body.
        /// </summary>
        private readonly int _tstWarbleToneSpecificationIndex = CommonAdjustmentFunctions.GetToneSpecificationIndexInTST(
            IndicatorID.LowBattery,
            IndicatorPresentationType.Voice);

        private readonly int _tstWarbleToneCount = CommonAdjustmentFunctions.GetToneCountInTST(
            IndicatorID.LowBattery,
            IndicatorPresentationType.Voice);

        /// <summary>
        /// Combines the parent instrument with the tone count and index cached at construction.
        /// </summary>
        public int[] GetWarbleToneFrequencies()
        {
            return CommonAdjustmentFunctions.GetWarbleToneFrequencies(
                ParentInstrument, _tstWarbleToneCount, _tstWarbleToneSpecificationIndex);
        }

        protected override void OnParentSet()
        {
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(m_name);
            // A taper with one position or none leaves nothing to choose, so the adjustment is
            // enabled only from two positions up.
            SetEnabled(Taper.Count > 1);
            // The tone-off text is handed to the list filler together with the taper; the
            // displayed string starts as the first entry, so indexing an empty list here would
            // throw.
            m_performanceStringList = ParentHIAInstrument.TaperLookup.FillPerformanceStringList(
                Name, new[] { AudiologyTranslator.GetString(AudiologyStringKeys.BeepTonesTotalToneOff) }, Taper);
            m_performanceString = m_performanceStringList[0];
            m_performanceListFilled = true;

            // Gives every taper position a false entry so the list length matches Taper.Count.
            m_positionsForVoice = new List<bool>();
            for (var i = 0; i < Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
        }
    }
}
