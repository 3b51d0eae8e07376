/*
 * Switches the low-battery beep alert. The constructor sets the alert parameter, the memory type
 * and the tooltip, and OnParentSet loads only the taper. When the base applies additional
 * parameters after a change on a device that supports beep tones, the value held in the alert
 * parameter is read back from the instrument. It is then copied into a companion parameter, so the
 * two stay equal.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Control if a low battery alert is played.
    /// </summary>
    public class HIALowBatteryBeepTonesAlert : HIABeepTonesAlertAdjustmentBase
    {
        #region Constructor
        /// <summary>
        /// Constructor for HIALowBatteryBeepTonesAlert.
        /// </summary>
        public HIALowBatteryBeepTonesAlert()
        {
            m_name = "LowBatteryBeepTonesAlert";

            // This parameter is both the alert written through the base and the source read in
            // ChangeThingsThatAffectMyself_AdditionalParameters.
            m_alertFirmwareParameter = Engineering.Firmware.ParamIdentifier._PWMVCNFLOWBATADVALCH;
            m_memoryTypeID = Engineering.Firmware.Memory.MemoryTypeID.ALGORITHM;
            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.PowerBT_LowBattery);
        }

        /// <summary>
        /// Sets the performance string for this adjustment object.
        /// </summary>
        protected override void OnParentSet()
        {
            // Unlike the frequency adjustments, no performance list or enabled state is set here.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(Name);
        }
        #endregion Constructor

        #region Protected Functions
        /// <summary>
        /// The copy takes whatever value the alert parameter holds at the moment this runs.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Without the BeepTones feature, the companion parameter is left untouched.
            if (this.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BeepTones))
            {
                ((HIAInstrument)(this.ParentInstrument)).SetParamValue(m_memoryTypeID, Engineering.Firmware.ParamIdentifier._PWMVCNFLOWBATADVALCNT, ((HIAInstrument)(this.ParentInstrument)).GetParamValue(m_memoryTypeID, Engineering.Firmware.ParamIdentifier._PWMVCNFLOWBATADVALCH));
            }
        }

        #endregion Protected Functions
    }
}
