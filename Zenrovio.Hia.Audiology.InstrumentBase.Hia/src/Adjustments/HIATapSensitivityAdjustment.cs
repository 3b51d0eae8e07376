/*
 * Binary adjustment for tap sensitivity, stored as HostTapControlInterpretation in the
 * LeftTapProcessing memory block. Its taper is chosen per product type: OnParentSet builds a key
 * from the adjustment name and the instrument's product type. Syncing maps the stored value back
 * to a position. Position changes write the current position's taper value and refresh the
 * performance string.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	public class HIATapSensitivityAdjustment : HIAInstrumentAdjustmentBase
    {
		public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Binary; }
        }

		public HIATapSensitivityAdjustment()
        {
            m_name = "TapSensitivity";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.TapSensitivityTB);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.TapSensitivityUndo);
        }

		/// <summary>
		/// An untrusted sync whose position is unchanged but whose cached Value differs from the
		/// stored value rewrites the parameter. A changed position is applied either without
		/// parameter writes (trusted) or through SetPositionInternally (untrusted).
		/// </summary>
		protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double myValue = Value;
            double trueValue = ParentHIAInstrument.GetParamValue(MemoryTypeID.LeftTapProcessing, ParamIdentifier.HostTapControlInterpretation);
            int oldPosition = Position;
            int newPosition = Taper.FindPositionForValue(trueValue, 0);
            if (oldPosition == newPosition)
            {
                if (!trusted && myValue != trueValue)
                {
					OnSetPositionInternally( new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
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

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// The key is formatted with the invariant culture as Name, an underscore, then
        /// ProductType, for example "TapSensitivity_" followed by the product type. The taper is
        /// assigned before the base hook runs, so it is already in place when the base executes.
        /// </summary>
        protected override void OnParentSet()
        {
			string tapSensitivityTaperKey = string.Format( System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", Name, ParentInstrument.Definition.AudiologyInstrumentConfig.ProductType );
			m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper( tapSensitivityTaperKey );
            base.OnParentSet();
        }

        /// <summary>
        /// Reads Position rather than e.NewPosition when choosing the taper value and the
        /// performance string.
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            //change my own parameters
            ParentHIAInstrument.SetParamValue(MemoryTypeID.LeftTapProcessing, ParamIdentifier.HostTapControlInterpretation, Taper[Position]);
            CalculateAndSetPerformanceString(Position);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        /// <summary>
        /// Fills the performance string list on first use, then indexes it by position.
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
    }
}
