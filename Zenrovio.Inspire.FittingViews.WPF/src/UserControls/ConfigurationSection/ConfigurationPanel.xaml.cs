using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.ConfigurationSection
{
    public partial class ConfigurationPanel
    {
        #region Constructor

        /// <summary>
        /// The Loaded/Unloaded handlers of the layout root attach and detach gesture animation, not
        /// this constructor.
        /// </summary>
        public ConfigurationPanel()
        {
            InitializeComponent();
        }

        #endregion

        // Set Up Draggable Buttons in XAML on Start and save reference to button for jumping to position
        // Look for draggable buttons and save reference to dragable button when function is dragged for the first time to a key
        private void DragButton_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once as templates are re-applied, so the check keeps the
            // reference current without reassigning it every time.
            if (sender is ButtonBase buttonBase)
            {
                if (buttonBase.DataContext is GestureViewModel vm && vm.Button != buttonBase)
                {
                    vm.Button = buttonBase;
                }
            }
        }



        #region Event handlers

        private void vm_Animate(object sender, EventArgs e)
        {
            // Only gesture view models raise Animate, so any other sender is ignored.
            if (!(sender is GestureViewModel vm))
            {
                return;
            }

            var functionType = vm.SelectedFunction.GetFunctionType();

            //Do the button that was functioning now go to X-Spot?
            if ((!vm.IsWireless &&
                 vm.CurrentSide.IsSideIncluded(vm.Side.GetOppositeSide())) || 
                (functionType == FunctionType.RightRaiseLeftLower || functionType == FunctionType.NA))
            {
                //If so then find the other button in the same physical device as the original button in order to animate        
                var gvm = vm.SelectionManager.GetGesture(vm.Side.GetOppositeSide(), vm.GestureType) as GestureViewModel;
                // The opposite side may have no gesture of this type, so the lookup can return
                // null.
                if (gvm != null)
                {
                    var button = gvm.Button as ButtonBase;

                    //Only animate if the source is filled in... this means any functions loaded from the hardware will simply just fade in.
                    if (vm.Source != null)
                    {
                        // The opposite button flies from the same start point as the source, so
                        // both icons seem to leave one spot.
                        AnimateButton(button, vm.StartPoint, gvm.EndPoint);
                    }
                }
            }

            //If this was a paired function then we need to animate that button too        
            if (functionType == FunctionType.UpDown || functionType == FunctionType.DownUp)
            {
                //Go to the other button where the icon of the paired function went.            
                var gvm = (vm.SelectionManager.GetGesture(vm.Side, vm.GestureType.GetPairedGesture()) as GestureViewModel);
                // The paired gesture may not exist on this side, in which case the paired
                // animation is skipped.
                if (gvm != null)
                {
                    var button = gvm.Button as ButtonBase;

                    if (vm.Source != null)
                    {
                        AnimateButton(button, vm.StartPoint, gvm.EndPoint);
                    }

                    //Do the button that was functioning now go to X-Spot?
                    if (!vm.IsWireless && vm.CurrentSide.IsSideIncluded(vm.Side.GetOppositeSide()))
                    {
                        //Go to the other button where the icon of the paired function went.
                        var oppositePairedVm = vm.SelectionManager.GetGesture
                            (vm.Side.GetOppositeSide(), vm.GestureType.GetPairedGesture()) as GestureViewModel;

                        // The opposite paired gesture is also optional, so each lookup is checked
                        // before animating.
                        if (oppositePairedVm != null)
                        {
                            button = oppositePairedVm.Button as ButtonBase;

                            if (vm.Source != null)
                            {
                                AnimateButton(button, vm.StartPoint, oppositePairedVm.EndPoint);
                            }
                        }
                    }
                }
            }

            //Animate source button
            var sourceButton = vm.Button as ButtonBase;
            // The source button is animated last, after any mirrored or paired buttons have been
            // started.
            if (vm.Source != null)
            {
                AnimateButton(sourceButton, vm.StartPoint, vm.EndPoint);
            }
        }

        private void AnimateButton(ButtonBase button, Point startPoint, Point endpoint)
        {
            var translate = new TranslateTransform();
            // A fresh transform replaces any earlier one, so a running animation never carries its
            // offset into the new one.
            button.RenderTransform = translate;

            try
            {
                var source = startPoint;
                var destination = endpoint;

                // The storyboard is unused, and each animation is started directly on the
                // transform.
                var story = new Storyboard();
                var xAnimation = new DoubleAnimation
                {
                    Duration = new Duration(TimeSpan.FromSeconds(0.5)),
                    From = source.X - destination.X,
                    To = 0,
                    // Added to give acceleration when dragging
                    EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseOut }
                };
                // Create a DoubleAnimation to set the animation for the Y portion of the location
                var yAnimation = new DoubleAnimation
                {
                    Duration = new Duration(TimeSpan.FromSeconds(0.5)),
                    From = source.Y - destination.Y,
                    To = 0,
                    // Added to give acceleration when dragging
                    EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseOut }
                };

                // The offset starts as start minus end and eases to zero, so the button seems to
                // travel from the drag origin. For example, a start of (100, 40) and an end of
                // (300, 40) begin X at -200.
                translate.BeginAnimation(TranslateTransform.XProperty, xAnimation);
                translate.BeginAnimation(TranslateTransform.YProperty, yAnimation);
            }
            catch
            {
                // ignored
            }
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Animate function when drop happen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            var grid = sender as Grid;
            // The cast throws if the template's DataContext is not a FunctionViewModel.
            var vm = (FunctionViewModel)grid.DataContext;

            //Act on the grid locations...
            var trans = new TranslateTransform(-480.0, 0);

            // The transform is only applied when animating, so tiles that skip animation stay at
            // their resting position.
            if (vm.Animate)
            {
                grid.RenderTransform = trans;
            }

            var story = new Storyboard();

            var animation = new DoubleAnimation
            {
                Duration = new Duration(TimeSpan.FromSeconds(0.5)),
                From = trans.X,
                To = 0,
                // Added to give acceleration when dragging
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut }
            };

            //Find the number of columns so we can add a stagger to the animation
            int columns = GetVisualChild<UniformGrid>(this.FunctionsItemsControl).Columns;
            // Tag holds the item's index in the grid, and a non-int tag throws here.
            var tag = (int)grid.Tag;
            // With 4 columns, index 6 gives row 1 and column 2.
            int r = tag / columns;
            int c = tag - (r * columns);

            //Stagger the animation by row and column
            int cs = columns - 1 - c + r;
            // Later rows and leftward columns start later. Index 6 in 4 columns gives cs = 2 and a
            // delay of 0.35 s.
            double delay = 0.25 + cs * 0.05;

            Application.Current.Dispatcher.DelayInvoke(
                TimeSpan.FromSeconds(delay),
                new Action(() => {
                    // Animate is checked again when the delayed action runs, because it may have
                    // changed since the tile loaded.
                    if (vm.Animate)
                    {
                        trans.BeginAnimation(TranslateTransform.XProperty, animation);
                    }
                }),
                System.Windows.Threading.DispatcherPriority.Normal
                );
        }

        /// <summary>
        /// used to find the number of columns in our itemscontrol
        /// </summary>
        /// <typeparam name="T">Type of control</typeparam>
        /// <param name="parent">name of parent</param>
        /// <returns>An T</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Will be fixed in a future release")]
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            // This is a depth-first search that returns the first match, or null if none is found,
            // so callers that read members from the result throw when nothing matches.
            T child = default(T);

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var visualChild = VisualTreeHelper.GetChild(parent, i);
                child = visualChild as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(visualChild);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        /* Uncheck "selected" in UI if mouse down on background */
        private void layoutRoot_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A click on the background clears every function selection.
            var root = ((FrameworkElement)sender).DataContext as ConfigurationPanelViewModel;
            if (root != null)
            {
                root.UncheckFunctionsCommand.Execute(null);
            }
        }  

        private void TinnitusGrid_TouchUp(object sender, TouchEventArgs e)
        {
            ShowTinnitusWarningAsDialog();
        }

        private void TinnitusGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ShowTinnitusWarningAsDialog();
        }

        private void BalanceGrid_TouchUp(object sender, TouchEventArgs e)
        {
            ShowBalanceWarningAsDialog();
        }

        private void BalanceGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ShowBalanceWarningAsDialog();
        }

        private void ShowTinnitusWarningAsDialog()
        {
            //Info message dialog
            var msg = $"{UITranslator.GetString(InspireStringEnums.InspireStringKeys.LabelTinnitusIsProcessedAfterDirectionalSounds)}{Environment.NewLine}{Environment.NewLine}" +
                      $"{UITranslator.GetString(InspireStringEnums.InspireStringKeys.TinnitusWarningMessage)}";
            string title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TinnitusWarningTitle);
            SimpleCustomWpfMessageBox.Show(msg, title, System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning, "TinnitusAlertDialog", null, false);
        }


        private void ShowBalanceWarningAsDialog()
        {
            //Info message dialog
            var msg = $"{UITranslator.GetString(InspireStringEnums.InspireStringKeys.LabelBalanceIsProcessedAfterDirectionalSounds)}{Environment.NewLine}{Environment.NewLine}" +
                      $"{UITranslator.GetString(InspireStringEnums.InspireStringKeys.BalanceWarningMessage)}";
            // The title uses the message key and not a title key.
            string title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.BalanceWarningMessage);
            SimpleCustomWpfMessageBox.Show(msg, title, System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning, "BalanceAlertDialog", null, false);
        }


        private void ConfigurationPanelLayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as ConfigurationPanelViewModel;
            if (vm != null)
            {
                // Handlers are attached on each Loaded and removed on Unloaded, so a reload does
                // not subscribe twice.
                foreach (var gvm in vm.LeftGestures.Concat(vm.RightGestures))
                {
                    // dummy fill in for missing gesture (dynamic HUD)
                    if (gvm is DummyGestureViewModel) continue;
                    gvm.Animate += vm_Animate;
                }
            }
        }

        private void ConfigurationPanelLayoutRoot_Unloaded(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as ConfigurationPanelViewModel;
            if (vm != null)
            {
                foreach (var gvm in vm.LeftGestures.Concat(vm.RightGestures))
                {
                    // Dummy gestures were never subscribed here, and removing a handler that was
                    // never added has no effect.
                    gvm.Animate -= vm_Animate;
                }
            }
        }

        private void layoutRoot_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press inside an open selection overlay must keep its sub-options, so that case
            // returns before they are cleared.
            foreach (var overlay in FindVisualChildren<SelectUserControlOverlay>(layoutRoot))
            {
                if (overlay.IsMouseOver)
                {
                    return;
                }
            }

            var vm = layoutRoot.DataContext as ConfigurationPanelViewModel;
            if (vm != null)
            {
                foreach (var gvm in vm.LeftGestures.Concat(vm.RightGestures))
                {
                    gvm.ClearSubOptions();
                }
            }
        }
        private static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj)
            where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    // Matches are yielded before their own descendants, so nested matches also
                    // appear in the sequence.
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        #endregion

    }
}
