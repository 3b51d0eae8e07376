/*
 * Indicator for stream-boost memory changes whose rules depend on PreventManualChanges. That flag
 * is copied at construction from the enable adjustment when it is an
 * HIABeepTonesEnabledAdjustmentBase. When the flag is set, availability mirrors the
 * TruLinkStreamBoostMemoryChangeBeepToneEnabled adjustment being at 1, and the enable position is
 * left alone. Otherwise the indicator looks up the left memory-change indicator in the
 * instrument's indicator manager, falling back to the binaural one. It follows that indicator's
 * IsThereAMethodToChangeMemories and defaults on only for Adult fits.
 */
using System.Xml.XPath;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class TruLinkStreamBoostMemoryChangeIndicator : HIAIndicator
    {
        public TruLinkStreamBoostMemoryChangeIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(IndicatorID.TruLinkStreamBoostMemoryChange, enable, level, freq, alert)
        {
            // as returns null for other adjustment types, which leaves PreventManualChanges at its
            // inherited value.
            var truLinkMemoryChangeIndicator = enable as HIABeepTonesEnabledAdjustmentBase;

            if (truLinkMemoryChangeIndicator != null)
            {
                PreventManualChanges = truLinkMemoryChangeIndicator.PreventManualChanges;
            }
        }

        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            CalculateIndicator(setEnabledPositionAlso, pediatricGroup);
            SyncDependentIndicators(setEnabledPositionAlso);
        }

        
        #region Private Indicator Class Methods

        private void CalculateIndicator(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            // If prevent manual changes
            if (PreventManualChanges)
            {
                // In this branch Enable.Position is never written, even when
                // setEnabledPositionAlso is true.
                if (m_parentInstrument.Adjustments["TruLinkStreamBoostMemoryChangeBeepToneEnabled"] != null &&
                    m_parentInstrument.Adjustments["TruLinkStreamBoostMemoryChangeBeepToneEnabled"].Position == 1)
                {
                    SetIsIndicatorAvailableProperty(true);
                }
                else
                {
                    SetIsIndicatorAvailableProperty(false);
                }
            }
            else // Prevent manual changes not present, use pediatric setting + preventing manual changes
            {
                // Stays false when neither memory-change indicator is registered, which makes the
                // indicator unavailable and off.
                bool thereIsAnIntenttoEnableStreamChangeIndicator = false;
                // Check to see if a memory change adjustment is there.

                {
                    // is the memchange supported
                    MemoryIndicatorBase ind = (MemoryIndicatorBase)(m_parentInstrument.IndicatorMgr.Indicators[IndicatorID.LeftMemChange] ??
                                                                 m_parentInstrument.IndicatorMgr.Indicators[IndicatorID.BinauralMemChange]);

                    // If the is a memchange indicator.
                    if (ind != null)
                    {
                        // Return true if memory change adjustment supports method to enable.

                        thereIsAnIntenttoEnableStreamChangeIndicator = ind.IsThereAMethodToChangeMemories;
                    }

                    // Example: an Adult fit with a way to change memories gives 1; the same fit as
                    // ExpandedAdult gives 0.
                    if (setEnabledPositionAlso)
                        Enable.Position = (thereIsAnIntenttoEnableStreamChangeIndicator && pediatricGroup == PediatricGroup.Adult) ? 1 : 0;

                    SetIsIndicatorAvailableProperty(thereIsAnIntenttoEnableStreamChangeIndicator);
                }
            }
        }
        #endregion
    }
}
