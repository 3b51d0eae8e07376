/*
 * Menu items that switch the main graph's display mode. Each subclass passes its translated title
 * and a flag to the GraphDisplayModeChangeMenuItem base, and builds a GraphDisplayModeChange that
 * describes the mode it selects. The coupler items pair a display type (gain or output) with a
 * coupler, and they hide themselves through RemovedState based on a theme string or the target
 * audience. The multicurve item instead builds its own change in Action from the item's current
 * check state. It also disables itself when any bound instrument's current memory is in a music
 * environment.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    public class MenuItem_Display_GV_2CG : GraphDisplayModeChangeMenuItem
    {
        public MenuItem_Display_GV_2CG()
            : base(UITranslator.GetString(InspireStringEnums.InspireStringKeys.MENUTitle_2ccGain), true)
        {
        }

        protected override GraphDisplayModeChange GetGraphDisplayModeChange()
        {
            // Pairs the frequency gain display with the 2cc coupler; only the type and coupler
            // arguments are given, and the other two are null.
            return new GraphDisplayModeChange(null, GraphDisplayType.FrequencyGain, null, Coupler.TwoCC);
        }

        public override int RemovedState()
        {
            // bool.Parse accepts only "true" or "false" in any letter case and throws
            // FormatException for anything else; a parsed false gives 1 and true gives 0.
            return !bool.Parse(StringThemeManager.GetString(ThemeString.ShowCouplerGainConfigurations)) ? 1 : 0;
        }
    }

    public class MenuItem_Display_GV_2CSPL : GraphDisplayModeChangeMenuItem
    {
        public MenuItem_Display_GV_2CSPL()
            : base(UITranslator.GetString(InspireStringEnums.InspireStringKeys.MENUTitle_2ccSPL), true)
        {
        }

        protected override GraphDisplayModeChange GetGraphDisplayModeChange()
        {
            return new GraphDisplayModeChange(null, GraphDisplayType.FrequencyOutput, null, Coupler.TwoCC);
        }

        public override int RemovedState()
        {
            // Same theme switch as the 2cc gain item, so the two 2cc entries appear or disappear
            // together.
            return !bool.Parse(StringThemeManager.GetString(ThemeString.ShowCouplerGainConfigurations)) ? 1 : 0;
        }
    }

    public class MenuItem_Display_GV_Multicurve : GraphDisplayModeChangeMenuItem
    {
        public MenuItem_Display_GV_Multicurve() : base(UITranslator.GetString(InspireStringEnums.InspireStringKeys.MENUTitle_Advanced), false) { }
        protected override GraphDisplayModeChange GetGraphDisplayModeChange()
        {
            // Only the third argument is set here, to true; Action below sends its own change
            // rather than this one.
            return new GraphDisplayModeChange(null, null, true, null);
        }
        public override void Action()
        {
            var controller = AppController.Instance.ActiveController as InspireFittingController;

            if (controller != null)
            {
                // Inverts the current check: when the item reads checkedOff the flag goes out as
                // true, otherwise false. Nothing happens when the active controller is not an
                // InspireFittingController.
                controller.GraphDisplayModeMediator.SetDefaultDisplayMode(new GraphDisplayModeChange(null, null, CheckedState() == (int)ECheckedState.checkedOff, null));
                // Raised only after the mediator call, so listeners see the new default mode.
                RaisePropertyChangeNotifications();
            }
        }
        public override int EnabledState()
        {
            // The music check runs only when the base already reports enabled; any other base
            // state is returned untouched.
            var enabledState = base.EnabledState();
            if (enabledState == (int) EEnabledState.enabled)
            {
                var controller = AppController.Instance.ActiveController as InspireFittingController;
                if (controller != null)
                {
                    var boundInstruments = new List<FittingInstrument>();
                    // A side is considered only when its Instrument is non-null, so an unbound
                    // side can never disable the item.
                    if (controller.LeftInstrument.Instrument != null)
                    {
                        boundInstruments.Add(controller.LeftInstrument);
                    }
                    if (controller.RightInstrument.Instrument != null)
                    {
                        boundInstruments.Add(controller.RightInstrument);
                    }
                    //Any bound instrument in a music environment disables this item
                    if (boundInstruments.Any(x => x.CurrentMemory.MemoryEnvironment.IsMusicMECOEnvironment()))
                    {
                        return (int)EEnabledState.disabled;
                    }
                }
            }
            //Use initial calculated state
            return enabledState;
        }
    }

    public class MenuItem_Display_GV_SIG : GraphDisplayModeChangeMenuItem
    {
        public MenuItem_Display_GV_SIG()
            : base(UITranslator.GetString(InspireStringEnums.InspireStringKeys.MENUTitle_SIG), true)
        {
        }

        protected override GraphDisplayModeChange GetGraphDisplayModeChange()
        {
            return new GraphDisplayModeChange(null, GraphDisplayType.FrequencyGain, null, Coupler.Sig);
        }

        public override int RemovedState()
        {
            // Exact, case-sensitive comparison of the target audience against one fixed name; a
            // match gives 1, and anything else, including null, gives 0.
            return (UITranslator.Context.targetAudience == "Medtronic") ? 1 : 0;
        }
    }

    public class MenuItem_Display_GV_SRESPL : GraphDisplayModeChangeMenuItem
    {
        public MenuItem_Display_GV_SRESPL()
            : base(UITranslator.GetString(InspireStringEnums.InspireStringKeys.MENUTitle_RESPL), true)
        {
        }

        protected override GraphDisplayModeChange GetGraphDisplayModeChange()
        {
            return new GraphDisplayModeChange(null, GraphDisplayType.FrequencyOutput, null, Coupler.Sig);
        }

        public override int RemovedState()
        {
            // Same audience rule as the SIG item, so both Sig coupler entries share visibility.
            return (UITranslator.Context.targetAudience == "Medtronic") ? 1 : 0;
        }
    }
}
