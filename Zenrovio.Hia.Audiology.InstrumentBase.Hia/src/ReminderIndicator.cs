/*
 * Reminder indicator that is available and defaults on whenever the ReminderDateInterval
 * adjustment exists with a non-zero position. A missing adjustment or position 0 makes it
 * unavailable and, when positions are being set, off. Dependent indicators are synced after each
 * calculation.
 */
using System.Xml.XPath;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class ReminderIndicator : HIAIndicator
    {
        /// <summary>
        /// Initializes a new instance of the ReminderIndicator class.
        /// </summary>
        public ReminderIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(IndicatorID.Reminder, enable, level, freq, alert)
        {
        }

        /// <summary>
        /// Calculates the Enable value for indicators that are enabled/disabled by more than above the boiler-plate logic.
        /// </summary>
        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            CalculateIndicatorReminder(setEnabledPositionAlso);
            SyncDependentIndicators(setEnabledPositionAlso);
        }

        #region Private Indicator Class Methods
        private void CalculateIndicatorReminder(bool setEnabledPositionAlso)
        {
            // The null check comes first, so the position is read only for an existing adjustment.
            // Any non-zero position counts, not just 1.
            if (m_parentInstrument.Adjustments["ReminderDateInterval"] != null &&
                m_parentInstrument.Adjustments["ReminderDateInterval"].Position != 0)
            {
                SetIsIndicatorAvailableProperty(true);
                if (setEnabledPositionAlso)
                    Enable.Position = 1;
            }
            else
            {
                SetIsIndicatorAvailableProperty(false);
                if (setEnabledPositionAlso)
                    Enable.Position = 0;
            }
        }
        #endregion
    }
}
