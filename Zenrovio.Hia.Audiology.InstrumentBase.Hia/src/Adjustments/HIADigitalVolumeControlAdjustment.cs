using System.Globalization;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// The digital volume control: a physical-style volume control whose firmware positions are
    /// those of the digital volume control taper. Changing it moves the digital volume control
    /// range (initialization position and output level limit) with it.
    /// </summary>
    public class HIADigitalVolumeControlAdjustment : HIAPhysicalVolumeControlAdjustment
    {
        public HIADigitalVolumeControlAdjustment(Style style)
            : base(style)
        {
            m_name = "DigitalVolumeControl";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlAdjUndo);
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlAdjTooltip);
        }

        /// <summary>
        /// Firmware positions index the digital volume control taper of the instrument.
        /// </summary>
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
