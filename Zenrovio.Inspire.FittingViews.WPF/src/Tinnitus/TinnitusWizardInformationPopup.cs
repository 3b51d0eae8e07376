/*
 * Plays a staged entrance for an information callout when it loads, provided the view model asks
 * for it and no save is running. The callout scales up from 10% over 0.75 s, the instructions text
 * fades in after about 0.65 s, and a last check runs at 0.95 s. The Loaded handler keeps its
 * delayed timers in a shared list, and the Unloaded handler stops and clears them, removes the
 * animations and hides both elements. Each delayed step rechecks SaveProcess.IsSaving and runs
 * that same teardown if a save has started.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus
{
    /// <summary>
    /// Interaction logic for TinnitusWizardInformationPopup.xaml
    /// </summary>
    public partial class TinnitusWizardInformationPopup : UserControl
    {
        /// <summary>
        /// Holds the timers the Loaded handler starts, so that Unloaded can stop any that have not
        /// fired yet. The list is emptied on every teardown.
        /// </summary>
        private List<DispatcherTimer> _timers = new List<DispatcherTimer>();
        public TinnitusWizardInformationPopup()
        {
            InitializeComponent();
        }

        private void PopupCallout_Loaded(object sender, RoutedEventArgs e)
        {
            var popup = (sender as Zenrovio.Shared.Controls.WPF.CalloutBorder);
            var viewModel = popup.DataContext as TinnitusFittingWizardViewModel;
            // A missing view model or a false ShowInformationPopup leaves the callout's visibility
            // unchanged and schedules nothing.
            if (viewModel == null || viewModel.ShowInformationPopup == false)
            {
                return;
            }

            if (SaveProcess.IsSaving) { return; }

            DoubleAnimation scaleInAnimation = new DoubleAnimation
            {
                Duration = new Duration(TimeSpan.FromSeconds(.75)),
                From = .1d,
                To = 1.0d,
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut }
            };

            // This step is queued at Background priority, so it runs after pending higher-priority
            // dispatcher work. It rechecks the save state because a save can begin between Loaded
            // and this callback.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                if (SaveProcess.IsSaving)
                {
                    PopupCallout_Unloaded(sender, e);
                    return;
                }

                // One animation instance drives both axes, so X and Y scale in step from 0.1 to
                // 1.0.
                popup.RenderTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleInAnimation);
                popup.RenderTransform.BeginAnimation(ScaleTransform.ScaleYProperty, scaleInAnimation);
                popup.Visibility = Visibility.Visible;
            }), DispatcherPriority.Background);

            DoubleAnimation opacityAnimation = new DoubleAnimation
            {
                Duration = new Duration(TimeSpan.FromSeconds(.25)),
                From = 0.0d,
                To = 1.0d,
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseIn }
            };

            // The 0.65 s delay is counted from Loaded, so the text fade starts near the end of the
            // 0.75 s scale-in.
            _timers.Add(DelayInvoke(TimeSpan.FromSeconds(.65), (Action)(() =>
            {
                if (SaveProcess.IsSaving)
                {
                    PopupCallout_Unloaded(sender, e);
                    return;
                }

                _instructionsText.BeginAnimation(TextBlock.OpacityProperty, opacityAnimation);
                _instructionsText.Visibility = Visibility.Visible;
            }), DispatcherPriority.Normal));

            // This third timer only makes a late save check and hides everything if saving began
            // after the text appeared.
            _timers.Add(DelayInvoke(TimeSpan.FromSeconds(.95), (Action)(() =>
            {
                if (SaveProcess.IsSaving)
                {
                    PopupCallout_Unloaded(sender, e);
                }
            }), DispatcherPriority.Normal));

        }
        private void PopupCallout_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stopping the timers keeps pending callbacks from firing after teardown. Timers that
            // already fired have stopped themselves.
            foreach (var timer in _timers)
            {
                timer.Stop();
            }
            _timers.Clear();

            // Passing null removes the running animation, so the property falls back to its base
            // value.
            PopupCallout.RenderTransform.BeginAnimation(ScaleTransform.ScaleXProperty, null);
            PopupCallout.RenderTransform.BeginAnimation(ScaleTransform.ScaleYProperty, null);

            _instructionsText.BeginAnimation(TextBlock.OpacityProperty, null);
            (sender as Zenrovio.Shared.Controls.WPF.CalloutBorder).Visibility = Visibility.Hidden;
            _instructionsText.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// this method will start timer with a specific time delay and then call a action which you desired to call after a timespan(delay)
        /// The method will return a DispatcherTimer in case you want to call it subsequently
        /// </summary>
        /// <param name="ts">Time delay of the method</param>
        /// <param name="action">method to call after a time delay</param>
        /// <param name="priority">priority of your method</param>
        /// <returns></returns>
        private DispatcherTimer DelayInvoke(TimeSpan ts, Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            var delayTimer = new DispatcherTimer(priority);
            delayTimer.Interval = ts;
            // The timer stops itself before invoking the action, so each action runs once.
            delayTimer.Tick += (s, e) =>
            {
                delayTimer.Stop();
                action.Invoke();
            };
            delayTimer.Start();
            return delayTimer;
        }
    }
}
