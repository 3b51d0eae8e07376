/*
 * Base view model for a data-log progress bar that places a programmed setting and an averaged
 * setting on a scale of discrete steps. Refresh reads the data-log memory and asks the subclass
 * for its attenuation and reserve steps. From these it derives ProgrammedSetting, MaximumSetting
 * and the Steps list, lets the subclass compute its average through RefreshAdditionalData, then
 * formats the selection range and raises change notification. ToolTip and SelectionRange turn step
 * differences into dB by multiplying by the subclass's StepSize.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public abstract class ProgressBarViewModel<T> : NotifyPropertyChanged, IProgressBarViewModel
    {
        protected readonly FittingInstrument FittingInstrument;

        // the number of steps by which to calculate the adjustment IN PROGRESS BAR UNIT
        protected abstract int StepSize { get; }
        protected abstract IEnumerable<T> GetReserveSteps();
        protected abstract IEnumerable<T> GetAttenuationSteps();
        public abstract int AverageStep { get; }
        public abstract int SelectionRangeMaximum { get; }
        public abstract int SelectionRangeMinimum { get; }

        protected ProgressBarViewModel(FittingInstrument fittingInstrument)
        {
            // Only the wrapped instrument is checked; if it is missing, ArgumentNullException is
            // thrown.
            if (fittingInstrument.Instrument == null) { throw new ArgumentNullException("fittingInstrument"); }

            this.FittingInstrument = fittingInstrument;
            this.IsTooltipApplicable = true;
            this.Side = fittingInstrument.Side;
        }

        protected int CurrentMemoryIndex { get; private set; }

        public void Refresh(MemoryType memoryType)
        {
            Refresh(((IDataLogV1)FittingInstrument.DataLogSideManager.DataLog).GetDataLogMemory(memoryType));
        }

        public void Refresh(IDataLogMemoryV1 dataLogMemory)
        {
            // Set first so that subclasses can use CurrentMemoryIndex inside
            // RefreshAdditionalData.
            CurrentMemoryIndex = DataLogHelper.GetMemoryIndex(dataLogMemory.MemoryType);

            var reserveSteps = GetReserveSteps().ToList();
            this.MinimumSetting = 0;
            var attenuationSteps = GetAttenuationSteps();
            var attenuationStepList = attenuationSteps as IList<T> ?? attenuationSteps.ToList();
            // Example: 3 attenuation steps and 5 reserve steps give ProgrammedSetting 3 and
            // MaximumSetting 5 - 1 + 3 = 7. The attenuation steps are put ahead of the reserve
            // steps so that list indexes match bar positions.
            if (attenuationStepList.Any())
            {
                // if we're supposed to be showing attenuation steps, do it and always have the average adjustment be 0.
                var attenuationCount = attenuationStepList.Count();
                this.ProgrammedSetting = attenuationCount;
                this.MaximumSetting = reserveSteps.Count() - 1 + attenuationCount;
                reserveSteps.InsertRange(0, attenuationStepList);
            }
            else
            {
                // With reserve steps only, the default methods turn 5 steps into ProgrammedSetting
                // 4 and MaximumSetting 8, which puts the programmed point in the middle of the
                // bar.
                this.ProgrammedSetting = GetProgrammedSettingFromReserveGainSteps(reserveSteps);
                this.MaximumSetting = GetMaximumSettingFromReserveGainSteps(reserveSteps);
            }

            // An empty reserve list gives -1 and -2 here; clamping both to 0 leaves an empty Steps
            // list.
            this.ProgrammedSetting = Math.Max(0, ProgrammedSetting);
            this.MaximumSetting = Math.Max(0, MaximumSetting);

            this.Steps = Enumerable.Range(1, this.MaximumSetting).ToList();

            RefreshAdditionalData(dataLogMemory, reserveSteps);

            // This must follow the setting updates, because SelectionRange is derived from
            // ProgrammedSetting through the subclass limits.
            this.FormattedSelectionRange = String.Format(CultureInfo.CurrentCulture,
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.AverageChangeAmountHeader),
                SelectionRange); // "#"

            // Raised once, after every value is set, so bindings re-read a consistent state.
            OnPropertyChanged("");
        }

        protected bool IsTooltipApplicable { get; set; }

        /// <summary>
        /// Hook that receives the combined list, attenuation steps first, so subclasses can find
        /// their average step by bar position.
        /// </summary>
        protected virtual void RefreshAdditionalData(IDataLogMemoryV1 dataLogMemory, IList<T> adjustments)
        {
        }

        protected virtual int GetProgrammedSettingFromReserveGainSteps(IEnumerable<T> reserveSteps)
        {
            return reserveSteps.Count() - 1;
        }

        protected virtual int GetMaximumSettingFromReserveGainSteps(IEnumerable<T> reserveSteps)
        {
            return GetProgrammedSettingFromReserveGainSteps(reserveSteps) * 2;
        }

        public string ToolTip
        {
            get
            {
                if (!this.IsTooltipApplicable)
                    return null;

                // Example: AverageStep 6, ProgrammedSetting 4 and StepSize 3 give a diff of 6,
                // shown with the tap-in text and 6. A negative diff uses the tap-back text with
                // its absolute value, and zero gives no tooltip.
                var diff = (AverageStep - ProgrammedSetting) * StepSize;
                var toolTipString = GetToolTipStringFromDiff(diff);

                return string.IsNullOrWhiteSpace(toolTipString)
                    ? null
                    : string.Format(CultureInfo.CurrentCulture, toolTipString, Math.Abs(diff));
            }
        }

        private static String GetToolTipStringFromDiff(int diff)
        {
            if (diff > 0)
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.AverageTapInTooltip); // "Tap In. Amount: {0}dB.";
            if (diff < 0)
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.AverageTapBackTooltip); // "Tap Back. Amount: {0}dB.";
            return null;
        }

        public int ProgrammedSetting { get; set; }
        public int MinimumSetting { get; set; }
        public int MaximumSetting { get; set; }

        public int SelectionRange
        {
            get
            {
                // Width of the selectable band in dB; for example, maximum 7, minimum 1 and
                // StepSize 3 give 18.
                return (this.SelectionRangeMaximum - this.SelectionRangeMinimum) * this.StepSize;
            }
        }

        public string FormattedSelectionRange { get; set; }
        public Side Side { get; private set; }
        public IEnumerable<int> Steps { get; set; }
    }
}
