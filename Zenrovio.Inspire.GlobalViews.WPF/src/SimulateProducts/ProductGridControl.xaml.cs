/*
 * Keeps the product grid's panels sized to the window and debounces size changes before handing
 * the settled size to ProductGridControlViewModel. Each SizeChanged resizes the panels at once and
 * records the time. A 100 ms DispatcherTimer is started only if none is running, and it keeps
 * ticking until 100 ms have passed with no further change. It then stops and pushes height and
 * width to the view model. Mouse wheel input turns pages.
 */
namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;

    public partial class ProductGridControl : UserControl
    {
        private DispatcherTimer _resizeTimer;
        /// <summary>
        /// Static, so every instance of the control reads and writes the same time stamp.
        /// </summary>
        private static DateTime _lastDragTime;

        public ProductGridControl()
        {
            this.InitializeComponent();
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // get time of interaction
            _lastDragTime = DateTime.Now;

            this.ResizePanels();

            // A running timer will see the fresh time stamp, so one timer covers a whole burst of
            // resizing.
            if (this._resizeTimer != null && this._resizeTimer.IsEnabled)
            {
                return;
            }

            this._resizeTimer = new DispatcherTimer();
            this._resizeTimer.Tick += this._resizeTimer_Tick;
            this._resizeTimer.Interval = TimeSpan.FromMilliseconds(100);
            this._resizeTimer.Start();
        }

        // react when distance since last interaction greater than threshold
        private void _resizeTimer_Tick(object sender, EventArgs e)
        {
            // With ticks every 100 ms, a resize 40 ms before a tick makes it wait for the next
            // one.
            if (DateTime.Now.Subtract(_lastDragTime) <= TimeSpan.FromMilliseconds(100))
            {
                return;
            }

            // stop timer
            this._resizeTimer.Stop();

            this.UpdateViewModelWithDimensions();
        }

        private void UpdateViewModelWithDimensions()
        {
            var viewModel = (ProductGridControlViewModel)this.DataContext;
            if (viewModel != null)
            {
                // Height comes from the outer grid and width from the containing grid, which
                // ResizePanels has already set to the outer width.
                viewModel.GridHeight = (int)this._outerGrid.ActualHeight;
                viewModel.GridWidth = (int)this._containingGrid.ActualWidth;
                viewModel.OnGridSizeChanged();
            }
        }

        private void ResizePanels()
        {
            this._containingGrid.Width = this._outerGrid.ActualWidth;
            // The grid margin is removed on both sides, floored at zero: a width of 500 gives a
            // border of 440.
            this._border.Width = Math.Max(0.0, this._containingGrid.Width - (2 * ProductGridControlViewModel.ProductGridMarginValue));
            this._containingGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
        }

        /// <summary>
        /// A positive delta (wheel up) passes decrement = true and moves back one page;
        /// IncrementPage keeps the move inside the current page list.
        /// </summary>
        private void _outerGrid_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            ((ProductGridControlViewModel)this.DataContext).IncrementPage(e.Delta > 0);
        }
    }
}
