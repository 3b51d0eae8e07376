/*
 * Stores the real time display manager that Initialize receives and exposes it to subclasses
 * through a protected property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
  /// <summary>
  /// Base class for balloon windows that use the real time display manager.
  /// </summary>
  public class RealTimeBalloonBase : OutlinedGradientBalloonBase
  {
    #region _Declarations_

    // Variables
    RealTimeDisplayManager _RealTimeDisplayManager;
    #endregion

    #region _Constructors_

    public RealTimeBalloonBase()
    {
    }
    #endregion

    #region _Methods_

    /// <summary>
    /// Call this before a subclass reads RealTimeDisplayManager, which returns null until then; a
    /// later call replaces the stored manager.
    /// </summary>
    public void Initialize(RealTimeDisplayManager realTimeDisplayManager)
    {
      _RealTimeDisplayManager = realTimeDisplayManager;
    }
    #endregion

    #region _Properties_
    protected RealTimeDisplayManager RealTimeDisplayManager
    {
      get
      {
        return _RealTimeDisplayManager;
      }
    }

    #endregion
  }
}
