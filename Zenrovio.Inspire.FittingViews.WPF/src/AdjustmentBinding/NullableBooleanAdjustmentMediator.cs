/*
 * Coordinates writes and previews for a right/left pair of three-state boolean adjustments,
 * mapping false, true and null to positions 0, 1 and 2. SetIsSelected writes both sides inside a
 * binaural undo transaction when binaural application is on or Side.Binaural is passed; otherwise
 * it writes only the given side. Each single-side write gets its own undo transaction on the
 * global undo manager and happens only when the position really changes. The preview state is a
 * set of sides kept here; changes are announced through PreviewedSideChanged so view models can
 * re-read it.
 */
using System;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    public class NullableBooleanAdjustmentMediator : IAdjustmentMediator<bool?>
    {
        /// <summary>
        /// Called on every use, so the binaural setting may change after construction.
        /// </summary>
        protected Func<bool> ApplyChangesBinaurally { get; }

        protected GenericPair<IAdjustment> BooleanAdjustments { get; }

        public NullableBooleanAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> booleanAdjustments, IBinauralTransactionManager binauralTxManager)
        {
            ApplyChangesBinaurally = applyChangesBinaurally;
            BooleanAdjustments = booleanAdjustments;
            _BinauralTxManager = binauralTxManager;
        }

        private readonly IBinauralTransactionManager _BinauralTxManager;

        /// <summary>
        /// Returns null, meaning no outer transaction, when there is no manager or the pair does
        /// not resolve to Side.Binaural. The caller disposes the returned object to close the
        /// transaction.
        /// </summary>
        private IDisposable CreateDefaultBinauralUndoTransaction(int position)
        {
            var trueSide = BooleanAdjustments.GetTrueSide((ai, side) => ai != null);
            if (_BinauralTxManager == null || trueSide != Side.Binaural)
            {
                return null;
            }

            string txText = null;
            try
            {
                var firstBooleanAdjustment = BooleanAdjustments.GetObjects().First();
                // Text comes from the first adjustment of the pair; the direction flag is whether
                // its current position is above the target, e.g. 1 going to 0 gives true. Any
                // failure while formatting skips the transaction, and the writes still happen
                // without it.
                txText = AdjustmentBase.FormatUndoText(
                    firstBooleanAdjustment.UndoText,
                    firstBooleanAdjustment.UndoTextType,
                    firstBooleanAdjustment.Position > position,
                    true);
            }
            catch (Exception)
            {
                return null;
            }

            return _BinauralTxManager.CreateBinauralFittingDataTransaction(txText);
        }

        public virtual void SetIsSelected(Side side, bool? isSelected)
        {
            // null gives 2, true gives 1, false gives 0.
            int desiredPosition = !isSelected.HasValue ? 2 : isSelected == true ? 1 : 0;

            if (ApplyChangesBinaurally() || side == Side.Binaural)
            {
                var txBinaural = CreateDefaultBinauralUndoTransaction(desiredPosition);

                foreach (var singleSide in SideHelper.GenericBinauralSingleSideIterator)
                {
                    IAdjustment adjustment = BooleanAdjustments.GetValue(singleSide);
                    // A side is skipped here if missing, disabled, or if its taper disables the
                    // target position. E.g. requesting null on a side whose position 2 is disabled
                    // leaves that side unchanged.
                    if (adjustment != null && adjustment.Enabled && adjustment.Taper.EnabledStates[desiredPosition])
                    {
                        SetSelectedPositionOnOneSide(singleSide, desiredPosition);
                    }
                }

                // Disposing after the loop makes the binaural transaction enclose both single-side
                // writes.
                txBinaural?.Dispose();
                txBinaural = null;
            }
            else
            {
                //only affect passed in side
                foreach (var singleSide in new SideHelper(side).SingleSideIterator)
                {
                    // This path applies no enabled or taper checks, and the adjustment for the
                    // side must exist.
                    SetSelectedPositionOnOneSide(singleSide, desiredPosition);
                }
            }
        }

        private void SetSelectedPositionOnOneSide(Side singleSide, int position)
        {
            IAdjustment booleanAdjustment = BooleanAdjustments.GetValue(singleSide);
            // Skipping unchanged positions avoids recording an empty undo step.
            if (booleanAdjustment.Position != position)
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(booleanAdjustment.UndoText, singleSide);
                booleanAdjustment.Position = position;
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            }
        }

        /// <summary>
        /// Binaural gives the shared value only when NonDefaultSide is Binaural and both sides
        /// agree, otherwise null. A single side maps position 0 to false, 1 to true and anything
        /// else to null. Any other side value gives false.
        /// </summary>
        internal bool? IsSelected(Side side)
        {
            if (side == Side.Binaural)
            {
                if (BooleanAdjustments.NonDefaultSide == Side.Binaural)
                {
                    bool? right = IsSelected(Side.Right);
                    bool? left = IsSelected(Side.Left);
                    return right == left
                        ? IsSelected(Side.Right)
                        : new bool?();
                }

                return new bool?();
            }

            if (new SideHelper(side).IsSingleSide)
            {
                switch (BooleanAdjustments.GetValue(side).Position)
                {
                    case 0:
                        return false;
                    case 1:
                        return true;
                    default:
                        return new bool?();
                }
            }

            return false;
        }

        /// <summary>
        /// Sides currently marked as previewed.
        /// </summary>
        private readonly SideHelper _PreviewedSide = new SideHelper();
        public event EventHandler PreviewedSideChanged;

        public void SetIsPreviewed(Side side, bool isPreviewed)
        {
            // In binaural mode every preview change is recorded under Binaural, so turning preview
            // off on one side also removes it for the other.
            var singleSide = ApplyChangesBinaurally()
                                    ? Side.Binaural
                                    : side;

            if (isPreviewed)
            {
                _PreviewedSide.Add(singleSide);
            }
            else
            {
                _PreviewedSide.Remove(singleSide);
            }

            PreviewedSideChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool IsPreviewed(Side side)
        {
            // Answered from the recorded sides, not from the adjustments.
            return _PreviewedSide.DoesSideIntersect(side);
        }
    }
}
