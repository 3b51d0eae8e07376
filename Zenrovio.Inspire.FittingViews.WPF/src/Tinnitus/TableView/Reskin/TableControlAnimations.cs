/*
 * Builds stepped WPF key-frame animations for fading, resizing star columns, collapsing or
 * expanding star rows, and fading the up-down controls in or out. Each key-frame builder walks a
 * value array and takes the matching entry of a parallel time array by index, so paired arrays
 * must have equal lengths. The frames are discrete, so values jump between steps with no
 * interpolation, and every call returns a new animation object.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Static class containing non-dynamically-configurable animations used by app.
    /// </summary>
    public static class TableControlAnimations
    {
        /// <summary>
        /// Opacity keyframe time values.
        /// </summary>
        public static readonly double[] _opacityIntervalsInSeconds = new double[7] { 0.0, 0.02, 0.04, 0.06, 0.08, 0.1, 0.12 };
        
        /// <summary>
        /// Opacity keyframe values corresponding to time values.
        /// </summary>
        public static readonly double[] _opacities = new double[7] { 0.0, 0.1, 0.35, 0.55, 0.75, 0.9, 1.0 };

        /// <summary>
        /// Opacity animation, fading in or out.
        /// </summary>
        public static DoubleAnimationUsingKeyFrames GetOpacityAnimation(bool fadein)
        {
            // The frame index idx reads the time array, and fade-out reads the opacity array
            // backwards: with fadein false, idx 0 gives 1.0 at 0 s and idx 6 gives 0.0 at 0.12 s.
            var opAnim = new DoubleAnimationUsingKeyFrames();
            var idx = 0;
            foreach (double op in _opacities)
            {
                opAnim.KeyFrames.Add(new DiscreteDoubleKeyFrame()
                {
                    Value = _opacities[fadein ? idx : (_opacities.GetLength(0) - idx - 1)],
                    KeyTime = KeyTime.FromTimeSpan(System.TimeSpan.FromSeconds(_opacityIntervalsInSeconds[idx]))
                });

                idx++;
            }

            return opAnim;
        }

        /// <summary>
        /// Star-lengths in order to effect column width adjustment (show/hide channel controls)
        /// </summary>
        private static double[] _starLengthMultipliers = new double[7] { 0.05, 0.15, 0.35, 0.6, 0.85, 0.95, 1.0 };

        /// <summary>
        /// Time intervals in order to effect column width adjustment.
        /// </summary>
        private static double[] _colWidthAnimationSecs = new double[7] { 0, 0.02, 0.04, 0.06, 0.08, 0.1, 0.12 };

        /// <summary>
        /// Column width animation
        /// </summary>
        public static ObjectAnimationUsingKeyFrames GetColumnWidthChangeAnimation(double oldWidth, double newWidth)
        {
            // Each frame is oldWidth plus a share of delta; for old 1 and new 3, delta 2 gives
            // 1.1, 1.3, 1.7, 2.2, 2.7, 2.9 and 3.0 over 0.12 s, so the first frame already moves
            // 5% of the way.
            var delta = newWidth - oldWidth;
            var wAnim = new ObjectAnimationUsingKeyFrames();

            var idx = 0;
            foreach (var sl in _starLengthMultipliers)
            {
                wAnim.KeyFrames.Add(new DiscreteObjectKeyFrame(new GridLength(oldWidth + (delta * sl), GridUnitType.Star),
                    KeyTime.FromTimeSpan(System.TimeSpan.FromSeconds(_colWidthAnimationSecs[idx]))));

                idx++;
            }

            return wAnim;
        }

        private static double[] _hideRowStarLengths = new double[7] { 0.97, 0.92, 0.82, 0.6, 0.35, 0.06, 0.0 };
        private static double[] _hideRowSecs = new double[7] { 0, 0.02, 0.04, 0.06, 0.08, 0.1, 0.12 };

        /// <summary>
        /// The star heights are fixed values falling from 0.97 to 0 over 0.12 s, independent of the
        /// row's current height, so a row sized other than 1* jumps to 0.97* at the first frame.
        /// </summary>
        public static ObjectAnimationUsingKeyFrames GetHideRowAnimation()
        {
            var rowHeightAnim = new ObjectAnimationUsingKeyFrames();

            var idx = 0;
            foreach (var sl in _hideRowStarLengths)
            {
                rowHeightAnim.KeyFrames.Add(new DiscreteObjectKeyFrame(new GridLength(sl, GridUnitType.Star),
                    KeyTime.FromTimeSpan(System.TimeSpan.FromSeconds(_hideRowSecs[idx]))));

                ++idx;
            }

            return rowHeightAnim;
        }

        private static double[] _showRowStarLengths = new double[7] { 0.03, 0.08, 0.18, 0.4, 0.65, 0.94, 1.0 };
        private static double[] _showRowSecs = new double[] { 0, 0.03, 0.06, 0.09, 0.12, 0.15, 0.18 };

        /// <summary>
        /// Mirrors the hide animation, rising from 0.03* to 1*, but over 0.18 s, so showing a row
        /// takes longer than hiding it.
        /// </summary>
        public static ObjectAnimationUsingKeyFrames GetShowRowAnimation()
        {
            var rowHeightAnim = new ObjectAnimationUsingKeyFrames();

            var idx = 0;
            foreach (var sl in _showRowStarLengths)
            {
                rowHeightAnim.KeyFrames.Add(new DiscreteObjectKeyFrame(new GridLength(sl, GridUnitType.Star),
                    KeyTime.FromTimeSpan(System.TimeSpan.FromSeconds(_showRowSecs[idx]))));

                ++idx;
            }

            return rowHeightAnim;
        }

        /// <summary>
        /// The duration is in milliseconds; HoldEnd keeps the opacity at 0 after completion until
        /// another animation replaces it on the property.
        /// </summary>
        public static DoubleAnimation GetHideUpDownControlAnimation(double duration = 500.0)
        {
            return new DoubleAnimation()
            {
                FillBehavior = FillBehavior.HoldEnd,
                Duration = new System.Windows.Duration(System.TimeSpan.FromMilliseconds(duration)),
                From = 1.0,
                To = 0.0
            };
        }

        public static DoubleAnimation GetShowUpDownControlAnimation()
        {
            return new DoubleAnimation()
            {
                FillBehavior = FillBehavior.HoldEnd,
                Duration = new System.Windows.Duration(System.TimeSpan.FromMilliseconds(150)),
                From = 0.0,
                To = 1.0
            };
        }
    }
}
