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
    public class HIACrosStreamStartBeepTonesFrequency : HIABeepTonesFrequencyAdjustmentBase, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        public HIACrosStreamStartBeepTonesFrequency()
        {
            m_name = "CrosStreamStartBeepTonesFrequency";
            m_frequencyFirmwareParameter = ParamIdentifier.CrosStreamStartBeepTonesFrequency;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.CrosStreamStartBeepTonesAcousticLevel;
            m_asToneParameter = ParamIdentifier.CrosStreamStartBeepTonesAsToneEnabled;
            m_speechIndexParameter = ParamIdentifier.CrosStreamStartBeepTonesVoiceIndexValue;
            m_speechLevelParameter = ParamIdentifierAcoustic.CrosStreamStartBeepTonesVoiceLevel;
            m_indicatorLevelAdjustmentName = "CrosStreamStartBeepTonesLevel";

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
            // The performance strings are built with the translated synonym substituted in, so the
            // displayed text follows the instrument's language.
            m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(
                Name,
                new string[] { synonym },
                Taper);
            // This indexes element 0 and so assumes the taper has at least one position. An empty
            // taper throws here.
            m_performanceString = m_performanceStringList[0];
            m_performanceListFilled = true;
            // With a single position there is nothing to choose, so the control is disabled.
            SetEnabled(Taper.Count > 1);
            // Every position is marked as non-voice. The list is rebuilt so its length always
            // equals the taper count.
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
            // A new array is returned on each call, so callers may modify it without affecting
            // others.
            return new int[]
            {
                1000,
                1500,
                2000,
            };
        }

        #endregion  
    }
}
