using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// The volume control worked by the capacitive switch. Its firmware positions are those of the
    /// digital volume control taper, and a change moves the digital volume control range with it.
    /// </summary>
    public class HIACapSwitchVolumeControlAdjustment : HIAPhysicalVolumeControlAdjustment
    {
        public HIACapSwitchVolumeControlAdjustment(Style style)
            : base(style)
        {
            m_name = "CapSwitchVolumeControl";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlAdjUndo);
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlAdjTooltip);
        }

        protected override Taper FirmwareVolumeControlTaper
        {
            get { return CommonAdjustmentFunctions.GetDigitalVolumeControlTaper(m_parentInstrument); }
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            CommonAdjustmentFunctions.SetDigitalVCRangeFromPosition((HIAInstrument)ParentInstrument, this, e);
            base.ChangeThingsThatAffectOtherAdjustments(e);
        }
    }
}
