/*
 * Decides whether moving the tinnitus reserve output from a current to an adjusted value would
 * exceed the band headroom, which signals a curve flatten, and applies the new value.
 * SetTinnitusReserveOutput runs the check first, then writes the level control value and adjusts
 * the bands, then re-reads the headroom. Because of that order, the check sees the bands before
 * they change. The per-memory overload makes the same comparison against each memory's headroom
 * and reports which memories exceed it.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Tinnitus.ReserveOutput.Interfaces;

namespace Zenrovio.Hia.Audiology.Tinnitus.ReserveOutput.Providers.Tatra
{
    [Export(typeof(ITinnitusUserControlReserveOutputCalculator))]
    internal class TinnitusUserControlReserveOutputCalculator : ITinnitusUserControlReserveOutputCalculator
    {
        [ImportingConstructor]
        public TinnitusUserControlReserveOutputCalculator(IAudiologyProviderFactory audiologyProvider, TinnitusFeatureSupportToken featureSupportToken)
        {
            TinnitusReserveOutputFunctions = audiologyProvider.GetAudiologyProvider<ITinnitusBandReserveOutputFunctions>();
            TinnitusUserControlReserveOutputFunctions = audiologyProvider.GetAudiologyProvider<ITinnitusUserControlReserveOutputFunctions>();
            TinnitusLevelControlProvider = audiologyProvider.GetAudiologyProvider<IUserControlTinnitusProvider>();
        }

        private ITinnitusBandReserveOutputFunctions TinnitusReserveOutputFunctions { get; set; }

        private ITinnitusUserControlReserveOutputFunctions TinnitusUserControlReserveOutputFunctions { get; set; }

        private IUserControlTinnitusProvider TinnitusLevelControlProvider { get; set; }

        /// <summary>
        /// Cached minimum band headroom, refreshed by Initialize, by the single-value check and
        /// after each set.
        /// </summary>
        private int AvailableBandReserveGain;

        public bool DoesReserveOutputSettingRequireCurveFlatten(int adjustedReserveOutput, int currentReserveOutput)
        {
            AvailableBandReserveGain = TinnitusReserveOutputFunctions.GetTinnitusBandMinHeadroom();
            // The increase must fit within the headroom. With headroom 5 and current 10, adjusted
            // 16 gives 16 > 15, so true; adjusted 15 gives false, so reaching the limit exactly is
            // allowed.
            return adjustedReserveOutput > AvailableBandReserveGain + currentReserveOutput;
        }

        public bool DoesReserveOutputSettingRequireCurveFlatten(int adjustedreserveOutput, int currentReserveOutput,
            out IEnumerable<int> affectedMemories)
        {
            var affectedMemoriesList = new List<int>();
            var curveFlattenNeesToBePerformed = false;

            // aggregation function does not apply per memory
            // going to the bottom level and checking for each memory if adjusted tinnitus reserve output
            // would cause curve flatten due to minheadroom

            var tinnitusBandMinHeadroomEnumerator =
                TinnitusReserveOutputFunctions.GetTinnitusBandMinHeadroomPerMemory();
            // Each pair maps a memory index (Key) to that memory's headroom (Value). An empty
            // enumeration yields false and an empty list.
            foreach (var memoryMinheadroomPair in tinnitusBandMinHeadroomEnumerator)
            {
                if (adjustedreserveOutput > memoryMinheadroomPair.Value + currentReserveOutput)
                {
                    affectedMemoriesList.Add(memoryMinheadroomPair.Key);
                    curveFlattenNeesToBePerformed = true;
                }
            }

            affectedMemories = affectedMemoriesList;
            return curveFlattenNeesToBePerformed;
        }

        public ReserveOutputModelCurveFlattenAction SetTinnitusReserveOutput(int currentReserveOutput, int adjustedReserveOutput)
        {
            var ret_reserverOutputModelCurveFlattenAction = ReserveOutputModelCurveFlattenAction.NoAction;

            // Runs before the bands are adjusted, so it compares against the headroom as it stands
            // before the change.
            if (DoesReserveOutputSettingRequireCurveFlatten(adjustedReserveOutput, currentReserveOutput))
            {
                ret_reserverOutputModelCurveFlattenAction = ReserveOutputModelCurveFlattenAction.CurveFlatten;
            }
            
            // The new value is written whatever the check found; the flatten action is only
            // reported back to the caller.
            TinnitusLevelControlProvider.SetLevelControlReserveOutputToValue(adjustedReserveOutput);
            TinnitusReserveOutputFunctions.AdjustBandsToAllowTinnitusReserveOutput(currentReserveOutput, adjustedReserveOutput);
            // Read again because adjusting the bands changes the headroom.
            AvailableBandReserveGain = TinnitusReserveOutputFunctions.GetTinnitusBandMinHeadroom();

            return ret_reserverOutputModelCurveFlattenAction;
        }

        public void Initialize()
        {
            AvailableBandReserveGain = TinnitusReserveOutputFunctions.GetTinnitusBandMinHeadroom();
        }

        public void UpdateDueToTinnitusBandChange(int memoryIndex)
        {
            //intentionally left blank
        }
    }
}
