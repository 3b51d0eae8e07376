/*
 * Presents one side's option adjustment as a list of selectable choices for binding. On
 * construction the view model registers itself with the shared mediator for its side and
 * subscribes to adjustment, taper, memory and mediator events. Each of these events leads to
 * RefreshAvailableChoices, which asks the mediator which positions are visible and how they are
 * named, builds choice objects, and then recomputes selection and enabled state. Dispose removes
 * the same handlers and releases the current choices' child adjustments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    public class OptionAdjustmentViewModel : PropertyChangedViewModel, IOptionAdjustmentViewModel, IDisposable
    {
        /// <summary>
        /// Starts as an empty list, so refreshes and Dispose can enumerate it before any choices
        /// are built.
        /// </summary>
        public IEnumerable<IOptionAdjustmentChoice> _AvailableChoices = new List<IOptionAdjustmentChoice>();
        private readonly IAdjustment _OptionAdjustment;
        private readonly Func<IEnumerable<IOptionAdjustmentChoice>, IEnumerable<IOptionAdjustmentChoice>> _SortChoices;
        protected readonly OptionAdjustmentMediator _Mediator;
        private readonly IMemory _ParentMemory;
        private readonly ToolTipSource _ToolTipSource;
        private bool _disposing;
        private bool _IsEnabled;
        private IOptionAdjustmentChoice _SelectedChoice;

        protected internal IAdjustment OptionAdjustment
        {
            get { return _OptionAdjustment; }
        }

        public Side Side { get; private set; }

        public OptionAdjustmentViewModel(IMemory memory, OptionAdjustmentMediator mediator, Side side, IAdjustment adjustment, string adjustmentName, ToolTipSource toolTipSource, Func<IEnumerable<IOptionAdjustmentChoice>, IEnumerable<IOptionAdjustmentChoice>> sortChoices)
        {
            _ParentMemory = memory;
            _OptionAdjustment = adjustment;
            _Mediator = mediator;
            Side = side;
            _ToolTipSource = toolTipSource;
            // Wraps the supplied sorter so that choices pass through unsorted while Dispose runs;
            // at all other times the caller's sorter decides the order.
            _SortChoices = choices => _disposing ? choices : sortChoices(choices);
            AdjustmentName = adjustmentName;
            Initialize();
        }

        private void Initialize()
        {
            // Registers this view model as the mediator's entry for its side; mediators such as
            // the memory environment one read these entries to compare the sides.
            _Mediator.AdjustmentViewModels.SetValue(Side, this);
            _OptionAdjustment.PositionChangeAttempted += Adjustment_PositionChangeAttempted;
            _OptionAdjustment.TaperChanged += Adjustment_TaperChanged;
            _OptionAdjustment.Taper.EnabledStateChanged += Taper_EnabledStateChanged;
            _OptionAdjustment.EnabledChanged += Adjustment_EnabledChanged;
            _ParentMemory.EnabledChanged += ParentMemory_EnabledChanged;
            if (_OptionAdjustment is IFittingAdjustment)
            {
                (_OptionAdjustment as IFittingAdjustment).PerformanceStringListChanged += Adjustment_PerformanceStringListChanged;
            }

            _Mediator.SelectionPreviewedPositionChanged += mediator_SelectionPreviewedPositionChanged;

            // Choices are built at once only when the taper and the performance string list have
            // the same length; otherwise the list stays empty until a subscribed event triggers a
            // refresh.
            if (_OptionAdjustment.Taper.Count == _OptionAdjustment.PerformanceStringList.Count())
                RefreshAvailableChoices(true);
        }

        private bool IsParentMemoryDisabled()
        {
            return AdjustmentBindingUtilities.IsParentMemoryDisabled(_OptionAdjustment, _ParentMemory);
        }

        private void mediator_SelectionPreviewedPositionChanged(object sender, SideEventArgs e)
        {
            // Only notifications whose side includes this view model's side refresh the choices'
            // previewed state; every choice must be an OptionAdjustmentChoice for the cast to
            // succeed.
            if (e.Side.IsSideIncluded(Side))
            {
                foreach (IOptionAdjustmentChoice choice in AvailableChoices)
                {
                    ((OptionAdjustmentChoice) choice).RefreshSelectionPreviewed();
                }
            }
        }

        public void Dispose()
        {
            // The flag is reset in finally, so an exception while unsubscribing cannot leave the
            // sort wrapper bypassed.
            _disposing = true;
            try
            {
                _OptionAdjustment.EnabledChanged -= Adjustment_EnabledChanged;
                _OptionAdjustment.TaperChanged -= Adjustment_TaperChanged;
                _OptionAdjustment.Taper.EnabledStateChanged -= Taper_EnabledStateChanged;
                _OptionAdjustment.PositionChangeAttempted -= Adjustment_PositionChangeAttempted;
                _ParentMemory.EnabledChanged -= ParentMemory_EnabledChanged;
                if (_OptionAdjustment is IFittingAdjustment)
                {
                    (_OptionAdjustment as IFittingAdjustment).PerformanceStringListChanged -= Adjustment_PerformanceStringListChanged;
                }

                _Mediator.SelectionPreviewedPositionChanged -= mediator_SelectionPreviewedPositionChanged;
                // Each current choice has its child adjustment disposed and its handlers removed,
                // matching what a refresh does when it replaces the list.
                foreach (var availableChoice in AvailableChoices)
                {
                    availableChoice.ChildAdjustment?.Dispose();
                    availableChoice.UnWireHandlers();
                }
            }
            finally
            {
                _disposing = false;
            }
        }

        private void Adjustment_TaperChanged(object sender, EventArgs e)
        {
            RefreshAvailableChoices();
        }

        private void Taper_EnabledStateChanged(object sender, EventArgs e)
        {
            RefreshAvailableChoices();
        }

        private void Adjustment_EnabledChanged(object sender, EventArgs e)
        {
            RefreshAvailableChoices();
        }

        private void Adjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // When the adjustment settled on a different position than the one attempted, the
            // choices are rebuilt rather than updated in place.
            bool forceReCreate = e.NewPosition != e.AttemptedPosition;
            RefreshAvailableChoices(forceReCreate);
        }

        private void ParentMemory_EnabledChanged(object sender, EventArgs e)
        {
            RefreshAvailableChoices();
        }

        private void Adjustment_PerformanceStringListChanged(object sender, EventArgs e)
        {
            // The refresh goes through the mediator for Side.Binaural with recreation forced,
            // rather than refreshing only this side.
            _Mediator.RefreshAvailableChoices(Side.Binaural, true);
        }

        public void RefreshAvailableChoices()
        {
            RefreshAvailableChoices(false);
        }

        /// <summary>
        /// The default ID is the taper index; subclasses map indexes to other IDs, which
        /// SelectedChoice and the factory's choice merging compare.
        /// </summary>
        protected virtual object GetIdFromIndex(int index)
        {
            return index;
        }

        protected virtual object GetTagFromIndex(int index)
        {
            return null;
        }

        /// <summary>
        /// A fresh candidate list is always built. It replaces the current list only when
        /// recreation is forced or the visible choices changed. Otherwise the candidates are
        /// discarded and the existing choices are updated in place, which keeps the collection
        /// reference stable for bindings.
        /// </summary>
        public virtual void RefreshAvailableChoices(bool forceChoiceRecreation)
        {
            // Example: if the current choices sit at indexes 0, 1 and 2, and the candidates have
            // the same indexes, names and tapers, the old list is kept. A renamed candidate at
            // index 2, or only two candidates, replaces the whole list.
            var availableChoices = new List<IOptionAdjustmentChoice>();
            for (int i = 0; i < _OptionAdjustment.Taper.Count; i++)
            {
                // Positions that the mediator hides produce no choice, so Index can skip values;
                // Index is always the taper position, not the place in the list.
                if (_Mediator.IsChoiceVisible(Side, i))
                {
                    string mediatedName = _Mediator.GetMediatedNameFromOptionAdjustment(Side, i);
                    // A choice is enabled only when the adjustment, this position's taper entry
                    // and the parent memory are all enabled; the same rule is applied again below
                    // to whichever list survives.
                    var choice = new OptionAdjustmentChoice
                    {
                        OptionAdjustmentMediator = _Mediator,
                        Name = mediatedName,
                        GroupName = _Mediator.GetGroupName(mediatedName),
                        Index = i,
                        ID = GetIdFromIndex(i),
                        Tag = GetTagFromIndex(i),
                        Side = Side,
                        IsEnabled = _OptionAdjustment.Enabled && _OptionAdjustment.Taper.EnabledStates[i] && !IsParentMemoryDisabled(),
                        Taper = _OptionAdjustment.Taper[i],
                        GetToolTip = GetToolTip,
                        AdjustmentName = AdjustmentName,
                    };
                    availableChoices.Add(choice);
                }
            }

            // The old choices are kept only when every candidate matches one of them by index,
            // name and taper.
            if (forceChoiceRecreation || AvailableChoices.Count() != availableChoices.Count()
                || availableChoices.Cast<OptionAdjustmentChoice>().Any(n => !AvailableChoices.Cast<OptionAdjustmentChoice>()
                    .Any(o => o.Index == n.Index && string.Equals(o.Name, n.Name) && Equals(o.Taper, n.Taper))))
            {
                // Replaced choices release their handlers and child adjustments before the new
                // list is sorted and assigned, and that assignment raises the change notification.
                foreach (var existingChoice in AvailableChoices)
                {
                    existingChoice.UnWireHandlers();
                    existingChoice.ChildAdjustment?.Dispose();
                }

                AvailableChoices = _SortChoices(availableChoices);
            }
            else
            {
                // Unused candidates are unwired and released the same way, so only the kept list
                // stays attached.
                foreach (var newChoicesNotUsed in availableChoices)
                {
                    newChoicesNotUsed.UnWireHandlers();
                    newChoicesNotUsed.ChildAdjustment?.Dispose();
                }
            }

            // If more than one choice reports IsSelected after RefreshIsSelected, the last one in
            // list order is recorded; if none does, the recorded choice is null.
            OptionAdjustmentChoice selectedChoice = null;
            foreach (OptionAdjustmentChoice adjustmentChoice in AvailableChoices)
            {
                adjustmentChoice.IsEnabled = _OptionAdjustment.Enabled && _OptionAdjustment.Taper.EnabledStates[adjustmentChoice.Index] && !IsParentMemoryDisabled();

                // A choice is marked selected only when its Index equals the adjustment's Position
                // and the adjustment is active, so a Position of -1 leaves nothing selected; this
                // is set without going through the mediator.
                adjustmentChoice.SetSelectedWithoutMediator((adjustmentChoice.Index == _OptionAdjustment.Position) && IsAdjustmentActive);
                adjustmentChoice.RefreshIsSelected();
                if (adjustmentChoice.IsSelected)
                {
                    selectedChoice = adjustmentChoice;
                }
            }

            _SelectedChoice = selectedChoice;
            // SelectedChoice is announced on every refresh, even when the same choice stays
            // selected.
            OnPropertyChanged("SelectedChoice");
            RaisePropertyChanged(() => ToolTip);
            RaisePropertyChanged(() => IsAdjustmentActive);
            // The overall enabled state ignores the per-position taper states; it only needs the
            // adjustment enabled and the parent memory not disabled.
            IsEnabled = _OptionAdjustment.Enabled && !IsParentMemoryDisabled();
        }

        private string GetToolTip(OptionAdjustmentChoice choice, string toolTipSide)
        {
            string choiceName = choice.Name;
            // Example in Default mode: with no per-index tooltip and a non-empty adjustment name,
            // the result is the learn-more text, the adjustment name, the points-to text, the side
            // text, then a colon and the choice name.
            switch (_ToolTipSource)
            {
                case ToolTipSource.UseBaseTooltipForAllChoices:
                    return _OptionAdjustment.ToolTipTextBase;
                // Only the shown name changes here: the taper value in invariant format plus the
                // translated DB string, and then the generic format below applies.
                case ToolTipSource.ShowTaperInToolTip:
                    choiceName = string.Format(CultureInfo.CurrentCulture, "{0} {1}",
                        choice.Taper.ToString(CultureInfo.InvariantCulture), UITranslator.GetString(InspireStringEnums.InspireStringKeys.DB));
                    break;
                case ToolTipSource.Default:
                default:

                    // A per-index tooltip wins when it is neither null nor empty; otherwise the
                    // generic format is used with the choice name.
                    if (_OptionAdjustment.ToolTipList[choice.Index] != null && (_OptionAdjustment.ToolTipList[choice.Index] as string) != string.Empty)
                    {
                        return _OptionAdjustment.ToolTipList[choice.Index];
                    }
                    break;
            }

            var adjustmentName = choice.AdjustmentName;
            // Leaving out placeholder {1} drops the adjustment name and its extra space when the
            // name is null or empty.
            string format = string.IsNullOrEmpty(adjustmentName) ? "{0} {2} {3}: {4}" : "{0} {1} {2} {3}: {4}";

            return string.Format(CultureInfo.CurrentCulture, format,
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.LEARN_MORE), adjustmentName,
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.POINTS_TO), toolTipSide, choiceName);
        }

        public IEnumerable<IOptionAdjustmentChoice> AvailableChoices
        {
            get { return _AvailableChoices; }
            set
            {
                // Only a new reference raises AvailableChoices; a refresh that updates choices in
                // place keeps the reference and raises nothing here.
                if (!ReferenceEquals(_AvailableChoices, value))
                {
                    _AvailableChoices = value;
                    OnPropertyChanged("AvailableChoices");
                }
            }
        }

        public bool IsEnabled
        {
            get { return _IsEnabled; }
            protected set
            {
                if (_IsEnabled != value)
                {
                    _IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        public IOptionAdjustmentChoice SelectedChoice
        {
            get { return _SelectedChoice; }
            set
            {
                // Setting a value selects the available choice with the same ID, and null or an
                // unknown ID is ignored. The backing field is not assigned here; only
                // RefreshAvailableChoices assigns it.
                if (value != null && AvailableChoices.Any(c => c.ID.Equals(value.ID)))
                {
                    AvailableChoices.First(c => c.ID.Equals(value.ID)).IsSelected = true;
                    RaisePropertyChanged(() => ToolTip);
                }
            }
        }

        public string ToolTip
        {
            get
            {
                // If no refresh has recorded a selection, this falls back to the first choice
                // flagged IsSelected, and to an empty string when there is none.
                if (_SelectedChoice != null)
                {
                    return _SelectedChoice.ToolTip;
                }

                var selectedChoice = _AvailableChoices.FirstOrDefault(o => o.IsSelected);
                return selectedChoice == null ? string.Empty : selectedChoice.ToolTip;
            }
        }

        public bool IsAdjustmentActive
        {
            // A Position of -1 means the adjustment has no active choice.
            get { return _OptionAdjustment.Position != -1; }
        }

        public string AdjustmentName { get; set; }
        public bool ShouldDisplayBinaurally
        {
            get
            {
                // Both binaural display members read the getter, so they follow the selection
                // recorded by the last refresh.
                return SelectedChoice != null;
            }
        }

        public string BinauralDisplayText
        {
            get
            {
                if (SelectedChoice != null)
                {
                    return SelectedChoice.Name;
                }
                return string.Empty;
            }
        }

    }


}
