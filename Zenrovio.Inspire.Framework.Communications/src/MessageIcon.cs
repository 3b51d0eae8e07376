namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Enumeration to represent SysUI dialog icons.
    /// </summary>
    public enum MessageIcon
    {
        /// <summary>
        /// Error icon.
        /// </summary>
        Error,

        /// <summary>
        /// Warning icon.
        /// </summary>
        Warning,

        /// <summary>
        /// Exclamation icon.
        /// </summary>
        Exclamation,

        /// <summary>
        /// No icon.
        /// </summary>
        None
    }
}
