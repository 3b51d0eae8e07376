/*
 * Self-check indicator whose ID is supplied by the caller, so the same logic can run under any
 * IndicatorID. It hides itself for pediatric fits and is available unless a SelfDiagEnable
 * adjustment exists at position 0. It defaults on only for an available Adult fit.
 */
using System.Xml.XPath;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class SelfCheckIndicator : HIAIndicator
    {
        /// <summary>
        /// Initializes a new instance of the SelfCheckIndicator class.
        /// </summary>
        public SelfCheckIndicator(IndicatorID id, IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(id, enable, level, freq, alert)
        {

        }

        #region Public Methods
        /// <summary>
        /// Calculates the Enable value for indicators that are enabled/disabled by more than above the boiler-plate logic.
        /// </summary>
        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        { 

            CalculateIndicatorSelfCheck(setEnabledPositionAlso, pediatricGroup);
            SyncDependentIndicators(setEnabledPositionAlso);
        }
        #endregion

        #region Private Indicator Class Methods
        private void CalculateIndicatorSelfCheck(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            // Starts as available: a missing SelfDiagEnable adjustment leaves it true, and only an
            // existing adjustment at position 0 clears it.
            bool selfCheckAvailable = true;
            // Visibility is set on every call, whatever the availability or
            // setEnabledPositionAlso.
            if (pediatricGroup == PediatricGroup.Pediatric)
                IsVisible = false;
            else
                IsVisible = true;

            if (m_parentInstrument.Adjustments["SelfDiagEnable"] != null && m_parentInstrument.Adjustments["SelfDiagEnable"].Position == 0)
                selfCheckAvailable = false;

            // Availability is applied before the position branches and does not depend on the
            // pediatric group.
            SetIsIndicatorAvailableProperty(selfCheckAvailable);

            if (selfCheckAvailable)
            {
                // ExpandedAdult and Pediatric both fall to the else branch and get 0.
                if (pediatricGroup == PediatricGroup.Adult)
                {
                    if (setEnabledPositionAlso)
                    {
                        Enable.Position = 1;
                    }
                }
                else
                {
                    if (setEnabledPositionAlso)
                    {
                        Enable.Position = 0;
                    }
                }
            }
            else
            {
                if (setEnabledPositionAlso)
                {
                    Enable.Position = 0;
                }
            }
        }
        #endregion
    }
}
