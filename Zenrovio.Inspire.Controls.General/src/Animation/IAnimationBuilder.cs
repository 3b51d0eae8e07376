using System.Drawing;

namespace Zenrovio.Inspire.Controls.General.Animation
{
    /// <summary>
    /// Interface for animation builders. It should be clear that the AnimationSequenceState defines the content of the
    /// Animation.
    /// </summary>
    public interface IAnimationBuilder
    {
        /// <summary>
        /// May return null when no frames exist for the state.
        /// </summary>
        Image[] GetAnimationImages(AnimationSequenceState state, AnimationStyle animStyle);
    }
}
