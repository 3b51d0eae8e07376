/*
 * Sets up the on/off adjustment for the generic fail beep tone by giving the shared beep-tone base
 * class its firmware parameter and the names of its frequency and level companions. When attached
 * to an instrument it loads its taper and marks which positions count as enabled. It then blocks
 * any move to position 0, so the tone cannot be switched off through this adjustment.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Is this tone enabled?
    /// </summary>
    public sealed class HIAGenericFailBeepToneEnabled : HIABeepTonesEnabledAdjustmentBase
    {
        #region Constructor

        public HIAGenericFailBeepToneEnabled()
        {
            m_name = "GenericFailBeepToneEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.FwGenericBeepOn;
            m_frequencyAdjustmentName = "GenericFailBeepToneFrequency";
            m_levelAdjustmentName = "GenericFailBeepToneLevel";

            m_ToolTipTextBase = "zzzGenericFailBeepToneEnabled";
        }

        protected override void OnParentSet()
        {
            this.m_taper = ((HIAInstrument)(this.m_parentInstrument)).TaperLookup.GetAdjustmentTaper(m_name);

            // Marks position 0 as a disabled state and position 1 as enabled, replacing whatever
            // EnabledStates the looked-up taper carried.
            this.m_taper.EnabledStates = new bool[] { false, true };

            // The taper must already be assigned here, since the performance string is read from
            // it for the current position.
            CalculateAndSetPerformanceString(this.m_position);
        }

        #endregion

        #region AdjustmentBase Overrides

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Can't have no tone so don't do it. Set it the initial
            // position
            if (e.NewPosition == 0)
            {
                // A request for position 0 is rewritten to the old position, so a move from 1 to 0
                // reaches the base as 1 to 1 and the tone stays on.
                e.NewPosition = e.OldPosition;
            }

            // Do normal thing this adjustment should do
            base.ChangeThingsThatAffectMyself(e);
        }

        #endregion

    }
}
