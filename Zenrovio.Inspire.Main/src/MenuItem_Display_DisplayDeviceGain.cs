/*
 * Check-style menu item that toggles device-gain display on the frequency-gain graph. It is
 * removed from the menu when either side of the bound fitting has an instrument for which IsRoxo
 * returns true.
 */
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;
using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main
{
    class MenuItem_Display_DisplayDeviceGain : GraphDisplayModeChangeMenuItem
    {
        public MenuItem_Display_DisplayDeviceGain()
            : base(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DisplayOutputDisplayGainLabel), false)
        {
        }

        protected override GraphDisplayModeChange GetGraphDisplayModeChange()
        {
            return new GraphDisplayModeChange(graphDisplayTypeChange: GraphDisplayType.FrequencyGain, showDeviceGain: true);
        }

        public override void Action()
        {
            try
            {
                // The hourglass is set before the mode change and restored in finally, so it is
                // cleared even if the mediator throws.
                ApplicationCursorManager.SetCursor(CursorType.HourGlass);

                InspireFittingController controller = AppController.Instance.ActiveController as InspireFittingController;

                //We should always be able to get the controller
                if (controller != null)
                {
                    // Works as a toggle: showDeviceGain is true exactly when the item reads
                    // unchecked before the change.
                    controller.GraphDisplayModeMediator.SetDefaultDisplayMode(
                        new GraphDisplayModeChange(
                            graphDisplayTypeChange: GraphDisplayType.FrequencyGain,
                            showDeviceGain: this.CheckedState() == ComponentFactory.MenuManager.Unchecked));
                    RaisePropertyChangeNotifications();
                }
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.HourGlass);
            }
        }

        /// <summary>
        /// Remove from menu if any fitted instrument is a Roxo instrument
        /// </summary>
        /// <returns></returns>
        public override int RemovedState()
        {
            // check for instruments first
            FittingModel fittingModel = CurrentViewManager.Instance.BoundFittingState;
            // Null-conditional access turns a missing fitting model or an empty side into null
            // entries instead of throwing.
            FittingInstrument[] instruments = new[] { fittingModel?.LeftFittingInstrument, fittingModel?.RightFittingInstrument };
            // Example: left null and right an instrument with IsRoxo true gives hasRoxo true, so
            // the item is Removed. Both sides null gives Normal.
            bool hasRoxo = instruments.Any(x => x?.Instrument?.IsRoxo() == true);

            if (hasRoxo)
            {
                return ComponentFactory.MenuManager.Removed;
            }
            else
            {
                return ComponentFactory.MenuManager.Normal;
            }
        }
    }
}
