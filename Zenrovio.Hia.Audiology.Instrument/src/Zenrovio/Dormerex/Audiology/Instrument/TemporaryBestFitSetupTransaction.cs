using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Encapsulates the act of putting adjustment positions from the Star::Normal memory for a set of
    /// BestFit items into a BestFitGroup, then returning them when the user is done.  This offers a convenient
    /// use pattern for the using directive:
    /// using(TemporaryBestFitSetupTransaction transaction = new TemporaryBestFitSetupTransaction(bestFitGroup, adjustmentPositionsForBestFit))
    /// {
    ///     using(InstrumentAccessGuard accessGuard = new InstrumentAccessGuard(bestFitGroup.Memory.ParentInstrument))
    ///     {
    ///      // Do your work directly on the memory and adjustments in question instead of
    ///      // on the BestFit item within the BestFit group.
    ///     }
    /// }
    /// </summary>
    public class TemporaryBestFitSetupTransaction : IDisposable
    {
        BestFitGroup bestFitGroup;
        IDictionary<string, int> savedAdjustmentPositions;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="group">BestFitGroup that is part of a best fit process</param>
        /// <param name="adjustmentPositionsForBestFit">Map of fringe adjustment names and positions to use for the best fit process</param>
        public TemporaryBestFitSetupTransaction(BestFitGroup group, IDictionary<string, int> adjustmentPositionsForBestFit)
        {
            bestFitGroup = group;
            SetStarNormalToBestFitPositions(adjustmentPositionsForBestFit);
        }

        /// <summary>
        /// Sets the Star::Normal memory's adjustment positions to the given
        /// group's adjustment positions from the best fit item.
        /// </summary>
        void SetStarNormalToBestFitPositions(IDictionary<string, int> adjustmentPositionsForBestFit)
        {
            // Rebuilt on every construction, so it only ever holds the positions this transaction
            // saved and Dispose restores nothing else.
            savedAdjustmentPositions = new Dictionary<string, int>();
            var instrument = bestFitGroup.Memory.ParentInstrument;
            IMemory starNormalMemory = instrument.GetMemory(instrument.FindStarNormalMemoryIndex());

            foreach (var adjustmentName in adjustmentPositionsForBestFit.Keys)
            {
                // Names missing from Star::Normal are skipped, so they are neither saved nor
                // overwritten; the ContainsKey check is a guard against a name being saved twice.
                if (!savedAdjustmentPositions.ContainsKey(adjustmentName) && starNormalMemory.Adjustments[adjustmentName] != null)
                {
                    IMemoryAdjustment adjustment = starNormalMemory.Adjustments[adjustmentName];
                    savedAdjustmentPositions.Add(adjustmentName, adjustment.Position);
                }
            }

            // Saving happens in a full pass before any write, so every saved value is the position
            // from before the best fit run began.
            foreach (var adjustmentName in savedAdjustmentPositions.Keys)
            {
                IMemoryAdjustment adjustment = starNormalMemory.Adjustments[adjustmentName];
                // Only names that were saved get written, so every name written here is one
                // Dispose will put back.
                adjustment.Position = adjustmentPositionsForBestFit[adjustmentName];
            }
        }

        /// <summary>
        /// Resets the Star::Normal memory's adjustment positions to what they
        /// were before changing them to the group's best fit positions.
        /// </summary>
        public void Dispose()
        {
            // Star::Normal is looked up again rather than cached, so the restore goes to whatever
            // memory the instrument reports as Star::Normal at dispose time.
            var instrument = bestFitGroup.Memory.ParentInstrument;
            IMemory starNormalMemory = instrument.GetMemory(instrument.FindStarNormalMemoryIndex());

            foreach (var adjustmentName in savedAdjustmentPositions.Keys)
            {
                // An adjustment that has disappeared since construction is skipped instead of
                // throwing, so the other positions are still restored.
                if (starNormalMemory.Adjustments[adjustmentName] != null)
                {
                    IMemoryAdjustment adjustment = starNormalMemory.Adjustments[adjustmentName];
                    adjustment.Position = savedAdjustmentPositions[adjustmentName];
                }
            }
        }
    }
}
