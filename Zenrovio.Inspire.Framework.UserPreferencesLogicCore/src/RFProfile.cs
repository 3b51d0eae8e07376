/*
 * Declares a provider contract for the current RF profile locale, the two SharcEnvironment modes
 * and the RFProfileLocales values.
 */
namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    public interface ICurrentRFProfileProvider
    {
        RFProfileLocales CurrentRFLocale { get; }
    }

    public enum SharcEnvironment 
    { 
        // Automatic recovery / Automatic discovery
        AutomaticDiscoveryAndRecovery, 

        // Manual recovery / Manual discovery
        ManualDiscoveryAndRecovery,
    }

    /// <summary>
    /// Values are saved by member name and read back with Enum.Parse, so renaming a member makes
    /// previously saved names fail to parse.
    /// </summary>
    public enum RFProfileLocales
    {
        Automatic,
        Australia,
        Brazil,
        Canada,
        Colombia,
        Europe,
        Korea,
        Mexico,
        Philippines,
        SouthAfrica,
        Thailand,
        US,
        India,
        None,
        NeutralSuperProfile
    }
}
