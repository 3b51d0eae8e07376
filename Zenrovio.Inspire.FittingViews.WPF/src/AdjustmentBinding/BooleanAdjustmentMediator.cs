using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    /// <summary>
    /// Defines the mediator for two-state adjustments.
    /// </summary>
    public class BooleanAdjustmentMediator : IAdjustmentMediator<bool>
    {
        #region Protected Properties
        protected Func<bool> ApplyChangesBinaurally { get; private set; }
        protected GenericPair<IAdjustment> BooleanAdjustments { get; private set; }
        #endregion

        #region Variables
        private SideHelper _PreviewedSide = new SideHelper();
        private readonly IBinauralTransactionManager _BinauralTxManager;
        #endregion
        #region Constants
        /// <summary>
        /// Adjustment Off Position
        /// </summary>
        internal const int ADJUSTMENT_OFF_POSITION = 0;

        /// <summary>
        /// Adjustment On Position
        /// </summary>
        internal const int ADJUSTMENT_ON_POSITION = 1;
        #endregion
        #region Constructor
        /// <summary>
        /// Creates a new instance of the boolean adjustment mediator.
        /// </summary>
        /// <param name="applyChangesBinaurally">Whether to apply changes binaurally.</param>
        /// <param name="booleanAdjustments">The adjustments.</param>
        /// <param name="binauralTxManager">The binaural transaction manager</param>
        public BooleanAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> booleanAdjustments, IBinauralTransactionManager binauralTxManager)
        {
            ApplyChangesBinaurally = applyChangesBinaurally;
            BooleanAdjustments = booleanAdjustments;
            _BinauralTxManager = binauralTxManager;
        }

        /// <summary>
        /// Creates a binaural undo transaction based upon the second mediator call for the default usecase
        /// </summary>
        /// <param name="position">position of the destination state or 1 if isSelected is true, 0 if not</param>
        private IDisposable CreateDefaultBinauralUndoTransaction(int position)
        {
            // Only a pair with adjustments on both sides gets a grouped binaural undo entry; a
            // one-sided pair returns null and each side records its own transaction.
            var side = BooleanAdjustments.GetTrueSide((ai, _) => ai != null);
            if (_BinauralTxManager == null || side != Side.Binaural)
                return null;

            string undoText = null;
            try
            {
                // The undo text comes from the first adjustment of the pair; its direction flag is
                // true when the current position is above the target, for example 1 going to 0.
                var adj = BooleanAdjustments.GetObjects().First();
                undoText = AdjustmentBase.FormatUndoText(adj.UndoText, adj.UndoTextType, adj.Position > position, true);
            }
            catch (Exception)
            {
                return null;
            }

            return _BinauralTxManager.CreateBinauralFittingDataTransaction(undoText);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Called when is selected changes.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="isSelected">Whether is selected.</param>
        public virtual void SetIsSelected(Side side, bool isSelected)
        {
            // The position is the index into the taper states: off is 0 and on is 1.
            var position = isSelected ? ADJUSTMENT_ON_POSITION : ADJUSTMENT_OFF_POSITION;
            // Set all the adjustments to the enabled state.
            if (ApplyChangesBinaurally() || side == Side.Binaural)
            {
                // The transaction is opened before either side changes so both per-side undo
                // entries nest inside it, and it is disposed only after both sides are set.
                var txn = this.CreateDefaultBinauralUndoTransaction(position);
                foreach (var singleSide in SideHelper.GenericBinauralSingleSideIterator)
                {
                    var adjustment = BooleanAdjustments.GetValue(singleSide);
                    // In binaural mode a side is skipped when it is missing, disabled, or its
                    // taper does not allow the target state, so one ear can stay unchanged.
                    if ((adjustment != null) && (adjustment.Enabled) && (adjustment.Taper.EnabledStates[position]))
                    {
                        SetSelectedPositionOnOneSide(singleSide, position);
                    }
                }
                if (txn != null)
                {
                    txn.Dispose();
                    txn = null;
                }
            }
            else
            {
                // The single-side path does not check Enabled or the taper states, and it expects
                // the adjustment for that side to be present.
                foreach (var singleSide in new SideHelper(side).SingleSideIterator)
                {
                    SetSelectedPositionOnOneSide(singleSide, position);
                }
            }
        }

        private void SetSelectedPositionOnOneSide(Side singleSide, int position)
        {
            var adjustment = BooleanAdjustments.GetValue(singleSide);
            // When the position already matches, nothing is written, so no empty undo entry is
            // created.
            if (adjustment.Position != position)
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(adjustment.UndoText, singleSide);
                try
                {
                    adjustment.Position = position;
                }
                catch (Exception ex)
                {
                    BasicLogManager.GetLogger(GetType()).Error("Error during SetSelectedPositionOnOneSide on " + singleSide + " for " + adjustment.UndoText, ex);
                    throw;
                }
                finally
                {
                    // The undo transaction is ended in finally so a failed write still closes it;
                    // the exception is logged and rethrown.
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                }
            }
        }

        /// <summary>
        /// Retrieve the IsSelected state for the specified Side
        /// </summary>
        /// <param name="side">The specified side, or Binaural to retrieve a value that ANDs the two sides.</param>
        /// <returns>The IsSelected state.</returns>
        internal bool IsSelected(Side side)
        {
            if (side == Side.Binaural)
            {
                // Binaural counts as selected only when the pair holds differing per-side
                // adjustments and both sides are on.
                return (this.BooleanAdjustments.NonDefaultSide == Side.Binaural) && IsSelected(Side.Left) && IsSelected(Side.Right);
            }
            else
            {
                return ((new SideHelper(side).IsSingleSide) && (this.BooleanAdjustments.GetValue(side).Position == ADJUSTMENT_ON_POSITION));
            }
        }



        public event EventHandler PreviewedSideChanged;
        public void SetIsPreviewed(Side side, bool isPreviewed)
        {
            // While changes are binaural, the preview is recorded for both sides whichever side
            // the request named.
            Side actualSide = this.ApplyChangesBinaurally() ? Side.Binaural : side;
            if (isPreviewed)
            {
                this._PreviewedSide.Add(actualSide);
            }
            else
            {
                this._PreviewedSide.Remove(actualSide);
            }

            if (PreviewedSideChanged != null)
                PreviewedSideChanged(this, EventArgs.Empty);
        }

        public bool IsPreviewed(Side side)
        {
            // Binaural preview state means any side that overlaps the queried side reports as
            // previewed.
            return this._PreviewedSide.DoesSideIntersect(side);
        }
        #endregion
    }


}
