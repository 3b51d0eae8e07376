/*
 * Names the tabs of the user preferences dialog; values run from General at 0 to Configuration at
 * 13.
 */
namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    public enum UserPreferenceTab
    {
        General,
        Target,
        AutoRealEar,
        Auto,
        Shipping,
        DSLio,
        AudioFileManagement,
        Updates,
        Reports,
        Counseling,
        Renewal,
        Wireless,
        SubjectiveSpace,
        Configuration
    }
}
