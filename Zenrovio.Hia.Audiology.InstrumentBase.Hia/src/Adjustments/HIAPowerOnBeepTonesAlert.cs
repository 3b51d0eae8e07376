using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Controls if a power on beep tone is played when the hearing instrument is turned on ("On" position of battery door).
    /// </summary>
    public class HIAPowerOnBeepTonesAlert : HIABeepTonesAlertAdjustmentBase, ICrosBiCrosAdjustment
    {
        #region Constructor
        /// <summary>
        /// Constructor for HIAPowerOnBeepTonesAlert.
        /// </summary>
        public HIAPowerOnBeepTonesAlert()
        {
            m_name = "PowerOnBeepTonesAlert";
            // The alert setting is stored in this firmware parameter.
            m_alertFirmwareParameter = Engineering.Firmware.ParamIdentifier._PWMVCNFBATBEEPCTRLCHH;
            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.PowerBT_PowerOn_AlignmentPreTest);
        }

        /// <summary>
        /// Sets the performance string for this adjustment object.
        /// </summary>
        protected override void OnParentSet()
        {
            // Only the taper is loaded here; no performance string list is built for this
            // adjustment.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(Name);
            HIAInstrument hiaISM = (HIAInstrument)m_parentInstrument;
        }
        #endregion Constructor
        #region ICrosBiCrosAdjustment Members
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                return new CrosBiCrosDeviceType[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BtCros };
            }
        }
        #endregion
    }
}
