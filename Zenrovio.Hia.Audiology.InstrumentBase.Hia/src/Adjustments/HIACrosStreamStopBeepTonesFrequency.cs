namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    using System.Collections.Generic;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Instrument;


    /// <summary>
    /// Beep tone adjustment for HIA 
    /// </summary>
    public class HIACrosStreamStopBeepTonesFrequency : HIABeepTonesFrequencyAdjustmentBase, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        public HIACrosStreamStopBeepTonesFrequency()
        {
            m_name = "CrosStreamStopBeepTonesFrequency";
            m_frequencyFirmwareParameter = ParamIdentifier.CrosStreamStopBeepTonesFrequency;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.CrosStreamStopBeepTonesAcousticLevel;
            m_asToneParameter = ParamIdentifier.CrosStreamStopBeepTonesAsToneEnabled;
            m_speechIndexParameter = ParamIdentifier.CrosStreamStopBeepTonesVoiceIndexValue;
            m_speechLevelParameter = ParamIdentifierAcoustic.CrosStreamStopBeepTonesVoiceLevel;
            m_indicatorLevelAdjustmentName = "CrosStreamStopBeepTonesLevel";

            // set by Firmware per FR9693.
            m_adjustmentSupportsFrequencies = false;
            m_positionsForVoice = new List<bool>();
            m_memoryTypeID = MemoryTypeID.ShwMemglobal;
        }

        /// <summary>
        /// occurs when m_parentInstrument is set, useful for getting and setting firmware and instrument member variables
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)ParentInstrument).TaperLookup.GetAdjustmentTaper(Name);

            string synonym = ParentInstrument.GetTranslatedSynonym(Synonyms.UsAndUsProxy);
            // The performance strings are built with the translated synonym substituted in.
            m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(
                Name,
                new string[] { synonym },
                Taper);
            // This reads entry 0 and so requires at least one taper position.
            m_performanceString = m_performanceStringList[0];
            m_performanceListFilled = true;
            // The control is enabled only when there is more than one position to pick from.
            SetEnabled(Taper.Count > 1);
            // The voice flags are rebuilt as all false, one per taper position.
            m_positionsForVoice.Clear();
            for (int i = 0; i < Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
        }

        #region ICrosBiCrosAdjustment Members

        /// <summary>
        /// Gets the CROS device types supported by this adjustment.
        /// </summary>
        /// <value>The supported types.</value>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                return new CrosBiCrosDeviceType[]
                {
                    CrosBiCrosDeviceType.HearingInstrument
                };
            }
        }

        #endregion

        #region IIndicatorFrequency Members

        /// <summary>
        /// Gets the warble tone frequencies.
        /// </summary>
        /// <returns>The warble tone frequencies.</returns>
        public virtual int[] GetWarbleToneFrequencies()
        {
            // A fresh array is returned on each call.
            return new int[]
            {
                500,
                1000,
            };
        }

        #endregion  
    }
}
