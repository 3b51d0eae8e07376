/*
 * Plays one looping storyboard on animationCanvas that can be started, paused and resumed. The
 * first Start begins the storyboard; later Starts resume it from where Stop paused it.
 */
namespace Zenrovio.Inspire.Controls.General.WPF.FeatureAnimations
{
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Shared.Controls.WPF;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for MechanicalAnimation.xaml
    /// </summary>
    public partial class MechanicalAnimation : System.Windows.Controls.Viewbox, IWpfAnimation
    {
        #region Data members
        /// <summary>
        /// _isAnimating makes repeated Start or Stop calls no-ops. _hasStoryboardBeenBegun
        /// separates the first Begin from later Resume calls.
        /// </summary>
        bool _isAnimating;
        bool _hasStoryboardBeenBegun;
        #endregion

        #region Construction, Initialization, Destruction

        public MechanicalAnimation()
        {
            InitializeComponent();
        }

        #endregion

        #region Public methods

        public void Start()
        {
            if (!_isAnimating)
            {
                // Resume and Pause only affect a storyboard that was begun as controllable on this
                // canvas. That is why the first call uses Begin with true.
                if (!_hasStoryboardBeenBegun)
                {
                    _hasStoryboardBeenBegun = true;
                    AnimationHelper.GetStoryBoard(animationCanvas, "animationCanvasAnimationStoryboard").Begin(animationCanvas, true);
                }
                else
                {
                    AnimationHelper.GetStoryBoard(animationCanvas, "animationCanvasAnimationStoryboard").Resume(animationCanvas);
                }

                _isAnimating = true;
            }
        }

        /// <summary>
        /// Pauses rather than stops, so the next Start continues from the same frame instead of
        /// restarting.
        /// </summary>
        public void Stop()
        {
            if (_isAnimating)
            {
                AnimationHelper.GetStoryBoard(animationCanvas, "animationCanvasAnimationStoryboard").Pause(animationCanvas);
                _isAnimating = false;
            }
        }

        #endregion
    }
}
