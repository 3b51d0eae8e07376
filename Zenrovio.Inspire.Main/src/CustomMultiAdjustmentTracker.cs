/*
 * Tracks a graphical drag that shifts a set of position adjustments on one or both instruments,
 * and builds undo text for it. GenerateMultiAdjustment must run first: it picks the instruments
 * for the side and caches the adjustments for a memory and a list of indices. TrackToNewPositions
 * then turns each change in the dB value into whole position steps, and OffsetAdjustments applies
 * them inside an instrument transaction while recording whether values went up or down. UndoText
 * joins the first cached adjustment's undo text with a direction suffix. Reset clears all of this
 * state between drags.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Hia.Audiology.Instrument;


namespace Zenrovio.Inspire.Main
{
    public class CustomMultiAdjustmentTracker
    {
        #region Properties

        /// <summary>
        /// Setting the start also moves the tracking baseline, so the first TrackToNewPositions
        /// call measures movement from this value.
        /// </summary>
        public double StartdBValue
        {
            get
            {
                return _dStartdBValue;
            }
            set
            {
                _dStartdBValue = value;
                _dPreviousTrackingValue = _dStartdBValue;
            }
        }

        public string UndoText
        {
            get
            {
                // The generic text is used when no cached adjustment supplies text, or when the
                // direction suffix is null because there was no movement or there were movements
                // both ways.
                string undoText = GetAdjustmentUndoText();
                if (String.IsNullOrEmpty(undoText))
                {
                    return GenericUndoText;
                }

                string directionSuffix = GetSuffixForAdjustmentDirection();
                if (String.IsNullOrEmpty(directionSuffix))
                {
                    return GenericUndoText;
                }

                return String.Format(CultureInfo.CurrentCulture, "{0}: {1}", undoText, directionSuffix);
            }
        }

        public static string GenericUndoText
        {
            get { return Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.UIDataAdjustments_GraphicalAdjust); }
        }

        #endregion

        #region Constructors

        public CustomMultiAdjustmentTracker()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// OffsetAdjustments reads an array only when its instrument is set, so nulling the
        /// instruments here keeps it from touching the nulled arrays.
        /// </summary>
        public void Reset()
        {
            _dStartdBValue = 0;
            _dPreviousTrackingValue = 0;
            _rightAdjustments = null;
            _leftAdjustments = null;
            _currentRightInstrument = null;
            _currentLeftInstrument = null;
            _AdjustmentHasDecreased = false;
            _AdjustmentHasIncreased = false;
        }

        public virtual void GenerateMultiAdjustment(int memoryIndex, List<int> adjustmentIndices, IGraphicalAdjustmentInfo adjustmentInfo, IAudiologyInstrument leftInstrument, IAudiologyInstrument rightInstrument, Side side)
        {
            // Only the requested side's instrument is replaced, and the other side keeps the value
            // left from an earlier call. Adjustments are then cached for every non-null current
            // instrument. A side value not listed here changes neither instrument.
            switch (side)
            {
                case Side.Left:
                    _currentLeftInstrument = leftInstrument;
                    break;
                case Side.Right:
                    _currentRightInstrument = rightInstrument;
                    break;
                case Side.Binaural:
                    _currentRightInstrument = rightInstrument;
                    _currentLeftInstrument = leftInstrument;
                    break;
            }

            if (_currentRightInstrument != null)
            {
                CacheAdjustmentsForInstrument(_currentRightInstrument, memoryIndex, adjustmentIndices, adjustmentInfo, ref _rightAdjustments);
            }

            if (_currentLeftInstrument != null)
            {
                CacheAdjustmentsForInstrument(_currentLeftInstrument, memoryIndex, adjustmentIndices, adjustmentInfo, ref _leftAdjustments);
            }
        }

        public virtual void OffsetAdjustments(int positionMovement)
        {
            // Each array is assigned whenever its instrument was set through
            // GenerateMultiAdjustment, so only the instrument needs a null check before reading
            // Length.
            if (_currentLeftInstrument != null && _leftAdjustments.Length > 0)
            {
                OffsetAdjustments(_currentLeftInstrument, ref _leftAdjustments, positionMovement);
            }

            if (_currentRightInstrument != null && _rightAdjustments.Length > 0)
            {
                OffsetAdjustments(_currentRightInstrument, ref _rightAdjustments, positionMovement);
            }
        }

        public void TrackToNewPositions(double dTrackingdBValue)
        {
            double valueDifference = dTrackingdBValue - _dPreviousTrackingValue;
            // Convert.ToInt32 rounds halves to even. From a baseline of 0, a value of 5 gives 2.5
            // and so 2 steps, 3 gives 1.5 and so 2 steps, and 1 gives 0.5 and so 0 steps.
            int positionMovement = Convert.ToInt32(valueDifference / 2);           //Graphical Adjustment is provide a result that is double the original code, adjusting for this with the divide

            if (positionMovement != 0)
            {
                OffsetAdjustments(positionMovement);
                // With zero steps the baseline stays put, so small moves add up until they reach a
                // step. After a move, any rounding remainder is dropped: at 5 the baseline becomes
                // 5 even though only 2 steps were applied.
                _dPreviousTrackingValue = dTrackingdBValue;
            }
        }

        #endregion

        #region Protected Methods

        protected void RememberIncreaseOrDecrease(int positionMovement, IEnumerable<IUpDownAdjustment> adjustments)
        {
            // This runs after the offset, so IsMax and IsMin reflect the new positions. A
            // direction is recorded only if some adjustment is not already at that limit. The
            // flags only ever turn on until Reset.
            if (!adjustments.All(adj => adj.IsMax))
            {
                _AdjustmentHasIncreased |= positionMovement > 0;
            }
            if (!adjustments.All(adj => adj.IsMin))
            {
                _AdjustmentHasDecreased |= positionMovement < 0;
            }
        }

        protected virtual string GetAdjustmentUndoText()
        {
            string undoText = null;
            // The right side's text is preferred, and the left is used only when the right gives
            // none.
            if (_rightAdjustments != null && _rightAdjustments.Length > 0)
            {
                undoText = _rightAdjustments.First().UndoText;
            }

            if (_leftAdjustments != null && _leftAdjustments.Length > 0)
            {
                undoText = undoText ?? _leftAdjustments.First().UndoText;
            }

            return undoText;
        }
        #endregion

        #region Private Methods

        private void OffsetAdjustments(IAudiologyInstrument instrument, ref IPositionAdjustment[] adjustments, int positionMovement)
        {
            // All position changes for one instrument are grouped in a single transaction that
            // closes when the using block ends.
            using (instrument.BeginAdjustmentChangeTransaction())
            {
                foreach (IPositionAdjustment adj in adjustments)
                {
                    // A positive movement lowers Position.
                    adj.Position -= positionMovement;
                }
            }

            RememberIncreaseOrDecrease(positionMovement, adjustments);
        }

        private void CacheAdjustmentsForInstrument(IAudiologyInstrument instrument, int memoryIndex, List<int> indices, IGraphicalAdjustmentInfo adjustmentInfo, ref IPositionAdjustment[] adjustments)
        {
            // Replaces the caller's array with one slot per index, in list order, each looked up
            // in the memory at memoryIndex.
            adjustments = new IPositionAdjustment[indices.Count];
            int index = 0;
            foreach (int i in indices)
            {
                adjustments[index++] = (IPositionAdjustment)adjustmentInfo.GetAdjustmentByMemoryAndIndex(instrument.GetMemory(memoryIndex), i);
            }
        }

        /// <summary>
        /// Returns null when nothing was recorded, so the caller falls back to the generic text.
        /// </summary>
        private string GetSuffixForAdjustmentDirection()
        {
            //Can not determine hearing aid adjustment change explicitly 
            if (_AdjustmentHasDecreased && _AdjustmentHasIncreased)
            {
                return null;
            }

            if (_AdjustmentHasIncreased)
            {
                return Zenrovio.Hia.Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_UndoTextSuffix_Increased);
            }

            if (_AdjustmentHasDecreased)
            {
                return Zenrovio.Hia.Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_UndoTextSuffix_Decreased);
            }
            return null;
        }

        #endregion

        #region Member Variables

        double _dStartdBValue = 0;
        double _dPreviousTrackingValue = 0;
        IPositionAdjustment[] _rightAdjustments;
        IPositionAdjustment[] _leftAdjustments;
        IAudiologyInstrument _currentRightInstrument;
        IAudiologyInstrument _currentLeftInstrument;
        bool _AdjustmentHasIncreased = false;
        bool _AdjustmentHasDecreased = false;

        #endregion
    }
}
