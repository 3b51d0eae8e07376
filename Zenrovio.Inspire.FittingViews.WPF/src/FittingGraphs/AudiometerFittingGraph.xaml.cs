/*
 * Turns mouse input on the audiometer graph into edits of the in-situ curve held by the
 * FittingGraphViewModel in DataContext. The wheel steps the curve through HandleUpArrow or
 * HandleDownArrow. A left or right press instead converts the cursor to a frequency and level,
 * snaps both, and passes the point to UpdatePointOnPrimaryInSituCurve. Every handler first bails
 * out while talking to the patient or in a memory-only cloud fitting, and each change is repeated
 * on the opposite side's manager unless the CROS transmitter side is ipsilateral or that manager
 * is null.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using Zenrovio.Hia.Audiology;
  using Zenrovio.Inspire.Framework.FittingLogicCore;
  using Zenrovio.Inspire.FittingViews.WPF;
  using Zenrovio.Inspire.FittingViews.WPF.Graphing;
  using System;

  /// <summary>
  /// Interaction logic for AudiometerFittingGraph.xaml
  /// </summary>
  public partial class AudiometerFittingGraph : UserControl
  {

    #region Constructors

    public AudiometerFittingGraph()
    {
      InitializeComponent();
    }
    #endregion

    #region Properties

    /// <summary>
    /// Casts DataContext on every read, so a FittingGraphViewModel must be set before any handler
    /// fires; any other value makes the cast throw.
    /// </summary>
    private bool IsTalkToPatient => ((FittingGraphViewModel)this.DataContext).InSituAudiometerManager.TalkToPatient;

    #endregion
    #region Event handlers
    private void UserControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
      if (this.IsTalkToPatient)
      {
        return;
      }
      // Set only after the talk-to-patient check, so in that mode the wheel still reaches other
      // handlers, while in a memory-only cloud fitting it is swallowed with no change.
      e.Handled = true;
      FittingGraphViewModel viewModel = (FittingGraphViewModel)this.DataContext;
      if (viewModel.IsCloudFittingThatAllowsOnlyMemoryChanges)
      {
        return;
      }
      // A Delta of exactly zero also lands in the lowering branch.
      if (e.Delta > 0) // Wheel scrolled in direction away from user
      {
        viewModel.InSituAudiometerManager.HandleUpArrow();
        if (viewModel.CrosTransmitterSide != Side.Ipsilateral)
        {
          if (viewModel.OppositeInSituAudiometerManager != null)
          {
            viewModel.OppositeInSituAudiometerManager.HandleUpArrow();
          }
        }
      }
      else // Wheel scrolled in direction toward user
      {
        viewModel.InSituAudiometerManager.HandleDownArrow();
        if (viewModel.CrosTransmitterSide != Side.Ipsilateral)
        {
          if (viewModel.OppositeInSituAudiometerManager != null)
          {
            viewModel.OppositeInSituAudiometerManager.HandleDownArrow();
          }
        }
      }
    }

    private void _graphControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      if (this.IsTalkToPatient)
      {
        return;
      }
      FittingGraphViewModel viewModel = (FittingGraphViewModel)this.DataContext;
      if (viewModel.IsCloudFittingThatAllowsOnlyMemoryChanges)
      {
        return;
      }
      Point point = e.GetPosition(_graphControl);
      // Margins are removed so the axis converts an offset within the plot area; the level then
      // gains VpOffset and loses the Y data minimum.
      double frequency = _graphControl.XAxis.FromPix(point.X - _graphControl.LeftMargin);
      double level = _graphControl.YAxis.FromPix(point.Y - _graphControl.TopMargin) + _graphControl.VpOffset - _graphControl.YAxisData.Min;
      int roundedFreq = this.RoundToNearestValidFrequency(frequency);
      double roundedLevel = this.RoundToNearestValidLevel(level);
      InSituAudiometerManager inSituAudiometerManager = viewModel.InSituAudiometerManager;
      Zenrovio.Inspire.Framework.FittingLogicCore.FittingCurve filterCurve = inSituAudiometerManager.GetPrimaryInSituCurve();
      // Besides points inside the presentation range, a point that exactly equals the value stored
      // at that frequency is also passed on, even when out of range.
      if (inSituAudiometerManager.IsPointWithinPresentationRange(roundedFreq, roundedLevel) || (filterCurve.ContainsKey(roundedFreq) && filterCurve[roundedFreq] == roundedLevel))
      {
        inSituAudiometerManager.UpdatePointOnPrimaryInSituCurve(roundedFreq, roundedLevel);
        if (viewModel.CrosTransmitterSide != Side.Ipsilateral)
        {
          if (viewModel.OppositeInSituAudiometerManager != null)
          {
            viewModel.OppositeInSituAudiometerManager.UpdatePointOnPrimaryInSituCurve(roundedFreq, roundedLevel);
          }
        }
      }

    }

    private double RoundToNearestValidLevel(double level)
    {
      // Math.Round rounds halves to even, so 37.5 gives 7.5, then 8, then 40, while 32.5 gives
      // 6.5, then 6, then 30; 37.4 gives 35.
      return Math.Round(level / 5d) * 5d;
    }

    /// <summary>
    /// Picks one of eleven fixed frequencies by splitting at each neighbouring pair's geometric
    /// mean. For 125 and 250 the split is about 176.8, so 180 becomes 250. Anything below the first
    /// split returns 125, and anything from about 6928 up returns 8000.
    /// </summary>
    private int RoundToNearestValidFrequency(double frequency)
    {
      if (frequency < this.GetVisualMidpoint(125, 250))
      {
        return 125;
      }
      if (frequency < this.GetVisualMidpoint(250, 500))
      {
        return 250;
      }
      if (frequency < this.GetVisualMidpoint(500, 750))
      {
        return 500;
      }
      if (frequency < this.GetVisualMidpoint(750, 1000))
      {
        return 750;
      }
      if (frequency < this.GetVisualMidpoint(1000, 1500))
      {
        return 1000;
      }
      if (frequency < this.GetVisualMidpoint(1500, 2000))
      {
        return 1500;
      }
      if (frequency < this.GetVisualMidpoint(2000, 3000))
      {
        return 2000;
      }
      if (frequency < this.GetVisualMidpoint(3000, 4000))
      {
        return 3000;
      }
      if (frequency < this.GetVisualMidpoint(4000, 6000))
      {
        return 4000;
      }
      if (frequency < this.GetVisualMidpoint(6000, 8000))
      {
        return 6000;
      }
      return 8000;
    }

    private double GetVisualMidpoint(double a, double b)
    {
      // The geometric mean is the halfway point when frequency is drawn on a logarithmic axis;
      // 1000 and 1500 give about 1224.7.
      return Math.Sqrt(a * b);

    }

    /// <summary>
    /// Converts and snaps like the left-button handler but only acts when the primary curve already
    /// holds the snapped point, and it leaves the event unhandled.
    /// </summary>
    private void _graphControl_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
      if (this.IsTalkToPatient)
      {
        return;
      }
      FittingGraphViewModel viewModel = (FittingGraphViewModel)this.DataContext;
      if (viewModel.IsCloudFittingThatAllowsOnlyMemoryChanges)
      {
        return;
      }
      Point point = e.GetPosition(_graphControl);
      double frequency = _graphControl.XAxis.FromPix(point.X - _graphControl.LeftMargin);
      double level = _graphControl.YAxis.FromPix(point.Y - _graphControl.TopMargin) + _graphControl.VpOffset - _graphControl.YAxisData.Min;
      int roundedFreq = this.RoundToNearestValidFrequency(frequency);
      double roundedLevel = this.RoundToNearestValidLevel(level);
      InSituAudiometerManager inSituAudiometerManager = viewModel.InSituAudiometerManager;

      if (inSituAudiometerManager.PrimaryCurveContainsPoint(roundedFreq, roundedLevel))
      {
        inSituAudiometerManager.UpdatePointOnPrimaryInSituCurve(roundedFreq, roundedLevel);
        if (viewModel.CrosTransmitterSide != Side.Ipsilateral)
        {
          if (viewModel.OppositeInSituAudiometerManager != null)
          {
            viewModel.OppositeInSituAudiometerManager.UpdatePointOnPrimaryInSituCurve(roundedFreq, roundedLevel);
          }
        }
      }
    }
    #endregion
  }
}
