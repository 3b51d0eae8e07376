namespace Zenrovio.Inspire.Cloud.Remoting
{
    /// <summary>
    /// Success is the default value, so an InspireLaunchResult left unset reads as success.
    /// </summary>
    public enum InspireLaunchResult
    {
        Success,
        UnknownFailure,
        LaunchDenied,
        RequestAlreadyOpen,
        NoInspireRunning,
        // Other-version names that 063 uses; no file gives their meaning or values.
        InspireIsBusy,
        RequestAlreadyModified,
    }
}
