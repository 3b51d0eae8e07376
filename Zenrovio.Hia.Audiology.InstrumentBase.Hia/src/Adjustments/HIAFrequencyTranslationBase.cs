namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.TargetGeneration;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;

    /// <summary>
    /// Frequency translation base class
    /// </summary>
    public class HIAFrequencyTranslationBase : HIAMemoryAdjustmentBase
    {
        /// <summary>
        /// Initializes a new instance of the HIAFrequencyTranslationBase class.
        /// </summary>
        protected HIAFrequencyTranslationBase()
            : base()
        {
            // -1 marks "no parameter"; subclasses that read or write it through the base sync and
            // change paths must assign a real identifier first.
            ParamIdentifier = (ParamIdentifier)(-1);
        }

        /// <summary>
        /// Gets the paramIdentifier associated with the adjustment.
        /// </summary>
        protected ParamIdentifier ParamIdentifier
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the type of adjustment.
        /// </summary>
        public override AdjustmentType AdjustmentType
        {
            get
            {
                return AdjustmentType.WideDynamicRangeCompression;
            }
        }

        #region Memory Adjusment overrides
        /// <summary>
        /// Called when the value used to set the parent objects is
        /// assigned to those objects.
        /// </summary>
        protected override void OnParentSet()
        {
            // Sets only the taper; subclasses that override this call it first so the taper exists
            // before anything uses it.
            this.m_taper = ((HIAInstrument)this.m_parentInstrument).TaperLookup.GetAdjustmentTaper(this.m_name);
        }

        /// <summary>
        /// Synchronizes the position of this adjustment with its parameters.
        /// </summary>
        /// <param name="trusted">true if the parameter values are trusted; otherwise, false.</param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

            // Value is read before the parameter so an untrusted sync can tell whether the
            // instrument drifted while the position stayed put.
            double currentValue = Value;
            double foundValue = hiaInstrument.GetParamValue(firmwareMemory, ParamIdentifier);

            int oldPosition = Position;
            // The parameter value is snapped to the nearest taper position, so values between
            // steps still map to a valid position.
            int newPosition = Taper.FindNearestPositionForValue(foundValue);
            if (oldPosition != newPosition)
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
            else
            {
                // Same position but a different value: the change path runs and the taper value
                // for the position is written back.
                if (!trusted && currentValue != foundValue)
                {
                    OnSetPositionInternally(
                        new AdjustmentPositionChangeAttemptedEventArgs(
                            oldPosition,
                            newPosition,
                            newPosition));
                }
            }
        }

        /// <summary>
        /// Called when the position of this adjustment would be changed internally.
        /// </summary>
        /// <param name="e">details of the position change attempt</param>
        /// <exception cref="ArgumentNullException">e is null</exception>
        /// <exception cref="AdjustmentException">An exception occurred while trying to evaluate whether or not
        /// trying to change the position of the adjustment was acceptable.</exception>
        [SuppressMessage(
            "Microsoft.Usage",
            "CA1801:ReviewUnusedParameters",
            MessageId = "e",
            Justification = "Overridden method on affected subclasses makes use of parameter")]
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Called when the position of this adjustment would be changed externally.
        /// </summary>
        /// <param name="e">details of the position change attempt</param>
        /// <exception cref="ArgumentNullException">e is null</exception>
        /// <exception cref="AdjustmentException">An exception occurred while trying to evaluate whether or not
        /// trying to change the position of the adjustment was acceptable.</exception>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            // The position is stored only after the instrument parameters are written and before
            // linked adjustments are updated, so those updates see the new position.
            m_position = e.NewPosition;
            ChangeThingsThatAffectOtherAdjustments(e);
        }
        #endregion

        /// <summary>
        /// Changes things that affect this adjustment when the position of this adjustment
        /// has been changed internally, and we need to change other adjustments.
        /// </summary>
        /// <param name="e">details of the position change attempt</param>
        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            // The taper is read as a list of doubles indexed by position, so the position must lie
            // inside the taper.
            double valueToPutInParameters = ((List<double>)Taper)[e.NewPosition];
            hiaInstrument.SetParamValue(firmwareMemory, ParamIdentifier, valueToPutInParameters);

            CalculateAndSetPerformanceString(e.NewPosition);
            OnFrequencyTranslationChanged();
        }

        /// <summary>
        /// Calculates the performance string and sets it in this adjustment
        /// </summary>
        /// <param name="position">the new position of the adjustment</param>
        protected void CalculateAndSetPerformanceString(int position)
        {
            // The performance strings are built once from the taper, the first time one is needed,
            // and then reused.
            if (!m_performanceListFilled)
            {
                m_performanceStringList =
                    ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }

            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// Changes things that affect other adjustments when the position of this adjustment
        /// has been changed internally.
        /// </summary>
        /// <param name="e">details of the position change attempt</param>
        /// <exception cref="ArgumentNullException">e is null</exception>
        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        /// <summary>
        /// Fires the FrequencyTranslationChanged event
        /// </summary>
        protected void OnFrequencyTranslationChanged()
        {
            // Nothing is raised while the memory or its frequency translation is missing.
            if (ParentMemory != null && ParentMemory.FrequencyTranslation != null)
            {
                ((FrequencyTranslation)ParentMemory.FrequencyTranslation).OnFrequencyTranslationChanged();
            }
        }
    }
}
