/*
 * Pairs a left and a right PositionAdjustmentViewModel and wraps a change to them in one undo
 * transaction on the global undo manager. BeginAdjustmentSequence opens the transaction for the
 * current CurrentSide and returns a marker object. EndAdjustmentSequence closes it with the sides
 * that changed and a text built from the direction of change and that side's ToolTipTextBase.
 * Begin is expected before End; the marker passed back is not examined. CurrentSide is stored as a
 * WPF dependency property.
 */
using System;
using System.Windows;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    /// <summary>
    /// An empty token returned by BeginAdjustmentSequence; EndAdjustmentSequence does not read it.
    /// </summary>
    public class UndoTransactionMarker
    {
    }

    public class BinauralPositionMemoryAdjustmentViewModel : DependencyObject, IAdjustmentSequence, IDisposable, INotifyPropertyChanged
    {
        public BinauralPositionMemoryAdjustmentViewModel(PositionAdjustmentViewModel leftVM, PositionAdjustmentViewModel rightVM)
        {
            RightAdjustment = rightVM;
            LeftAdjustment = leftVM;
            FlipIncreaseDecreaseUndoText = false;
        }

        public virtual void Dispose()
        {
            AdjustmentBindingUtilities.AttemptDispose(RightAdjustment);
            AdjustmentBindingUtilities.AttemptDispose(LeftAdjustment);
        }

        /// <summary>
        /// When false, an Increase change is labelled with the Decrement string and a Decrease with
        /// the Increment string; true swaps them.
        /// </summary>
        public bool FlipIncreaseDecreaseUndoText { get; set; }

        public static readonly DependencyProperty CurrentSideProperty =
                               DependencyProperty.Register("CurrentSide", typeof(Side), typeof(BinauralPositionMemoryAdjustmentViewModel),
                               new FrameworkPropertyMetadata(default(Side), FrameworkPropertyMetadataOptions.None));

        public PositionAdjustmentViewModel LeftAdjustment { get; private set; }

        public PositionAdjustmentViewModel RightAdjustment { get; private set; }

        /// <summary>
        /// Both, None and any other value return null.
        /// </summary>
        public PositionAdjustmentViewModel AdjustmentForSide(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    return RightAdjustment;

                case Side.Left:
                    return LeftAdjustment;
            }

            return null;
        }

        public Side AdjustmentAvailableSide => new GenericPair<object>(LeftAdjustment, RightAdjustment).NonDefaultSide;

        public Side CurrentSide
        {
            get { return (Side)GetValue(CurrentSideProperty); }
            set { SetValue(CurrentSideProperty, value); }
        }

        /// <summary>
        /// The object acts as its own sequence, so callers reach Begin and End through this
        /// property.
        /// </summary>
        public IAdjustmentSequence AdjustmentSequence => this;

        public object BeginAdjustmentSequence()
        {
            // The transaction opens for CurrentSide as it is at this moment, not for the sides
            // that later change.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(string.Empty, CurrentSide);
            return new UndoTransactionMarker();
        }

        public void EndAdjustmentSequence(object transaction, AdjustmentChange rightChange, AdjustmentChange leftChange)
        {
            var sides = new SideHelper();
            string undoText = string.Empty;
            var increaseString = FlipIncreaseDecreaseUndoText
                ? AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Undo_InspireAdjDataAdjIncrement)
                : AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Undo_InspireAdjDataAdjDecrement);
            var decreaseString = FlipIncreaseDecreaseUndoText
                ? AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Undo_InspireAdjDataAdjDecrement)
                : AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Undo_InspireAdjDataAdjIncrement);
            // With both sides changed, the side set holds Right and Left, but the left text
            // overwrites the right one. For example, right Increase and left Decrease give the
            // decrease string plus the left ToolTipTextBase. With no change on either side, the
            // text stays empty and no side is added.
            if (rightChange != AdjustmentChange.NoChange)
            {
                sides.Add(Side.Right);
                undoText = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}", rightChange == AdjustmentChange.Increase ? increaseString : decreaseString, RightAdjustment.ToolTipTextBase);
            }

            if (leftChange != AdjustmentChange.NoChange)
            {
                sides.Add(Side.Left);
                undoText = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}", leftChange == AdjustmentChange.Increase ? increaseString : decreaseString, LeftAdjustment.ToolTipTextBase);
            }

            var affectedSide = sides.Side;

            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(affectedSide, undoText);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

    }
}
