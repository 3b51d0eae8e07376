using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Switches the digital volume control on (position 1) or off (position 0). Like the physical
    /// volume control switch it writes the memory volume control enable of every memory; a change
    /// also moves the digital volume control range.
    /// </summary>
    public class HIADigitalVolumeControlEnabledAdjustment : HIAPhysicalVolumeControlEnabledAdjustment
    {
        public HIADigitalVolumeControlEnabledAdjustment()
        {
            m_name = "DigitalVolumeControlEnabled";
        }

        protected override void OnParentSet()
        {
            SetTapers();
            base.OnParentSet();
        }

        /// <summary>
        /// Keeps the off/on taper; a product with switch tapers loads them here.
        /// </summary>
        protected virtual void SetTapers()
        {
        }

        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            CommonAdjustmentFunctions.SetDigitalVCRangeFromPosition((HIAInstrument)ParentInstrument, this, e);
            base.ChangeThingsThatAffectOtherAdjustments(e);
        }

        public override bool IsEarLevelControl
        {
            get { return false; }
        }
    }
}
