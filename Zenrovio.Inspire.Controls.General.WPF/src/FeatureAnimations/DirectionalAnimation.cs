/*
 * Drives a two-sided directionality graphic by starting and stopping storyboards kept in
 * animationCanvas.Resources and by reshaping and hiding the named elements from the XAML. Each
 * side keeps a flag for whether its dynamic animation is running. StartRightSide, StopRightSide,
 * StartLeftSide and StopLeftSide use both flags to choose between the right-only, left-only and
 * binaural dynamic storyboards. The directionality-mode setters change the green pie slice and
 * stop that side's dynamic animation. CurrentSide hides one side and clips the center highlight.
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
    using System.Windows.Media;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for DirectionalAnimation.xaml
    /// </summary>
    public partial class DirectionalAnimation : System.Windows.Controls.Viewbox
    {
        #region Data members
        /// <summary>
        /// When both flags are true, the binaural dynamic storyboard is running in place of either
        /// single-side one. When exactly one flag is true, that side's own dynamic storyboard is
        /// running.
        /// </summary>
        bool _isRightSideAnimating;
        bool _isLeftSideAnimating;

        /// <summary>
        /// Both modes start as Dynamic, and their setters only act on a change of value. Until some
        /// other mode is assigned, the pie slices keep the geometry the XAML gives them.
        /// </summary>
        DirectionalityMode _rightSideDirectionalityMode = DirectionalityMode.Dynamic;
        DirectionalityMode _leftSideDirectionalityMode = DirectionalityMode.Dynamic;
        /// <summary>
        /// Starts as Binaural, and the setter only acts on a change of value. Until another side is
        /// assigned, visibility and clipping stay as the XAML defines them.
        /// </summary>
        Zenrovio.Hia.Audiology.Side _currentSide = Zenrovio.Hia.Audiology.Side.Binaural;

        #endregion

        #region Construction, Initialization, Destruction

        public DirectionalAnimation()
        {
            InitializeComponent();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Begins the storyboard as controllable with SnapshotAndReplace, so it replaces any
        /// current animations on the properties it targets instead of queuing behind them. This
        /// method and the eight others like it leave the side flags unchanged.
        /// </summary>
        public void ClearRight()
        {
            ((Storyboard)animationCanvas.Resources["clearRightStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
        }

        public void StartRightOmniToDirectional()
        {
            ((Storyboard)animationCanvas.Resources["rightOmniToDirectionalStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
        }

        public void StartRightDirectionalToOmni()
        {
            ((Storyboard)animationCanvas.Resources["rightDirectionalToOmniStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
        }

        public void ClearLeft()
        {
            ((Storyboard)animationCanvas.Resources["clearLeftStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
        }

        public void StartLeftOmniToDirectional()
        {
            ((Storyboard)animationCanvas.Resources["leftOmniToDirectionalStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
        }

        public void StartLeftDirectionalToOmni()
        {
            ((Storyboard)animationCanvas.Resources["leftDirectionalToOmniStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
        }

        /// <summary>
        /// The binaural variants follow the same pattern, using the storyboards keyed for both
        /// sides.
        /// </summary>
        public void ClearBinaural()
        {
            ((Storyboard)animationCanvas.Resources["clearBinauralStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
        }

        public void StartBinauralOmniToDirectional()
        {
            ((Storyboard)animationCanvas.Resources["binauralOmniToDirectionalStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
        }

        public void StartBinauralDirectionalToOmni()
        {
            ((Storyboard)animationCanvas.Resources["binauralDirectionalToOmniStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
        }

        /// <summary>
        /// Does nothing if the right side is already animating. For example, if only the left side
        /// is running, this removes leftDynamicStoryboard and begins binauralDynamicStoryboard, and
        /// both flags end up true.
        /// </summary>
        public void StartRightSide()
        {
            if (!_isRightSideAnimating)
            {
                // Reset the directionality mode
                RightSideDirectionalityMode = DirectionalityMode.Dynamic;

                // If the left side is not animating, animate the right
                if (!_isLeftSideAnimating)
                {
                    // Begin the right side only dynamic storyboard
                    ((Storyboard)animationCanvas.Resources["rightDynamicStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
                }
                else // If both sides are animating, animate both sides
                {
                    // Stop the left side only dynamic storyboard
                    ((Storyboard)animationCanvas.Resources["leftDynamicStoryboard"]).Remove(animationCanvas);

                    // Begin the binaural dynamic storyboard
                    ((Storyboard)animationCanvas.Resources["binauralDynamicStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
                }

                // The flag is set only after the storyboards are swapped. The branch choice above
                // depends on the old values of both flags.
                _isRightSideAnimating = true;
            }
        }

        /// <summary>
        /// Does nothing if the right side is not animating. If both sides were running, the
        /// binaural storyboard is removed and leftDynamicStoryboard is begun again, restarting from
        /// its start, so the left side keeps animating alone.
        /// </summary>
        public void StopRightSide()
        {
            if (_isRightSideAnimating)
            {
                // If the left side is not animating, stop animating
                if (!_isLeftSideAnimating)
                {
                    // End the right side only dynamic storyboard
                    ((Storyboard)animationCanvas.Resources["rightDynamicStoryboard"]).Remove(animationCanvas);
                }
                else // If both sides are animating, stop animating the right side
                {
                    // End the binaural dynamic storyboard
                    ((Storyboard)animationCanvas.Resources["binauralDynamicStoryboard"]).Remove(animationCanvas);

                    // Leave the left side animating
                    ((Storyboard)animationCanvas.Resources["leftDynamicStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
                }

                _isRightSideAnimating = false;
            }
        }

        /// <summary>
        /// Mirrors StartRightSide with the sides swapped: it resets the left mode through its
        /// setter, then starts either the left-only or the binaural storyboard.
        /// </summary>
        public void StartLeftSide()
        {
            if (!_isLeftSideAnimating)
            {
                // Reset the directionality mode
                LeftSideDirectionalityMode = DirectionalityMode.Dynamic;

                // If the right side is not animating, animate the left
                if (!_isRightSideAnimating)
                {
                    // Begin the left side only dynamic storyboard
                    ((Storyboard)animationCanvas.Resources["leftDynamicStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
                }
                else // If both sides are animating, animate both sides
                {
                    // Stop the right side only dynamic storyboard
                    ((Storyboard)animationCanvas.Resources["rightDynamicStoryboard"]).Remove(animationCanvas);

                    // Begin the binaural dynamic storyboard
                    ((Storyboard)animationCanvas.Resources["binauralDynamicStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
                }

                _isLeftSideAnimating = true;
            }
        }

        /// <summary>
        /// Mirrors StopRightSide. If both sides were running, it hands the animation back to
        /// rightDynamicStoryboard.
        /// </summary>
        public void StopLeftSide()
        {
            if (_isLeftSideAnimating)
            {
                // If the right side is not animating, stop animating
                if (!_isRightSideAnimating)
                {
                    // End the left side only dynamic storyboard
                    ((Storyboard)animationCanvas.Resources["leftDynamicStoryboard"]).Remove(animationCanvas);
                }
                else // If both sides are animating, stop animating the left side
                {
                    // End the binaural dynamic storyboard
                    ((Storyboard)animationCanvas.Resources["binauralDynamicStoryboard"]).Remove(animationCanvas);

                    // Leave the right side animating
                    ((Storyboard)animationCanvas.Resources["rightDynamicStoryboard"]).Begin(animationCanvas, HandoffBehavior.SnapshotAndReplace, true);
                }

                _isLeftSideAnimating = false;
            }
        }

        #endregion

        #region Public properties
        #region Public DirectionalityMode properties

        /// <summary>
        /// Reassigning the current value does nothing. Dynamic gives a 180-degree slice rotated to
        /// 270. Directional narrows the slice to 20 degrees at 110. Omni returns to 180/270.
        /// Assigning Dynamic does not start an animation; only StartRightSide does that.
        /// </summary>
        public DirectionalityMode RightSideDirectionalityMode
        {
            get { return _rightSideDirectionalityMode; }
            set
            {
                if (_rightSideDirectionalityMode != value)
                {
                    _rightSideDirectionalityMode = value;

                    if (value == DirectionalityMode.Dynamic)
                    {
                        rightGreenPieSlice.Angle = 180;
                        rightGreenPieSlice.RotationAngle = 270;
                    }
                    else if (value == DirectionalityMode.Directional)
                    {
                        rightGreenPieSlice.Angle = 20;
                        rightGreenPieSlice.RotationAngle = 110;

                        // Directional and Omni both end any running right-side dynamic animation.
                        // StopRightSide is a no-op when the right side is not animating.
                        StopRightSide();
                    }
                    else if (value == DirectionalityMode.Omni)
                    {
                        rightGreenPieSlice.Angle = 180;
                        rightGreenPieSlice.RotationAngle = 270;

                        StopRightSide();
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme as the right side, except RotationAngle stays 90 in all three modes and only
        /// Angle changes between 180 and 20.
        /// </summary>
        public DirectionalityMode LeftSideDirectionalityMode
        {
            get { return _leftSideDirectionalityMode; }
            set
            {
                if (_leftSideDirectionalityMode != value)
                {
                    _leftSideDirectionalityMode = value;

                    if (value == DirectionalityMode.Dynamic)
                    {
                        leftGreenPieSlice.Angle = 180;
                        leftGreenPieSlice.RotationAngle = 90;
                    }
                    else if (value == DirectionalityMode.Directional)
                    {
                        leftGreenPieSlice.Angle = 20;
                        leftGreenPieSlice.RotationAngle = 90;

                        // Ends any running left-side dynamic animation. If the right side was also
                        // animating, it continues with its own storyboard.
                        StopLeftSide();
                    }
                    else if (value == DirectionalityMode.Omni)
                    {
                        leftGreenPieSlice.Angle = 180;
                        leftGreenPieSlice.RotationAngle = 90;

                        StopLeftSide();
                    }
                }
            }
        }
        #endregion

        #region Public Side properties

        /// <summary>
        /// The setter only reacts to a change of value. It controls which side's gray path and
        /// green slice are shown, and how the center highlight is clipped.
        /// </summary>
        public Zenrovio.Hia.Audiology.Side CurrentSide
        {
            get { return _currentSide; }
            set
            {
                if (_currentSide != value)
                {
                    _currentSide = value;

                    // Left, Right and Binaural show both sides and remove the clip. LeftOnly hides
                    // the left elements and clips the ellipse with rightSideClipGeometry;
                    // RightOnly does the reverse. Side values not listed leave the visuals as they
                    // were.
                    switch (_currentSide)
                    {
                        case Zenrovio.Hia.Audiology.Side.Left:
                        case Zenrovio.Hia.Audiology.Side.Right:
                        case Zenrovio.Hia.Audiology.Side.Binaural:
                            rightGrayPath.Visibility = Visibility.Visible;
                            rightGreenPieSlice.Visibility = Visibility.Visible;
                            leftGrayPath.Visibility = Visibility.Visible;
                            leftGreenPieSlice.Visibility = Visibility.Visible;
                            centerHighlightEllipse.Clip = null;
                            break;

                        case Zenrovio.Hia.Audiology.Side.LeftOnly:
                            rightGrayPath.Visibility = Visibility.Visible;
                            rightGreenPieSlice.Visibility = Visibility.Visible;
                            leftGrayPath.Visibility = Visibility.Hidden;
                            leftGreenPieSlice.Visibility = Visibility.Hidden;
                            centerHighlightEllipse.Clip = (Geometry)animationCanvas.Resources["rightSideClipGeometry"];
                            break;

                        case Zenrovio.Hia.Audiology.Side.RightOnly:
                            rightGrayPath.Visibility = Visibility.Hidden;
                            rightGreenPieSlice.Visibility = Visibility.Hidden;
                            leftGrayPath.Visibility = Visibility.Visible;
                            leftGreenPieSlice.Visibility = Visibility.Visible;
                            centerHighlightEllipse.Clip = (Geometry)animationCanvas.Resources["leftSideClipGeometry"];
                            break;
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
