/*
 * Wraps an adjustment through the base proxy but reports a caller-chosen name and a
 * caller-supplied list of abbreviated names in place of the base values; both are fixed at
 * construction.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    class AbbreviatedVCRangeAdjustmentProxy : FittingAdjustmentProxy
    {
        private string[] _abbreviatedAdjustmentNames;
        private string _proxyAdjustmentName;

        public AbbreviatedVCRangeAdjustmentProxy(IAdjustment adjustment, string proxyAdjustmentName, string[] abbreviatedAdjustmentNames)
            : base(adjustment)
        {
            _proxyAdjustmentName = proxyAdjustmentName;
            _abbreviatedAdjustmentNames = abbreviatedAdjustmentNames;
        }

        public override string[] PerformanceStringList
        { 
            get
            { 
                // The array passed to the constructor is returned by reference, so any later
                // change the caller makes to it shows through here.
                return _abbreviatedAdjustmentNames;
            }
        }

        public override string Name
        {
            get
            {
                return _proxyAdjustmentName;
            }                
        }
    }
}
