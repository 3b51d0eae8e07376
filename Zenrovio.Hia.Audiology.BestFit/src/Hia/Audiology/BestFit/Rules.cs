using System.Collections;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.BestFit
{
    /// <summary>
    /// Pairs an adjustment with the position calculated for it during a best fit.
    /// </summary>
    public struct BestFitAdjustmentData
    {
        public Instrument.IAdjustment adjustment;        //reference to the adjustment being used
        public int position;                             //position value that was calculated for the adjustment
    }

    /// <summary>
    /// Typed wrapper over CollectionBase that stores RuleData values boxed, so the indexer's getter
    /// returns a copy and editing its fields does not change the stored entry.
    /// </summary>
    public class Rules : System.Collections.CollectionBase
    {
        //CollectionBase
        ///<summary>
        ///    Required function to setup custom CollectionBase.
        ///</summary>
        public void Add(RuleData rule)
        {
            base.List.Add(rule);
        }

        //CollectionBase
        ///<summary>
        ///    Required function to setup custom CollectionBase.
        ///</summary>
        public void Remove(RuleData rule)
        {
            // Removal matches by value equality of the boxed struct, so the first entry with
            // identical field values is removed.
            base.List.Remove(rule);
        }

        //CollectionBase
        ///<summary>
        ///    Required function to setup custom CollectionBase.
        ///</summary>
        public RuleData this[int index]
        {
            get
            {
                return (RuleData)base.List[index];
            }
            set
            {
                base.List[index] = value;
            }
        }
    }
}
