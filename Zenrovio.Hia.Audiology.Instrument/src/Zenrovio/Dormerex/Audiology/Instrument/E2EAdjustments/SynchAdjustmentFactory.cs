/*
 * Picks the synchronising wrapper for an adjustment by its Name. Only "AADAvailable" is handled,
 * and its wrapper sets both positions to 1 whenever they differ.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument.E2EAdjustments
{
    /// <summary>
    /// More of an adapter really.
    /// </summary>
    internal class SynchAdjustmentFactory
    {
        public static ISynchAdjustment CreateSynchAdjustment(IAdjustment adjustment)
        {
            var adjustmentName = adjustment.Name;
            if (adjustmentName == "AADAvailable")
            {
                return new AutomaticAdaptiveDirectionalityAvailableSynchAdjustment(adjustment);
            }
            else
            {
                // Any other name throws a plain System.Exception, so callers need to pass only
                // handled adjustments.
                throw new Exception("Unable to handle synching this adjustment type");
            }
        }
    }
}
