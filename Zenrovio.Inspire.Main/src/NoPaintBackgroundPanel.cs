using System.Windows.Forms;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main
{
  /// <summary>
  /// Extend the DoubleBufferedPanel class.
  /// Elements inside can be scrolled with less flicker.
  /// </summary>
  public class NoPaintBackgroundPanel : DoubleBufferedPanel
  {
    public NoPaintBackgroundPanel()
      : base()
    { }

    /// <summary>
    /// Leaving the background unpainted removes the erase step that causes flicker during
    /// scrolling; the child controls are expected to cover the whole area.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
      //Do nothing
    }
  } // class NoPaintBackgroundPanel
}
