/*
 * Pairs the left and right position adjustments of one sound class, copies a value change on one
 * side to the other side when the current side includes both, and wraps each adjustment gesture in
 * one undo transaction. AdjustmentSequenceBegins opens the transaction and records a start value
 * per side, or NaN where the side is missing, disabled or not in the current side.
 * AdjustmentSequenceEnds compares the current values with those start values. If nothing changed
 * it aborts the transaction; otherwise it closes it with a message made from the parent's
 * SoundClassText and a position, "more" or "less" string. The begin command must run before the
 * end command, because the start values are the only state the two commands share. SoundClassList
 * is an observable collection of SoundClassViewModel with no members of its own.
 */
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Globalization;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Audiology;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.CommonViewModels
{
    /// <summary>
    /// Special handling for Sound Class position adjustments
    ///
    /// !!! LEAVE INTENTIONAL CODE DUPLICATION WITH LEFTDATAADJUSTDETAILS, RIGHTDATAADJUSTDETAILS AND GENERICFREQUENCYADJUSTDETAILSVIEWMODEL !!!
    ///
    /// </summary>
    public class SoundClassAdjustmentViewModel : BinauralPositionMemoryAdjustmentViewModel
    {
        /// <summary>
        /// NaN marks a side whose start value was not captured; AdjustmentSequenceEnds skips such a
        /// side, so no delta is computed from a stale or missing value.
        /// </summary>
        double beginValueLeft = double.NaN;
        double beginValueRight = double.NaN;

        /// <summary>
        /// Constructor
        /// </summary>
        public SoundClassAdjustmentViewModel(PositionAdjustmentViewModel leftVM, PositionAdjustmentViewModel rightVM, Side curSide, SoundClassViewModel parentSoundClassViewModel)
            : base(leftVM, rightVM)
        {
            this.ParentSoundClassViewModel = parentSoundClassViewModel;
            // CurrentSide controls both the mirroring in the value commands and which sides the
            // undo commands record.
            this.CurrentSide = curSide;
        }

        /// <summary>
        /// The Parent View Model of this adjustment
        /// </summary>
        public SoundClassViewModel ParentSoundClassViewModel { get; private set; }

        /// <summary>
        /// Specialized handler for when the left ear adjustment changes.  This sends the change to both sides if bilateral mode is on.
        /// </summary>
        public ICommand LeftValueChanged
        {
            // Each read of the property builds a new DelegateCommand. The lambda reads the
            // adjustments and the parent at the moment it runs, not when the command is created.
            get
            {
                return new DelegateCommand((parameter) => 
                {
                    // Parameters that are not a double are ignored, so the command does nothing
                    // for them.
                    if (parameter is double)
                    {
                        double newValue = (double)parameter;

                        // With a null parent, the null-conditional gives null, and null == false
                        // is false. So nothing is written when there is no parent, or while the
                        // parent is refreshing; values pushed in during a refresh are not applied
                        // again.
                        if (this.ParentSoundClassViewModel?.IsRefreshing == false)
                        {
                            if (this.LeftAdjustment != null)
                            {
                                this.LeftAdjustment.Value = newValue;
                            }
                            // Mirroring: if the current side also includes Right, a left change to
                            // 3 sets the right adjustment to 3 as well, so both ears move
                            // together.
                            if (this.CurrentSide.IsSideIncluded(Side.Right))
                            {
                                this.RightAdjustment.Value = newValue;
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Specialized handler for when the right ear adjustment changes.  This sends the change to both sides if bilateral mode is on.
        /// </summary>
        public ICommand RightValueChanged
        {
            get
            {
                return new DelegateCommand((parameter) =>
                {
                    if (parameter is double)
                    {
                        double newValue = (double)parameter;

                        // Same rule as the left command: no parent, or a refreshing parent, means
                        // the new value is dropped.
                        if (this.ParentSoundClassViewModel?.IsRefreshing == false)
                        { 
                            if (this.RightAdjustment != null)
                            {
                                this.RightAdjustment.Value = newValue;
                            }
                            // Copies the right value to the left adjustment when the current side
                            // also includes Left.
                            if (this.CurrentSide.IsSideIncluded(Side.Left))
                            {
                                this.LeftAdjustment.Value = newValue;
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Command executed at the beginning of the adjustment.
        /// </summary>
        public ICommand AdjustmentSequenceBegins
        {
            get
            {
                return new DelegateCommand((obj) =>
                {
                    // The transaction opens with an empty description. The real message is given
                    // later, when UndoTransactionEnd is called.
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin("", this.CurrentSide);

                    SideHelper helper = new SideHelper(this.CurrentSide);
                    // A start value is recorded only for a present, enabled side that is part of
                    // the current side; every other case resets it to NaN, so a value left over
                    // from an earlier gesture is never reused.
                    if (this.LeftAdjustment != null && this.LeftAdjustment.IsEnabled && helper.IsSideIncluded(Side.Left))
                    {
                        this.beginValueLeft = this.LeftAdjustment.Value;
                    }
                    else
                    {
                        this.beginValueLeft = double.NaN;
                    }
                    if (this.RightAdjustment != null && this.RightAdjustment.IsEnabled && helper.IsSideIncluded(Side.Right))
                    {
                        this.beginValueRight = this.RightAdjustment.Value;
                    }
                    else
                    {
                        this.beginValueRight = double.NaN;
                    }
                });
            }
        }

        /// <summary>
        /// Command executed at the end of the adjustment.
        /// </summary>
        public ICommand AdjustmentSequenceEnds
        {
            get
            {
                return new DelegateCommand((obj) =>
                {
                    double deltaLeft = 0;
                    double deltaRight = 0;

                    SideHelper helper = new SideHelper(this.CurrentSide);
                    SideHelper sidesCompleted = new SideHelper(Side.None);

                    // A side counts as changed only if it passes the same checks as at the start,
                    // has a start value, and now holds a different value. For example, start 2 and
                    // now 4 gives deltaLeft = 2 and adds Left.
                    if (this.LeftAdjustment != null && this.LeftAdjustment.IsEnabled && helper.IsSideIncluded(Side.Left)
                        && !double.IsNaN(this.beginValueLeft) && this.LeftAdjustment.Value != beginValueLeft)
                    {
                        sidesCompleted.Add(Side.Left);
                        deltaLeft = this.LeftAdjustment.Value - this.beginValueLeft;
                    }
                    if (this.RightAdjustment != null && this.RightAdjustment.IsEnabled && helper.IsSideIncluded(Side.Right)
                        && !double.IsNaN(this.beginValueRight) && this.RightAdjustment.Value != beginValueRight)
                    {
                        sidesCompleted.Add(Side.Right);
                        deltaRight = this.RightAdjustment.Value - this.beginValueRight;
                    }

                    // When no side changed, the open transaction is discarded instead of ending
                    // it, so no empty undo step is stored.
                    if (sidesCompleted.Side == Side.None)
                    {
                        // Keep undo clean, no changes have been made during this operation
                        GlobalFittingData.Instance.UndoMgr.UndoTransactionAbort();
                        return;
                    }

                    string performanceString = "";
                    // The right adjustment is the reference whenever the current side includes
                    // Right; otherwise the left adjustment is.
                    PositionAdjustmentViewModel referenceAdjustmentRef = this.LeftAdjustment;
                    if (this.CurrentSide.IsSideIncluded(Side.Right))
                    {
                        referenceAdjustmentRef = this.RightAdjustment;
                    }
                    // A Maximum of 1 means a two-position control. Its current value is cut to an
                    // int (1.0 becomes 1), and that position's own performance string is used in
                    // place of more or less.
                    if (referenceAdjustmentRef != null && referenceAdjustmentRef.Maximum == 1)
                    {
                        performanceString = referenceAdjustmentRef.GetPerformanceStringForPosition((int)referenceAdjustmentRef.Value);
                    }
                    else
                    {
                        // either more or less, or a combination of more and less.
                        bool anyMore = false;
                        bool anyLess = false;
                        // With mixed directions, for example deltaLeft 2 and deltaRight −1, both
                        // flags become true. Neither branch then matches, so performanceString
                        // stays empty and the message is the sound class text followed by a space.
                        if (deltaRight > 0 || deltaLeft > 0)
                        {
                            anyMore = true;
                        }
                        if (deltaRight < 0 || deltaLeft < 0)
                        {
                            anyLess = true;
                        }
                        if (anyMore == true && anyLess == false)
                        {
                            performanceString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MORE_STRING);
                        }
                        else if (anyMore == false && anyLess == true)
                        {
                            performanceString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LESS_STRING);
                        }
                    }

                    // The message is formatted with the invariant culture, as the sound class
                    // text, a space, then the performance string.
                    string message = string.Format(CultureInfo.InvariantCulture,
                        "{0} {1}",
                        this.ParentSoundClassViewModel.SoundClassText,
                        performanceString);
                    // The transaction is closed for the changed sides only, so an unchanged side
                    // is not part of this undo step.
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(sidesCompleted.Side, message);
                });
            }
        }
    }

    /// <summary>
    /// A simple wrapper around an observable collection of SoundClassViewModel
    /// </summary>
    public class SoundClassList : System.Collections.ObjectModel.ObservableCollection<SoundClassViewModel>
    {      
    }
}
