/*
 * Records which memory environment is picked in the memory bar's combo boxes, and forwards mouse
 * events to marquee text. Opening a drop-down stores the left and right selected choice IDs in the
 * two fields. Closing it reads the IDs again and reports at most one changed ID through
 * TrackData.TrackMemoryChanged, so the close handler relies on the open handler having run first
 * for the same combo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Zenrovio.Framework;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.Memories;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.DataTracking;

namespace Zenrovio.Inspire.FittingViews.WPF.UpperGraphs
{
    /// <summary>
    /// Interaction logic for MemoryBarView.xaml
    /// </summary>
    public partial class MemoryBarView : UserControl
    {
        /// <summary>
        /// Left and right choice IDs captured when the drop-down opened; -1 stands for no
        /// adjustment or no selected choice on that side.
        /// </summary>
        int _leftID = -1;
        int _rightID = -1;
        
        public MemoryBarView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The drop-down is closed at Background priority rather than inline, so the close runs
        /// after higher-priority work already queued on the dispatcher.
        /// </summary>
        private void envCombo_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Close the drop down whenever the combo's data context changes
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => (sender as ComboBox).IsDropDownOpen = false), DispatcherPriority.Background);
        }

        private void envCombo_DropDownClosed(object sender, EventArgs e)
        {
            int newLeftID = -1;
            int newRightID = -1;
            var viewModel = (BinauralOptionAdjustmentCompositeViewModel)(sender as ComboBox).DataContext;
            if (viewModel == null)
            {
                return;
            }
            
            if ((viewModel.RightAdjustment != null) && (viewModel.RightAdjustment.SelectedChoice != null))
            {
                newRightID = (int)viewModel.RightAdjustment.SelectedChoice.ID;
            }

            if ((viewModel.LeftAdjustment != null) && (viewModel.LeftAdjustment.SelectedChoice != null))
            {
                newLeftID = (int)viewModel.LeftAdjustment.SelectedChoice.ID;
            }

            // Only one change is reported per close, and the left side is checked first: if both
            // IDs went from 3 to 5, only "5" from the left side is reported and the right branch
            // is never reached.
            if (_leftID != newLeftID)
            {
                string envName = newLeftID.ToString(CultureInfo.InvariantCulture);
                TrackData.TrackMemoryChanged(envName, "Memory screens");
                return;
            }

            if (_rightID != newRightID)
            {
                string envName = newRightID.ToString(CultureInfo.InvariantCulture);
                TrackData.TrackMemoryChanged(envName, "Memory screens");
                return;
            }
        }

        private void envCombo_DropDownOpened(object sender, EventArgs e)
        {
            _leftID = -1;
            _rightID = -1;
            var viewModel = (BinauralOptionAdjustmentCompositeViewModel)(sender as ComboBox).DataContext;

            // A missing adjustment or selected choice leaves that side at -1, which is the same
            // default the close handler uses.
            if ((viewModel.RightAdjustment != null) && (viewModel.RightAdjustment.SelectedChoice != null))
            {
                _rightID = (int)viewModel.RightAdjustment.SelectedChoice.ID;   
            }

            if ((viewModel.LeftAdjustment != null) && (viewModel.LeftAdjustment.SelectedChoice != null))
            {
                _leftID = (int)viewModel.LeftAdjustment.SelectedChoice.ID;   
            }
        }

        private void frameworkElement_MouseEvent(object sender, MouseEventArgs e)
        {
            var element = sender as FrameworkElement;
            // The search starts at the sender's parent rather than the sender, so marquee blocks
            // beside the element also get the same event arguments; a sender that is not a
            // FrameworkElement means no search is made.
            IEnumerable<MarqueeTextBlock> descadants = (sender is System.Windows.FrameworkElement)
                ? WPFUtilities.FindVisualDescendants<MarqueeTextBlock>(element.Parent, 5)
                : null;

            if (descadants != null)
            {
                EnumerableExtensions.ForEach(descadants, mtb => mtb.RaiseEvent(e));
            }
        }
    }
}
