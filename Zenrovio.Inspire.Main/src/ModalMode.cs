namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// An enumeration of types of modal behavior
    /// </summary>
    public enum ModalMode
    {
        /// <summary>
        /// Indicates that no mode is active.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Indicates async modal mode (non-blocking).
        /// </summary>
        AsyncModal
    }
}
