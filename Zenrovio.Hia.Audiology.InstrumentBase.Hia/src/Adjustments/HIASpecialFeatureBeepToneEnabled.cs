using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Control if unlocking tone is active for the special feature tone in mixed ear fittings (CROS/BiCROS)
    /// </summary>
    public class HIASpecialFeatureBeepToneEnabled : HIABeepTonesEnabledAdjustmentBase, ICrosBiCrosAdjustment
    {



        #region Constructor
        /// <summary>
        /// Constructor for HIASpecialFeatureBeepToneEnabled.
        /// </summary>
        public HIASpecialFeatureBeepToneEnabled()
        {
            // The level and frequency adjustments are found through the names set below; they must
            // match those adjustments' own names.
            m_name = "SpecialFeatureBeepToneEnabled";

            // This parameter switches the special-feature unlock tone on or off for the mixed-ear
            // fitting.
            m_enabledFirmwareParameter = Engineering.Firmware.ParamIdentifier._PWMVCNFCPROPLUSBCOSBEEPENA;
            m_frequencyAdjustmentName = "SpecialFeatureBeepToneFrequency";
            m_levelAdjustmentName = "SpecialFeatureBeepToneLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SBTs_CROSMissedCustomerCare);
            m_memoryTypeID = Engineering.Firmware.Memory.MemoryTypeID.ALGORITHM;

        }

        /// <summary>
        /// Sets the performance string for this adjustment object.
        /// </summary>
        protected override void OnParentSet()
        {
            // Only the taper is loaded here; no performance string list is built for this
            // adjustment.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(Name);
        }
        #endregion Constructor

        #region ICrosBiCrosAdjustment Members

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                // Only plain fittings and BtCros devices offer this adjustment.
                return new CrosBiCrosDeviceType[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BtCros };
            }
        }
        #endregion
    }
}
