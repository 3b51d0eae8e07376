using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Zenrovio.Hia.Audiology;
using System.Diagnostics.Contracts;
using System.Resources;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF.FeatureAnimations
{
    /// <summary>
    /// Interaction logic for SMNRDirectionalAnimation.xaml
    /// </summary>
    public partial class SMNRDirectionalAnimation
    {
        /// <summary>
        /// Stored instance of the storyboard currently being used to animate. We store it here incase we need to kill it at runtime.
        /// </summary>
        private Storyboard _storyboard;

        /// <summary>
        /// Initializes a new instance of the <see cref="SMNRDirectionalAnimation"/> class.
        /// </summary>
        public SMNRDirectionalAnimation()
        {
            // The empty storyboard set next means that a call to Clear before any Set... method
            // removes nothing.
            InitializeComponent();
            //need to create new storyboard so Clear works correctly
            _storyboard = new Storyboard();
        }

        public void SetDirectionalityPlusVisibility(Visibility visibility)
        {
            noisePath.Visibility = visibility;
        }
        /// <summary>
        /// This stops only the storyboard started by the most recent Set... call, and only on
        /// animationCanvas.
        /// </summary>
        public void Clear()
        {
            _storyboard.Remove(animationCanvas);
        }

        /// <summary>
        /// Sets the the animation to Omni.
        /// </summary>
        /// <param name="side">The Side.</param>
        public void SetOmni(Side side)
        {
            SetStoryboard("OmniStoryboard", GetColorForSide(side));

        }

        /// <summary>
        /// Sets the the animation to Directional.
        /// </summary>
        /// <param name="side">The Side.</param>
        public void SetDirectional(Side side)
        {
            SetStoryboard("DirectionalStoryboard", GetColorForSide(side));
        }

        /// <summary>
        /// Sets the the animation to Dynamic.
        /// </summary>
        /// <param name="side">The Side.</param>
        public void SetDynamic(Side side)
        {
            SetStoryboard("DynamicStoryboard", GetColorForSide(side));
        }

        /// <summary>
        /// Sets the the animation to Automatic Adaptive.
        /// </summary>
        /// <param name="side">The Side.</param>
        public void SetAutomaticAdaptive(Side side)
        {
            SetStoryboard("AutomaticAdaptiveStoryboard", GetColorForSide(side));
        }

        /// <summary>
        /// Any Side value other than Right, Left or Binaural gets Transparent, so the animation
        /// runs but cannot be seen.
        /// </summary>
        private Color GetColorForSide(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    return (Color) animationCanvas.Resources["RightStoryboardColor"];
                case Side.Left:
                    return (Color) animationCanvas.Resources["LeftStoryboardColor"];
                case Side.Binaural:
                    return (Color) animationCanvas.Resources["BinauralStoryboardColor"];
                default: 
                    return Colors.Transparent;
            }
        }

        private void SetStoryboard(string storyboardName, Color color)
        {
            // The previous storyboard is removed before the new one is assigned, because the field
            // is the only reference to it.
            Clear();

            _storyboard = CopyStoryboardWithColor(storyboardName, color);

            //Set new storyboard
            _storyboard.Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);        
        }

        /// <summary>
        /// The resource is cloned so the colour change does not alter the shared storyboard in the
        /// canvas resources.
        /// </summary>
        private Storyboard CopyStoryboardWithColor(string storyboardName, Color color)
        {
            Storyboard storyboard = ((Storyboard)animationCanvas.Resources[storyboardName]).Clone();

            // Only EasingColorKeyFrame values are recoloured, so other key frame types keep the
            // colours set in the XAML.
            var easingKeyframes = storyboard.Children.OfType<ColorAnimationUsingKeyFrames>().SelectMany(colorKeyframe => colorKeyframe.KeyFrames.OfType<EasingColorKeyFrame>());

            foreach (var easingKeyframe in easingKeyframes)
            {                
                easingKeyframe.Value = color;
            }

            // The value from Freeze must be set before this point, because a frozen storyboard
            // cannot be changed afterwards.
            storyboard.Freeze(); //freeze it no that we changed the color so we don't see a perf hit

            return storyboard;
        }
    }
}
