/*
 * Connects a CommunicationsStatusViewModel to two popup windows and to clicks on the ear icons and
 * the programmer button. On each DataContext change the control moves its PropertyChanged
 * subscription to the new view model. Changes to IsShowingToastPopup and
 * IsShowingWirelessRecoveryPopup then create the matching window on first use and show or hide it.
 * Shutdown of the view model closes the toast window. In read-only mode every click handler
 * returns without touching the view model.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.DataTracking;
using System.Windows.Markup;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    /// <summary>
    /// MainInstrumentStatusControl.xaml
    /// </summary>
    public partial class MainInstrumentStatusControl : UserControl
    {
        /// <summary>
        /// Fixed at construction; when true, the ear icons and programmer button do nothing and no
        /// click is tracked.
        /// </summary>
        private Boolean _ReadOnly;

        /// <summary>
        /// Constructs the instrument toast message control
        /// </summary>
        public MainInstrumentStatusControl()
            : this(false)
        {
        }

        /// <summary>
        /// Constructs the instrument toast message control
        /// </summary>
        /// <param name="readOnly">True for read only, False for active</param>
        public MainInstrumentStatusControl(bool readOnly)
        {
            _ReadOnly = readOnly;
            this.InitializeComponent();

            // Subscriptions are made on each DataContext change; the PropertyChanged handler on a
            // previous view model is removed, but its Shutdown handler is not.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(MainInstrumentStatusControl_DataContextChanged);
        }

        private void MainInstrumentStatusControl_DataContextChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            // Detaches from the outgoing view model so it stops driving this control's popups.
            CommunicationsStatusViewModel oldViewModel = e.OldValue as CommunicationsStatusViewModel;
            if (oldViewModel != null)
            {
                oldViewModel.PropertyChanged -= MainInstrumentStatusControl_PropertyChanged;
            }

            // A DataContext of any other type leaves the control with no subscription, so the
            // popups are no longer updated.
            if (DataContext is CommunicationsStatusViewModel)
            {
                CommunicationsStatusViewModel viewModel = (CommunicationsStatusViewModel)DataContext;
                viewModel.Shutdown += viewModel_Shutdown;
                viewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(MainInstrumentStatusControl_PropertyChanged);
            }
        }

        void viewModel_Shutdown(object sender, EventArgs e)
        {
            // Only the toast window is closed here; the wireless recovery window is left as it is.
            if (_ToastWindow != null)
            {
                _ToastWindow.Close();
            }
        }

        private Zenrovio.Inspire.GlobalViews.WPF.Toast.ToastWindow _ToastWindow = null;
        /// <summary>
        /// Created on first access and cached; its DataContext is copied from this control at that
        /// moment, so a later DataContext change does not reach an existing window.
        /// </summary>
        private ToastWindow ToastWindow
        {
            get
            {
                if (_ToastWindow == null)
                {
                    _ToastWindow = new ToastWindow();
                    _ToastWindow.DataContext = this.DataContext;
                    _ToastWindow.PlacementTarget = this;
                    // Zero offsets place the toast at the control itself.
                    _ToastWindow.VerticalOffset = 0.0;
                    _ToastWindow.HorizontalOffset = 0.0;
                }

                return _ToastWindow;
            }
        }

        private WirelessRecoveryWindow _WirelessRecoveryWindow = null;
        /// <summary>
        /// Built lazily and cached like ToastWindow, but placed at fixed offsets from this control.
        /// </summary>
        private WirelessRecoveryWindow WirelessRecoveryWindow
        {
            get
            {
                if (_WirelessRecoveryWindow == null)
                {
                    _WirelessRecoveryWindow = new WirelessRecoveryWindow();
                    _WirelessRecoveryWindow.DataContext = this.DataContext;
                    _WirelessRecoveryWindow.PlacementTarget = this;
                    _WirelessRecoveryWindow.VerticalOffset = 80;
                    _WirelessRecoveryWindow.HorizontalOffset = -160;
                }

                return _WirelessRecoveryWindow;
            }
        }

        void MainInstrumentStatusControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The toast is only ever shown here; a false value does not hide it.
            if (e.PropertyName == "IsShowingToastPopup")
            {
                // This handler is attached only when DataContext is a
                // CommunicationsStatusViewModel, which is what the cast relies on.
                if (((CommunicationsStatusViewModel)DataContext).IsShowingToastPopup)
                {
                    this.ToastWindow.Show();
                    TrackData.DialogVisited("ToastWindow");
                }
            }

            if (e.PropertyName == "IsShowingWirelessRecoveryPopup")
            {
                if (((CommunicationsStatusViewModel)DataContext).IsShowingWirelessRecoveryPopup)
                {
                    // Repositioning before Show places the window against the control's current
                    // position each time it opens.
                    this.WirelessRecoveryWindow.RepositionWindow();
                    this.WirelessRecoveryWindow.Show();
                    TrackData.DialogVisited("WirelessRecoveryWindow");
                }
                else
                {
                    this.WirelessRecoveryWindow.Hide();
                }
            }
        }

        private void RightRectangle_MouseDown(object sender, RoutedEventArgs e)
        {
            if (_ReadOnly == false)
            {
                // The click is recorded for tracking before the shared handler forwards the side
                // to the view model.
                TrackData.EarIconClicked("Right");
                Rectangle_MouseDown(sender, e, Side.Right);
            }
        }

        private void LeftRectangle_MouseDown(object sender, RoutedEventArgs e)
        {
            if (_ReadOnly == false)
            {
                TrackData.EarIconClicked("Left");
                Rectangle_MouseDown(sender, e, Side.Left);
            }
        }

        private void Rectangle_MouseDown(object sender, RoutedEventArgs e, Side side)
        {
            // Repeats the read-only check, so a direct call is also ignored in read-only mode.
            if (_ReadOnly == false)
            {
                CommunicationsStatusViewModel viewModel = (CommunicationsStatusViewModel)DataContext;
                viewModel.HandleInstrumentStatusIconClick(side);
            }
        }

        private void OnProgrammerButtonClick(object sender, RoutedEventArgs e)
        {
            if (_ReadOnly == false)
            {
                CommunicationsStatusViewModel viewModel = (CommunicationsStatusViewModel)DataContext;
                // Forwards the click as a programmer detection request with the flag set to false.
                viewModel.DetectProgrammer(false);
            }
        }
    }
}
