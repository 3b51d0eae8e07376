/*
 * Provides the on/off switch for power-on beep tones. It gives HIABeepTonesEnabledAdjustmentBase
 * its enable parameter and the names of its paired frequency and level adjustments. It loads its
 * taper when the parent is set, and reports support only for the hearing-aid-only and BT CROS
 * device types.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAPowerOnBeepTonesEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase, ICrosBiCrosAdjustment
    {


        #region Constructor
        /// <summary>
        /// Constructor for HIAPowerOnBeepTonesEnabledAdjustment.
        /// </summary>
        public HIAPowerOnBeepTonesEnabledAdjustment()
        {
            m_name = "PowerOnBeepTonesEnabled";

            m_enabledFirmwareParameter = Engineering.Firmware.ParamIdentifier._PWMVCNFBATBEEPENACH;
            // These two names are stored for the base class and identify the paired frequency and
            // level adjustments by their m_name.
            m_frequencyAdjustmentName = "PowerOnBeepTonesFrequency";
            m_levelAdjustmentName = "PowerOnBeepTonesLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.BT_CROSMissedCustomerCare);
        }

        /// <summary>
        /// Sets the performance string for this adjustment object.
        /// </summary>
        protected override void OnParentSet()
        {
            // The taper is looked up by this adjustment's Name in the instrument's TaperLookup.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(Name);
        }
        #endregion Constructor
        #region ICrosBiCrosAdjustment Members
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                // A new two-element array is returned on every call; any other
                // CrosBiCrosDeviceType is not listed.
                return new CrosBiCrosDeviceType[] {   CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BtCros  };
            }
        }
        #endregion
    }
}
