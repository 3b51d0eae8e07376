/*
 * Builds the WPF animations used by the fine-tuning tables: opacity fades, star-unit column width
 * changes, row hide and show, and up/down control fades. The key-frame methods pair a value array
 * with a time array of equal length and add one discrete key frame per entry, so values jump in
 * steps rather than interpolate. Each call returns a new animation object.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
  /// <summary>
  /// Animations used by the fine tuning table controls.
  /// </summary>
  public static class TableControlAnimations
  {
    // Animation Stuff
    public static readonly double[] _opacityIntervalsInSeconds = { 0, 0.020, 0.040, 0.060, 0.080, 0.100, 0.120 };
    /// <summary>
    /// Paired by index with _opacityIntervalsInSeconds, so both arrays must keep the same length;
    /// seven entries give a 120 ms fade in 20 ms steps.
    /// </summary>
    public static readonly double[] _opacities = { 0, 0.100, 0.350, 0.550, 0.75, 0.90, 1.0 };


    /// <summary>
    /// With fadein, _opacities is walked forward; otherwise the index Length - i - 1 reverses it
    /// while the times still run forward. Example with fadein false: i = 0 gives opacity 1.0 at 0
    /// s, and i = 6 gives 0 at 0.12 s.
    /// </summary>
    public static DoubleAnimationUsingKeyFrames GetOpacityAnimation(bool fadein)
    {
      var opacityAnimation = new DoubleAnimationUsingKeyFrames();
      int i = 0;
      foreach (double opacity in _opacities)
      {
        opacityAnimation.KeyFrames.Add(new DiscreteDoubleKeyFrame
        {
          Value = _opacities[fadein ? i : _opacities.GetLength(0) - i - 1],
          KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(_opacityIntervalsInSeconds[i]))
        });
        i++;
      }
      return opacityAnimation;
    }

    private static double[] _starLengthMultipliers = { .05, .15, .35, .6, .85, .95, 1.0 };
    private static double[] _colWidthAnimationSecs = { 0, 0.020, 0.040, 0.060, 0.080, 0.100, 0.120 };

    /// <summary>
    /// Moves a star width from oldWidth toward newWidth by fixed fractions of the change. Example:
    /// oldWidth 1 and newWidth 3 give 1.1, 1.3, 1.7, 2.2, 2.7, 2.9 and 3.0 star in 20 ms steps. No
    /// FillBehavior is set, so the default HoldEnd keeps the final width.
    /// </summary>
    public static ObjectAnimationUsingKeyFrames GetColumnWidthChangeAnimation(double oldWidth, double newWidth)
    {
      double columnWidthChange = newWidth - oldWidth;
      var columnWidthAnimation = new ObjectAnimationUsingKeyFrames();
      int index = 0;
      foreach (double starLengthMultiplier in _starLengthMultipliers)
      {
        columnWidthAnimation.KeyFrames.Add(new DiscreteObjectKeyFrame(
          new GridLength(oldWidth + columnWidthChange*starLengthMultiplier, GridUnitType.Star),
          KeyTime.FromTimeSpan(TimeSpan.FromSeconds(_colWidthAnimationSecs[index]))));
        index++;
      }
      return columnWidthAnimation;
    }

    private static double[] _hideRowStarLengths = { 0.97, 0.92, 0.82, 0.6, 0.35, 0.06, 0 };
    private static double[] _hideRowSecs = { 0, 0.020, 0.040, 0.060, 0.080, 0.100, 0.120 };

    /// <summary>
    /// Steps a row from 0.97 star down to 0 over 120 ms; FillBehavior.Stop drops the animated value
    /// at the end, so the row's own Height sets its final size.
    /// </summary>
    public static ObjectAnimationUsingKeyFrames GetHideRowAnimation()
    {
      var hideRowAnimation = new ObjectAnimationUsingKeyFrames {FillBehavior = FillBehavior.Stop};
      int index = 0;
      foreach (double hideRowStarLength in _hideRowStarLengths)
      {
        hideRowAnimation.KeyFrames.Add(new DiscreteObjectKeyFrame(
          new GridLength(hideRowStarLength, GridUnitType.Star),
          KeyTime.FromTimeSpan(TimeSpan.FromSeconds(_hideRowSecs[index]))));
        index++;
      }
      return hideRowAnimation;
    }

    private static double[] _showRowStarLengths = { 0.03, 0.08, 0.18, 0.4, 0.65, 0.94, 1.0 };
    private static double[] _showRowSecs = { 0, 0.030, 0.060, 0.090, 0.120, 0.150, 0.180 };

    /// <summary>
    /// Steps a row from 0.03 star up to 1.0 over 180 ms, slower than hiding, with the same Stop
    /// fill behavior.
    /// </summary>
    public static ObjectAnimationUsingKeyFrames GetShowRowAnimation()
    {
      var showRowAnimation = new ObjectAnimationUsingKeyFrames {FillBehavior = FillBehavior.Stop};
      int index = 0;
      foreach (double showRowStarLength in _showRowStarLengths)
      {
        showRowAnimation.KeyFrames.Add(new DiscreteObjectKeyFrame(
          new GridLength(showRowStarLength, GridUnitType.Star),
          KeyTime.FromTimeSpan(TimeSpan.FromSeconds(_showRowSecs[index]))));
        index++;
      }
      return showRowAnimation;
    }

    /// <summary>
    /// The duration is in milliseconds; From is fixed at 1.0, so each call restarts the fade from
    /// fully visible.
    /// </summary>
    public static DoubleAnimation GetHideUpDownControlAnimation(double duration = 500d)
    {
      return new DoubleAnimation
               {
                 FillBehavior = FillBehavior.HoldEnd,
                 Duration = new Duration(TimeSpan.FromMilliseconds(duration)),
                 From = 1.0,
                 To = 0
               };
    }

    /// <summary>
    /// Fixed 150 ms fade from 0 to 1; only the hide animation takes a duration argument.
    /// </summary>
    public static DoubleAnimation GetShowUpDownControlAnimation()
    {
      return new DoubleAnimation
               {
                 FillBehavior = FillBehavior.HoldEnd,
                 Duration = new Duration(TimeSpan.FromMilliseconds(150)),
                 From = 0.0,
                 To = 1.0
               };
    }
  }
}
