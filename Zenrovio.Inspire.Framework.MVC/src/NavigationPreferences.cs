/*
 * Picks the default fitting view and the default Expert Assistant view from the general-tab user
 * preferences. Each call reads the preferences through a newly created facade.
 */
using System;

using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Maps the general user preferences onto the fitting views that are shown by default.
    /// </summary>
    internal class NavigationPreferences
    {
        public static FittingViewType GetDefaultFittingViewFromUserPreferences(FittingCondition fittingCondition)
        {
            GeneralAccessUserPreferencesFacade preferences = new GeneralTabUserPreferencesFacade();
            FittingViewType viewType;
            // Preference values 0 and 3 both map to Audiometer, 1 maps to QuickFit, and 2 maps to
            // the condition's own advanced band view. Any other value throws, so a new preference
            // value needs a case here.
            switch (preferences.DefaultFittingScreenView)
            {
                case 0:
                    viewType = FittingViewType.Audiometer;
                    break;
                case 1:
                    viewType = FittingViewType.QuickFit;
                    break;
                case 2:
                    viewType = fittingCondition.AdvancedBandFittingViewType;
                    break;
                case 3:
                    viewType = FittingViewType.Audiometer;
                    break;
                default:
                    throw new Exception("New DefaultFittingScreenView was added, but no mapping was added to NavigationHandlerBase.GetDefaultFittingViewFromUserPreferences");
            }

            // A condition that disallows the audiometer as its default view falls back to
            // QuickFit. For example, a stored value of 3 gives Audiometer above and becomes
            // QuickFit here.
            if (fittingCondition != null && !fittingCondition.IsAudiometerAllowedAsDefaultView && viewType == FittingViewType.Audiometer)
            {
                viewType = FittingViewType.QuickFit;
            }
            return viewType;
        }

        public static FittingViewType GetDefaultExpertAssistantViewFromUserPreferences()
        {
            GeneralAccessUserPreferencesFacade preferences = new GeneralTabUserPreferencesFacade();
            if (!preferences.DefaultEAToAdvancedView)
            {
                return FittingViewType.ExpertAssistantStandard;
            }
            return FittingViewType.ExpertAssistantAdvanced;
        }
    }
}
