/*
 * Progress event data whose step is a plain int rather than a typed ID, alongside a percentage and
 * a Side, all set once in the constructor.
 */
using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    public class ProgressEventArgs : EventArgs
    {
        private int _progressID;
        private Side _side;
        private double _percentComplete;

        /// <summary>
        /// Every value is stored exactly as passed; percentComplete is not clamped or rounded.
        /// </summary>
        public ProgressEventArgs(int ProgressID, double percentComplete, Side side)
        {
            _progressID = ProgressID;
            _percentComplete = percentComplete;
            _side = side;
        }

        public int ProgressID
        {
            get { return _progressID; }
        }

        public double PercentComplete
        {
            get { return _percentComplete; }
        }

        public Side Side
        {
            get { return _side; }
        }

    }
}
