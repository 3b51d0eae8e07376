using System.Collections;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// A class for fitting rule data
    /// </summary>
    public class FittingRuleItem
    {
        private FittingFormula m_fittingRuleID = FittingFormula.NALNonlinearZenrovio;
        private string m_ruleName = string.Empty;

        /// <summary>
        /// Constructs a FittingRuleItem given the rule name, and the rule enum(FittingFormula)
        /// </summary>
        /// <param name="ruleName"></param>
        /// <param name="fittingRule"></param>
        internal FittingRuleItem(string ruleName, FittingFormula fittingRule)
        {
            // Name and id are stored as given with no check that they match.
            m_ruleName = ruleName;
            m_fittingRuleID = fittingRule;
        }


        /// <summary>
        /// Gets the rule name
        /// </summary>
        public string FittingRuleName
        {
            get { return m_ruleName; }
            set { m_ruleName = value; }
        }

        /// <summary>
        /// Gets the rule id (enum)
        /// </summary>
        public FittingFormula FittingRuleID
        {
            get { return m_fittingRuleID; }
            set { m_fittingRuleID = value; }
        }

    }

    /// <summary>
    /// Custom list class for FittingRuleItems.
    /// </summary>
    public class FittingRuleList : Dictionary<string, FittingRuleItem>, IEnumerable<FittingRuleItem>
    {
        /// <summary>
        /// Gets a FittingRuleItem by the key name.
        /// </summary>
        /// <param name="key"></param>
        /// <returns>FittingRuleItem</returns>
        public new FittingRuleItem this[string key]
        {
            get
            {
                // A missing name returns null instead of throwing.
                return !ContainsKey(key) ? null : base[key];
            }
        }

        /// <summary>
        /// Returns a typed collection enumerator.
        /// </summary>
        /// <returns></returns>
        public new IEnumerator<FittingRuleItem> GetEnumerator()
        {
            // A foreach through this type enumerates the items without keys.
            return Values.GetEnumerator();
        }
    }
}
