/*
 * Frequency, or tone choice, adjustment for the power-off indicator, built on the beep-tone
 * frequency base. It names the firmware parameters for the AS tone, speech index, tone
 * specification, levels, tone number and channel. OnParentSet loads the taper, builds the
 * performance strings with an extra "off" entry, and turns the adjustment off when the taper has
 * only one position. On NFMI receivers, tone and level values are copied from
 * ExtendedLanguageElements into NfmiRxSettings after each change. The warble-tone index and count
 * are looked up once per instance and used to fetch the warble frequencies.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;
using System.Collections.Generic;
using InspireStringEnums;
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	public class PowerOffIndicatorFrequencyAdjustment : HIABeepTonesFrequencyAdjustmentBase, IIndicatorFrequency
    {
        /// <summary>
        /// Both values are computed from the PowerOff indicator's warble-tone presentation when the
        /// instance is constructed, not when the parent is set.
        /// </summary>
        private readonly int _tstWarbleToneSpecificationIndex = CommonAdjustmentFunctions.GetToneSpecificationIndexInTST(IndicatorID.PowerOff, IndicatorPresentationType.WarbleTone);
        private readonly int _tstWarbleToneCount = CommonAdjustmentFunctions.GetToneCountInTST(IndicatorID.PowerOff, IndicatorPresentationType.WarbleTone);

        public PowerOffIndicatorFrequencyAdjustment()
            : base()
        {
            m_name = "PowerOffIndicatorFrequency";
			m_asToneParameter = Engineering.Firmware.ParamIdentifier.PowerOffASTone_;
            m_speechIndexParameter = Engineering.Firmware.ParamIdentifier.PowerOffSpeechIndex_;
            m_toneSpecificationIndexFirmwareParameter = Engineering.Firmware.ParamIdentifier.PowerOffBeepTonesSpecificationIndex_;
            m_acousticLevelFirmwareParameter = Engineering.Instrument.ParamIdentifierAcoustic.PowerOffBeepTonesLevel_dBSPL;
			m_speechLevelParameter = Engineering.Instrument.ParamIdentifierAcoustic.PowerOffSpeechLevel_dBSPL;
			m_frequencyFirmwareParameter = Engineering.Firmware.ParamIdentifier.PowerOffBeepTonesToneNumber_;
			m_chanIndexFirmwareParameter = Engineering.Firmware.ParamIdentifier.PowerOffBeepTonesChannelIndex_;
            m_memoryTypeID = MemoryTypeID.ExtendedLanguageElements;
            // Starts empty. OnParentSet refills it with one false entry per taper position.
            m_positionsForVoice = new List<bool>();
        }

        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)(ParentInstrument);
            if (Audiology.Instrument.IAudiologyInstrumentExtensions.IsNFMIReceiver(ParentInstrument))
            {
                SetParameterValueForTransmitterMemoryBlock(hiaInstrument);
            }
        }

        /// <summary>
        /// Copies the AS tone, the speech level and the acoustic level from m_memoryTypeID to
        /// NfmiRxSettings at index 0. The AS tone write alone passes an extra false argument.
        /// </summary>
        void SetParameterValueForTransmitterMemoryBlock(HIAInstrument hiaInstrument)
        {
            hiaInstrument.SetParamValue(Engineering.Firmware.Memory.MemoryTypeID.NfmiRxSettings, m_asToneParameter,
				 0, hiaInstrument.GetParamValue( m_memoryTypeID, m_asToneParameter, 0), false);

            hiaInstrument.SetParamValue(Engineering.Firmware.Memory.MemoryTypeID.NfmiRxSettings, m_speechLevelParameter, 0,
                hiaInstrument.GetParamValue(m_memoryTypeID, m_speechLevelParameter, 0));

            hiaInstrument.SetParamValue(Engineering.Firmware.Memory.MemoryTypeID.NfmiRxSettings, m_acousticLevelFirmwareParameter, 0,
                hiaInstrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0));
        }

        /// <summary>
        /// Loads the taper by m_name and builds the performance strings with the translated "off"
        /// text as an additional entry. It then shows the entry at index 0 and marks the list as
        /// filled, so the lazy fill is skipped. A taper with a single position disables the
        /// adjustment. For example, a taper with 3 positions stays enabled and gives
        /// m_positionsForVoice three false entries.
        /// </summary>
        protected override void OnParentSet()
        {
			m_taper = ( (HIAInstrument)(m_parentInstrument) ).TaperLookup.GetAdjustmentTaper( m_name );

			m_performanceStringList = ( (HIAInstrument)( m_parentInstrument ) ).TaperLookup.FillPerformanceStringList( Name, new string[] { AudiologyTranslator.GetString( AudiologyStringKeys.PowerOffIndicatorFrequencyOff ) }, Taper );
            m_performanceString = (string)m_performanceStringList.GetValue(0);

            m_performanceListFilled = true;
            m_positionsForVoice.Clear();
            SetEnabled(Taper.Count > 1);
            for (int i = 0; i < Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
        }

        /// <summary>
        /// Gets the warble tone frequencies from a definition
        /// </summary>
        public int[] GetWarbleToneFrequencies()
        {
            return CommonAdjustmentFunctions.GetWarbleToneFrequencies(ParentInstrument, _tstWarbleToneCount, _tstWarbleToneSpecificationIndex);
        }
    }
}
