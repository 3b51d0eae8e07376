/*
 * Code-behind for the patient-base client popup: it keeps the open popup placed at its target as
 * layout changes or the main window moves, and plays a staged entrance when the callout loads. The
 * callout scales up from 10% over 0.75 s, the image and instructions fade in from 0.65 s, and the
 * close button slides in from 0.8 s. Timers for the delayed steps go into a shared list so the
 * Unloaded handler can stop them and reset every animated element to collapsed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.TopToolbar
{
	/// <summary>
	/// Interaction logic for PatientBaseToolbarPopup.xaml
	/// </summary> 
	public partial class PatientBaseToolbarPopup : UserControl
    {
        /// <summary>
        /// Timers returned by DelayInvoke for the pending entrance steps; filled by
        /// PopupCallout_Loaded and emptied by PopupCallout_Unloaded.
        /// </summary>
        private List<System.Windows.Threading.DispatcherTimer> _timers = new List<System.Windows.Threading.DispatcherTimer>();

		public PatientBaseToolbarPopup()
		{
			InitializeComponent();
		    // On each layout pass of the target, an open popup gets the offset nudge below so its
		    // position is recomputed; a closed popup is skipped.
		    ClientPopupPlacementTarget.LayoutUpdated += (sender, args) =>
		                                                    {
		                                                        if (ClientPopupRoot.IsOpen == false) return;
		                                                        var offset = ClientPopupRoot.HorizontalOffset;    // Keep the popup anchored to the target
		                                                        ClientPopupRoot.HorizontalOffset = offset + 1;    // We have to force the popup to reposition itself
		                                                        ClientPopupRoot.HorizontalOffset = offset;        // The appear of magic, causing the popup to update
		                                                    };

		    this.Loaded += PatientBaseClientButtonHelpPopup_Loaded;
		}

        /// <summary>
        /// Runs on each Loaded event and subscribes to the main window's LocationChanged, doing
        /// nothing when there is no current application or no main window.
        /// </summary>
        private void PatientBaseClientButtonHelpPopup_Loaded(object sender, RoutedEventArgs e)
        {
            if (Application.Current != null)
            {
                Window mainWindow = Application.Current.MainWindow;
                if (mainWindow != null)
                {
                    mainWindow.LocationChanged += window_LocationChanged;
                }
            }
        }

	    /// <summary>
	    /// Same offset nudge as the layout handler, so the open popup follows the target when the
	    /// main window is moved.
	    /// </summary>
	    private void window_LocationChanged(object sender, EventArgs e)
	    {
            if (ClientPopupRoot != null && ClientPopupRoot.IsOpen)
	        {
	            var offset = ClientPopupRoot.HorizontalOffset;    // Keep the popup anchored to the target
	            ClientPopupRoot.HorizontalOffset = offset + 1;    // We have to force the popup to reposition itself
	            ClientPopupRoot.HorizontalOffset = offset;        // The appear of magic, causing the popup to update
            }
	    }

	    private void PopupCallout_Loaded(object sender, RoutedEventArgs e)
        {
            // Only animate while the popup is open; nothing is scheduled otherwise.
            if (ClientPopupRoot.IsOpen == false) return;
            
            CalloutBorder popupCallout = sender as CalloutBorder;

            // One animation drives both ScaleX and ScaleY below, so the callout grows uniformly
            // from 0.1 to full size.
            var scaleXAnimation = new DoubleAnimation
                                      {
                                          Duration = new Duration(TimeSpan.FromSeconds(0.75)),
                                          From = 0.1,
                                          To = 1.0,
                                          EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut }
                                      };
            // Deferred at Background priority so the scale-up starts after pending layout and
            // rendering work on the dispatcher; the callout becomes visible in the same step, so
            // it is not shown before scaling starts.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                               {
                                   popupCallout.RenderTransform.BeginAnimation(
                                       ScaleTransform.ScaleXProperty,
                                       scaleXAnimation);
                                   popupCallout.RenderTransform.BeginAnimation(
                                       ScaleTransform.ScaleYProperty,
                                       scaleXAnimation);
                                   popupCallout.Visibility = System.Windows.Visibility.Visible;
                               }), System.Windows.Threading.DispatcherPriority.Background);

            var opacityAnimation = new DoubleAnimation
                                       {
                                           Duration = new Duration(TimeSpan.FromSeconds(0.25)),
                                           From = 0.0,
                                           To = 1.0,
                                           EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseIn }
                                       };
            // The image and the instructions both fade in over 0.25 s starting at 0.65 s, just
            // before the 0.75 s scale-up ends; they share one opacity animation.
            _timers.Add(
                System.Windows.Threading.Dispatcher.CurrentDispatcher.DelayInvoke(
                    TimeSpan.FromSeconds(0.65),
                    new Action(() =>
                                   {
                                       _viewboxImage.BeginAnimation(OpacityProperty, opacityAnimation);
                                       _viewboxImage.Visibility = System.Windows.Visibility.Visible;
                                   })));
            _timers.Add(
                System.Windows.Threading.Dispatcher.CurrentDispatcher.DelayInvoke(
                    TimeSpan.FromSeconds(0.65),
                    new Action(() =>
                                   {
                                       _instructionsText.BeginAnimation(OpacityProperty, opacityAnimation);
                                       _instructionsText.Visibility = System.Windows.Visibility.Visible;
                                   })));

            // The close button slides on its X translation from -350 to 0, that is from 350 units
            // left of its resting place.
            var controlAnimation = new DoubleAnimation
                                       {
                                           Duration = new Duration(TimeSpan.FromSeconds(0.5)),
                                           From = -350,
                                           To = 0,
                                           EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut }
                                       };
            // Starts at 0.8 s, after the callout has finished scaling, and ends at 1.3 s.
            _timers.Add(
                System.Windows.Threading.Dispatcher.CurrentDispatcher.DelayInvoke(
                    TimeSpan.FromSeconds(0.8),
                    new Action(() =>
                                   {
                                       _closeButton.RenderTransform.BeginAnimation(
                                           TranslateTransform.XProperty,
                                           controlAnimation);
                                       _closeButton.Visibility = System.Windows.Visibility.Visible;
                                   })));
        }

        private void PopupCallout_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stopping the timers first keeps a delayed step from making an element visible again
            // after the reset below.
            foreach (var timer in _timers)
            {
                timer.Stop();
            }
            _timers.Clear();

            // Passing null removes each animation so the properties fall back to their base values
            // for the next open.
            PopupCallout.RenderTransform.BeginAnimation(ScaleTransform.ScaleXProperty, null);
            PopupCallout.RenderTransform.BeginAnimation(ScaleTransform.ScaleYProperty, null);
            _instructionsText.BeginAnimation(OpacityProperty, null);
            _viewboxImage.BeginAnimation(OpacityProperty, null);
            _closeButton.RenderTransform.BeginAnimation(TranslateTransform.XProperty, null);

            // Collapsing everything restores the hidden starting state that PopupCallout_Loaded
            // reveals step by step.
            var popupCallout = sender as CalloutBorder;
            if (popupCallout != null)
            {
                popupCallout.Visibility = System.Windows.Visibility.Collapsed;
            }
            _instructionsText.Visibility = System.Windows.Visibility.Collapsed;
            _viewboxImage.Visibility = System.Windows.Visibility.Collapsed;
            _closeButton.Visibility = System.Windows.Visibility.Collapsed;
	    }
	}
}
