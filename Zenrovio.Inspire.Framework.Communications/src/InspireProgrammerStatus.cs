namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// The programmer status as reported by conan.
    /// </summary>
    public enum InspireProgrammerStatus
    {
        /// <summary>
        /// There is a problem with the programmer connection, the programmer is connected but
        /// not ready.
        /// </summary>
        ConnectedButNotReady,

        /// <summary>
        /// The programmer is connected and ready for use.
        /// </summary>
        Ready,

        /// <summary>
        /// The programmer is not connected.
        /// </summary>
        NotConnected,

        /// <summary>
        /// The programmer is in an error state.
        /// </summary>
        Error,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        SearchForSharedSession
    }
}
