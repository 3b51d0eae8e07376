using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    /// <summary>
    /// This class handles the case when we have an adjustment that should always be disabled and thus not enabled on the instrument.
    /// </summary>
    public class DisabledFittingAdjustment : FittingAdjustment
    {
        /// <summary>
        /// Constructor for a DisabledFittingAdjustment.
        /// </summary>
        /// <param name="name">The unique name of the DisabledFittingAdjustment</param>
        /// <param name="performanceStrings">An array of strings one for each position.  This is required for an adjustment.</param>
        public DisabledFittingAdjustment(string name, string[] performanceStrings)
        {
            Initialize(name, performanceStrings);
            Enabled = false;
        }

        /// <summary>
        /// Constructor for a DisabledFittingAdjustment
        /// </summary>
        /// <param name="name">The unique name of the DisabledFittingAdjustment</param>
        /// <param name="performanceStrings">An array of strings one for each position.  This is required for an adjustment.</param>
        /// <param name="toolTipList">An array of tool tip strings.  This is optional.</param>
        public DisabledFittingAdjustment(string name, string[] performanceStrings, string[] toolTipList)
        {
            Initialize(name, performanceStrings, toolTipList);
            Enabled = false;
        }

        /// <summary>
        /// The protected constructor is for use by descendants of DisabledFittingAdjustment
        /// </summary>
        protected DisabledFittingAdjustment()
        {
            Enabled = false;
        }
    }
}
