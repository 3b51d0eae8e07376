/*
 * Keeps the global parameter for the second key of the remote programming start sequence in step
 * with a discrete taper position, in the same way as the first key. The taper comes from the
 * instrument's taper lookup when the parent is set. A sync snaps the stored value to the nearest
 * position. It then either only moves the position (trusted) or moves it and writes the taper
 * value back. Every position change writes Taper[NewPosition] to the parameter and shows the
 * matching performance string.
 */
using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Second key of the DTMF sequence that starts a remote programming session; each taper position is one key.
    /// </summary>
    public class HIADTMFRemoteProgrammingStartSessionSecondKey : HIAInstrumentAdjustmentBase
    {
        public HIADTMFRemoteProgrammingStartSessionSecondKey() : base()
        {
            m_name = "DTMFRemoteProgrammingStartSessionSecondKey";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.RemoteProgramming);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.RemoteProgramming);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Discrete; }
        }

        protected override void OnParentSet()
        {
            // Later code indexes Taper without a null check, so the lookup here has to happen
            // before syncing.
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(m_name);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double myValue = Value;
            double trueValue = ParentHIAInstrument.GetParamValue(MemoryTypeID.Global, ParamIdentifier.DTMFRemoteProgrammingStartSessionSecondKey);
            int oldPosition = Position;
            // Nearest match, e.g. a stored 2.6 on a taper of 1, 2, 3 gives position 2 (value 3).
            int newPosition = Taper.FindNearestPositionForValue(trueValue);
            if (oldPosition == newPosition)
            {
                // Same position but another stored value: the parameter is rewritten from the
                // taper unless the caller trusts the parameters.
                if (!trusted && myValue != trueValue)
                {
                    // Rewrites the parameter with the taper value of the unchanged position.
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
            }
            else if (trusted)
            {
                // The parameter is left as read, so the performance string is updated here rather
                // than through OnSetPositionInternally.
                SetPositionInternallyWithoutParameterChanges(newPosition);
                CalculateAndSetPerformanceString(newPosition);
            }
            else
            {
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
            ParentHIAInstrument.SetParamValue(MemoryTypeID.Global, ParamIdentifier.DTMFRemoteProgrammingStartSessionSecondKey, Taper[e.NewPosition]);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        protected void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                // Filled once from Name and Taper; later calls only index the cached list.
                m_performanceStringList = ParentHIAInstrument.TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
