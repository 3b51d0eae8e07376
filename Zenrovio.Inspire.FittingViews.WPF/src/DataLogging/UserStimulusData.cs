/*
 * Progress-bar view model for one side's tinnitus stimulus level in the data log. Its steps come
 * from the instrument's tinnitus level controller: the reserve output options, preceded by
 * reversed attenuation-limit options when the controller supports them. On refresh it snaps the
 * logged average stimulus level onto a step and finds that step's index, which becomes
 * AverageStep. Flags report whether tinnitus level control and a tinnitus memory are enabled, so
 * the view can show or hide the gauge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public class UserStimulusData : ProgressBarViewModel<AudiologyAdjustmentOption>
    {
        private ITinnitusFeature tinnitusFeature;
        private ITinnitusUserControlFeature tinnitusUserControlFeature;
        private ITinnitusLevelController tinnitusLevelController;
        private int averageStimulusStep;

        public UserStimulusData(FittingInstrument fittingInstrument) : base(fittingInstrument)
        {
            // Raised at construction so bindings pick up the instrument's current tinnitus state.
            this.RaisePropertyChanged(() => this.IsAnyMemorySetToTinnitus);
            this.RaisePropertyChanged(() => this.IsTinnitusLevelControlEnabled);
            this.RaisePropertyChanged(() => this.IsTinnitusLevelControlDataLogEnabled);
        }

        private ITinnitusFeature TinnitusFeature
        {
            get
            {
                // Each feature, and the level controller, is looked up on first use and cached for
                // later calls.
                return this.tinnitusFeature ?? (this.tinnitusFeature =
                    this.FittingInstrument.Instrument.GetFeature<ITinnitusFeature>());
            }
        }

        private ITinnitusUserControlFeature TinnitusUserControlFeature
        {
            get
            {
                return this.tinnitusUserControlFeature ?? (this.tinnitusUserControlFeature =
                    this.FittingInstrument.Instrument.GetFeature<ITinnitusUserControlFeature>());
            }
        }

        private ITinnitusLevelController TinnitusLevelController
        {
            get
            {
                return this.tinnitusLevelController ?? (this.tinnitusLevelController =
                    this.TinnitusUserControlFeature.GetLevelController());
            }
        }

        protected override int StepSize
        {
            // The cast drops any fractional dB; this value scales both the tooltip dB amount and
            // the snapping.
            get { return (int)this.TinnitusLevelController.LevelControlStepSizeIndB; }
        }

        protected override IEnumerable<AudiologyAdjustmentOption> GetReserveSteps()
        {
            return this.TinnitusLevelController.BindableReserveOutput.ReserveOutputOptions;
        }

        protected override IEnumerable<AudiologyAdjustmentOption> GetAttenuationSteps()
        {
            // Only controllers that also implement the attenuation-limit interface add steps, and
            // their options are reversed before they are placed ahead of the reserve steps.
            var attenuationLimitController = this.TinnitusLevelController as ITeslaTinnitusLevelController;
            return attenuationLimitController == null
                ? Enumerable.Empty<AudiologyAdjustmentOption>()
                : attenuationLimitController.BindableAttenuationLimit.AttenuationLimitOptions.Reverse();
        }

        public bool IsTinnitusLevelControlEnabled
        {
            get
            {
                // Each link is null-checked; either level control or linked-sides tinnitus control
                // counts as enabled.
                return this.FittingInstrument != null
                    && this.FittingInstrument.Instrument != null
                    && this.FittingInstrument.Instrument.UserControlManager != null
                    && (this.FittingInstrument.Instrument.UserControlManager.IsTinnitusLevelControlEnabled
                        || this.FittingInstrument.Instrument.UserControlManager.SidesLinkedForE2ETinnitusControl);
            }
        }

        public bool IsAnyMemorySetToTinnitus
        {
            get
            {
                return this.TinnitusFeature.IsAnyMemorySetToTinnitus;
            }
        }

        public bool IsTinnitusLevelControlDataLogEnabled
        {
            get
            {
                return IsTinnitusLevelControlEnabled && IsAnyMemorySetToTinnitus;
            }
        }

        public bool IsCurrentMemorySetToTinnitus
        {
            get
            {
                // A memory index of -1 falls back to whether any memory is set to tinnitus.
                if (this.CurrentMemoryIndex == -1)
                    return this.TinnitusFeature.IsAnyMemorySetToTinnitus;

                // Otherwise, the memory needs both an enabled stimulus and its data-log stimulus
                // gauge.
                var memoryController = this.TinnitusFeature.GetMemoryController(this.CurrentMemoryIndex);
                return memoryController.StimulusEnabled && memoryController.IsDataLogStimulusLevelGaugeEnabled;
            }
        }

        protected override void RefreshAdditionalData(IDataLogMemoryV1 dataLogMemory, IList<AudiologyAdjustmentOption> adjustments)
        {
            // Reset first, so every early return leaves no tooltip and an AverageStep of -1.
            this.IsTooltipApplicable = false;
            averageStimulusStep = -1;

            // get out now before we do more work
            if (!this.IsCurrentMemorySetToTinnitus)
                return;

            var dataLogMemoryV3 = dataLogMemory as IDataLogMemoryV3;

            // be safe and only set things on non-null objects
            if (dataLogMemoryV3 == null)
                return;

            var averageStimulus = dataLogMemoryV3.AverageTinnitusStimulusLevel;

            // An invalid logged average is ignored, which keeps the reset state.
            if (!dataLogMemoryV3.IsAverageTinnitusStimulusLevelValid)
                return;

            this.IsTooltipApplicable = true;

            averageStimulus = SnapAverageTinnitusStimulusToValidValue(averageStimulus, adjustments);

            // the step the average tinnitus stimulus is on is the index of the matching value in adjustments list
            // + sanity check
            for (var i = 0; i < adjustments.Count; ++i)
            {
                // Exact equality on the snapped value; if no Taper matches, AverageStep stays -1.
                if (!adjustments[i].Taper.Equals(averageStimulus))
                    continue;

                this.averageStimulusStep = i;
                return;
            }
        }

        /// <summary>
        /// Rounds an in-range average to the nearest multiple of StepSize. The first and last Taper
        /// values bound the range, so the list must be non-empty, and a value outside them is
        /// returned unchanged. Example with StepSize 3: 7 has offset 1, which is not above 3/2 = 1,
        /// so it drops to 6; 8 has offset 2 and rises to 9; -7 gets offset 2 and rises to -6.
        /// </summary>
        private Double SnapAverageTinnitusStimulusToValidValue(Double averageStimulus, IList<AudiologyAdjustmentOption> stepAdjustments)
        {
            // Out of range. The step value that is closest and valid is the range limit
            var minValue = stepAdjustments[0].Taper;
            var maxValue = stepAdjustments[stepAdjustments.Count - 1].Taper;
            if (averageStimulus < minValue || averageStimulus > maxValue)
                return averageStimulus;

            // determine if we're a multiple of three to use the nearest step. DivByZero is impossible.
            var offsetFromMultipleOfThree = (averageStimulus%this.StepSize + this.StepSize)%this.StepSize;
            // Adding StepSize before the second remainder keeps the offset between 0 and StepSize
            // for negative levels; an exact multiple is already on a step.
            if (offsetFromMultipleOfThree == 0)
                return averageStimulus;

            // move averageStimulus to be in the nearest step
            if (offsetFromMultipleOfThree > this.StepSize/2)
            {
                averageStimulus = averageStimulus + (this.StepSize - offsetFromMultipleOfThree);
            }
            else
            {
                averageStimulus = averageStimulus - offsetFromMultipleOfThree;
            }
            return averageStimulus;
        }

        public override int AverageStep
        {
            get { return this.averageStimulusStep; }
        }

        public override int SelectionRangeMaximum
        {
            // The selectable band spans a controller-defined number of steps above the programmed
            // setting and a number below it, with the lower end clamped at 0.
            get { return this.ProgrammedSetting + this.TinnitusLevelController.NumberOfStepsUpFromUseOutput; }
        }

        public override int SelectionRangeMinimum
        {
            get { return Math.Max(0, this.ProgrammedSetting - TinnitusLevelController.NumberOfStepsDownFromUseOutput); }
        }
    }
}
