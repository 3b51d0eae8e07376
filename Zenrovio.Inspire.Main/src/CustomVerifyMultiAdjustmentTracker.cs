/*
 * Turns a map from frequency to channel indices into a map from channel to frequency, so each
 * channel's adjustment can be tagged with its frequency. GenerateMultiAdjustment picks one
 * instrument by side and collects the "MaxOutputLoudSoftPushableCombined" adjustment of each
 * listed channel in one memory. OffsetAdjustments then shifts the LoudPosition of all of them
 * inside one instrument transaction. GenerateMultiAdjustment must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Main.GraphDecorators;

namespace Zenrovio.Inspire.Main
{
    public class CustomVerifyMultiAdjustmentTracker : CustomMultiAdjustmentTracker
    {
        #region Member Variables
        private IAudiologyInstrument _Instrument;
        private List<MaxOutputLoudSoftPushableCombinedAdjustment> _Adjustments = new List<MaxOutputLoudSoftPushableCombinedAdjustment>();

        /// <summary>
        /// For example, {500: [0, 1], 1000: [2]} becomes {0: 500, 1: 500, 2: 1000}. A channel
        /// listed under two frequencies makes SortedList.Add throw in the constructor.
        /// </summary>
        private SortedList<int, int> _ChannelIndexFrequencyMapping = new SortedList<int, int>();        
        #endregion Member Variables

        #region Constructors
        public CustomVerifyMultiAdjustmentTracker(SortedList<int, int[]> frequencyChannelIndexMapping)
        {
            foreach (int freq in frequencyChannelIndexMapping.Keys)
            {
                foreach (int i in frequencyChannelIndexMapping[freq])
                {
                    _ChannelIndexFrequencyMapping.Add(i,freq);
                }
            }
        }
        #endregion Constructors

        #region Methods
        public override void GenerateMultiAdjustment(int memoryIndex, List<int> adjustmentIndices, IGraphicalAdjustmentInfo adjustmentInfo, IAudiologyInstrument leftInstrument, IAudiologyInstrument rightInstrument, Side side)
        {
            // Clearing the list makes each call replace the previous set rather than add to it.
            _Adjustments.Clear();
            GenericPair<IAudiologyInstrument> instruments = new GenericPair<IAudiologyInstrument>(leftInstrument, rightInstrument);
            _Instrument = instruments.GetValue(side);
            foreach (int i in adjustmentIndices)
            {
                var newAdjustment = (MaxOutputLoudSoftPushableCombinedAdjustment)
                    _Instrument.GetMemory(memoryIndex).Channels[i]
                    .MultiAdjustments["MaxOutputLoudSoftPushableCombined"];
                // A channel index missing from the mapping throws KeyNotFoundException.
                newAdjustment.Frequency = _ChannelIndexFrequencyMapping[i];
                _Adjustments.Add(newAdjustment);
            }
        }
        
        protected override string GetAdjustmentUndoText()
        {
            string undoText = null;
            if (_Adjustments != null)
            {
                // The first adjustment's UndoText stands for the whole group.
                undoText = _Adjustments.First().UndoText;
            }

            return undoText;
        }
        #endregion Methods

        #region Public Methods
        public override void OffsetAdjustments(Int32 positionMovement)
        {
            if (_Instrument != null)
            {
                // The transaction groups the changes to every channel into one change.
                using (_Instrument.BeginAdjustmentChangeTransaction())
                {
                    foreach (MaxOutputLoudSoftPushableCombinedAdjustment adjustment in _Adjustments)
                    {
                        // Movement is subtracted, so a LoudPosition of 10 moved by 2 becomes 8.
                        adjustment.LoudPosition = adjustment.LoudPosition - positionMovement;
                    }
                }
            }
            // The movement is recorded even when no instrument has been set.
            RememberIncreaseOrDecrease(positionMovement, _Adjustments.Cast<IUpDownAdjustment>());
        }
        #endregion
    }

}
