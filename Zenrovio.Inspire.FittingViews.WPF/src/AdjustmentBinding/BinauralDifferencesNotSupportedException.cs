/*
 * Exception for a binaural difference that cannot be supported, raised as an argument-out-of-range
 * error.
 */
using System;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    public class BinauralDifferencesNotSupportedException : ArgumentOutOfRangeException
    {
        public BinauralDifferencesNotSupportedException(string description) : base(description)
        {

        }
    }
}
