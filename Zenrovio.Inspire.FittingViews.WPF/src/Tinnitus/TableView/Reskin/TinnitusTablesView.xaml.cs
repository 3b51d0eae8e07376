/*
 * Turns mouse movement over cells, cell groups, group sub-headers, column headers and the all
 * button into hover-selection changes on the view models, and manages the two up-down controls
 * found inside the right and left table controls. The controls are looked up on Loaded and kept in
 * fields; their IsEnabledChanged is hooked there and unhooked on Unloaded. The group-level hover
 * handlers wrap their per-cell updates between the selection manager's suppress and
 * stop-suppressing calls. A click on empty space of the outer grid clears the whole selection.
 */
using System.Windows;
using System.Windows.Controls;

using Zenrovio.Shared.Controls.WPF;     // yes, WPFUtilities exists in multiple namespaces.

using Zenrovio.Inspire.Controls.General.WPF;

using System.Windows.Input;
using Zenrovio.DataTracking;

namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    /// <summary>
    /// Interaction logic for TinnitusTablesView.xaml
    /// </summary>
    public partial class TinnitusTablesView : UserControl
    {
        #region -- Ctor --
        /// <summary>
        /// The Loaded/Unloaded pair keeps the subscriptions on the up-down controls only while the
        /// view is in the visual tree.
        /// </summary>
        public TinnitusTablesView()
        {
            InitializeComponent();

            this.Loaded += TinnitusFineTuningPanel_Loaded;
            this.Unloaded += TinnitusFineTuningPanel_Unloaded;
        }
        #endregion

        private void TinnitusFineTuningPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Visual descendants exist only once the tree is built, so the lookup runs on Loaded
            // and not in the constructor; a table without an up-down control leaves its field
            // null.
            _rightUpDownControl = WPFUtilities.FindVisualDescendantByType<UpDownControl>(_rightTinnitusTableControl);
            _leftUpDownControl = WPFUtilities.FindVisualDescendantByType<UpDownControl>(_leftTinnitusTableControl);
            if (_rightUpDownControl != null)
            {
                _rightUpDownControl.IsEnabledChanged += UpDownControl_IsEnabledChanged;
            }

            if (_leftUpDownControl != null)
            {
                _leftUpDownControl.IsEnabledChanged += UpDownControl_IsEnabledChanged;
            }
        }

        /// <summary>
        /// Unhooks from the same instances hooked on Loaded, so the controls no longer hold the
        /// view through their event handlers after it leaves the tree.
        /// </summary>
        private void TinnitusFineTuningPanel_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_rightUpDownControl != null)
            {
                _rightUpDownControl.IsEnabledChanged -= UpDownControl_IsEnabledChanged;
            }

            if (_leftUpDownControl != null)
            {
                _leftUpDownControl.IsEnabledChanged -= UpDownControl_IsEnabledChanged;
            }

        }

        // If the applicable up-down control Enable changes, hey let's focus it, since it must have been
        //      activated by a selection change.
        private void UpDownControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Deferred at Loaded priority so the focus calls run after the enable change has been
            // processed. The handler fires on both enabling and disabling and focuses whichever
            // controls are enabled; if both are, the left one is focused second and ends up with
            // focus.
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // Either field may be null if its control was not found on Loaded; a missing
                // control counts as not enabled.
                var rightIsEnabled = _rightUpDownControl?.IsEnabled == true;
                var leftIsEnabled = _leftUpDownControl?.IsEnabled == true;
                if (rightIsEnabled)
                {
                    _rightUpDownControl?.Focus();
                }

                if (leftIsEnabled)
                {
                    _leftUpDownControl?.Focus();
                }
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        }
         
        /// <summary>
        /// Set on Loaded; either can be null, so every use goes through ?.
        /// </summary>
        private UpDownControl _rightUpDownControl;
        private UpDownControl _leftUpDownControl;

        #region -- Cell Mouse Handlers's  --

        private void OnCellMouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Any failure, such as a sender that is not a ContentControl, content of another
                // type or an unexpected DataContext, is swallowed by the empty catch and leaves
                // the hover state unchanged.
                var singleCellViewModel = (SingleCellViewModel)(sender as ContentControl).Content;
                var svm = (TinnitusTablesViewModel)DataContext;
                // The hover-only flag is set before the cell's HoverSelected changes; nothing in
                // this view sets it back to false.
                svm.TinnitusSelectionManager.HoverSelectionChangesOnlyFlag = true;
                singleCellViewModel.CellSelectionInfo.HoverSelected = true;
            }
            catch { }
        }

        private void OnCellMouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                var singleCellViewModel = (SingleCellViewModel)(sender as ContentControl).Content;
                var svm = (TinnitusTablesViewModel)DataContext;
                svm.TinnitusSelectionManager.HoverSelectionChangesOnlyFlag = true;
                singleCellViewModel.CellSelectionInfo.HoverSelected = false;
            }
            catch { }
        }
        #endregion

        #region -- Group Mouse Handler's --

        private void OnCellGroupMouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                var grp = (GroupCellViewModel)(sender as ContentControl).Content;
                var svm = (TinnitusTablesViewModel)DataContext;
                svm.TinnitusSelectionManager.HoverSelectionChangesOnlyFlag = true;
                // Every cell of the group is updated between the suppress and stop-suppressing
                // calls, so the cell changes are handled as one batch instead of one at a time as
                // in the single-cell handlers.
                svm.TinnitusSelectionManager.SuppressSelectedChangedEvent();
                grp.CellGroupSelectionInfo.CellSelectionInfos.ForEach(csi => csi.HoverSelected = true);
                svm.TinnitusSelectionManager.StopSuppressingSelectedChangedEvent(true);
            }
            catch { }
        }

        private void OnCellGroupMouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                var grp = (GroupCellViewModel)(sender as ContentControl).Content;
                var svm = (TinnitusTablesViewModel)DataContext;
                svm.TinnitusSelectionManager.HoverSelectionChangesOnlyFlag = true;
                svm.TinnitusSelectionManager.SuppressSelectedChangedEvent();
                grp.CellGroupSelectionInfo.CellSelectionInfos.ForEach(csi => csi.HoverSelected = false);
                svm.TinnitusSelectionManager.StopSuppressingSelectedChangedEvent(true);
            }
            catch { }
        }

        private void OnGroupSubHeaderMouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Sub-header content is a ChannelGroup, so hover spreads two levels deep, to every
                // cell of every channel in the group.
                var grp = (ChannelGroup)(sender as ContentControl).Content;
                var svm = (TinnitusTablesViewModel)DataContext;
                svm.TinnitusSelectionManager.HoverSelectionChangesOnlyFlag = true;
                svm.TinnitusSelectionManager.SuppressSelectedChangedEvent();
                grp.ChannelGroupSelectionInfo.ChannelSelectionInfos.ForEach(chanSI => chanSI.CellSelectionInfos.ForEach(csi => csi.HoverSelected = true));
                svm.TinnitusSelectionManager.StopSuppressingSelectedChangedEvent(true);
            }
            catch { }
        }

        private void OnGroupSubHeaderMouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                var grp = (ChannelGroup)(sender as ContentControl).Content;
                var svm = (TinnitusTablesViewModel)DataContext;
                svm.TinnitusSelectionManager.HoverSelectionChangesOnlyFlag = true;
                svm.TinnitusSelectionManager.SuppressSelectedChangedEvent();
                grp.ChannelGroupSelectionInfo.ChannelSelectionInfos.ForEach(chanSI => chanSI.CellSelectionInfos.ForEach(csi => csi.HoverSelected = false));
                svm.TinnitusSelectionManager.StopSuppressingSelectedChangedEvent(true);
            }
            catch { }
        }
        #endregion

        #region -- Channel (col header) Mouse Handler's --
        private void OnColumnHeaderMouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Column-header content is a Channel, and hover covers every cell in that
                // channel's selection info.
                var chan = (Channel)(sender as ContentControl).Content;
                var svm = (TinnitusTablesViewModel)DataContext;
                svm.TinnitusSelectionManager.HoverSelectionChangesOnlyFlag = true;
                svm.TinnitusSelectionManager.SuppressSelectedChangedEvent();
                chan.ChannelSelectionInfo.CellSelectionInfos.ForEach(csi => csi.HoverSelected = true);
                svm.TinnitusSelectionManager.StopSuppressingSelectedChangedEvent(true);
            }
            catch { }

        }

        private void OnColumnHeaderMouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                var chan = (Channel)(sender as ContentControl).Content;
                var svm = (TinnitusTablesViewModel)DataContext;
                svm.TinnitusSelectionManager.HoverSelectionChangesOnlyFlag = true;
                svm.TinnitusSelectionManager.SuppressSelectedChangedEvent();
                chan.ChannelSelectionInfo.CellSelectionInfos.ForEach(csi => csi.HoverSelected = false);
                svm.TinnitusSelectionManager.StopSuppressingSelectedChangedEvent(true);
            }
            catch { }
        }
        #endregion

        private void AllButton_MouseEnter(object sender, MouseEventArgs e)
        {
            // The view's DataContext supplies the selection manager, while the button's own
            // DataContext is the fitting view model that sets hover on all gain cells; there is no
            // catch around these casts, unlike the cell handlers.
            var svm = (TinnitusTablesViewModel)DataContext;
            svm.TinnitusSelectionManager.HoverSelectionChangesOnlyFlag = true;
            var fvm = (TinnitusFittingViewModel)(sender as FrameworkElement).DataContext;
            fvm.HoverSelectAllGainCells(true);
        }

        private void AllButton_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving resets hover but does not touch HoverSelectionChangesOnlyFlag, which keeps
            // the value the enter handler gave it.
            var fvm = (TinnitusFittingViewModel)(sender as FrameworkElement).DataContext;
            fvm.HoverSelectAllGainCells(false);
        }

        #region // Dual Purpose Mouse Handler's  //

        /// <summary>
        /// Unlike the event handlers this method is public; each call searches the visual tree
        /// again instead of using the cached fields, and a table without an up-down control is
        /// skipped by ?.
        /// </summary>
        public void OnUpDownControl_MouseEnter()
        {
            WPFUtilities.FindVisualDescendantByType<UpDownControl>(_rightTinnitusTableControl)?.
                                            BeginAnimation(UpDownControl.OpacityProperty, TableControlAnimations.GetShowUpDownControlAnimation());
            WPFUtilities.FindVisualDescendantByType<UpDownControl>(_leftTinnitusTableControl)?.
                                            BeginAnimation(UpDownControl.OpacityProperty, TableControlAnimations.GetShowUpDownControlAnimation());

        }

        /// <summary>
        /// The fade-out uses the default 500 ms hide animation.
        /// </summary>
        public void OnUpDownControl_MouseLeave()
        {
            WPFUtilities.FindVisualDescendantByType<UpDownControl>(_rightTinnitusTableControl)?.
                                            BeginAnimation(UpDownControl.OpacityProperty, TableControlAnimations.GetHideUpDownControlAnimation());
            WPFUtilities.FindVisualDescendantByType<UpDownControl>(_leftTinnitusTableControl)?.
                                            BeginAnimation(UpDownControl.OpacityProperty, TableControlAnimations.GetHideUpDownControlAnimation());
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a click whose original source is the outer grid itself, and not one of its
            // children, clears the selection.
            if (e.OriginalSource.Equals(_outerGrid))
            {
                var svm = (TinnitusTablesViewModel)(sender as FrameworkElement).DataContext;
                svm.TinnitusFittingViewModel.TinnitusSelectionManager.DeselectAllCells();
                svm.TinnitusFittingViewModel.RecalcSelectedCellsForUpDownButton();   // ensures the up-down control's
            }                                                                                       // state is refreshed after the deselect.
            // Runs on every mouse down, wherever it lands: the 10 ms hide animation makes the
            // up-down controls vanish almost at once, and HoldEnd keeps them transparent.
            _rightUpDownControl?.BeginAnimation(UpDownControl.OpacityProperty, TableControlAnimations.GetHideUpDownControlAnimation(10.0));
            _leftUpDownControl?.BeginAnimation(UpDownControl.OpacityProperty, TableControlAnimations.GetHideUpDownControlAnimation(10.0));

            // Focus goes to the right control and then the left, so the left one holds focus when
            // both accept it.
            _rightUpDownControl?.Focus();
            _leftUpDownControl?.Focus();
        }

        #endregion

        #region -- Navigate to Soundpoint Handling --
        private void NavigateToSoundpointButton_Click(object sender, RoutedEventArgs e)
        {
            // The button only records a tracking event here.
            TrackData.TrackGoToSoundpointClicked();
        }
        #endregion
    }
}
