/*
 * Binary adjustment that mirrors the Global AutomaticBeepTonesLevelChangeEnabled parameter.
 * OnParentSet loads the taper by name; OnSyncPositionWithParameters reads the parameter and moves
 * the position to match. Every position change, internal or external, goes through
 * ChangeThingsThatAffectMyself, which writes the taper value at the new position back and
 * refreshes the performance string.
 */
using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// When on, the indicator tone levels follow the instrument gain automatically; the indicator manager uses it as its level dependency.
    /// </summary>
    public class HIAAutomaticBeepTonesLevelChangeEnabledAdjustment : HIAInstrumentAdjustmentBase
    {
        public HIAAutomaticBeepTonesLevelChangeEnabledAdjustment() : base()
        {
            // The name is also the key of the taper lookup in OnParentSet and of the performance
            // strings.
            m_name = "AutomaticBeepTonesLevelChangeEnabled";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyApplicationBeepTonesEnableTooltip);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyApplicationBeepTonesEnableTooltip);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Binary; }
        }

        protected override void OnParentSet()
        {
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(m_name);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double myValue = Value;
            double trueValue = ParentHIAInstrument.GetParamValue(MemoryTypeID.Global, ParamIdentifier.AutomaticBeepTonesLevelChangeEnabled);
            int oldPosition = Position;
            // Nearest, not exact, match: with a taper of 0 and 1, a stored 0.8 gives position 1.
            int newPosition = Taper.FindNearestPositionForValue(trueValue);
            if (oldPosition == newPosition)
            {
                // Same position but another stored value: the parameter is rewritten from the
                // taper unless the caller trusts the parameters.
                if (!trusted && myValue != trueValue)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
            }
            else if (trusted)
            {
                // Trusted parameters are kept as stored: the position moves without a write, so
                // the performance string is set by hand.
                SetPositionInternallyWithoutParameterChanges(newPosition);
                CalculateAndSetPerformanceString(newPosition);
            }
            else
            {
                // Untrusted: the position moves through the base setter rather than the write-free
                // path above.
                SetPositionInternally(newPosition);
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Stores the taper value at the new position, which is what the sync step later reads
            // back and matches to a position.
            ParentHIAInstrument.SetParamValue(MemoryTypeID.Global, ParamIdentifier.AutomaticBeepTonesLevelChangeEnabled, Taper[e.NewPosition]);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        protected void CalculateAndSetPerformanceString(int position)
        {
            // Built on first use and cached; the taper must be loaded by then, since the list is
            // filled from it.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ParentHIAInstrument.TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            // The position indexes the list, so the list needs an entry for every taper position.
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
