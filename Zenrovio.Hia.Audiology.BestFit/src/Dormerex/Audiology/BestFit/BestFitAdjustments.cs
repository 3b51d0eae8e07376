using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using System.Collections;

namespace Zenrovio.Hia.Audiology.BestFit
{
    /// <summary>
    /// A collecion for BestFitAdjustment
    /// </summary>
    public class BestFitAdjustments : CollectionBase
    {

        /// <summary>
        /// Add a BestFitAdjustment into the collection
        /// </summary>
        /// <param name="value">an instance of BestFitAdjustment</param>
        public void Add(BestFitAdjustmentData value)
        {
            // Only BestFitAdjustmentData instances can be added through this method, which keeps
            // the cast in the indexer getter valid.
            List.Add(value);
        }
        /// <summary>
        /// Remove a BestFitAdjustment from the collection
        /// </summary>
        /// <param name="value"></param>
        public void Remove(BestFitAdjustmentData value)
        {
            List.Remove(value);
        }
        /// <summary>
        /// Indexer for access each item in the collection by index
        /// </summary>
        public BestFitAdjustmentData this[int index]
        {
            // The cast throws if the slot holds another type, which only the untyped IList view of
            // CollectionBase could put there.
            get { return (BestFitAdjustmentData)List[index]; }
            set { List[index] = value; }
        }
    }
}
