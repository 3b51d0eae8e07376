/*
 * Close menu command that is always enabled and never checked; when run, it asks the view of the
 * main InspireController to close its parent window.
 */
using System;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    public class MenuItem_File_Close : ICommand
    {
        public MenuItem_File_Close()
        {
        }

        public string DisplayString()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MENUTitle_Close);
        }

        public int EnabledState()
        {
            return (int)EEnabledState.enabled;
        }

        public int CheckedState()
        {
            return (int)ECheckedState.checkedOff;
        }

        public int RadioState()
        {
            return (int)ERadioState.visibleNotSelected;
        }

        public void Action()
        {
            // Goes through the InspireController singleton rather than the active view.
            InspireController.Instance.View.CloseParentWindow();
        }
    }
}
