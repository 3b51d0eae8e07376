/*
 * T2 wake indicator that is locked against manual changes from construction and whose availability
 * follows two DTMF adjustments. It is available and defaults on when either
 * DTMFVolumeControlEnabled or DTMFRemoteProgrammingEnable exists at position 1; otherwise it is
 * unavailable and off. Definitions with BinauralRC support use a DTMF unlock warble as the wave
 * key.
 */
using System.Xml.XPath;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class T2WakeIndicator : HIAIndicator
    {
        /// <summary>
        /// Initializes a new instance of the T2WakeIndicator class.
        /// </summary>
        public T2WakeIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(IndicatorID.T2Wake, enable, level, freq, alert)
        {
            // Set once here; nothing in this class clears it.
            PreventManualChanges = true;
        }

        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            CalculateIndicatorT2Wake(setEnabledPositionAlso);
            SyncDependentIndicators(setEnabledPositionAlso);
        }

        public override string WaveFileKey
        {
            get
            {
                // Only the key depends on BinauralRC; availability does not.
                if (m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralRC))
                {
                    return "DtmfUnlock_Warble_v2";
                }

                return base.WaveFileKey;
            }
        }

        #region Private Indicator Class Methods
        /// <summary>
        /// The two keys are spelled differently, ...Enabled for volume control and ...Enable for
        /// remote programming. A position other than 1 on either one does not count.
        /// </summary>
        private void CalculateIndicatorT2Wake(bool setEnabledPositionAlso)
        {
            // If DTMFVolumeControlEnabled  or DTMFRemoteProgrammingEnabled is enabled, then enable T2 Waking Tone
            if ((m_parentInstrument.Adjustments["DTMFVolumeControlEnabled"] != null &&
                 m_parentInstrument.Adjustments["DTMFVolumeControlEnabled"].Position == 1) ||
                (m_parentInstrument.Adjustments["DTMFRemoteProgrammingEnable"] != null &&
                 m_parentInstrument.Adjustments["DTMFRemoteProgrammingEnable"].Position == 1))
            {
                // Either adjustment alone is enough; both missing or both off fall to the else
                // branch.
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
