using System;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Manages all functionality pertaining to adjustment Reminders - Days until follow up (id= 27) MT_PATIENT_MAIN_FUNC_DATA
    /// </summary>
    public class HIAReminderDateIntervalAdjustment
        : HIAInstrumentAdjustmentBase
    {
        /// <summary>
        /// Used when the data log is missing, covers 24 hours or less, logs 20 hours or less of
        /// use, or reports zero average use.
        /// </summary>
        private const int DEFAULT_HOURS_PER_DAY = 12;
        private const int MINIMUM_HOURS_REQUIRED = 20;
        /// <summary>
        /// The parameter value that means no reminder is due.
        /// </summary>
        private const double PARAMETER_VALUE_FOR_NO_REMINDER = 65535.0;
        protected DateTime m_reminderIntervalDate = DateTime.MinValue;

        /// <summary>
        /// Default constructor for the <c>HIAReminderDateIntervalAdjustment</c> adjustment.
        /// </summary>
        public HIAReminderDateIntervalAdjustment()
        {
            m_name = "ReminderDateInterval";
            m_ToolTipTextBase = AudiologyTranslator.GetString
                (InspireStringEnums.AudiologyStringKeys.t_intTTReminderDateInterval);

            m_undoText = AudiologyTranslator.GetString
                (InspireStringEnums.AudiologyStringKeys.t_intTTReminderDateInterval);
            m_undoTextType = UndoTextType.Generic;
        }

        /// <summary>
        /// Returns the value of the reminder interval date.
        /// </summary>
        public DateTime ReminderDate
        {
            get { return m_reminderIntervalDate; }
            set { m_reminderIntervalDate = value; }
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
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hia = (HIAInstrument)ParentInstrument;
            IFittingMda iFittingMda = ParentInstrument.FittingMDA;
            FittingMdaBase fittingMda = iFittingMda as FittingMdaBase;

            int origPosition = Position;

            // The device stores the hour budget in this parameter, not a day count.
            double followUpDays = hia.GetParamValue
                (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.MT_PATIENT_MAIN_FUNC_DATA, ParamIdentifier.ID_FOLLOWUP_DAYS);

            // if followUpDays is 65535 (hia times 2 taken to be infinity duration) set it to 0
            // so that the last postion in the drop down list will map correctly
            if (followUpDays == PARAMETER_VALUE_FOR_NO_REMINDER)
            {
                followUpDays = 0.0;
            }

            // The position is read from the fitting data rather than derived from the device
            // value, because hours cannot be mapped back to a position uniquely.
            ReminderDateInterval reminderDateInterval = (ReminderDateInterval)fittingMda.ReminderDateInterval;
            int reminderDateIntervalPosition = (int)reminderDateInterval;

            // get the date that corrisponds to the position
            double intervalDays = LookUpTaperValueFromPosition(reminderDateIntervalPosition);

            // also calculate the prescribed hours of use
            int averageDailyUseInHours = CalculateAverageDailyUsageInHoursPerDay();
            // Hour budget = average daily hours × interval days, for example 12 × 14 = 168.
            double prescribedDailyHoursOfUse = averageDailyUseInHours * intervalDays;

            // if average use is 0 hours set the prescribed use value to 65535 to avoid
            // a false alarm from high average instrument use
            if (prescribedDailyHoursOfUse == 0.0)
            {
                prescribedDailyHoursOfUse = PARAMETER_VALUE_FOR_NO_REMINDER;
            }

            if (origPosition == reminderDateIntervalPosition)
            {
                if (!trusted)
                {
                    // number of days intervals are set to should be the number of days left in the follow up interval
                    if (followUpDays != prescribedDailyHoursOfUse)
                    {
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(origPosition, reminderDateIntervalPosition, reminderDateIntervalPosition));
                    }
                }
            }
            else if (trusted)
            {
                // set the number of days intervals are set to should be the number of days left in the follow up interval
                SetPositionInternallyWithoutParameterChanges(reminderDateIntervalPosition);
                SetFollowUpTimeDataParameters(hia, prescribedDailyHoursOfUse);
                CalculateAndSetPerformanceString(reminderDateIntervalPosition);
            }
            else
            {
                SetPositionInternally(reminderDateIntervalPosition);
            }
        }

		/// <inheritdoc/>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

		/// <inheritdoc/>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

		/// <inheritdoc/>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        private static int LookUpTaperValueFromPosition(int currentPosition)
        {
            // Positions 0–3 and 10 are day counts. Positions 4–9 hold month counts that are turned
            // into days below. Any position outside 0–10 throws.
            int[] taperArray = { 0, 7, 14, 21, 1, 2, 3, 4, 6, 11, 365 };

            // the slider has 2 months (28 days) post follow up period to check whether hia has been 
            // used for 20 hours or more per day, hours per day values corrisponds to 1, 2 ,3, 4, 6, 
            // 11 and 365 months after the follow up period respectively SR 00052562
            if ((currentPosition == 4) || // 2 months
                (currentPosition == 5) || // 3 months
                (currentPosition == 6) || // 4 months
                (currentPosition == 7) || // 6 months
                (currentPosition == 8) || // 11 months
                (currentPosition == 9))  // 1 year
            {
                // Month lengths vary, so the day count depends on today's date. For example, 2
                // months from 31 January gives 59 or 60 days.
                DateTime expirationDate = DateTime.Now.AddMonths(taperArray[currentPosition]);
                TimeSpan daysToCheckForUsage = expirationDate.Subtract(DateTime.Now);
                return daysToCheckForUsage.Days;
            }
            else
            {
                return taperArray[currentPosition];
            }
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hia = (HIAInstrument)ParentInstrument;
            int newPosition = e.NewPosition;

            // Position 0 gives 0 days, which disables the reminder date below.
            int numberOfDaysToSetParameterTo = LookUpTaperValueFromPosition(newPosition);

            // also calculate the prescribed hours of use
            int averageDailyUseInHours = CalculateAverageDailyUsageInHoursPerDay();
            double prescribedDailyHoursOfUse = (averageDailyUseInHours * numberOfDaysToSetParameterTo);

            // if average use is 0 hours set the prescribed use value to 65535 to avoid
            // a false alarm from high average instrument use
            if (prescribedDailyHoursOfUse == 0.0)
            {
                prescribedDailyHoursOfUse = PARAMETER_VALUE_FOR_NO_REMINDER;
            }

            // The main parameter and the temporary counters get the same value, so counting starts
            // from the full budget.
            hia.SetParamValue(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.MT_PATIENT_MAIN_FUNC_DATA, ParamIdentifier.ID_FOLLOWUP_DAYS, prescribedDailyHoursOfUse);
            SetFollowUpTimeDataParameters(hia, prescribedDailyHoursOfUse);

            if (numberOfDaysToSetParameterTo > 0)
            {
                (m_parentInstrument as HIAInstrument).SetReminderDate(DateTime.Now.AddDays(numberOfDaysToSetParameterTo));
            }
            else
            {
                (m_parentInstrument as HIAInstrument).SetReminderDate(DateTime.MinValue);
            }

            // also save the new adjustment position so that it is easier to retreive when the PIP file is downloaded from the instrument
            IFittingMda iFittingMda = ParentInstrument.FittingMDA;
            FittingMdaBase fittingMda = (FittingMdaBase)iFittingMda;
            // Saved in the fitting data so the position can be restored later without inverting
            // the hour budget.
            ReminderDateInterval reminderDateInterval = (ReminderDateInterval)newPosition;
            fittingMda.ReminderDateInterval = (int)reminderDateInterval;

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Sets the temporary follow up parameters to the given value and clears the follow up hours and minutes.
        /// </summary>
        /// <param name="hiaInstrument">The instrument whose parameters are set.</param>
        /// <param name="hoursFromNow">The value written to the temporary follow up days parameter.</param>
        private static void SetFollowUpTimeDataParameters(HIAInstrument hiaInstrument, double hoursFromNow)
        {
            hiaInstrument.SetParamValue(MemoryTypeID.MT_NOAH_EVENT_COUNTERS, ParamIdentifier.ID_FOLLOWUP_DAYS_TEMP, hoursFromNow);
            hiaInstrument.SetParamValue(MemoryTypeID.MT_NOAH_EVENT_COUNTERS, ParamIdentifier.ID_FOLLOWUP_HOURS_TEMP, 0);
            hiaInstrument.SetParamValue(MemoryTypeID.MT_NOAH_EVENT_COUNTERS, ParamIdentifier.ID_FOLLOWUP_MINUTES_TEMP, 0);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (ParentInstrument.Adjustments.ContainsKey("ReminderBeepTonesEnabled"))
            {
                // Any interval other than 0 switches reminder beep tones on. Going back to 0 does
                // not switch them off.
                if (e.NewPosition != 0)
                {
                    ((IPositionAdjustment)ParentInstrument.Adjustments["ReminderBeepTonesEnabled"]).Position = 1;
                }
            }

            if (ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.IndicatorTones))
            {
                if (ParentInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.BatteryLevelV1V2))
                {
                    (ParentInstrument.IndicatorMgr.Indicators[IndicatorID.BatteryLevelV1V2] as IndicatorBase).CalculateAvailableStateAndEnabledPosition((ParentInstrument.FittingMDA as IFittingMdaV1).PediatricGroup);
                }
            }
        }

        private void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                // The strings are built once, on first use, and cached for this instance. The
                // position must index within the taper.
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        private int CalculateAverageDailyUsageInHoursPerDay()
        {
            // the default hours used per day is 12 hours
            int averageDailyUseInHours = DEFAULT_HOURS_PER_DAY;

            IDataLogV1 dataLog = ParentInstrument.ConstructDataLog(false) as IDataLogV1;

            // check that a valid datalog has been returned
            if (dataLog != null)
            {
                // validate the start and end dates
                TimeSpan recDate = dataLog.EndDate.Subtract(dataLog.StartDate);

                // Log data is used only when the log covers more than a day and records more than
                // 20 hours of use. Otherwise the 12-hour default applies.
                if (recDate.TotalHours > 24)
                {
                    if (dataLog.TimeSpan.TotalHours > MINIMUM_HOURS_REQUIRED)
                    {
                        // calculate the average daily use as well as the prescribed daily use
                        if (dataLog.AverageDailyUsageInHoursPerDay.TotalHours > 0.0)
                        {
                            // Rounded to whole hours, so for example 7.6 hours becomes 8. A value
                            // that rounds to 0 still gives a zero budget, which is later stored as
                            // 65535.
                            averageDailyUseInHours = Convert.ToInt32(dataLog.AverageDailyUsageInHoursPerDay.TotalHours);
                        }
                    }
                }
            }
            return averageDailyUseInHours;
        }
    }
}
