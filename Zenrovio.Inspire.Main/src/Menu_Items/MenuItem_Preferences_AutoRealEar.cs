/*
 * Specializes the preferences menu item for AutoRealEar. It supplies the AutoRealEar tab as
 * ActiveTab and the wizard header text as its label, and it removes itself outside full mode.
 */
using System;
using System.Text;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf;
using Zenrovio.Inspire.Framework.MVC;
using System.Windows;

namespace Zenrovio.Inspire.Main.Menu_Items
{
    public class MenuItem_Preferences_AutoRealEar : MenuItem_Preferences
    {
        public override String DisplayString()
        {
            return UITranslator.GetString(InspireStringKeys.AutoRealEar_WizardHeaderText1);
        }

        protected override UserPreferenceTab ActiveTab
        {
            get
            {
                return UserPreferenceTab.AutoRealEar;
            }
        }

        /// <summary>
        /// Outside full mode the item is removed rather than disabled.
        /// </summary>
        public override int RemovedState()
        {
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return ((int)MenuStateEnum.Removed);
            }

            return ((int)MenuStateEnum.Keep);
        }
    }
}
