/*
 * Holds a binaural option adjustment view model together with a display name and an automation ID;
 * all three are set only by the constructor, because the setters are private.
 */
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidTest
{
    public class AdaptiveFeature
    {
        public AdaptiveFeature(BinauralOptionAdjustmentCompositeViewModel adjVM, string displayName, string automationID)
        {
            BinauralAdjustment = adjVM;
            DisplayName = displayName;
            AutomationID = automationID;
        }

        public BinauralOptionAdjustmentCompositeViewModel BinauralAdjustment { get; private set; }
        public string DisplayName { get; private set; }
        public string AutomationID {get; private set; }
    }
}
