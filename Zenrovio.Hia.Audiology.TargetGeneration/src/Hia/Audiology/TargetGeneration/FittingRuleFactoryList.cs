using System.Collections;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// The FittingRuleFactory's rule list.
    /// </summary>
    internal class FittingRuleFactoryList: Dictionary<string, FittingRule>, IEnumerable<FittingRule>
    {
        /// <summary>
        /// Gets a FittingRule given the key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns>FittingRule</returns>
        public new FittingRule this[string key]
        {
            get
            {
                // A missing key returns null rather than throwing KeyNotFoundException.
                return !ContainsKey(key) ? null : base[key];
            }
        }

        /// <summary>
        /// Gets an enumerator 
        /// </summary>
        /// <returns></returns>
        public new IEnumerator<FittingRule> GetEnumerator()
        {
            // Hides the pair enumerator, so a foreach over this type yields rules only; through a
            // Dictionary reference it still yields key-value pairs.
            return Values.GetEnumerator();
        }
    }
}
