using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
  /// <summary>
  /// Wraps a real time balloon and hands it the real time display manager once created
  /// </summary>
  public class RealTimeBalloonWrapper<T> : OutlinedGradientBalloonWrapper<T> where T : RealTimeBalloonBase, new()
  {
    #region _Declarations_
    RealTimeDisplayManager _RealTimeDisplayManager;
    #endregion

    #region _Constructors_

    public RealTimeBalloonWrapper(RealTimeDisplayManager realTimeDisplayManager)
    {
      _RealTimeDisplayManager = realTimeDisplayManager;
    }
    #endregion


    #region _Methods_
    /// <summary>
    /// The manager passed to the wrapper is given to each balloon right after it is created, which
    /// satisfies RealTimeBalloonBase's requirement that Initialize be called before use.
    /// </summary>
    protected override void OnBalloonCreated()
    {
      base.OnBalloonCreated();
      this.Balloon.Initialize(_RealTimeDisplayManager);
    }

    #endregion
    }
}
