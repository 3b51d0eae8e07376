/*
 * Pairs the left and right stimulus view models for the data-log view. A measurement exists only
 * if the base check passes and tinnitus level-control data logging is on for that side. Enabled
 * and AverageValue use the base check alone, so a side can show its current-memory state and
 * average even when that data-log flag is off. Refresh updates both sides for a memory type, then
 * raises change notification for the derived properties.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public class UserStimulusDataMapping : DataLoggingMeasuredObjectMapping<UserStimulusData>
    {
        public UserStimulusDataMapping(UserStimulusData leftStimulusData, UserStimulusData rightStimulusData) : base(leftStimulusData, rightStimulusData)
        {
        }

        public override bool LeftMeasurementExists
        {
            get { return base.LeftMeasurementExists && this.LeftMeasurement.IsTinnitusLevelControlDataLogEnabled; }
        }

        public override bool RightMeasurementExists
        {
            get { return base.RightMeasurementExists && this.RightMeasurement.IsTinnitusLevelControlDataLogEnabled; }
        }

        public bool LeftMeasurementEnabled
        {
            get { return base.LeftMeasurementExists
                         && LeftMeasurement.IsCurrentMemorySetToTinnitus;
            }
        }

        public bool RightMeasurementEnabled
        {
            get { return base.RightMeasurementExists
                         && RightMeasurement.IsCurrentMemorySetToTinnitus;
            }
        }

        public double LeftAverageValue
        {
            get
            {
                if (!base.LeftMeasurementExists)
                {
                    // -1 means there is no measurement, the same value AverageStep holds when no
                    // average was found.
                    return -1;
                }

                return this.LeftMeasurement.AverageStep;
            }
        }

        public double RightAverageValue 
        {
            get
            {
                if (!base.RightMeasurementExists) 
                {
                    return -1;
                }

                return this.RightMeasurement.AverageStep;
            }
        }

        public String LeftToolTip
        {
            get
            {
                // Both sides always return an empty tooltip.
                return String.Empty;
            }
        }

        public String RightToolTip
        {
            get
            {
                return String.Empty;
            }
        } 

        public void Refresh(MemoryType memoryType)
        {
            // Each side is null-checked and refreshed only if present.
            if (this.LeftMeasurement != null)
            {
                this.LeftMeasurement.Refresh(memoryType);
            }

            if (this.RightMeasurement != null)
            {
                this.RightMeasurement.Refresh(memoryType);
            }

            // Notifications follow both refreshes, so bindings read the new values for each side
            // and for the combined MeasurementExists.
            this.RaisePropertyChanged(() => this.LeftMeasurementExists);
            this.RaisePropertyChanged(() => this.LeftMeasurementEnabled);
            this.RaisePropertyChanged(() => this.LeftAverageValue);

            this.RaisePropertyChanged(() => this.RightMeasurementExists);
            this.RaisePropertyChanged(() => this.RightAverageValue);
            this.RaisePropertyChanged(() => this.RightMeasurementEnabled);

            this.RaisePropertyChanged(() => this.MeasurementExists);
        }
    }
}
