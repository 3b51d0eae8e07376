using System.Globalization;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// The volume control set by tones (DTMF). It writes the same memory volume control index as
    /// the physical volume control, counted in the digital volume control taper; the physical
    /// volume control keeps it in step, and a change moves the digital volume control range.
    /// </summary>
    public class HIADTMFVolumeControlAdjustment : HIAPhysicalVolumeControlAdjustment
    {
        /// <summary>
        /// The digital volume control taper the firmware index counts in; loaded in OnParentSet.
        /// </summary>
        protected Taper _digitalVCTaper;

        public HIADTMFVolumeControlAdjustment()
        {
            m_name = "DTMFVolumeControl";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlAdjUndo);
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlAdjTooltip);
        }

        public HIADTMFVolumeControlAdjustment(Style style)
            : base(style)
        {
            m_name = "DTMFVolumeControl";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlAdjUndo);
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlAdjTooltip);
        }

        protected override Taper FirmwareVolumeControlTaper
        {
            get { return _digitalVCTaper ?? CommonAdjustmentFunctions.GetDigitalVolumeControlTaper(m_parentInstrument); }
        }

        /// <summary>
        /// The taper follows the volume control that the tones stand in for: the digital or the
        /// capacitive switch volume control (digital firmware positions), else the analog one
        /// (the physical volume control's taper and firmware positions).
        /// </summary>
        protected override void OnParentSet()
        {
            string suffix = "Analog";
            if (ParentInstrument.Adjustments.ContainsKey("DigitalVolumeControl"))
            {
                suffix = "Digital";
            }
            else if (ParentInstrument.Adjustments.ContainsKey("CapSwitchVolumeControl"))
            {
                suffix = "CapSwitch";
            }
            _digitalVCTaper = suffix == "Analog"
                ? CommonAdjustmentFunctions.firmwareVolumeControlTaper
                : CommonAdjustmentFunctions.GetDigitalVolumeControlTaper(m_parentInstrument);
            m_taper = GetHIAInstrument().TaperLookup.GetAdjustmentTaper(m_name + suffix);
        }

        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            CommonAdjustmentFunctions.SetDigitalVCRangeFromPosition(GetHIAInstrument(), this, e);
            CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForVolumeIndicators(ParentInstrument, true, false);
        }

        protected HIAInstrument GetHIAInstrument()
        {
            return (HIAInstrument)ParentInstrument;
        }

        /// <summary>
        /// Shows the position's taper value in dB.
        /// </summary>
        protected virtual void CalculateAndSetPerformanceString(int position)
        {
            SetPerformanceString(Taper[position].ToString(CultureInfo.CurrentCulture) + " " + AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlDb));
        }
    }
}
