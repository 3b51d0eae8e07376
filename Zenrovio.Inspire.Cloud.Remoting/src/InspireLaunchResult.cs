/*
 * Outcomes of asking Inspire to launch a fitting; Success is zero, the default value.
 */
namespace Zenrovio.Inspire.Cloud.Remoting
{
    public enum InspireLaunchResult
    {
        Success,
        UnknownFailure,
        LaunchDenied,
        RequestAlreadyOpen,
        NoInspireRunning,
        // Names that Zenrovio.Inspire.Main uses.
        InspireIsBusy,
        RequestAlreadyModified,
    }
}
