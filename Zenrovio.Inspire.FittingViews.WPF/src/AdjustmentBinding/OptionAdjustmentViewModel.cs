/*
 * Represents option-style adjustments as lists of selectable choices for each side, and keeps
 * those choices in step with the Position of the underlying IAdjustment on right and left. An
 * OptionAdjustmentChoice holds UI state such as selected, previewed, enabled and tooltip, and
 * passes selection and preview requests to the OptionAdjustmentMediator it references. The
 * mediator owns the adjustment pair and the matching view model pair. It turns a choice ID into
 * each side's choice index and writes Position on one or both sides, grouping a binaural write in
 * one undo transaction. It then answers selection queries by comparing Position with that index.
 * Preview state lives once in the mediator, which raises events after each preview request so the
 * subscribed choices can refresh their tooltips.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    /// <summary>
    /// The debugger shows index, side and name, and appends " Selected" only while IsSelected is
    /// true, so the choices of both sides can be told apart.
    /// </summary>
    [DebuggerDisplay("{Index} {Side} {Name}{IsSelected ? \" Selected\" : \"\",nq}")]
    public class OptionAdjustmentChoice : PropertyChangedViewModel, IOptionAdjustmentChoice
    {
        private string _Name = string.Empty;
        /// <summary>
        /// Holds the preview state and the adjustment positions that IsSelected reads back.
        /// </summary>
        private OptionAdjustmentMediator _optionAdjustmentMediator;
        private bool _IsEnabled;
        private bool _IsSelected;
        private bool _IsSelectionPreviewed;
        private bool _ShowExternalDescription;

        /// <summary>
        /// The Position value written to the side's adjustment when this choice is selected; the
        /// mediator matches choices to positions through it.
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// Matches the same option across sides; the mediator looks choices up by ID, so one ID may
        /// map to a different Index on right and left.
        /// </summary>
        public object ID { get; set; }
        public Side Side { get; set; }
        public double Taper { get; set; }
        public object Tag { get; set; }
        /// <summary>
        /// Produces the raw tooltip from this choice and the translated previewed-side text;
        /// ToolTip calls it whenever the choice is enabled, so it must be set by then.
        /// </summary>
        public Func<OptionAdjustmentChoice, string, string> GetToolTip { get; set; }

        /// <summary>
        /// Replacing the mediator first detaches the handler from the old one, so a discarded
        /// mediator no longer raises tooltip updates here; the new value is subscribed to at once
        /// and must not be null.
        /// </summary>
        public OptionAdjustmentMediator OptionAdjustmentMediator
        {
            get { return _optionAdjustmentMediator; }
            set
            {
                if (_optionAdjustmentMediator != null)
                {
                    UnWireHandlers();
                }
                _optionAdjustmentMediator = value;
                _optionAdjustmentMediator.SelectionPreviewedSideChanged += optionAdjustmentMediator_SelectionPreviewedSideChanged;
            }
        }

        /// <summary>
        /// Removes this choice from the current mediator's side-change event, so the mediator no
        /// longer holds a reference to it through that handler.
        /// </summary>
        public void UnWireHandlers()
        {
            _optionAdjustmentMediator.SelectionPreviewedSideChanged -= optionAdjustmentMediator_SelectionPreviewedSideChanged;
        }

        /// <summary>
        /// The tooltip text names the previewed side, so it is refreshed here; when the mediator
        /// reports Side.None, no notification is raised.
        /// </summary>
        private void optionAdjustmentMediator_SelectionPreviewedSideChanged(object sender, EventArgs e)
        {
            if (OptionAdjustmentMediator.SelectionPreviewedSide != Side.None)
            {
                RaisePropertyChanged(() => ToolTip);
            }
        }

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public string GroupName { get; set; }

        /// <summary>
        /// Reads as this choice's Side while selected, else None. The setter only ever selects: a
        /// value that intersects Side sets IsSelected to true, and any other value changes nothing.
        /// </summary>
        public virtual Side SelectedSide
        {
            get
            {
                return IsSelected == false ? Side.None : Side;
            }
            set
            {
                if (new SideHelper(value).DoesSideIntersect(Side))
                {
                    IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Unlike SelectedSide, this setter can also clear: previewing is on exactly when the value
        /// intersects this choice's Side.
        /// </summary>
        public virtual Side SidePreviewed
        {
            get
            {
                return IsSelectionPreviewed == false ? Side.None : Side;
            }
            set
            {
                IsSelectionPreviewed = new SideHelper(value).DoesSideIntersect(Side);
            }
        }

        /// <summary>
        /// A change also refreshes the tooltip, since ToolTip is empty while the choice is
        /// disabled.
        /// </summary>
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                bool raise = (_IsEnabled != value);
                _IsEnabled = value;
                if (raise)
                {
                    OnPropertyChanged("IsEnabled");
                    OnPropertyChanged("ToolTip");
                }
            }
        }

        /// <summary>
        /// Setting goes through the mediator, so the stored value ends up matching the real
        /// adjustment position rather than the requested value.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                SetSelectedWithMediator(value, OptionAdjustmentMediator);
            }
        }

        /// <summary>
        /// Stores the flag and raises notifications without writing any adjustment position or
        /// reading it back.
        /// </summary>
        internal void SetSelectedWithoutMediator(bool isSelected)
        {
            SetSelectedWithMediator(isSelected, null);
        }

        private void SetSelectedWithMediator(bool value, OptionAdjustmentMediator mediator)
        {
            // Whether to notify is decided from the requested value against the previous one,
            // before the mediator may overwrite _IsSelected.
            bool raise = (_IsSelected != value);
            _IsSelected = value;

            if (mediator != null)
            {
                // Only selection is pushed down; a false request writes no position, so the
                // readback below keeps the choice selected while the adjustment still sits on its
                // index.
                if (_IsSelected)
                {
                    mediator.SetSelected(Side, ID);
                }
                // The readback covers refused writes: if the mediator skips the Position write,
                // for example because the choice is not enabled, _IsSelected becomes false again
                // unless the adjustment was already there.
                _IsSelected = mediator.IsSelected(Side, ID);
            }

            if (raise)
            {
                OnPropertyChanged("IsSelected");
                OnPropertyChanged("SelectedSide");
            }
        }

        public bool IsSelectionPreviewed
        {
            get
            {
                return _IsSelectionPreviewed;
            }
            set
            {
                SetSelectionPreviewed(value, true);
            }
        }

        /// <summary>
        /// updateMediator is false when the value was pulled from the mediator, so the mediator is
        /// not written back from its own state; notifications fire only on an actual change.
        /// </summary>
        private void SetSelectionPreviewed(bool value, bool updateMediator)
        {
            var raise = (_IsSelectionPreviewed != value);
            _IsSelectionPreviewed = value;
            if (raise)
            {
                if (updateMediator && OptionAdjustmentMediator != null)
                {
                    OptionAdjustmentMediator.SetSelectionPreviewed(Side, ID, IsSelectionPreviewed);
                }
                RaisePropertyChanged(() => IsSelectionPreviewed);
                RaisePropertyChanged(() => SidePreviewed);
                RaisePropertyChanged(() => ToolTip);
            }
        }

        public IOptionAdjustmentViewModel ChildAdjustment { get; internal set; }

        /// <summary>
        /// Recomputes the preview flag from mediator state: true only when the previewed ID equals
        /// this ID and the previewed side includes this Side.
        /// </summary>
        public void RefreshSelectionPreviewed()
        {
            if (OptionAdjustmentMediator != null)
            {
                bool newValue = Equals(OptionAdjustmentMediator.SelectionPreviewedId, ID) && new SideHelper(OptionAdjustmentMediator.SelectionPreviewedSide).IsSideIncluded(Side);
                SetSelectionPreviewed(newValue, false);
            }
        }

        /// <summary>
        /// Re-reads selection from the adjustment position and raises IsSelected every time, even
        /// when the value did not change; SelectedSide is not notified here.
        /// </summary>
        public void RefreshIsSelected()
        {
            if (OptionAdjustmentMediator != null)
            {
                _IsSelected = OptionAdjustmentMediator.IsSelected(Side, ID);
                RaisePropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// Empty while disabled. When enabled, the mediator's previewed side becomes a translated
        /// right, left or both-ears string (empty for any other side). That string goes to
        /// GetToolTip, and any "&lt;side&gt;" placeholder in the result is replaced by it. The
        /// mediator and GetToolTip must both be set.
        /// </summary>
        public virtual string ToolTip
        {
            get
            {
                string toolTip = string.Empty;

                if (IsEnabled)
                {
                    string sidePreviewedText = string.Empty;
                    switch (OptionAdjustmentMediator.SelectionPreviewedSide)
                    {
                        case Side.Right:
                            sidePreviewedText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.InspireCommonRight);
                            break;
                        case Side.Left:
                            sidePreviewedText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.InspireCommonLeft);
                            break;
                        case Side.Binaural:
                            sidePreviewedText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.InspireCommonBothEars);
                            break;
                        default:
                            sidePreviewedText = String.Empty;
                            break;
                    }

                    toolTip = GetToolTip(this, sidePreviewedText)
                        .Replace("<side>",
                            sidePreviewedText);
                }
                return toolTip;
            }
        }

        private string _adjustmentName = string.Empty;

        /// <summary>
        /// A change notifies ToolTip only; no AdjustmentName notification is raised.
        /// </summary>
        public string AdjustmentName
        {
            get { return _adjustmentName; }
            set
            {
                if (_adjustmentName != value)
                {
                    _adjustmentName = value;
                    RaisePropertyChanged(() => ToolTip);
                }
            }
        }

        public bool ShowExternalDescription
        {
            get
            {
                return _ShowExternalDescription;
            }
            set
            {
                if (_ShowExternalDescription != value)
                {
                    _ShowExternalDescription = value;
                    OnPropertyChanged("ShowExternalDescription");
                }
            }
        }
        #region value equality

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Two choices are equal when both ID and Name match, regardless of Side, Index or
        /// selection state, so a Left and a Right choice with the same ID and Name compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is OptionAdjustmentChoice)
            {
                var cc = (OptionAdjustmentChoice)obj;
                return Equals(cc.ID, ID) && Equals(cc.Name, Name);
            }
            return false;
        }

        /// <summary>
        /// XORs the hash codes of whichever of Name and ID are non-null, so choices that are equal
        /// under Equals hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return new List<object> {Name, ID}
                .Where(x => x != null)
                .Select(x => x.GetHashCode()).Aggregate((aggregation, current) => current ^ aggregation);
        }
        #endregion
    }

    /// <summary>
    /// Choices hold a reference to this class and delegate to it. It writes adjustment Position for
    /// selection, answers IsSelected from Position, and keeps one preview state for both sides.
    /// </summary>
    public class OptionAdjustmentMediator
    {
        /// <summary>
        /// Queried on each selection, preview and refresh; when it returns true, an action on one
        /// side is applied to both.
        /// </summary>
        internal Func<bool> ApplyChangesBinaurally { get; set; }
        /// <summary>
        /// Right and left adjustments whose Position equals the Index of the selected choice.
        /// </summary>
        protected internal GenericPair<IAdjustment> OptionAdjustments { get; private set; }
        /// <summary>
        /// Starts with both sides null; the lookups below treat a missing view model as having no
        /// choices.
        /// </summary>
        private GenericPair<OptionAdjustmentViewModel> _AdjustmentViewModels = new GenericPair<OptionAdjustmentViewModel>(null, null);
        private readonly IBinauralTransactionManager _BinauralTxManager;
        private bool _IsPositionChangeAllowedWhenAdjustmentDisabled;

        /// <summary>
        /// Only the transaction manager is checked, and a null one throws at once, because binaural
        /// selection asks it for an undo transaction.
        /// </summary>
        public OptionAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> optionAdjustments, IBinauralTransactionManager binauralTxManager)
        {
            if (binauralTxManager == null)
            {
                throw new NullReferenceException("OptionAdjustmentMediators must be created with an IBinauralTransactionManager");
            }
            this.ApplyChangesBinaurally = applyChangesBinaurally;
            this.OptionAdjustments = optionAdjustments;
            this._BinauralTxManager = binauralTxManager;
        }

        /// <summary>
        /// Builds the undo transaction that groups both sides' Position writes. The undo text is
        /// deferred: when invoked, it compares the first adjustment's Position with the target
        /// index to tell the direction. The target is 0 if the first view model has no choice with
        /// this ID. Any failure while preparing it returns null, which a using statement accepts,
        /// so the selection still happens without a grouped transaction.
        /// </summary>
        protected IDisposable CreateDefaultBinauralUndoTransaction(object id)
        {
            Func<string> undoText = null;
            try
            {
                var adj = OptionAdjustments.GetObjects().First();
                var selectedChoice = AdjustmentViewModels.GetObjects().First().AvailableChoices.Where(o => Equals(o.ID, id)).FirstOrDefault();
                
                var position = selectedChoice == null ? 0 : selectedChoice.Index;
                undoText = () => AdjustmentBase.FormatUndoText(adj.UndoText, adj.UndoTextType, adj.Position > position, true);
            }
            catch (Exception)
            {
                return null;
            }
            return _BinauralTxManager.CreateBinauralFittingDataTransaction(undoText);
        }

        /// <summary>
        /// Linear search of the side's choices by ID; returns null when the side has no view model
        /// or no matching choice.
        /// </summary>
        protected internal IOptionAdjustmentChoice GetChoiceFromId(Side side, object id)
        {
            var vm = AdjustmentViewModels.GetValue(side);
            if (vm != null)
            {
                foreach (var choice in vm.AvailableChoices)
                {
                    if (Equals(choice.ID, id))
                    {
                        return choice;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same lookup as GetChoiceFromId, but matching Index, which is the adjustment position.
        /// </summary>
        protected internal IOptionAdjustmentChoice GetChoiceFromIndex(Side side, int index)
        {
            var vm = AdjustmentViewModels.GetValue(side);
            if (vm != null)
            {
                foreach (var choice in vm.AvailableChoices)
                {
                    if (choice.Index == index)
                    {
                        return choice;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Raised after every SetSelectionPreviewed call, carrying the side the request targeted.
        /// </summary>
        public event EventHandler<SideEventArgs> SelectionPreviewedPositionChanged;
        public event EventHandler SelectionPreviewedSideChanged;

        /// <summary>
        /// Together with SelectionPreviewedId, this is the one preview state that every choice
        /// compares itself against.
        /// </summary>
        public Side SelectionPreviewedSide { get; private set; }
        public object SelectionPreviewedId { get; private set; }
        
        /// <summary>
        /// Lets ChoiceCanBeSelected accept a choice even while the side's adjustment is disabled.
        /// </summary>
        internal bool IsPositionChangeAllowedWhenAdjustmentDisabled
        {
            get { return _IsPositionChangeAllowedWhenAdjustmentDisabled; }
            set
            {
                _IsPositionChangeAllowedWhenAdjustmentDisabled = value;
            }
        }

        /// <summary>
        /// Overridable entry point for selection; the base class simply delegates.
        /// </summary>
        internal virtual void SetSelected(Side side, object id)
        {
            LowestLevelSetSelected(side, id);
        }

        /// <summary>
        /// Binaural mode or a Binaural request first tries to set both sides together. If either
        /// side cannot take the choice, control falls through to the per-side loop, which for a
        /// single-side request touches only that side. For example, with binaural mode on and the
        /// left side unable to take the choice, selecting on the right moves only the right
        /// adjustment.
        /// </summary>
        protected void LowestLevelSetSelected(Side side, object id)
        {
            if (ApplyChangesBinaurally() || side == Side.Binaural)
            {
                //we can only drop into this conditional if we are (B)inaural. 
                //If we are dealing with a single-side false result, check to see if the opposite side is enabled.
                if (CanBeSelectedBinaurally(id))
                {
                    using (CreateDefaultBinauralUndoTransaction(id))
                    {
                        foreach (Side singleSide in Side.Binaural.GetSingleSideIterator())
                        {
                            // Choices are looked up per side because one ID can have a different
                            // Index on each side; CanBeSelectedBinaurally has already ensured both
                            // lookups find a choice.
                            IOptionAdjustmentChoice choice = GetChoiceFromId(singleSide, id);
                            OptionAdjustments.GetValue(singleSide).Position = choice.Index;
                        }
                    }
                    return;
                }
            }
            // else not element wise...
            foreach (Side singleSide in side.GetSingleSideIterator())
            {
                // This path checks the choice's own IsEnabled flag, whereas the binaural path uses
                // the taper-based ChoiceCanBeSelected.
                IOptionAdjustmentChoice choice = GetChoiceFromId(singleSide, id);
                // A side with no choice for this ID is skipped.
                if (choice != null && choice.IsEnabled)
                {
                    OptionAdjustments.GetValue(singleSide).Position = choice.Index;
                }
            }
        }
        /// <summary>
        /// True only if the ID resolves to a selectable choice on both right and left.
        /// </summary>
        private bool CanBeSelectedBinaurally(object id)
        {
            return EnumExtensions.GetSingleSideIterator(Side.Binaural).All(singleSide =>
            {
                var choice = GetChoiceFromId(singleSide, id);

                return ChoiceCanBeSelected(singleSide, choice);
            });
        }
        /// <summary>
        /// Selectable when the choice exists, the side's taper marks its Index as enabled, and
        /// either the adjustment is enabled or position changes on a disabled adjustment are
        /// allowed.
        /// </summary>
        protected bool ChoiceCanBeSelected(Side singleSide, IOptionAdjustmentChoice choice)
        {
            bool enabled = false;
            if (choice != null)
            {
                IAdjustment adjustment = OptionAdjustments.GetValue(singleSide);
                if (adjustment.Taper.EnabledStates[choice.Index])
                {
                    if (IsPositionChangeAllowedWhenAdjustmentDisabled || adjustment.Enabled)
                    {
                        enabled = true;
                    }
                }
            }
            return enabled;
        }

        /// <summary>
        /// Decides whether a Binaural IsSelected query needs both sides (AND) or either side.
        /// </summary>
        internal IsSelectedBinauralLogic IsSelectedBinauralLogic { get; set; }

        /// <summary>
        /// A Binaural query needs the adjustment pair's NonDefaultSide to be Binaural. It then
        /// combines both sides with AND, or with OR for any other logic value. A single side is
        /// selected when its Position equals that side's choice Index for the ID. An unknown ID
        /// gives false.
        /// </summary>
        internal virtual bool IsSelected(Side side, object id)
        {
            if (side == Side.Binaural)
            {
                if (OptionAdjustments.NonDefaultSide == Side.Binaural)
                {
                    if (IsSelectedBinauralLogic == IsSelectedBinauralLogic.AND)
                    {
                        return IsSelected(Side.Right, id) && IsSelected(Side.Left, id);
                    }
                    else
                    {
                        return IsSelected(Side.Right, id) || IsSelected(Side.Left, id);
                    }
                }

                return false;
            }
            else if (side.IsSingleSide())
            {
                IOptionAdjustmentChoice choice = GetChoiceFromId(side, id);
                if (choice != null)
                {
                    return OptionAdjustments.GetValue(side).Position == choice.Index;
                }
            }
            return false;
        }

        /// <summary>
        /// Reports a choice's enabled flag for preview decisions; it is only consulted when the
        /// view model pair's NonDefaultSide is Binaural, and otherwise returns true.
        /// </summary>
        private bool IsEnabled(Side side, object id)
        {
            if (_AdjustmentViewModels.NonDefaultSide == Side.Binaural)
            {
                IOptionAdjustmentChoice optionAdjustmentChoice = _AdjustmentViewModels.GetValue(side).AvailableChoices.Where(o => Equals(o.ID, id)).FirstOrDefault();
                if (optionAdjustmentChoice == null)
                {
                    return false;
                }
                return optionAdjustmentChoice.IsEnabled;
            }
            return true;
        }

        /// <summary>
        /// In binaural mode a preview targets both sides, unless a single-side request finds the
        /// other side's choice disabled; then only the requesting side is previewed. Clearing
        /// affects the preview only when the ID matches. It removes the target side and resets the
        /// ID once no side is left. Both events fire on every call, even when nothing changed.
        /// </summary>
        internal virtual void SetSelectionPreviewed(Side side, object id, bool isSelectionPreviewed)
        {
            Side selectionPreviewedSide = ApplyChangesBinaurally() ? Side.Binaural : side;

            if (isSelectionPreviewed)
            {
                //Here we check to see if the adjustment of interest is enabled if it is a single sided selection and the binaural link is on. 
                //For single sided we have to make sure that the adjustment is enabled.
                //For binaural we dont have to make any checks because its enabled state is always synchronized with the side that is disabled.
                if (side.IsSingleSide() && selectionPreviewedSide == Side.Binaural && !IsEnabled(side.OtherSide(), id))
                {
                    SelectionPreviewedSide = side;
                }
                else
                {
                    SelectionPreviewedSide = selectionPreviewedSide;
                }
                SelectionPreviewedId = id;
            }
            else if (Equals(SelectionPreviewedId, id))
            {
                SelectionPreviewedSide = SelectionPreviewedSide.RemoveSide(selectionPreviewedSide);
                if (SelectionPreviewedSide == Side.None)
                {
                    // Boxed int -1; choices compare IDs with Equals, so this matches only a choice
                    // whose ID is the int -1.
                    SelectionPreviewedId = -1;
                }
            }

            if (SelectionPreviewedPositionChanged != null)
            {
                SelectionPreviewedPositionChanged(this, new SideEventArgs(selectionPreviewedSide));
            }
            if (SelectionPreviewedSideChanged != null)
            {
                SelectionPreviewedSideChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns display text for position i: from ToolTipList for the adjustment named
        /// LowThresholdPresets, and from PerformanceStringList for any other. An index past the end
        /// gives an empty string; with three entries, i = 3 fails 2 &gt;= 3 and returns empty. A
        /// missing adjustment also gives empty.
        /// </summary>
        internal virtual string GetMediatedNameFromOptionAdjustment(Side side, int i)
        {
            var adjustment = OptionAdjustments.GetValue(side);
            if (adjustment == null) return string.Empty;
            if (adjustment.Name == "LowThresholdPresets")
            {
                return adjustment.ToolTipList.Length - 1 < i ? string.Empty : adjustment.ToolTipList[i];
            } 
            else {
                if(adjustment.PerformanceStringList.Length - 1 >= i)
                       return adjustment.PerformanceStringList[i]; 
                else     
                      return string.Empty;
            }
        }

        /// <summary>
        /// The base mediator assigns no group name; subclasses may override this.
        /// </summary>
        internal virtual string GetGroupName(string name)
        {
            return null;
        }

        /// <summary>
        /// True when the opposite side's view model has any choice with an equal ID; false when
        /// there is no opposite view model.
        /// </summary>
        internal bool DoesOtherSideContainThisChoice(IOptionAdjustmentChoice choice)
        {
            var other = AdjustmentViewModels.GetValue(choice.Side.OtherSide());
            if (other == null) return false;
            return other.AvailableChoices.Any(x => x.ID.Equals(choice.ID));
        }

        internal GenericPair<OptionAdjustmentViewModel> AdjustmentViewModels => _AdjustmentViewModels;

        /// <summary>
        /// In binaural mode both sides' view models are refreshed whatever side is passed; missing
        /// view models are skipped.
        /// </summary>
        internal void RefreshAvailableChoices(Side side, bool forceChoiceRecreation)
        {
            var sideToUpdate = ApplyChangesBinaurally() ? Side.Binaural : side;
            foreach (Side thisSide in sideToUpdate.GetSingleSideIterator())
            {
                var viewModel = AdjustmentViewModels.GetValue(thisSide);
                if (viewModel != null)
                {
                    viewModel.RefreshAvailableChoices(forceChoiceRecreation);
                }
            }
        }

        /// <summary>
        /// The base mediator shows every choice; subclasses override this to hide positions.
        /// </summary>
        public virtual bool IsChoiceVisible(Side side, int position)
        {
            return true;
        }

        /// <summary>
        /// The base answer is false; subclasses may override it to return true.
        /// </summary>
        public virtual bool IgnoreTemporaryNonMatchingChoiceCount()
        {
            return false;
        }
    }

    /// <summary>
    /// Hides each choice whose position the side's taper marks as disabled.
    /// </summary>
    internal class TaperVisibilityOptionAdjustmentMediator : OptionAdjustmentMediator
    {
        public TaperVisibilityOptionAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments, IBinauralTransactionManager binauralTxManager) : base(applyChangesBinaurally, mediatedAdjustments, binauralTxManager)
        {
        }

        /// <summary>
        /// Visibility follows the taper's enabled state at that position; any exception, such as a
        /// missing view model or an index outside the table, leaves the choice visible.
        /// </summary>
        public override bool IsChoiceVisible(Side side, int position)
        {
            try
            {
                return AdjustmentViewModels.GetValue(side).OptionAdjustment.Taper.EnabledStates[position];
            }
            catch
            {
                return true;//defaults to true...
            }
            
        }
    }
}
