using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Manages all functionality relating to the "GMR release timeout (id = 241) MT_PATIENT_MAIN_FUNC_DATA".
    /// </summary>
    public class HIAGMRReleaseTimeout 
        : HIAInstrumentAdjustmentBase
    {
        /// <summary>
        /// The <see cref="Zenrovio.Hia.Engineering.Firmware.ParamIdentifier"/> to use to get and set the timeout paramter.
        /// </summary>
	    protected virtual Zenrovio.Hia.Engineering.Firmware.ParamIdentifier GMRTimeoutParameter
	    {
		    get
		    {
			    return Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.ID_GMR_HOLD_TIME;
		    }
	    }

        /// <summary>
        /// The default constructor for the <c>HIAGMRReleaseTimeout</c> adjustment.
        /// </summary>
        public HIAGMRReleaseTimeout()
        {
            m_name = "GMRReleaseTimeout";
            m_ToolTipTextBase = AudiologyTranslator.GetString
                (InspireStringEnums.AudiologyStringKeys.t_intTTAutoAdaptGMRReleaseTimeout);
            m_undoText = AudiologyTranslator.GetString
                (InspireStringEnums.AudiologyStringKeys.t_intTTAutoAdaptGMRReleaseTimeoutU);
        }

		/// <inheritdoc/>
        public override AdjustmentType AdjustmentType
        {
            get
            {
                return AdjustmentType.Discrete;
            }
        }

		/// <inheritdoc/>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper
                ("GMRReleaseTimeout");
        }

		/// <inheritdoc/>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hia = (HIAInstrument)ParentInstrument;

            double origValue = Value;
            double mainParamValue = 0.0;

            // Note that this param is not writable and so this section of code (reading the value) is required until that is fixed
            if (hia.GetParamDefinition(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.MT_PATIENT_MAIN_FUNC_DATA,
                GMRTimeoutParameter, 0) != null)
            {
                mainParamValue = hia.GetParamValue(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.MT_PATIENT_MAIN_FUNC_DATA, GMRTimeoutParameter);
            }

            int origPosition = Position;

            //find the position corresponding to the new gmr timeout value
            int newPosition = Taper.FindNearestPositionForValue(mainParamValue);

            // The position matches, but a value away from the taper point causes a rewrite on an
            // untrusted sync, snapping the device to the taper value.
            if (origPosition == newPosition)
            {
                if (!trusted)
                {
                    if (origValue != mainParamValue)
                    {
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(origPosition, newPosition, newPosition));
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
                    SetPositionInternally(newPosition);
                }
            }
        }

		/// <inheritdoc/>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

		/// <inheritdoc/>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hia = (HIAInstrument)ParentInstrument;
            double gmrTimeout = Taper[e.NewPosition];

            // note that the param is not writable and so this section of code (writing the value) is required until that is fixed
            if (hia.GetParamDefinition(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.MT_PATIENT_MAIN_FUNC_DATA,
                GMRTimeoutParameter, 0) != null)
            {
                hia.SetParamValue(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.MT_PATIENT_MAIN_FUNC_DATA, GMRTimeoutParameter, gmrTimeout);
            }

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        /// <summary>
        /// Calculates and sets the given <paramref name="position"/> performance string.
        /// </summary>
        /// <param name="position">The position to calculate.</param>
        protected void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
