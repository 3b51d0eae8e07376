/*
 * Binary adjustment that enables the phone-call contextual UI by writing one taper value to both
 * the MH and MS phone-mode wild-volume parameters in LeftSettings. Syncing reads both parameters
 * back and takes the larger one, so the feature reads as on if either parameter holds the higher
 * value. The taper is fetched by Name after the base parent hook runs. Parameter writes then go
 * through the private ChangeThingsThatAffectMyself helper.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAPhoneCallContextualUIEnabled : HIAInstrumentAdjustmentBase
    {
        public HIAPhoneCallContextualUIEnabled()
            : base()
        {
            m_name = "PhoneCallContextualUIEnabled";
            
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.ContextualUIToolTip);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.ContextualUIUndo);
        }

        /// <summary>
        /// Writes the taper value of the current Position, not e.NewPosition, to each parameter
        /// yielded by AppropriateParameters. It then refreshes the performance string for that
        /// position.
        /// </summary>
        private void ChangeThingsThatAffectMyself(Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs e)
        {
            AppropriateParameters.ForEach(parameter => ParentHIAInstrument.SetParamValue(MemoryTypeID.LeftSettings, parameter, Taper[Position]));
            CalculateAndSetPerformanceString(Position);
        }
        private void ChangeThingsThatAffectOtherAdjustments(Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }
        protected override void OnSetPositionExternally(Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        protected override void OnSetPositionInternally(Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// trueValue is the maximum of the two wild-volume parameters. For example, MH = 0 and MS =
        /// 1 give 1, which selects that value's position. An untrusted sync with an unchanged
        /// position but a stale Value rewrites both parameters. A trusted sync with a changed
        /// position moves the position without any writes.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double myValue = Value;
            double trueValue = Math.Max(ParentHIAInstrument.GetParamValue(MemoryTypeID.LeftSettings, ParamIdentifier.PhoneModeMHWildVolume), ParentHIAInstrument.GetParamValue(MemoryTypeID.LeftSettings, ParamIdentifier.PhoneModeMSWildVolume));

            int oldPosition = Position;
            int newPosition = Taper.FindPositionForValue(trueValue, 0);
            if (oldPosition == newPosition)
            {
                if (!trusted && myValue != trueValue)
                {
                    OnSetPositionInternally(new Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
            }
            else
            {
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                }
				else
				{
					SetPositionInternally(newPosition);
				}
            }
        }

        /// <summary>
        /// Runs the base hook first, then loads the taper by Name, so Taper is only valid after
        /// this runs.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            SetTapers();
        }

        private void SetTapers()
        {
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name);
        }

        /// <summary>
        /// Fills the performance string list lazily, on first call, and indexes it by position.
        /// </summary>
        private void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ParentHIAInstrument.TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Binary; }
        }

		/// <summary>
		/// Iterator that yields the two wild-volume parameter identifiers, in MH then MS order,
		/// each time it is enumerated.
		/// </summary>
		IEnumerable<ParamIdentifier> AppropriateParameters
		{
			get
			{
				yield return ParamIdentifier.PhoneModeMHWildVolume;
				yield return ParamIdentifier.PhoneModeMSWildVolume;
			}
		}
    }
}
