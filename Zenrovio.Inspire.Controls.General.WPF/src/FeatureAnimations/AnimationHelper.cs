using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Zenrovio.Inspire.Controls.General.WPF.FeatureAnimations
{
    /// <summary>
    /// Animation Helper.
    /// </summary>
    public static class AnimationHelper
    {
        /// <summary>
        /// Gets the proper <see cref="Storyboard"/> from the host canvas' resources.
        /// </summary>
        /// <param name="hostCanvas">The host canvas.</param>
        /// <param name="storyBoardName">The storyBoardName.</param>
        /// <returns>Returns <see cref="Storyboard"/>.</returns>
        public static Storyboard GetStoryBoard(Canvas hostCanvas, string storyBoardName)
        {
            // TryFindResource returns null when no resource has the given name, so callers get
            // null instead of an exception. A resource that exists but is not a Storyboard makes
            // the cast throw.
            return (Storyboard)hostCanvas.TryFindResource(storyBoardName);
        }
    }
}
