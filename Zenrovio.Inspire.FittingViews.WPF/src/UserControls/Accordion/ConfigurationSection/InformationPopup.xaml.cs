/*
 * Plays a staged entrance for a configuration-panel callout, tears it down again, and passes mouse
 * presses on the popup through to the function toggle buttons beneath it. When the callout loads
 * with a DataContext asking for the popup, it scales in, and then one-shot timers fade in the text
 * and slide in three controls at staggered delays. The timers share a list, so
 * PopupCallout_Unloaded can stop any stages still pending, remove every animation and collapse all
 * parts. It does this whether WPF raises it or a stage calls it because a save has started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection
{
    public partial class InformationPopup : UserControl
    {
        /// <summary>
        /// Holds the stage timers from the most recent load. PopupCallout_Unloaded stops and
        /// empties it, so no stage can show a control after teardown.
        /// </summary>
        private List<DispatcherTimer> _timers = new List<DispatcherTimer>();

        public InformationPopup()
        {
            InitializeComponent();
        }      
        
        /// <summary>
        /// Nothing is shown unless the DataContext is a ConfigurationPanelViewModel with
        /// ShowInformationPopup set and no save is running. The text and demo button start at 0.65
        /// s, the close button at 0.8 s and the checkbox at 0.95 s. Each control slides from X =
        /// -350 to 0 over 0.5 s.
        /// </summary>
        private void PopupCallout_Loaded(object sender, RoutedEventArgs e)
        {
            CalloutBorder popupCallout = sender as CalloutBorder;

            if (!(popupCallout.DataContext is ConfigurationPanelViewModel cpvm) || !cpvm.ShowInformationPopup || SaveProcess.IsSaving)
            {
                return;
            }

            DoubleAnimation animation = new DoubleAnimation
            {
                Duration = new Duration(TimeSpan.FromSeconds(0.75)),
                From = 0.1,
                To = 1,
                EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseOut }
            };

            // This is queued at Background priority, so it runs after higher-priority dispatcher
            // work. The saving flag is checked again because it can change between Loaded and this
            // callback.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (SaveProcess.IsSaving)
                {
                    this.PopupCallout_Unloaded(sender, e);
                    return;
                }

                // The callout's RenderTransform must be a ScaleTransform for these properties to
                // apply. One animation object drives both axes, so the callout grows evenly from
                // 10% to full size.
                popupCallout.RenderTransform.BeginAnimation(ScaleTransform.ScaleXProperty, animation);
                popupCallout.RenderTransform.BeginAnimation(ScaleTransform.ScaleYProperty, animation);

                popupCallout.Visibility = Visibility.Visible;

            }), DispatcherPriority.Background);


            DoubleAnimation opacityAnimation = new DoubleAnimation
            {
                Duration = new Duration(TimeSpan.FromSeconds(0.25)),
                From = 0.0,
                To = 1.0,
                EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseIn }
            };

            // Each stage repeats the save check when it fires. If a save has started, it tears
            // down the whole popup instead of showing its control.
            _timers.Add(DelayInvoke(TimeSpan.FromSeconds(0.65), () =>
           {
               if (SaveProcess.IsSaving)
               {
                   this.PopupCallout_Unloaded(sender, e);
                   return;
               }

               _instructionsText.BeginAnimation(UIElement.OpacityProperty, opacityAnimation);
               _instructionsText.Visibility = Visibility.Visible;
           }));

            DoubleAnimation controlAnimation1 = new DoubleAnimation
            {
                Duration = new Duration(TimeSpan.FromSeconds(0.5)),
                From = -350,
                To = 0,
                EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseOut }
            };

            _timers.Add(DelayInvoke(TimeSpan.FromSeconds(0.65), () =>
            {
                if (SaveProcess.IsSaving)
                {
                    this.PopupCallout_Unloaded(sender, e);
                    return;
                }

                _showDemoButton.RenderTransform.BeginAnimation(TranslateTransform.XProperty, controlAnimation1);
                _showDemoButton.Visibility = Visibility.Visible;
            }));

            DoubleAnimation controlAnimation2 = new DoubleAnimation
            {
                Duration = new Duration(TimeSpan.FromSeconds(0.5)),
                From = -350,
                To = 0,
                EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseOut }
            };

            _timers.Add(DelayInvoke(TimeSpan.FromSeconds(0.8), () =>
           {
               if (SaveProcess.IsSaving)
               {
                   this.PopupCallout_Unloaded(sender, e);
                   return;
               }

               _closeButton.RenderTransform.BeginAnimation(TranslateTransform.XProperty, controlAnimation2);
               _closeButton.Visibility = Visibility.Visible;
           }));


            DoubleAnimation controlAnimation3 = new DoubleAnimation
            {
                Duration = new Duration(TimeSpan.FromSeconds(0.5)),
                From = -350,
                To = 0,
                EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseOut }
            };

            _timers.Add(DelayInvoke(TimeSpan.FromSeconds(0.95), () =>
           {
               if (SaveProcess.IsSaving)
               {
                   this.PopupCallout_Unloaded(sender, e);
                   return;
               }

               _dontShowAgainCheckbox.RenderTransform.BeginAnimation(TranslateTransform.XProperty, controlAnimation3);
               _dontShowAgainCheckbox.Visibility = Visibility.Visible;
           }));
        }
        
        /// <summary>
        /// Timers are stopped before the controls are touched, so no stage can fire mid-teardown
        /// and show something again. Passing null to BeginAnimation drops each animation and
        /// returns the property to its base value. The controls are then collapsed, ready for the
        /// next Loaded to replay from the start.
        /// </summary>
        private void PopupCallout_Unloaded(object sender, RoutedEventArgs e)
        {
            foreach (DispatcherTimer timer in _timers)
            {
                timer.Stop();
            }
            _timers.Clear();

            PopupCallout.RenderTransform.BeginAnimation(ScaleTransform.ScaleXProperty, null);
            PopupCallout.RenderTransform.BeginAnimation(ScaleTransform.ScaleYProperty, null);
            _instructionsText.BeginAnimation(UIElement.OpacityProperty, null);
            _showDemoButton.RenderTransform.BeginAnimation(TranslateTransform.XProperty, null);
            _closeButton.RenderTransform.BeginAnimation(TranslateTransform.XProperty, null);
            _dontShowAgainCheckbox.RenderTransform.BeginAnimation(TranslateTransform.XProperty, null);
            
            ((CalloutBorder)sender).Visibility = Visibility.Collapsed;
            _instructionsText.Visibility = Visibility.Collapsed;
            _showDemoButton.Visibility = Visibility.Collapsed;
            _closeButton.Visibility = Visibility.Collapsed;
            _dontShowAgainCheckbox.Visibility = Visibility.Collapsed;
        }
        
        /// <summary>
        /// Runs the action once, after the given time, on the dispatcher thread that created the
        /// timer. The Tick handler stops the timer before calling the action, so it does not
        /// repeat. The timer is returned so callers can stop it before it fires.
        /// </summary>
        private DispatcherTimer DelayInvoke(TimeSpan ts, Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            var delayTimer = new DispatcherTimer(priority) { Interval = ts };
            delayTimer.Tick += (s, e) =>
            {
                delayTimer.Stop();
                action();
            };

            delayTimer.Start();

            return delayTimer;
        }
      

        /// <summary>
        /// Walks up to ConfigurationPanelLayoutRoot and searches it for FunctionsItemsControl.
        /// Nothing happens if either one is absent.
        /// </summary>
        private void InformationPopupRoot_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            DependencyObject rootControl = FindAncestorByName(sender as DependencyObject, "ConfigurationPanelLayoutRoot");
            if (rootControl != null)
            {
                ItemsControl functionsItemsControl = rootControl.FindChildren<ItemsControl>().SingleOrDefault((ic) => ic.Name == "FunctionsItemsControl");
                if (functionsItemsControl != null)
                {
                    for (int ll = 0; ll < functionsItemsControl.Items.Count; ll++)
                    {
                        ToggleButton functionToggleButton = functionsItemsControl.ItemContainerGenerator.ContainerFromIndex(ll).FindVisualDescendantByType<ToggleButton>();
                        // The position is taken relative to each button. For a 100x40 button, (30,
                        // 20) is forwarded, but (30, 0) on the top edge is not, because Y must be
                        // above 0.
                        Point p = e.GetPosition(functionToggleButton);

                        if (p.X >= 0 && p.X <= functionToggleButton.ActualWidth
                            && p.Y > 0 && p.Y <= functionToggleButton.ActualHeight)
                        {
                            // The original event args are raised on every button whose bounds
                            // contain the point.
                            functionToggleButton.RaiseEvent(e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The search starts at the parent, so the element passed in is never matched itself. Only
        /// FrameworkElement names are compared, and null is returned once the visual root is
        /// passed.
        /// </summary>
        private static DependencyObject FindAncestorByName(DependencyObject dependencyObject, string ancestorName)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(dependencyObject);
            if (parent == null)
            {
                return null;
            }

            FrameworkElement parent2 = parent as FrameworkElement;

            if (parent2 != null && parent2.Name == ancestorName)
            {
                return parent2;
            }

            return FindAncestorByName(parent, ancestorName);
        }

        /// <summary>
        /// Searches depth-first for a T with the given Name, or for the first T when childName is
        /// null or empty. The search only descends into children that are not T, so a T with
        /// another name is skipped along with everything beneath it.
        /// </summary>
        private static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child as T == null)
                {
                    foundChild = FindChild<T>(child, childName);

                    if (foundChild != null)
                    {
                        break;
                    }
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    if (!(child is FrameworkElement frameworkElement) || frameworkElement.Name != childName)
                    {
                        continue;
                    }

                    foundChild = (T)child;
                    break;
                }
                else
                {
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }
    }
}
