/*
 * Presents a right and a left OptionAdjustmentViewModel to the UI as one list of
 * BinauralOptionAdjustmentChoice objects. The constructor stores both contexts and the optional
 * merge, sort and child-adjustment functions. It subscribes to both contexts' PropertyChanged and
 * then builds the merged list through RefreshAvailableChoices. A later "AvailableChoices" change
 * from either side rebuilds that list, while "IsEnabled" and "SelectedChoice" are re-raised from
 * this object. SelectedChoice, BinauralDisplayText and ToolTip read the merged choices whose Side
 * is Both; the last two fall back to a left/right pair with equal names. Dispose detaches the
 * handlers, disposes both contexts and unwires every merged choice.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    /// <summary>
    /// class that combines the right and the left OptionAdjustmentViewModel objects and presents
    /// them to the UI as one adjustment, using combined choices and binaural as needed.
    /// </summary>
    public class BinauralOptionAdjustmentViewModel : PropertyChangedViewModel, IOptionAdjustmentViewModel, IDisposable
    {
        /// <summary>
        /// Initializes the specified mediator, right context, and left context.  Does not set the Merge choice stuff.
        /// </summary>
        /// <param name="mediator">The mediator.</param>
        /// <param name="rightContext">The right context.</param>
        /// <param name="leftContext">The left context.</param>
        public BinauralOptionAdjustmentViewModel(
            OptionAdjustmentMediator mediator,
            OptionAdjustmentViewModel rightContext,
            OptionAdjustmentViewModel leftContext)
            : this(mediator, rightContext, leftContext, null, null, null)
        {
        }

        /// <summary>
        /// Right comes before Left here, and that order is used in three places: composed names put
        /// the right name first ("Right/Left"), the SelectedChoice setter selects the right side
        /// first, and the right match wins the first slot in nameSelector.
        /// </summary>
        private IEnumerable<Side> _ChoiceSides = new[] { Side.Right, Side.Left };

        /// <summary>
        /// Initializes the specified mediator, right context, left context, and functions for the merge choice stuff.
        /// </summary>
        /// <param name="mediator">The mediator.</param>
        /// <param name="rightContext">The right context.</param>
        /// <param name="leftContext">The left context.</param>
        /// <param name="mergeChoices">The merge choices.</param>
        /// <param name="sortChoices">The sort choices.</param>
        /// <param name="getChildAdjustment">The get child adjustment.</param>
        public BinauralOptionAdjustmentViewModel(
            OptionAdjustmentMediator mediator,
            OptionAdjustmentViewModel rightContext,
            OptionAdjustmentViewModel leftContext,
            Func<IEnumerable<IOptionAdjustmentChoice>, IEnumerable<IOptionAdjustmentChoice>, IEnumerable<IOptionAdjustmentChoice>> mergeChoices,
            Func<IEnumerable<IOptionAdjustmentChoice>, IEnumerable<IOptionAdjustmentChoice>> sortChoices,
            Func<object, IOptionAdjustmentViewModel> getChildAdjustment)
        {
            // _MergeChoices is only called when _SortChoices is set. Without a sort function, the
            // right list is used as the template and both sides must have equal counts.
            _Mediator = mediator;
            _RightContext = rightContext;
            _LeftContext = leftContext;
            _MergeChoices = mergeChoices;
            _SortChoices = sortChoices;
            _GetChildAdjustment = getChildAdjustment;
            // If the first refresh throws BinauralDifferencesNotSupportedException, its Dispose
            // call detaches these two handlers and disposes both contexts before the constructor
            // fails.
            _LeftContext.PropertyChanged += AdjustmentViewModel_PropertyChanged;
            _RightContext.PropertyChanged += AdjustmentViewModel_PropertyChanged;

            // This fills _LeftChoices and _RightChoices, which ToolTip, BinauralDisplayText,
            // ShouldDisplayBinaurally and GetChoices read without null checks.
            RefreshAvailableChoices();
        }

        /// <summary>
        /// Gets or sets the name of the adjustment.
        /// </summary>
        /// <value>
        /// The name of the adjustment.
        /// </value>
        public string AdjustmentName { get; set; }

        /// <summary>
        /// With no Both-side selection, the tooltip comes from the left choice when each side's
        /// selected choice has the same Name. For example, left "Quiet" and right "Quiet" give the
        /// left "Quiet" tooltip, while left "Quiet" and right "Noise" give an empty string.
        /// </summary>
        public string ToolTip
        {
            get
            {
                if (SelectedChoice != null)
                {
                    return SelectedChoice.ToolTip;
                }
                //some adjustments might have a selected choice in one memory but not
                //the other.  If so, we just want one binaural choice
                OptionAdjustmentChoice leftSelectedChoice = _LeftChoices.FirstOrDefault(o => o.IsSelected);
                OptionAdjustmentChoice rightSelectedChoice = _RightChoices.FirstOrDefault(o => o.IsSelected);
                OptionAdjustmentChoice matchingRightAndLeftSelectedChoice = leftSelectedChoice != null && rightSelectedChoice != null && leftSelectedChoice.Name == rightSelectedChoice.Name ? leftSelectedChoice : null;

                IOptionAdjustmentChoice choiceToUseForTooltip =
                    _AvailableChoices.FirstOrDefault(o => o.IsSelected && o.Side == Side.Both)
                    ?? matchingRightAndLeftSelectedChoice;

                return choiceToUseForTooltip == null ? string.Empty : choiceToUseForTooltip.ToolTip;
            }
        }

        /// <summary>
        /// Uses the same fallback as ToolTip, but returns the Name. A selected pair whose names
        /// differ, or a side with nothing selected, yields an empty string.
        /// </summary>
        public string BinauralDisplayText
        {
            get
            {
                if (SelectedChoice != null)
                {
                    return SelectedChoice.Name;
                }
                OptionAdjustmentChoice leftSelectedChoice = _LeftChoices.FirstOrDefault(o => o.IsSelected);
                OptionAdjustmentChoice rightSelectedChoice = _RightChoices.FirstOrDefault(o => o.IsSelected);
                OptionAdjustmentChoice matchingRightAndLeftSelectedChoice = leftSelectedChoice != null && rightSelectedChoice != null && leftSelectedChoice.Name == rightSelectedChoice.Name ? leftSelectedChoice : null;
                IOptionAdjustmentChoice choiceToDisplayOnUI = _AvailableChoices.FirstOrDefault(o => o.IsSelected && o.Side == Side.Both)
                                                              ?? matchingRightAndLeftSelectedChoice;

                return choiceToDisplayOnUI == null ? string.Empty : choiceToDisplayOnUI.Name;
            }
        }


        /// <summary>
        /// For example, with one choice per side, left enabled and right disabled, this is false
        /// unless a Both-side choice is selected. Two choices on either side also make it false
        /// without such a selection.
        /// </summary>
        public bool ShouldDisplayBinaurally
        {
            get
            {
                // don't want to show it binaurally when one is disabled and one isn't.
                return SelectedChoice != null || (_LeftContext.IsEnabled == _RightContext.IsEnabled && _LeftChoices.Count == 1 && _RightChoices.Count == 1);
            }
        }

        /// <summary>
        /// This is the merged list. While a temporary count mismatch is being ignored, it stays at
        /// the previous list, or empty before the first successful build.
        /// </summary>
        public IEnumerable<IOptionAdjustmentChoice> AvailableChoices => _AvailableChoices.Cast<IOptionAdjustmentChoice>();

        /// <summary>
        /// Only merged choices marked Side.Both count as selected. Without a sort function every
        /// merged choice is Both; with one, the side comes from sideSelector.
        /// </summary>
        public IOptionAdjustmentChoice SelectedChoice
        {
            get => _AvailableChoices.FirstOrDefault(o => o.IsSelected && o.Side == Side.Both);
            set
            {
                // A null value selects nothing but still raises the notifications. A non-null
                // value is matched by ID on each side, and side choices that are already selected
                // are left untouched; nothing is deselected here.
                if (value != null)
                {
                    foreach (var currentSide in _ChoiceSides)
                    {
                        OptionAdjustmentChoice choiceToSelect = GetChoices(currentSide).FirstOrDefault(o => object.Equals(o.ID, value.ID));
                        if (choiceToSelect != null && !choiceToSelect.IsSelected)
                        {
                            choiceToSelect.IsSelected = true;
                        }
                    }
                }
                OnPropertyChanged("SelectedChoice");
                OnPropertyChanged("ToolTip");
            }
        }

        /// <summary>
        /// Always true.
        /// </summary>
        public bool IsAdjustmentActive => true;

        /// <summary>
        /// The pair counts as enabled when at least one side is enabled.
        /// </summary>
        public bool IsEnabled => _LeftContext.IsEnabled || _RightContext.IsEnabled;


        /// <summary>
        /// Unwires the handlers and disposes the left and right contexts.
        /// </summary>
        public void Dispose()
        {
            // Handlers are detached before the contexts are disposed, so disposal cannot call back
            // into this object.
            _LeftContext.PropertyChanged -= AdjustmentViewModel_PropertyChanged;
            _RightContext.PropertyChanged -= AdjustmentViewModel_PropertyChanged;
            _LeftContext.Dispose();
            _RightContext.Dispose();

            // This is null when Dispose runs from the first refresh, before any merged list
            // exists.
            if (_AvailableChoices != null)
            {
                foreach (BinauralOptionAdjustmentChoice choice in _AvailableChoices)
                {
                    choice.UnWireHandlers();
                }
            }
        }

        /// <summary>
        /// "IsEnabled" and "SelectedChoice" are forwarded as notifications only. "AvailableChoices"
        /// rebuilds the merged list, which raises its own "AvailableChoices"; any other property
        /// name is ignored.
        /// </summary>
        private void AdjustmentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                OnPropertyChanged(e.PropertyName);
            }
            else if (e.PropertyName == "SelectedChoice")
            {
                OnPropertyChanged("SelectedChoice");
                OnPropertyChanged("ToolTip");
            }
            else if (e.PropertyName == "AvailableChoices")
                RefreshAvailableChoices();
        }

        private void RefreshAvailableChoices()
        {
            // Old merged choices are unwired before the list is replaced.
            if (_AvailableChoices != null)
            {
                foreach (BinauralOptionAdjustmentChoice choice in _AvailableChoices)
                {
                    choice.UnWireHandlers();
                }
            }
            // These are snapshots taken with ToList; Cast throws InvalidCastException if a context
            // supplies a choice that is not an OptionAdjustmentChoice.
            _LeftChoices = _LeftContext.AvailableChoices.Cast<OptionAdjustmentChoice>().ToList();
            _RightChoices = _RightContext.AvailableChoices.Cast<OptionAdjustmentChoice>().ToList();

            // While the mediator reports the count mismatch as temporary, the previous merged list
            // (empty when there is none yet) is kept and no change is raised, so the other side can catch up.
            if (_RightChoices.Count != _LeftChoices.Count)
            {
                if (_Mediator.IgnoreTemporaryNonMatchingChoiceCount())
                {
                    if (_AvailableChoices == null)
                    {
                        _AvailableChoices = new List<BinauralOptionAdjustmentChoice>();
                    }
                    return;
                }
            }


            // When the mediator does not ask to ignore a mismatch, execution reaches here with
            // unequal counts. The sort branch can merge them; the other branch throws.
            IEnumerable<IOptionAdjustmentChoice> availableChoices = null;
            Func<IOptionAdjustmentChoice, string> nameSelector = null;
            Func<IOptionAdjustmentChoice, Side> sideSelector = null;

            if (_SortChoices != null)
            {
                // The merge receives the right list first, then the left. The sorted result fixes
                // the order and the set of merged choices.
                availableChoices = _SortChoices(_MergeChoices(_RightChoices, _LeftChoices));
                // The name is built from the side choices with the same ID. The first match sets
                // the name and remembers its selection. A later match with a different name and
                // the same selection state gives "First/Second". If the first was unselected, a
                // later match replaces the name. For example, right "Music" unselected and left
                // "Speech" unselected give "Music/Speech"; right "Music" unselected and left
                // "Speech" selected give "Speech".
                nameSelector = (sourceChoice) =>
                {
                    string toReturn = string.Empty;
                    bool firstWasSelected = false;
                    foreach (Side currentSide in _ChoiceSides)
                    {
                        OptionAdjustmentChoice matchedChoice = GetChoices(currentSide).FirstOrDefault(o => object.Equals(o.ID, sourceChoice.ID));
                        if (matchedChoice != null)
                        {
                            if (toReturn == string.Empty)
                            {
                                toReturn = matchedChoice.Name;
                                firstWasSelected = matchedChoice.IsSelected;
                            }
                            else if (toReturn != matchedChoice.Name && firstWasSelected == matchedChoice.IsSelected)
                            {
                                toReturn = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}/{1}", toReturn, matchedChoice.Name);
                            }
                            else if (!firstWasSelected)
                            {
                                toReturn = matchedChoice.Name;
                            }
                        }
                    }
                    return toReturn;
                };

                // SideHelper receives each side whose list contains the ID, and its Side becomes
                // the merged choice's side.
                sideSelector = (sourceChoice) =>
                {
                    SideHelper helper = new SideHelper();
                    foreach (Side currentSide in _ChoiceSides)
                    {
                        if (GetChoices(currentSide).FirstOrDefault(o => object.Equals(o.ID, sourceChoice.ID)) != null)
                        {
                            helper.Add(currentSide);
                        }
                    }
                    return helper.Side;
                };
            }
            else
            {
                // Without a sort function, unequal counts are not supported. The object is
                // disposed before the exception, which also leaves it unsubscribed when this runs
                // during construction.
                if (_RightChoices.Count != _LeftChoices.Count)
                {
                    Dispose();
                    throw new BinauralDifferencesNotSupportedException("Binaural adjustments with different side adjustments was not specified.");
                }
                // Names come from the right list, and every choice is Both, so right and left are
                // paired only by ID.
                availableChoices = _RightChoices.Cast<IOptionAdjustmentChoice>();
                nameSelector = (sourceChoice) => { return sourceChoice.Name; };
                sideSelector = (sourceChoice) => { return Side.Both; };
            }

            List<BinauralOptionAdjustmentChoice> toStore = new List<BinauralOptionAdjustmentChoice>();
            for (int i = 0; i < availableChoices.Count(); i++)
            {
                IOptionAdjustmentChoice sourceChoice = availableChoices.ElementAt(i);
                // Each merged choice keeps the right and left side choices with the same ID;
                // either is null when that side lacks the ID. AdjustmentName always comes from the
                // right context, and the tooltip delegate returns the captured source choice's
                // tooltip.
                var currentChoice = new BinauralOptionAdjustmentChoice
                {
                    Name = nameSelector(sourceChoice),
                    GroupName = sourceChoice.GroupName,
                    Index = sourceChoice.Index,
                    ID = sourceChoice.ID,
                    Side = sideSelector(sourceChoice),
                    IsSelectionPreviewed = false,
                    OptionAdjustmentMediator = _Mediator,
                    Taper = sourceChoice.Taper,
                    AdjustmentName = _RightContext.AdjustmentName,
                    GetToolTip = (c, tts) => { return sourceChoice.ToolTip; },
                    ChildAdjustment = _GetChildAdjustment == null ? null : _GetChildAdjustment(sourceChoice.ID),

                    RightChoice = _RightChoices.FirstOrDefault(o => object.Equals(o.ID, sourceChoice.ID)),
                    LeftChoice = _LeftChoices.FirstOrDefault(o => object.Equals(o.ID, sourceChoice.ID))
                };

                toStore.Add(currentChoice);
            }

            // The list is replaced whole before the notification, so bound views re-read the new
            // instances.
            _AvailableChoices = toStore;

            OnPropertyChanged("AvailableChoices");
        }

        /// <summary>
        /// Any side other than Right, including Both and None, maps to the left list.
        /// </summary>
        private List<OptionAdjustmentChoice> GetChoices(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    return _RightChoices;
                default:
                    return _LeftChoices;
            }
        }

        /// <summary>
        /// Null until the first refresh, and rebuilt rather than edited on every refresh.
        /// </summary>
        private List<BinauralOptionAdjustmentChoice> _AvailableChoices;
        private List<OptionAdjustmentChoice> _RightChoices;
        private List<OptionAdjustmentChoice> _LeftChoices;

        private readonly OptionAdjustmentViewModel _RightContext;
        private readonly OptionAdjustmentViewModel _LeftContext;
        private readonly OptionAdjustmentMediator _Mediator;
        private readonly Func<IEnumerable<IOptionAdjustmentChoice>, IEnumerable<IOptionAdjustmentChoice>, IEnumerable<IOptionAdjustmentChoice>> _MergeChoices;
        private readonly Func<IEnumerable<IOptionAdjustmentChoice>, IEnumerable<IOptionAdjustmentChoice>> _SortChoices;
        private readonly Func<object, IOptionAdjustmentViewModel> _GetChildAdjustment;
    }
}
