/*
 * Radio menu item that switches the graph's input stimulus to FlatInspiro; it forces itself to the
 * not-selected state while the active fitting view lacks the ProReScaling feature.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    internal class MenuItem_Display_Sinusoid : GraphDisplayModeChangeMenuItem
    {
        public MenuItem_Display_Sinusoid() : base(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DISPLAY_ProReScaleInspSine), true) { }
        
        protected override GraphDisplayModeChange GetGraphDisplayModeChange()
        {
            return new GraphDisplayModeChange(InputStimulus.FlatInspiro);
        }
        public override int RadioState()
        {
            var fittingController = (AppController.Instance.ActiveController as InspireFittingController);
            if (fittingController != null)
            {
                // Without ProReScaling the item shows as unselected whatever the current stimulus
                // is; when no fitting controller is active, the base decides.
                if (!fittingController.CurrentView.SupportsFeature(FittingFeatures.ProReScaling))
                {
                    return (int)ERadioState.visibleNotSelected;
                }
            }

            return base.RadioState();
        }
    }
}
