/*
 * Menu command that copies the left-side fitting to the right side. Action runs the copy only
 * while in fitting. EnabledState requires an active fitting view whose left memory index is at
 * most 3, with no CROS transmitter side set, and which supports mirror mode.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using System;

namespace Zenrovio.Inspire.Main
{
    public class MenuItem_Edit_CopyLTOR : ICommand
    {
        public void Action()
        {
            if (CurrentViewManager.Instance.IsInFitting)
            {
                CurrentViewManager.Instance.BoundFittingController.CopyLToR();
            }
        }

        public string DisplayString()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MENUTitle_Copy_Left_To_Right);
        }

        public int EnabledState()
        {
            var fittingView = AppController.Instance.ActiveView as IFittingView;
            if (fittingView != null)
            {
                // Example: index 4 or above disables the item; 0 to 3 pass on to the next checks.
                if (CurrentViewManager.Instance.BoundFittingController.Model.LeftContext.CurrentMemoryIndex > 3)
                {
                    return (int) EEnabledState.disabled;
                }
                // Any CROS transmitter side other than None disables copying.
                if (
                    CurrentViewManager.Instance.BoundFittingController.Model.CrosTransmitterSide !=
                    Hia.Audiology.Side.None)
                {
                    return (int) EEnabledState.disabled;
                }

                //mantis 470632
                if (fittingView.SupportsFeature(Framework.MVC.FittingFeatures.MirrorMode))
                {
                    return (int) EEnabledState.enabled;
                }
            }

            // Reached for a non-fitting view or a fitting view without mirror mode support.
            return (int) EEnabledState.disabled;
        }

        public int CheckedState()
        {
            return (int)ECheckedState.checkedOff;
        }

        public int RadioState()
        {
            return (int)ERadioState.visibleNotSelected;
        }
    }
}
