using System.Linq;
using System.Text;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    /// <summary>
    /// Allow pass through of states from Enabled or Disabled
    /// This can be used to create a control that is either enabled or disabled
    /// </summary>
    public class EnabledDisabledAdjustmentProxy : FittingAdjustmentProxy
    {
        /// <summary>
        /// The state descriptions that will be passed through this adjustment.  Named for better readability.
        /// </summary>
        private string[] _PerformanceStringList = new string[] { UITranslator.GetString(InspireStringEnums.InspireStringKeys.global_Enabled),
                                                            UITranslator.GetString(InspireStringEnums.InspireStringKeys.global_Disabled)};

        public EnabledDisabledAdjustmentProxy(IAdjustment adjustment) : base(adjustment) { }

        /// <summary>
        /// The state descriptions that are passed through to this adjustment.  Uses the local source.
        /// </summary>
        public override string[] PerformanceStringList
        {
            get
            {
                return _PerformanceStringList;
            }
        }

        /// <summary>
        /// Use the local string.
        /// </summary>
        public override string PerformanceString
        {
            get
            {
                // Position must be 0 or 1, or the lookup throws.
                return _PerformanceStringList[Position];
            }
        }
    }
}
