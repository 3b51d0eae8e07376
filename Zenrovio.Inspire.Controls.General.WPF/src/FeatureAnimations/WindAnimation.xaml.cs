/*
 * Runs a WPF storyboard on the canvas on demand: the first Start begins it, later Starts resume
 * it, and Stop pauses it; two flags make repeated calls no-ops.
 */
using System.Runtime.CompilerServices;

namespace Zenrovio.Inspire.Controls.General.WPF.FeatureAnimations
{
    public partial class WindAnimation : IWpfAnimation
    {
        private bool _isAnimating;
        /// <summary>
        /// Tells the first Start, which must Begin the storyboard, apart from later ones, which
        /// only Resume it.
        /// </summary>
        private bool _hasStoryboardBeenBegun;
        public WindAnimation()
        {
            this.InitializeComponent();
        }
        public void Start()
        {
            if (!_isAnimating)
            {
                if (!_hasStoryboardBeenBegun)
                {
                    _hasStoryboardBeenBegun = true;
                    // Passing true makes the storyboard controllable, which the later Pause and
                    // Resume on the same canvas need.
                    AnimationHelper.GetStoryBoard(animationCanvas, "animationCanvasAnimationStoryboard").Begin(animationCanvas, true);
                }
                else
                {
                    AnimationHelper.GetStoryBoard(animationCanvas, "animationCanvasAnimationStoryboard").Resume(animationCanvas);
                }
                _isAnimating = true;
            }
        }
        public void Stop()
        {
            if (_isAnimating)
            {
                AnimationHelper.GetStoryBoard(animationCanvas, "animationCanvasAnimationStoryboard").Pause(animationCanvas);
                _isAnimating = false;
            }
        }
    }
}
