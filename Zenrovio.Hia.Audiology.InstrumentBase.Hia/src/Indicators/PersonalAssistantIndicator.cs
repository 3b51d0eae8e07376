/*
 * Implements an indicator for the personal and tuning assistant whose sound-file key is built from
 * its indicator ID and product family. Whenever availability is recalculated, it is marked
 * available and, when requested, its enable adjustment is forced to position 1. It then syncs
 * dependent indicators. Manual changes are blocked from construction on.
 */
using System;
using System.Globalization;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Indicators
{
    public class PersonalAssistantIndicator : HIAIndicator
    {
        private const string FeatureName = "PersonalAssistant";
        private const string TuningName = "TuningAssistant";

        public override string WaveFileKey
        {
            get
            {
                // Only three IDs are supported; any other throws.
                switch (this.ID)
                {
                    case IndicatorID.TuningAssistantReadyToAssist:
                        return TuningName + "_ReadyToAssist_v2";
                    case IndicatorID.PersonalAssistantInfield:
                        // Sydney-or-newer 2.4 GHz families use the fixed key InFieldPair_Warble_v2
                        // instead of the name-derived key.
                        if (m_parentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsSydneyOrNewer2_4GHZ())
                            {
                            return "InFieldPair" + "_" + "Warble" + "_v2";
                        }
                        // Strips the "PersonalAssistant" prefix from the enum name, so an ID named
                        // PersonalAssistantInfield would give "PersonalAssistant_Infield_v2".
                        return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_v2", FeatureName, this.ID.ToString().Substring(FeatureName.Length));
                    case IndicatorID.PersonalAssistantManual:
                        return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_v2", FeatureName, this.ID.ToString().Substring(FeatureName.Length));
                    default:
                        throw new InvalidOperationException("Need to define WaveFileKey for indicator id " + this.ID);
                }
            }
        }

        public PersonalAssistantIndicator(IndicatorID indicatorID, IAdjustment enable, IAdjustment level, IAdjustment frequency) : base(indicatorID, enable, level, frequency, null)
        {
            this.PreventManualChanges = true;
        }


        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            // Availability is set before the dependent indicators are synced.
            SetIndicatorAvailability(setEnabledPositionAlso);
            SyncDependentIndicators(setEnabledPositionAlso);
        }

        private void SetIndicatorAvailability(bool setEnabledPositionAlso)
        {
            SetIsIndicatorAvailableProperty(true);
            // Availability is always true; the enable position is forced to 1 only when the caller
            // asks for it.
            if(setEnabledPositionAlso)
            {
                ((IPositionAdjustment)Enable).Position = 1;
            }
        }
    }
}
