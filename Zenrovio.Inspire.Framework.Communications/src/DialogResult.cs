namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// An enumeration used to indicate which dialog control was selected by the user.
    /// </summary>
    public enum DialogResult
    {
        /// <summary>
        /// A dialog control which was not selected by the user
        /// </summary>
        None = 0,

        /// <summary>
        /// The OK dialog control was selected by the user
        /// </summary>
        OK = 1,

        /// <summary>
        /// The Cancel dialog control was selected by the user
        /// </summary>
        Cancel = 2,

        /// <summary>
        /// The Abort dialog control was selected by the user
        /// </summary>
        Abort = 3,

        /// <summary>
        /// The Retry dialog control was selected by the user
        /// </summary>
        Retry = 4,

        /// <summary>
        /// The Ignore dialog control was selected by the user
        /// </summary>
        Ignore = 5,

        /// <summary>
        /// The Yes dialog control was selected by the user
        /// </summary>
        Yes = 6,

        /// <summary>
        /// The No dialog control was selected by the user
        /// </summary>
        No = 7
    }
}
