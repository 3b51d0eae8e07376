using System.Linq;

namespace Zenrovio.Inspire.Framework.CustomMessageCore
{
    /// <summary>
    /// Indicates why the CustomMessageBox was unloaded.
    /// </summary>
    public enum TimeoutResult
    {
        /// <summary>
        /// Timeout result was not set
        /// </summary>
        Default,

        /// <summary>
        /// The CustomMessageBox was unloaded from the
        /// cancel button.
        /// </summary>
        Cancel,

        /// <summary>
        /// The CustomMessageBox was unloaded from a timeout. This
        /// means that the timeout wait has occured.
        /// </summary>
        Timeout
    }
}
