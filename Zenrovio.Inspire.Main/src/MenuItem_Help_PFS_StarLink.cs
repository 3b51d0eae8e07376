/*
 * Menu command that records a tracking event and then opens, in the default browser, the on-demand
 * URL held in user preferences. It is enabled only while an internet connection is reported, and
 * MenuManager decides whether it appears at all.
 */
using System;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Main
{
    using GlobalResources = Zenrovio.Inspire.Framework.GlobalResources;
    public class MenuItem_Help_PFS_StarLink : IRemovableCommand
    {
        public void Action()
        {
            OnDemandUserPreferencesFacade onDemandSettings = new OnDemandUserPreferencesFacade();
            // Tracking is recorded before the browser launch, so it is logged even if the launch
            // fails.
            DataTracking.TrackData.AudiologyOnDemandLaunched();
            WebHelper.LaunchDefaultBrowser(onDemandSettings.OnDemandUrl);
        }

        public string DisplayString()
        {
            return GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.StarLink);
        }

        public int EnabledState()
        {
            return WebHelper.IsConnectedToInternet ? (int)MenuCommandState.MF_ENABLED : 0;
        }

        public int CheckedState()
        {
            return (int)MenuCommandState.MF_UNCHECKED;
        }

        public int RadioState()
        {
            return (int)MenuCommandState.MF_UNCHECKED;
        }

        public int RemovedState()
        {
            // The item is kept in the menu only when MenuManager says the on-demand entry should
            // show.
            if(!MenuManager.ShouldShowAudiologyOnDemand())
            {
                return (int)MenuCommandState.MF_REMOVED;
            }
            return (int)MenuCommandState.MF_DISABLED;
        }
    }
}
