namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
    /// <summary>
    /// Available states for a remote programmer server.
    /// </summary>
    public enum RemoteProgrammerStatus
    {
        /// <summary>
        /// Unknown server state.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Server is available for programming.
        /// </summary>
        Available,

        /// <summary>
        /// Server is in use, and is not available to other clients.
        /// </summary>
        InUse,

        /// <summary>
        /// Server is already part of an active programming session.
        /// </summary>
        Connected,
    }
}
