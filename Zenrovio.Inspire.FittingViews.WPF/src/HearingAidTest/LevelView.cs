using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidTest
{
    /// <summary>
    /// The level meter of the reference test gain (its data context is the level view model): it
    /// updates at most every Throttle milliseconds, shows BandingRows bands and may be hidden.
    /// </summary>
    public class LevelView : Control
    {
        public static readonly DependencyProperty ThrottleProperty = DependencyProperty.Register(
            "Throttle", typeof(int), typeof(LevelView), new FrameworkPropertyMetadata(0));

        public static readonly DependencyProperty BandingRowsProperty = DependencyProperty.Register(
            "BandingRows", typeof(int), typeof(LevelView), new FrameworkPropertyMetadata(0));

        public static readonly DependencyProperty HideableProperty = DependencyProperty.Register(
            "Hideable", typeof(bool), typeof(LevelView), new FrameworkPropertyMetadata(false));

        public int Throttle
        {
            get { return (int)GetValue(ThrottleProperty); }
            set { SetValue(ThrottleProperty, value); }
        }

        public int BandingRows
        {
            get { return (int)GetValue(BandingRowsProperty); }
            set { SetValue(BandingRowsProperty, value); }
        }

        public bool Hideable
        {
            get { return (bool)GetValue(HideableProperty); }
            set { SetValue(HideableProperty, value); }
        }
    }
}
