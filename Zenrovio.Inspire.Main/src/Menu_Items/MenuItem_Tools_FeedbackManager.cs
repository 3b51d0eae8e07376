/*
 * Exposes a Tools menu command that delegates to AFINavigationCommand. Action runs it, and
 * EnabledState asks it whether it can run; each call uses a new instance with a null parameter.
 * The item is removed when BirthDateManager reports that FBC initialization is unsupported.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Menu_Items;

namespace Zenrovio.Inspire.Main.Menu_Items
{
    public class MenuItem_Tools_FeedbackManager : IRemovableCommand
    {
        public void Action()
        {
            AFINavigationCommand executor = new AFINavigationCommand();            
            executor.Execute(null);
        }

        public string DisplayString()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.HelpMenu_FittingDataMgr);
        }

        public int EnabledState()
        {
            // A fresh command is created for each query, so the enabled state reflects whatever
            // CanExecute sees at that moment.
            AFINavigationCommand executor = new AFINavigationCommand();
            if (!executor.CanExecute(null))
            {
               return ((int)MenuStateEnum.UncheckedDisabled);
            }
            return ((int)MenuStateEnum.UncheckedEnabled);         
        }

        public int CheckedState()
        {
            return ((int)MenuStateEnum.UncheckedDisabled);
        }

        public int RadioState()
        {
            return ((int)MenuStateEnum.UncheckedDisabled);
        }

        public int RemovedState()
        {
            if(!BirthDateManager.IsFBCInitializationSupported)
            {
                return ((int)MenuStateEnum.Removed);
            }

            return ((int)MenuStateEnum.Keep);
        }
    }
}
