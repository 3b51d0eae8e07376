/*
 * Represents TruLink being enabled as a fixed, one-position adjustment whose only performance
 * string is "On". Each change, sync, taper and enable hook is overridden with an empty body, so
 * none of them reads or writes firmware parameters. The IExternalUserControl flags are constants:
 * volume control and memory report true, and all the others report false.
 */
using Zenrovio.Hia.Audiology.Instrument;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Adjustment which controls if TruLink is enabled
    /// </summary>
    public class HIATruLinkEnabled : HIAInstrumentAdjustmentBase, Audiology.Instrument.IExternalUserControl
    {
        public HIATruLinkEnabled()
        {
            m_name = "TruLinkEnabled";
        }

        /// <summary>
        /// Type of adjustment describes firmware actions.
        /// </summary>
        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.IncludeInExportUpdateHysteresis; }
        }

        /// <summary>
        /// Array containing strings for performance
        /// </summary>
        public override string[] PerformanceStringList
        {
            // A new single-element array is built on each call, so index 0 is the only valid
            // position string.
            get { return new[] { "On" }; }
        }

        /// <summary>
        /// These capability flags are virtual so a derived adjustment can override them;
        /// TriggersVolumeIndicators is not virtual.
        /// </summary>
        public virtual bool IsVolumeControlEnabled
        {
            get { return true; }
        }

        public virtual bool IsMemoryEnabled
        {
            get { return true; }
        }

        public virtual bool IsEarLevelControl
        {
            get { return false; }
        }

        public virtual bool IsTinnitusLevelControlEnabled
        {
            get { return false; }
        }

        public virtual bool IsBalanceControlEnabled
        {
            get { return false; }
        }

        public virtual bool IsMuteToggleEnabled
        {
            get { return false; }
        }

        public virtual bool CouldTinnitusLevelControlBeEnabled
        {
            get { return false; }
        }

        public bool TriggersVolumeIndicators
        {
            get { return false; }
        }

        protected override void OnParentSet()
        {
            // A one-entry taper whose single value is 0 fixes the adjustment at position 0, which
            // matches the one performance string.
            m_taper = new Taper(new double[1]);
            m_performanceString = PerformanceStringList[0];
        }

        protected override void OnPositionChangeAttempted(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Nothing to do
        }

        protected override void SetEnabled(bool isEnabled)
        {
            // Nothing to do
        }

        protected override void OnTaperChanged(EventArgs e)
        {
            // Nothing to do
        }

        protected override void OnIsMinChanged(EventArgs e)
        {
            // Nothing to do
        }

        protected override void OnRecalculateIsMax()
        {
            // Nothing to do
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Nothing to do
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Nothing to do
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            // Nothing to do
        }
    }
}
