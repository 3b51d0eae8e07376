namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Unknown is zero, so an error code left unset reads as Unknown.
    /// </summary>
    public enum RemoteProgrammerError
    {
        Unknown = 0,
        ProgrammerNotResponding,
        ServerTimeout,
        HostTimeout,
        HostNotAvailable,
        ProgrammerInUse,
        NoProgrammingServerAvailable,
        InitiateProgrammingSessionDenied,
        InitiateProgrammingSessionCancelled,
        RpcError,
        SessionNotEstablished,
        IncompatibleHostVersion,
        IncompatibleClientVersion,
        BadPassword,
        HostDisconnected,
        // Names that 063 uses, numbered after every other member.
        AccessIsForbidden = 20,
        DeviceUnsupported = 21,
        PackageNotAvailable = 22,
        // The programmer's session is held by another user: the remote admin channel reports it as ProgrammerInUse.
        ProgrammerBeingUsed = ProgrammerInUse,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        BlockedIP = 15,
        SchedulerNotSynchronised = 16,
        ConnectionFailed = 17,
        RequestParsingError = 18,
        RequestInternationalisationError = 19,
    }
}
