using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Object representation of a 'Best Fit Group' (BFG).  This is a grouping of memories
    /// that are optimized for use while a best fit is in progress while the patient is being
    /// fit for hearing loss within a session.  BFGs are used to do things like streamline the 
    /// creation of a temporary memory for measuring targets (soundfield audiometry), or the creation
    /// of an expanded settings set used for applying best fit adjustments.
    /// 
    /// Today they are built from the following adjustments currently:
    /// 
    /// - Spatial Hearing
    /// - Frequency Translation
    /// 
    /// Use of this object is to either be able to tell when two memories are functionally
    /// the same as it applies to best-fit requirements, or for one memory to be instructed to 
    /// configure itself to be valid for best-fit size measurements.
    /// </summary>
    public class BestFitGroup
    {
        /// <summary>
        /// Gets or sets the memory.
        /// </summary>
        /// <value>
        /// The memory.
        /// </value>
        public IMemory Memory { get; private set; }

        /// <summary>
        /// Maps each adjustment name to the position this memory should have for best fit. A name
        /// appears only when the memory has that adjustment.
        /// </summary>
        private System.Collections.Generic.IDictionary<string, int> AdjustmentPositionsForBestFit;


        /// <summary>
        /// Every name here needs a case in the switch in DetermineBestFitAdjustmentPosition, or
        /// construction throws.
        /// </summary>
        string[] AdjustmentsThatAffectBestFit = new string[] { "SpatialHearingEnabled", "FrequencyTranslationEnabled" };


        /// <summary>
        /// Initializes a new instance of the <see cref="BestFitGroup"/> class.
        /// </summary>
        /// <param name="memory">The memory.</param>
        /// <param name="isTargetMatch">if set to <c>true</c> [is target match].</param>
        public BestFitGroup(IMemory memory, bool isTargetMatch)
        {
            Memory = memory;

            // Positions are computed once, here. Later changes to the memory are not reflected in
            // this group.
            DetermineBestFitAdjustmentPosition(isTargetMatch);
        }


        /// <summary>
        /// Determines the best fit adjustment position.
        /// </summary>
        /// <param name="isTargetMatch">if set to <c>true</c> [is target match].</param>
        /// <exception cref="System.Exception">BestFitGroup looking for adjustment whose behavior has not yet been defined.</exception>
        private void DetermineBestFitAdjustmentPosition(bool isTargetMatch)
        {
            AdjustmentPositionsForBestFit = new Dictionary<string, int>();

            foreach (string adjustmentName in AdjustmentsThatAffectBestFit)
            {
                // The ContainsKey check skips names listed twice. Adjustments missing from the
                // memory are left out of the map entirely.
                if (AdjustmentPositionsForBestFit.ContainsKey(adjustmentName) == false && Memory.Adjustments[adjustmentName] != null)
                {
                    int adjustmentPositionValue = -1;
                    switch (adjustmentName)
                    {
                        case "SpatialHearingEnabled":
                            adjustmentPositionValue = GetBestFitSpatialHearingAdjustmentPosition(isTargetMatch);
                            break;
                        case "FrequencyTranslationEnabled":
                            adjustmentPositionValue = GetBestFitFrequencyTranslationAdjustmentPosition(isTargetMatch);
                            break;
                        default:
                            throw new Exception("BestFitGroup looking for adjustment whose behavior has not yet been defined.");
                    }
                    AdjustmentPositionsForBestFit.Add(adjustmentName, adjustmentPositionValue);
                }
            }
        }


        /// <summary>
        /// Sets up star normal memory for best fit.
        /// </summary>
        /// <returns>temporary best fit setup transaction object.</returns>
        public TemporaryBestFitSetupTransaction SetUpStarNormalMemoryForBestFit()
        {
            // The transaction receives this group's own dictionary, not a copy made here.
            return new TemporaryBestFitSetupTransaction(this, AdjustmentPositionsForBestFit);
        }


        /// <summary>
        /// Gets the best fit spatial hearing adjustment position.
        /// </summary>
        /// <param name="isTargetMatch">if set to <c>true</c> [is target match].</param>
        /// <returns>Expected spatial adjustment position</returns>
        private int GetBestFitSpatialHearingAdjustmentPosition(bool isTargetMatch)
        {
            // Reads from the instrument's star-normal memory, not from this memory. If star-normal
            // lacks spatial hearing the result is 0. For a target match it is this memory's own
            // position, or 0 when absent. If the environment does not support spatial hearing it
            // is 0. Otherwise it is the star-normal position.
            IMemory starNormal = Memory.ParentInstrument.GetMemory(Memory.ParentInstrument.FindStarNormalMemoryIndex());
            IMemoryAdjustment spatialAdjustment = starNormal.Adjustments["SpatialHearingEnabled"];
            //no spatial hearing available, dealer.xml overriden by customer
            if (spatialAdjustment == null)
                return 0;
            //we always want the target to match the current memory
            if (isTargetMatch)
                return Memory.Adjustments["SpatialHearingEnabled"]?.Position ?? 0;

            //spatial hearing is not supported in this environment, return off
            if (!Memory.MemoryEnvironment.IsSpatialHearingSupported())
                return 0;

            return starNormal.Adjustments["SpatialHearingEnabled"].Position;
        }


        /// <summary>
        /// Gets the best fit frequency translation adjustment position.
        /// </summary>
        /// <param name="isTargetMatch">if set to <c>true</c> [is target match].</param>
        /// <returns>Expected FT adjustment position</returns>
        private int GetBestFitFrequencyTranslationAdjustmentPosition(bool isTargetMatch)
        {
            //we always want the target to match
            if (isTargetMatch)
                return Memory.Adjustments["FrequencyTranslationEnabled"]?.Position ?? 0;

            //check to see if the session is eligible for Frequency Translation
            bool isFrequencyTranslationSupported = Memory.ParentInstrument?.Has(AudiologyFeature.FrequencyTranslation) ?? false;
            // A target match has already returned, so from here isTargetMatch is false. The result
            // is 1 only when the instrument has the feature and is a candidate, the best-fit
            // spatial hearing position is not 1, the memory is not a music memory and the audience
            // is not "VA". A null parent instrument gives 0.
            if (!isFrequencyTranslationSupported)
                return 0;

            bool isInSessionEligibleForFT = Memory.ParentInstrument?.IsFrequencyTranslationCandidate ?? false;
            bool isSpatialHearingOn = GetBestFitSpatialHearingAdjustmentPosition(isTargetMatch) == 1;
            bool isMusicMemory = Memory.IsMusicMECOMemory();
            // Ordinal comparison, so "va" does not match.
            bool isVA = Translation.TranslationManager.TargetAudience == "VA";

            if (!(isInSessionEligibleForFT && !isSpatialHearingOn && !isMusicMemory && !isVA)  )
                return 0;

            return 1;
        }


        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="T:System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Only this instance's keys are compared, so adjustments that exist only in obj are
            // ignored.
            if (!(obj is BestFitGroup))
                return false;

            BestFitGroup bfg2 = (BestFitGroup)obj;

            //iterate through all the adjustment IDs that affect best fit, and test to see if the name is the same and the position is the same
            foreach (string adjName in AdjustmentPositionsForBestFit.Keys)
            {
                if (bfg2.AdjustmentPositionsForBestFit.ContainsKey(adjName) == false || AdjustmentPositionsForBestFit[adjName] != bfg2.AdjustmentPositionsForBestFit[adjName])
                    return false;
            }

            return true;
        }


        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object" />.
        /// </returns>
        public override int GetHashCode()
        {
            int hash = 0;
            foreach (KeyValuePair<string, int> entry in AdjustmentPositionsForBestFit)
                hash = unchecked(hash + entry.Key.GetHashCode() * 31 + entry.Value);
            return hash;
        }
    }
}
