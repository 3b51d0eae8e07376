/*
 * Controls the DRT1 parameters FastOCL and SlowOCL from a single position. Each parameter has its
 * own taper from the instrument's taper lookup, found under the adjustment name suffixed with
 * _FAST or _SLOW. Syncing reads only FastOCL to find the position, while any set writes both
 * parameters using the same position index. Both tapers therefore need an entry for every position
 * that can be set.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAFastOCL : HIAInstrumentAdjustmentBase
    {
		/// <summary>
		/// Taper for SlowOCL, indexed by the same position as m_taper, which drives FastOCL.
		/// </summary>
		private Taper m_slowTaper;

		public HIAFastOCL()
		{
			m_name = "FastOCL";
			m_undoTextType = UndoTextType.EnabledItemsInFirmware;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.FastOCL_ToolTip);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.FastOCL_ToolTip);
		}

		public override AdjustmentType AdjustmentType
		{
			get { return AdjustmentType.Continuous; }
		}

        /// <summary>
        /// Both tapers are loaded once a parent is set, and the performance string for the current
        /// position is computed right away, so m_position must be valid for the fast taper.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)this.m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name + "_FAST");
            m_slowTaper = ((HIAInstrument)this.m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name + "_SLOW");
            CalculateAndSetPerformanceString(m_position);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument HIAInstrument = (HIAInstrument)ParentInstrument;

            double savedValue = base.Value;
            // Only the fast parameter decides the position; the SlowOCL value is never read back.
            double parameterValue = HIAInstrument.GetParamValue(MemoryTypeID.DRT1, ParamIdentifier.DRT1_FastOCL);
            int oldPosition = base.Position;
            int newPosition = base.Taper.FindNearestPositionForValue(parameterValue);

            if (oldPosition == newPosition)
            {
                if (!trusted)
                {
                    if (savedValue != parameterValue)
                    {
                        this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                    }
                }
            }
            else
            {
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    base.SetPositionInternally(newPosition);
                }
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments();
        }

        /// <summary>
        /// Both parameters are written from the same index, e.g. position 2 writes m_taper[2] to
        /// FastOCL and m_slowTaper[2] to SlowOCL.
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument HIAInstrument = (HIAInstrument)ParentInstrument;
  
            // === Set the fast oclips value
            HIAInstrument.SetParamValue(MemoryTypeID.DRT1, ParamIdentifier.DRT1_FastOCL, m_taper[e.NewPosition]);
            // === Set the slow oclips value
            HIAInstrument.SetParamValue(MemoryTypeID.DRT1, ParamIdentifier.DRT1_SlowOCL, m_slowTaper[e.NewPosition]);

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        static private void ChangeThingsThatAffectOtherAdjustments()
        {
        }

        /// <summary>
        /// Performance strings are built once from base.Taper rather than from the slow taper, then
        /// cached and indexed by position.
        /// </summary>
        private void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)this.m_parentInstrument).TaperLookup.FillPerformanceStringList(base.Name, base.Taper);
                m_performanceListFilled = true;
            }
            base.SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
