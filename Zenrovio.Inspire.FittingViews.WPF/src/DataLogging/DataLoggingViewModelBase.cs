/*
 * Base for data-logging view models that read per-side datalog memories through a shared host view
 * model. They reload when the host's side or memory, the undo history, or an instrument's datalog
 * enablement changes. Setting Active to true subscribes to those events and calls Refresh, and
 * setting it false removes the same handlers. Refresh pushes the subclass's tabs and preferred
 * memory into the host, refreshes the host, then runs the side and memory hooks that subclasses
 * override to load their data. The static memory accessors return null when an instrument does not
 * support datalogging, and the instance overloads use the host's current memory.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public abstract class DataLoggingViewModelBase : PropertyChangedViewModel
    {
        /// <summary>
        /// Refresh copies this list into the host every time it runs.
        /// </summary>
        protected abstract List<MemoryType> SupportedMemoryTabs { get; }

        public DataLoggingViewModelBase(DataLoggingHostViewModel hostViewModel)
        {
            HostViewModel = hostViewModel;
        }

        public DataLoggingHostViewModel HostViewModel { get; private set; }

        protected FittingInstrument GetInstrument(Side side)
        {
            return HostViewModel.GetInstrument(side);
        }

        void HostViewModel_CurrentSideChanged(object sender, System.EventArgs e)
        {
            OnSideChanged();
        }

        /// <summary>
        /// Empty hook that subclasses override to reload data for the host's current side. It runs
        /// on side changes, on undo-stack changes and at the end of Refresh.
        /// </summary>
        protected virtual void OnSideChanged()
        {
        }

        void HostViewModel_CurrentMemoryTypeChanged(object sender, System.EventArgs e)
        {
            OnMemoryTypeChanged();
        }

        /// <summary>
        /// Empty hook for reloading data of the host's current memory, called from the same three
        /// places as OnSideChanged.
        /// </summary>
        protected virtual void OnMemoryTypeChanged()
        {
        }

        bool _Active;
        public bool Active
        {
            get { return _Active; }
            set
            {
                // Assigning the current value again returns early, so handlers are never added
                // twice or removed when they were not added.
                if (_Active == value)
                {
                    return;
                }
                _Active = value;
                if (_Active)
                {
                    HostViewModel.CurrentSideChanged += HostViewModel_CurrentSideChanged;
                    HostViewModel.CurrentMemoryTypeChanged += HostViewModel_CurrentMemoryTypeChanged;
                    Zenrovio.Inspire.Framework.FittingLogicCore.GlobalFittingData.Instance.UndoMgr.UndoStackChanged += UndoMgr_UndoStackChanged;
                    // One handler is attached for every side the host's single-side iterator
                    // yields.
                    foreach (var side in HostViewModel.SupportedSide.GetSingleSideIterator())
                    {
                        GetInstrument(side).DataLogEnableChanged += FittingInstrument_DataLogEnableChanged;
                    }
                    // Activation ends with a full Refresh so the view shows the current instrument
                    // data at once.
                    Refresh();
                }
                else
                {
                    // Removal mirrors the subscriptions above and reaches the same instruments
                    // only if the host's supported sides are unchanged since activation.
                    HostViewModel.CurrentSideChanged -= HostViewModel_CurrentSideChanged;
                    HostViewModel.CurrentMemoryTypeChanged -= HostViewModel_CurrentMemoryTypeChanged;
                    Zenrovio.Inspire.Framework.FittingLogicCore.GlobalFittingData.Instance.UndoMgr.UndoStackChanged -= UndoMgr_UndoStackChanged;
                    foreach (var side in HostViewModel.SupportedSide.GetSingleSideIterator())
                    {
                        GetInstrument(side).DataLogEnableChanged -= FittingInstrument_DataLogEnableChanged;
                    }
                }
            }
        }

        private void FittingInstrument_DataLogEnableChanged(object sender, EventArgs e)
        {
            Refresh();
        }
        
        /// <summary>
        /// After an undo-stack change both hooks run and then the host refreshes. Unlike Refresh,
        /// this keeps the host's memory selection and tab list as they are.
        /// </summary>
        void UndoMgr_UndoStackChanged(object sender, EventArgs e)
        {
            OnSideChanged();
            OnMemoryTypeChanged();
            HostViewModel.Refresh();
        }

        /// <summary>
        /// Returns null without datalog support. Otherwise the log is cast directly to IDataLogV1,
        /// so a log of another type throws InvalidCastException.
        /// </summary>
        protected static IDataLogMemoryV1 GetDataLogMemory(FittingInstrument fittingInstrument, MemoryType memoryType)
        {
            return fittingInstrument.DataLogSideManager.IsDataLogSupported ? ((IDataLogV1)fittingInstrument.DataLogSideManager.DataLog).GetDataLogMemory(memoryType) : null;
        }

        /// <summary>
        /// Uses safe casts, so a log that is not IDataLogV2, or a memory that is not
        /// IDataLogMemoryV2, gives null instead of throwing.
        /// </summary>
        protected static IDataLogMemoryV2 GetDataLogMemoryV2(FittingInstrument fittingInstrument, MemoryType memoryType)
        {
            return fittingInstrument.DataLogSideManager.IsDataLogSupported ? (fittingInstrument.DataLogSideManager.DataLog as IDataLogV2)?.GetDataLogMemory(memoryType) as IDataLogMemoryV2 : null;
        }

        /// <summary>
        /// Fetches the memory through IDataLogV1 and keeps it only if it also implements
        /// IDataLogMemoryV3.
        /// </summary>
        protected static IDataLogMemoryV3 GetDataLogMemoryV3(FittingInstrument fittingInstrument, MemoryType memoryType)
        {
            return fittingInstrument.DataLogSideManager.IsDataLogSupported ? (fittingInstrument.DataLogSideManager.DataLog as IDataLogV1)?.GetDataLogMemory(memoryType) as IDataLogMemoryV3 : null;
        }

        /// <summary>
        /// This overload and the two after it read the memory currently selected in the host.
        /// </summary>
        protected IDataLogMemoryV1 GetDataLogMemory(FittingInstrument fittingInstrument)
        {
            return GetDataLogMemory(fittingInstrument, HostViewModel.CurrentMemoryType);
        }

        protected IDataLogMemoryV2 GetDataLogMemoryV2(FittingInstrument fittingInstrument)
        {
            return GetDataLogMemoryV2(fittingInstrument, HostViewModel.CurrentMemoryType);
        }

        protected IDataLogMemoryV3 GetDataLogMemoryV3(FittingInstrument fittingInstrument)
        {
            return GetDataLogMemoryV3(fittingInstrument, HostViewModel.CurrentMemoryType);
        }

        /// <summary>
        /// True only if the log holds a share for the current memory that rounds to at least 1
        /// percent. For example, a share of 0.004 becomes 0 and gives false, while 0.006 becomes 1
        /// and gives true.
        /// </summary>
        protected bool GetWasEnoughDataMeasuredInCurrentMemoryType(Side side)
        {
            var dataLog = GetInstrument(side).DataLogSideManager != null ? (IDataLogV1)GetInstrument(side).DataLogSideManager.DataLog : null;
            // If there was time for the current memory
            var memoryPercentage = dataLog != null ? dataLog.MemoryPercentage : null;
            return memoryPercentage != null && memoryPercentage.ContainsKey(HostViewModel.CurrentMemoryType) && Convert.ToInt32(Math.Round(memoryPercentage[HostViewModel.CurrentMemoryType] * 100)) > 0;
        }

        /// <summary>
        /// This check and the two after it apply the same rule: the logged time span must be at
        /// least one hour, so 59 minutes gives false.
        /// </summary>
        protected bool GetWasMoreThanAnHourLogged(Side side)
        {
            return ((IDataLogV1)GetInstrument(side).DataLogSideManager.DataLog).TimeSpan.TotalHours >= 1;
        }

        protected bool GetWasEnoughDataMeasuredForTotalHoursOfDAI(Side side)
        {
            return ((IDataLogV1)GetInstrument(side).DataLogSideManager.DataLog).TimeSpan.TotalHours >= 1;
        }

        protected bool GetWasEnoughDataMeasuredForWeeklyDAIUsage(Side side)
        {
            return ((IDataLogV1)GetInstrument(side).DataLogSideManager.DataLog).TimeSpan.TotalHours >= 1;
        }

        protected double? GetSingleSideAverageInputLevel(Side side)
        {
            var dataLogMemory = GetDataLogMemory(GetInstrument(side));
            // Null when the side has no datalog support.
            return dataLogMemory != null ? dataLogMemory.AverageInputLevel : (double?)null;
        }

        /// <summary>
        /// Works like DataLogHelper.CorrectPercentageRounding: the gap to 100 goes to the largest
        /// positive element, the earliest on ties.
        /// </summary>
        private void CorrectPercentageRounding(int[] percentages)
        {
            int maxValue = 0;
            int maxValueIndex = -1;
            int sum = 0;
            for (int i = 0; i < percentages.Length; i++)
            {
                if (percentages[i] > maxValue)
                {
                    maxValue = percentages[i];
                    maxValueIndex = i;
                }
                sum += percentages[i];
            }
            if (maxValueIndex < 0)
            {
                return;
            }
            percentages[maxValueIndex] += 100 - sum;
        }

        /// <summary>
        /// The host's memory and tabs are set before the host refreshes, and the hooks run last so
        /// subclasses read the updated selection.
        /// </summary>
        public virtual void Refresh()
        {
            HostViewModel.CurrentMemoryType = MemoryTypeOnRefresh;
            HostViewModel.SupportedMemoryTabs = SupportedMemoryTabs;
            HostViewModel.Refresh();
            OnSideChanged();
            OnMemoryTypeChanged();
        }

        /// <summary>
        /// By default this keeps the memory matching the host's current tab index. Subclasses can
        /// override it to choose another memory on refresh.
        /// </summary>
        protected virtual MemoryType MemoryTypeOnRefresh
        {
            get { return HostViewModel.CurrentMemoryTypeFromCurrentIndex; }
        }
    }
}
