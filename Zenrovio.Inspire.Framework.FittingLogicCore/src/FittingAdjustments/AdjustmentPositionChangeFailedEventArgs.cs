/*
 * Event data for a failed adjustment position change, pairing the affected side with a message
 * that can be replaced after construction through its setters.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    public class AdjustmentPositionChangeFailedEventArgs : EventArgs
    {
        public AdjustmentPositionChangeFailedEventArgs(Side side, string errorMessage)
        {
            Side = side;
            ErrorMessage = errorMessage;
        }

        public Side Side { get; set; }

        public string ErrorMessage { get; set; }
    }
}
