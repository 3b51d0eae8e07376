/*
 * Check-style menu item that toggles display of the input stimulus on the frequency-output graph.
 */
using System;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main
{
    public class MenuItem_DisplayInput : GraphDisplayModeChangeMenuItem
    {
        public MenuItem_DisplayInput()
            : base(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DisplayOutputDisplayInputLabel), false)
        {
        }

        protected override GraphDisplayModeChange GetGraphDisplayModeChange()
        {
            // The base class uses this for its enabled and checked queries, so the item reads as
            // checked when the output graph already shows the input stimulus.
            return new GraphDisplayModeChange(graphDisplayTypeChange: GraphDisplayType.FrequencyOutput, showInputStimulusChange: true);
        }

        public override void Action()
        {
            InspireFittingController controller = AppController.Instance.ActiveController as InspireFittingController;

            //We should always be able to get the controller
            if (controller != null)
            {
                // Works as a toggle: if the item is unchecked the stimulus is turned on, otherwise
                // it is turned off. Unlike the base Action, no tracking event is logged.
                controller.GraphDisplayModeMediator.SetDefaultDisplayMode(
                    new GraphDisplayModeChange(graphDisplayTypeChange: GraphDisplayType.FrequencyOutput, showInputStimulusChange: this.CheckedState() == ComponentFactory.MenuManager.Unchecked));
                RaisePropertyChangeNotifications();
            }
        }
    }
}
