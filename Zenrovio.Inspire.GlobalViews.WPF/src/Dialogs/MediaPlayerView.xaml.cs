/*
 * Pauses playback while the user drags the position slider and resumes it on release, but only if
 * it was playing when the drag began. The earlier pause state is kept in a field between the
 * mouse-down and mouse-up handlers, and the DataContext must be a MediaPlayerViewModel.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for MediaPlayerView.xaml
    /// </summary>
    public partial class MediaPlayerView : UserControl
    {
        public MediaPlayerView()
        {
            InitializeComponent();
        }

        private bool _wasPaused;

        private void Slider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var manager = ((MediaPlayerViewModel)DataContext).MediaPlayerManager;
            _wasPaused = manager.IsPaused;
            if (!_wasPaused)
            {
                manager.PauseCommand.Execute(null);
            }
        }

        private void Slider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var manager = ((MediaPlayerViewModel)DataContext).MediaPlayerManager;
            if (!_wasPaused)
            {
                ((MediaPlayerViewModel)DataContext).MediaPlayerManager.PlayCommand.Execute(null);
            }
            // Cleared after every release so the next drag starts fresh.
            _wasPaused = false;
        }
    }
}
