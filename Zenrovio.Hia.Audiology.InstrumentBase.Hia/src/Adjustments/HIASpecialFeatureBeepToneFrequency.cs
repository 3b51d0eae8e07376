/*
 * Configures the special-feature unlock tone frequency for CROS/BiCROS fittings in the same way as
 * the DTMF unlock frequency adjustment, using the special-feature firmware parameters instead.
 * OnParentSet loads the taper and builds the performance strings with a translated voice label
 * from AudiologyTranslator. It enables the adjustment only when the taper has more than one
 * position and sizes the voice-position list to the taper. The ICrosBiCrosAdjustment member limits
 * the adjustment to hearing-aid-only and BT CROS devices.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Control the frequency settings used for the unlocking tone with special feature for mixed ear fittings (CROS/BiCROS)
    /// </summary>
    public class HIASpecialFeatureBeepToneFrequency : HIABeepTonesFrequencyAdjustmentBase, ICrosBiCrosAdjustment
    {
        #region Constructor
        /// <summary>
        /// Constructor for HIASpecialFeatureBeepToneFrequency.
        /// </summary>
        public HIASpecialFeatureBeepToneFrequency()
        {
            m_name = "SpecialFeatureBeepToneFrequency";

            m_frequencyFirmwareParameter = Engineering.Firmware.ParamIdentifier._PWMVCNFCPROPLUSBCOSBFRQCH;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.__WMVCNFCPROPLUSBCOSBEEPLEVELCH0;
            m_asToneParameter = Engineering.Firmware.ParamIdentifier._PWMVCNFCPROPLUSBCOSV2FREQCH;

            m_speechIndexParameter = Engineering.Firmware.ParamIdentifier._PWMVCNFCPROPLUSBCOSV2MSGCH;
            m_speechLevelParameter = ParamIdentifierAcoustic.__WMVCNFCPROPLUSBCOSV2LEVELCH0;
            // Must equal the m_name of HIASpecialFeatureUnlockBeepToneLevel, which stores
            // "SpecialFeatureBeepToneFrequency" as its partner.
            m_indicatorLevelAdjustmentName = "SpecialFeatureBeepToneLevel";
            m_adjustmentSupportsFrequencies = false;
            // Starts empty; OnParentSet fills it once the taper length is known.
            m_positionsForVoice = new List<bool>();


            m_memoryTypeID = Engineering.Firmware.Memory.MemoryTypeID.ALGORITHM;
        }

        /// <summary>
        /// Sets the performance string for this adjustment object.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(Name);

            // The voice label comes from AudiologyTranslator here rather than from the
            // instrument's synonym table.
            m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, new string[] { AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SFBTF_Voice) }, Taper);
            // Element 0 becomes the initial performance string, so the list must be non-empty.
            m_performanceString = (string)m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;
            // A single-position taper disables the adjustment; two or more positions enable it.
            SetEnabled(m_taper.Count > 1);

            // Clearing first keeps a repeated OnParentSet call from growing the list; it ends with
            // one false per taper position.
            m_positionsForVoice.Clear();

            for (int i = 0; i < m_taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
        }
        #endregion Constructor

        #region ICrosBiCrosAdjustment Members
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                // A new array is built on each call; other device types are not reported as
                // supported.
                return new CrosBiCrosDeviceType[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BtCros };
            }
        }
        #endregion

        #region Protected Functions
        public virtual int[] GetWarbleToneFrequencies()
        {
            // A new array is returned on every call, so callers cannot change what later callers
            // receive.
            int[] warbleToneFrequencies = { 500, 800, 1000 };
            return warbleToneFrequencies;
        }

        #endregion Protected Functions
    }
}
