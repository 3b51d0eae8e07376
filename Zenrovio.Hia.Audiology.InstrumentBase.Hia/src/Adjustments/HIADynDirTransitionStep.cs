/*
 * Maps a DRT1 dynamic-directionality transition-step parameter to a position on a taper from the
 * instrument's taper lookup, and writes the taper value back when the position is set. Reads go
 * through GetMainParameterValue and writes through SetMainParameterValues; both are virtual, so a
 * subclass can replace either. OnParentSet must run before any sync or set, because it loads the
 * taper that both paths index.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIADynDirTransitionStep : HIAInstrumentAdjustmentBase
    {
        public HIADynDirTransitionStep()
		{
			m_name = "DynDirTransitionStep";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.DynamicDirectionalityFastAdaptationCtrlLabel);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.DynamicDirectionalityFastAdaptationUndoText);
			m_undoTextType = UndoTextType.EnabledItemsInFirmware;
		}

        protected override void OnParentSet()
        {
            // Loaded here rather than in the constructor because the taper lookup belongs to the
            // parent instrument.
            m_taper = ((HIAInstrument)this.m_parentInstrument).TaperLookup.GetAdjustmentTaper("DynDirTransitionStep");
        }

		public override AdjustmentType AdjustmentType
		{
			get { return AdjustmentType.Continuous; }
		}

        /// <summary>
        /// Stored values below 2 are read as 3, e.g. a stored 0 or 1 is treated as 3 when choosing
        /// the position.
        /// </summary>
        protected virtual double GetMainParameterValue()
        {
            HIAInstrument HIAInstrument = (HIAInstrument)ParentInstrument;
            double dynDirTransitionStep = HIAInstrument.GetParamValue(MemoryTypeID.DRT1, ParamIdentifier.DRT1_DynDirTransitionStep);

            if (dynDirTransitionStep < 2)
            {
                dynDirTransitionStep = 3;
            }

            return dynDirTransitionStep;
        }

        /// <summary>
        /// An unchanged position triggers a parameter rewrite only on an untrusted sync whose saved
        /// value differs from the read value; the comparison uses the value after the below-2
        /// substitution. A changed position is applied without parameter writes when trusted, and
        /// through base.SetPositionInternally otherwise.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double savedValue = base.Value;
            double parameterValue = GetMainParameterValue();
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
        /// Writes the taper value for the new position, so the position must be a valid taper
        /// index.
        /// </summary>
        protected virtual void SetMainParameterValues(int newPosition)
        {
            HIAInstrument HIAInstrument = (HIAInstrument)ParentInstrument;
            double dynDirTransitionStep = m_taper[newPosition];
            HIAInstrument.SetParamValue(MemoryTypeID.DRT1, ParamIdentifier.DRT1_DynDirTransitionStep, dynDirTransitionStep);
        }

        /// <summary>
        /// Writes the parameter first and then refreshes the performance string for the same
        /// position.
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument HIAInstrument = (HIAInstrument)ParentInstrument;
            double value = m_taper[e.NewPosition];

            SetMainParameterValues(e.NewPosition);

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        static private void ChangeThingsThatAffectOtherAdjustments()
        {
        }

        /// <summary>
        /// Builds the per-position performance strings once from the taper, caches them, and
        /// indexes them by position on each call.
        /// </summary>
        protected void CalculateAndSetPerformanceString(int position)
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
