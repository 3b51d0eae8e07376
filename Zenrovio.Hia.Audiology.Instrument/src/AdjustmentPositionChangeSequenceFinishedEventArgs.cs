/*
 * Event data raised when a sequence of adjustment position changes ends. It reports whether any
 * adjustment actually moved and whether binaural sync should be skipped. Internal constructors set
 * both values once, and read-only properties expose them.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public class AdjustmentPositionChangeSequenceFinishedEventArgs : EventArgs
    {
        private readonly bool _AnyAdjustmentActuallyChanged;
        private readonly bool _SuppressBinauralSync;

        /// <summary>
        /// This form leaves SuppressBinauralSync at false, so handlers go ahead with binaural sync.
        /// </summary>
        internal AdjustmentPositionChangeSequenceFinishedEventArgs(bool anyAdjustmentActuallyChanged)
        {
            _AnyAdjustmentActuallyChanged = anyAdjustmentActuallyChanged;
            // _SuppressBinauralSync is false by default
        }

        internal AdjustmentPositionChangeSequenceFinishedEventArgs(bool anyAdjustmentActuallyChanged, bool suppressBinauralSync)
        {
            _AnyAdjustmentActuallyChanged = anyAdjustmentActuallyChanged;
            _SuppressBinauralSync = suppressBinauralSync;
        }

        public bool AnyAdjustmentActuallyChanged
        {
            get { return _AnyAdjustmentActuallyChanged; }
        }

        public bool SuppressBinauralSync
        {
            get { return _SuppressBinauralSync; }
        }
    }
}
