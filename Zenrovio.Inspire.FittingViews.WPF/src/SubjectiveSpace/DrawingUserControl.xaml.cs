/*
 * Places numbered bookmark labels on a canvas where the user clicks while interpolation runs, and
 * keeps a floating toolbar next to the bookmark under the mouse. On the first Loaded it subscribes
 * to the data context's SetupBookmarkView and IsInterpolatingChanged events, so DataContext must
 * already be a SubjectiveSpaceDataContext by then. A click on empty canvas creates a label and
 * passes it to AddBookmarkByCoordinate, while a click on or near an existing bookmark makes it the
 * favorite and asks, via a dialog, whether to save it. Hovering a bookmark shows the toolbar and
 * starts a five-second timer that hides it again; the toolbar can be dragged under mouse capture,
 * and its remove button deletes the bookmark. NativeWidth, NativeHeight and Scale together build
 * one ScaleTransform that is shared by the two preset areas.
 */
using InspireStringEnums;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Hia.Audiology.Instrument;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    /// <summary>
    /// Interaction logic for DrawingUserControl.xaml.
    /// </summary>
    public partial class DrawingUserControl : UserControl, INotifyPropertyChanged
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the NativeWidth dependency property
        /// </summary>
        public static readonly DependencyProperty NativeWidthProperty =
            DependencyProperty.Register("NativeWidth", typeof(double), typeof(DrawingUserControl),
            new FrameworkPropertyMetadata(500d, FrameworkPropertyMetadataOptions.None,
            OnNativeWidthChanged, CoerceNativeWidthValue));

        /// <summary>
        /// Identifies the NativeHeight dependency property
        /// </summary>
        public static readonly DependencyProperty NativeHeightProperty =
            DependencyProperty.Register("NativeHeight", typeof(double), typeof(DrawingUserControl),
            new FrameworkPropertyMetadata(500d, FrameworkPropertyMetadataOptions.None,
            OnNativeHeightChanged, CoerceNativeHeightValue));

        /// <summary>
        /// Identifies the Scale dependency property
        /// </summary>
        public static readonly DependencyProperty ScaleProperty =
            DependencyProperty.Register("Scale", typeof(double), typeof(DrawingUserControl),
            new FrameworkPropertyMetadata(1d, OnScaleChanged));

        #endregion

        #region Dependency properties

        /// <summary>
        /// Identifies the ShowPresets dependency property
        /// </summary>
        public static readonly DependencyProperty ShowPresetsProperty =
            DependencyProperty.Register("ShowPresets", typeof(bool), typeof(DrawingUserControl), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Bubbling event raised when IsInterpolating becomes false; handlers attach through the
        /// ExpandBookmark event wrapper.
        /// </summary>
        private static readonly RoutedEvent ExpandBookmarkEvent = EventManager.RegisterRoutedEvent(
            "ExpandBookmark", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DrawingUserControl));

        /// <summary>
        /// Bubbling event raised when IsInterpolating becomes true; handlers attach through the
        /// CollapseBookmark event wrapper.
        /// </summary>
        private static readonly RoutedEvent CollapseBookmarkEvent = EventManager.RegisterRoutedEvent(
            "CollapseBookmark", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DrawingUserControl));

        #endregion

        #region Fields

        /// <summary>
        /// Value indicating whether this instance has been initialized.
        /// </summary>
        private bool _initialized = false;

        /// <summary>
        /// Filled by MyHitTestResult, which returns Continue, so every visual under the tested
        /// point is added, not just the topmost one.
        /// </summary>
        private List<DependencyObject> hitResultsList = new List<DependencyObject>();


        #endregion
        /// <summary>
        /// Element the toolbar was last placed against; Resized reuses it to place the toolbar
        /// again after a size change.
        /// </summary>
        private FrameworkElement _LastLocus;
        private DispatcherTimer _bookmarkToolbarTimer;
        /// <summary>
        /// Mouse position in toolbarCanvas where the current toolbar drag began; an X of NaN means
        /// no drag is in progress (see IsDraggingToolBar).
        /// </summary>
        private Point _dragStart = new Point(Double.NaN, Double.NaN);
        /// <summary>
        /// Toolbar's Canvas.Left and Canvas.Top at drag start; the new position is this value plus
        /// the mouse delta since _dragStart.
        /// </summary>
        private Point _toolbarStart = new Point(Double.NaN, Double.NaN);

        /// <summary>
        /// Initializes a new instance of the DrawingUserControl class.
        /// </summary>
        public DrawingUserControl()
        {
            this.InitializeComponent();
            // Data context subscriptions are made in DrawingUserControl_Loaded, which needs
            // DataContext to already be a SubjectiveSpaceDataContext.
            this.Loaded += this.DrawingUserControl_Loaded;
        }

        void SubjectiveSpaceDataContext_IsInterpolatingChanged(object sender, EventArgs e)
        {
            // Interpolation turning off expands the bookmark view and turning on collapses it;
            // both events bubble up from this control.
            this.RaiseEvent(!this.SubjectiveSpaceDataContext.IsInterpolating
                                ? new RoutedEventArgs(ExpandBookmarkEvent)
                                : new RoutedEventArgs(CollapseBookmarkEvent));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <param name="name">Name of the property that has changed.</param>
        protected void RaisePropertyChanged(String name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <param name="sender">Reference to the event sender</param>
        /// <param name="e">Arguments</param>
        void DrawingUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, for example when the control is re-added to the
            // visual tree; without the flag the handlers would be attached again and every
            // SetupBookmarkView would create duplicate labels.
            if (this._initialized)
            {
                return;
            }
            this._initialized = true;
            // SubjectiveSpaceDataContext returns null for any other DataContext type, so this line
            // throws when the context is not yet set.
            this.SubjectiveSpaceDataContext.SetupBookmarkView += this.SubjectiveSpaceDataContext_SetupBookmarkView;
            this.SubjectiveSpaceDataContext.IsInterpolatingChanged += this.SubjectiveSpaceDataContext_IsInterpolatingChanged;
        }

        /// <summary>
        /// Set up the bookmark and restore its position and state.
        /// </summary>
        /// <param name="sender">Reference to the event sender.</param>
        /// <param name="e">Arguments</param>
        /// <remarks>This method is required because the canvas cannot yet support databinding.</remarks>
        void SubjectiveSpaceDataContext_SetupBookmarkView(object sender, BookmarkStateEventArgs e)
        {
            // The canvas and new Label belong to the UI thread; if the event is raised on another
            // thread, the same handler is re-posted with the same arguments through BeginInvoke
            // and does the work there.
            if (this.CheckAccess())
            {
                // Bookmark state stores its position as ratios of the canvas size, so it is
                // converted back to pixels using the canvas's current ActualWidth and
                // ActualHeight.
                var point = SubjectiveSpaceDataContext.GetRealCoordinateFromRatio(this._childControlCanvas.ActualWidth, this._childControlCanvas.ActualHeight, e.BookmarkState.XLocationRatio, e.BookmarkState.YLocationRatio);
                FrameworkElement bookmarkView = this.CreateBookmarkView(point.X, point.Y);
                // Links state, label and canvas both ways: MarkFavorite reads the label's
                // DataContext, and the remove button uses UIObject to take the label off the
                // canvas.
                e.BookmarkState.UIObject = bookmarkView;
                e.BookmarkState.Parent = this._childControlCanvas;
                bookmarkView.DataContext = e.BookmarkState;
                return;
            }
            this.Dispatcher.BeginInvoke((Action)(() => SubjectiveSpaceDataContext_SetupBookmarkView(sender, e)));
        }

        /// <param name="e">Event arguments</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Mouse movement feeds the interpolation only while interpolating and while no remote
            // is connected.
            if (this.SubjectiveSpaceDataContext.IsInterpolating && !this.SubjectiveSpaceDataContext.IsRemoteConnected)
            {
                ((SubjectiveSpaceDataContext)this.DataContext).TrackMouseMove(e.GetPosition(this._childControlCanvas));
            }
        }

        private string GetNextBookmarkText()
        {
            // Pre-increments the count kept on the data context, so the first label reads "1"; the
            // count only rises here, so numbers are not reused after a removal.
            return (++this.SubjectiveSpaceDataContext.BookmarkCount).ToString(CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// Returns the bookmark nearest to (X, Y) within a 30 px radius, or null. Distance is
        /// measured from the point 10 px right of and 17 px above each bookmark's center; e.g.
        /// center (100,100) gives reference (110,83), so a click at (130,83) is 20 px away and
        /// hits, while (150,83) is 40 px away and misses.
        /// </summary>
        private BookmarkState BookmarksAreInRange(double X, double Y)
        {
            BookmarkState closestBookmark = null;
            double closestDistance = double.MaxValue;
            foreach (var item in this.Bookmarks){
                double testingX = Math.Abs(item.CenterX + 10 - X);
                double testingY = Math.Abs(item.CenterY - 17 - Y);
                double aggregateDistance = Math.Sqrt(Math.Pow(testingX, 2) + Math.Pow(testingY, 2));
                // The radius is inclusive, and the strict less-than keeps the earlier bookmark in
                // the collection when two are equally close.
                if (aggregateDistance <= 30 && aggregateDistance < closestDistance)
                {
                    closestDistance = aggregateDistance;
                    closestBookmark = item;
                }
            }

            return closestBookmark;
        }

        /// <summary>
        /// Handles on mouse down
        /// </summary>
        /// <param name="e">Mouse Button event arguments</param>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // The left-button check is inside the called handler, so other buttons reach it but do
            // nothing.
            this.HandlePreviewMouseLeftButtonDown(e);
        }

        /// <param name="e">Arguments</param>
        public void HandlePreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Only the first click of a sequence counts, so a double click adds one bookmark.
            // Clicks directly on a TextBlock are ignored, and clicks already marked handled by
            // BookmarkView_PreviewMouseLeftButtonDown are not processed a second time here.
            if (e.ClickCount == 1 &&
                Mouse.DirectlyOver != null &&
                Mouse.DirectlyOver.GetType() != typeof(TextBlock) &&
                this.SubjectiveSpaceDataContext.IsInterpolating &&
                !this.SubjectiveSpaceDataContext.IsRemoteConnected &&
                e.LeftButton == MouseButtonState.Pressed && !e.Handled)
            {
                var point = e.GetPosition(this._childControlCanvas);
                // A click close to an existing bookmark selects that bookmark instead of adding a
                // new one on top of it.
                var closestBookmark = this.BookmarksAreInRange(point.X, point.Y);
                
                if (closestBookmark == null)
                {
                    double width = this._childControlCanvas.ActualWidth;
                    double height = this._childControlCanvas.ActualHeight;
                    // The label is created and put on the canvas first; the canvas size is passed
                    // along with the pixel point so the data context can record the position.
                    Label bookmarkView = this.CreateBookmarkView(point.X, point.Y);
                    this.SubjectiveSpaceDataContext.AddBookmarkByCoordinate(point.X, point.Y, width, height, bookmarkView, _childControlCanvas);
                }
                else
                {
                    MarkFavorite(closestBookmark);
                }
                // Runs after either branch so the interpolation follows the clicked point.
                this.SubjectiveSpaceDataContext.TrackMouseMove(point);
            }
        }

        Label CreateBookmarkView(double X, double Y)
        {
            // Stops the auto-hide timer and clears _clickedBookmark, so RecalculateXPosition and
            // the remove button do nothing until the next hover selects a bookmark.
            this.StopBookmarkToolbarTimer();
            _clickedBookmark = null;
                Label bookmarkView = new Label();
                bookmarkView.Content = this.GetNextBookmarkText();
                bookmarkView.Style = (Style)this.Resources["BookmarkStyle"];
                this._childControlCanvas.Children.Add(bookmarkView);
                Canvas.SetTop(bookmarkView, Y);
                // The label's top-left corner, not its center, is placed at (X, Y).
                Canvas.SetLeft(bookmarkView, X);
                SubjectiveSpaceAttachedProperties.SetCornerRadius(bookmarkView, 4);
                bookmarkView.PreviewMouseLeftButtonDown += this.BookmarkView_PreviewMouseLeftButtonDown;
                bookmarkView.MouseEnter += this.bookmarkView_MouseEnter;
                bookmarkView.MouseLeave += this.bookmarkView_MouseLeave;
                
                return bookmarkView;
        }

        private void bookmarkView_MouseLeave(object sender, MouseEventArgs e)
        {
            // Clears the highlight only while interpolating, but always unfreezes interpolation so
            // mouse tracking resumes; the toolbar stays visible until its timer fires.
            if (this.SubjectiveSpaceDataContext.IsInterpolating)
            {
                this.ClearParameterSetActive();
            }
            this.SubjectiveSpaceDataContext.InterpolationFrozen = false;
        }

        private void bookmarkView_MouseEnter(object sender, MouseEventArgs e)
        {
            // Finds the state whose UIObject is this label; bs is null if the label has not yet
            // been linked to a state.
            BookmarkState bs = this.Bookmarks.Where(bookmark => bookmark.UIObject == sender).FirstOrDefault();
            this.SubjectiveSpaceDataContext.TrackMouseMove(bs, UpdateModelBehavior.DoUpdate);
            // Must run before UpdateBookmarkToolbarPlacement, because it sets _clickedBookmark,
            // which RecalculateXPosition needs to place the toolbar horizontally.
            this.MarkParameterSetActive(sender);
            this.UpdateBookmarkToolbarPlacement(sender as UIElement);
            this.SubjectiveSpaceDataContext.ShowToolbar = true;
            // A new hover clears the manual-drag flag, so Resized may move the toolbar again.
            this._bookmarkHasBeenDragged = false;
            this.ResetBookmarkToolbarTimer();
            // Freezes interpolation so mouse movement elsewhere does not override the hovered
            // bookmark's settings; bookmarkView_MouseLeave unfreezes it.
            this.SubjectiveSpaceDataContext.InterpolationFrozen = true;
            this.SubjectiveSpaceDataContext.SetCurrentlyVisibleBookmark(bs);
        }

        /* If we resize window, we want to keep toolbar relative to bookmark */
        public void Resized(object sender, EventArgs e)
        {
            // Skips placement while the user is dragging the toolbar or after they have moved it
            // by hand since the last hover.
            if (_LastLocus != null && SubjectiveSpaceDataContext.ShowToolbar && !IsDraggingToolBar() && !_bookmarkHasBeenDragged)
            {
                UpdateBookmarkToolbarPlacement(_LastLocus);
            }
        }

        private void UpdateBookmarkToolbarPlacement(UIElement element)
        {
            FrameworkElement fElement = element as FrameworkElement;
            // Stored before the type check, so a non-FrameworkElement leaves _LastLocus null
            // before the exception is thrown.
            _LastLocus = fElement;

            if (fElement == null)
            {
                throw new Exception("The UIElement to position the toolbar by should always be a FrameworkElement");
            }

            const double BOOKMARK_TOOLBAR_VERTICAL_OFFSET = -40;
            // The bookmark's Top is converted from _childControlCanvas units to toolbarCanvas
            // units by the ratio of the two heights.
            double bookmarkTop = Canvas.GetTop(element);
            double bottomToolbarTop = (bookmarkTop * (toolbarCanvas.ActualHeight / _childControlCanvas.ActualHeight)) - 430;
            // E.g. canvas height 400 and toolbar canvas height 800 give a ratio of 2: a 30 px high
            // bookmark at Top 100 gives (100 - 40 + 30) * 2 = 180, while one at Top 300 gives 300
            // * 2 - 430 = 170 from the line above.
            double topToolbarTop = (bookmarkTop + BOOKMARK_TOOLBAR_VERTICAL_OFFSET + fElement.ActualHeight) * (toolbarCanvas.ActualHeight / _childControlCanvas.ActualHeight);

            double resultToolbarTop = bottomToolbarTop;
            innerGrid.VerticalAlignment = VerticalAlignment.Bottom;
            // Bookmarks in the upper half of the canvas use the top-based placement with the inner
            // grid aligned Top; the rest use the bottom-based value with it aligned Bottom.
            if (bookmarkTop < _childControlCanvas.ActualHeight / 2){
                resultToolbarTop = topToolbarTop;
                innerGrid.VerticalAlignment = VerticalAlignment.Top;
            }

            // The horizontal position follows _clickedBookmark, not the element argument, and
            // stays unchanged when _clickedBookmark is null.
            RecalculateXPosition();

            Canvas.SetTop(this.BookmarkToolbar, resultToolbarTop);
            // A z-index of 999 keeps the toolbar above the other children of its canvas.
            Panel.SetZIndex(this.BookmarkToolbar, 999);
        }

        private void RecalculateXPosition()
        {
            if (_clickedBookmark == null)
            {
                return;
            }

            const double BOOKMARK_TOOLBAR_HORIZONTAL_OFFSET = -10;
            double bookmarkLeft = Canvas.GetLeft(_clickedBookmark.UIObject as UIElement);
            bookmarkLeft *= toolbarCanvas.ActualWidth / _childControlCanvas.ActualWidth;
            // Centers the toolbar over the bookmark, then shifts it 10 px left; e.g. Left 100 at
            // ratio 1, a 120 px toolbar and a 20 px bookmark give 100 - 10 - 50 = 40.
            bookmarkLeft += (BOOKMARK_TOOLBAR_HORIZONTAL_OFFSET - ((BookmarkToolbar.ActualWidth - ((_clickedBookmark.UIObject as FrameworkElement).ActualWidth)) / 2));
            // Clamped so the toolbar stays inside toolbarCanvas: a negative value becomes 0, and
            // overflow on the right places it flush with a 5 px margin.
            if (bookmarkLeft < 0)
            {
                bookmarkLeft = 0;
            }else if ((bookmarkLeft + BookmarkToolbar.ActualWidth) > (toolbarCanvas.ActualWidth))
            {
                bookmarkLeft = toolbarCanvas.ActualWidth - BookmarkToolbar.ActualWidth - 5;
            }
            Canvas.SetLeft(this.BookmarkToolbar, bookmarkLeft);
        }

        private void StopBookmarkToolbarTimer()
        {
            if (this._bookmarkToolbarTimer != null)
            {
                this._bookmarkToolbarTimer.Stop();
            }
        }

        private void ResetBookmarkToolbarTimer()
        {
            // The reset of the bookmark toolbar timer will automatically close the toolbar after a 
            // given amount of time.
            if (this._bookmarkToolbarTimer == null)
            {
                // Created once and reused for every hover.
                this._bookmarkToolbarTimer = new DispatcherTimer();
                this._bookmarkToolbarTimer.Tick += this.timer_Tick;
                this._bookmarkToolbarTimer.Interval = TimeSpan.FromMilliseconds(5000);
            }
            // Stop before Start restarts the five-second countdown from zero instead of letting an
            // earlier countdown finish.
            this._bookmarkToolbarTimer.Stop();
            this._bookmarkToolbarTimer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Stopping on the first tick makes the timer one-shot; clearing _clickedBookmark
            // disables the remove button until the next hover.
            this.StopBookmarkToolbarTimer();
            this.SubjectiveSpaceDataContext.ShowToolbar = false;
            _clickedBookmark = null;
        }

        private void BookmarkView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A single click directly on a label applies that bookmark's position to the model and
            // makes it the favorite.
            if (e.ClickCount == 1)
            {
                var closestItemCenter = e.GetPosition(this._childControlCanvas);
                this.SubjectiveSpaceDataContext.TrackMouseMove(closestItemCenter, UpdateModelBehavior.DoUpdate, false);
                MarkFavorite(sender);
                // HandlePreviewMouseLeftButtonDown checks e.Handled, so marking the event here
                // keeps the same click from also adding a new bookmark there.
                e.Handled = true;
            }
        }

        private void MarkFavorite(object sender)
        {
            // Resolves a label to its BookmarkState through DataContext; any other sender, or a
            // label without a state, is ignored.
            if (sender is FrameworkElement)
            {
                var frameworkEle = sender as FrameworkElement;
                var clickedBookmark = frameworkEle.DataContext as BookmarkState;
                MarkFavorite(clickedBookmark);
            }
        }

        private void MarkFavorite(BookmarkState clickedBookmark)
        {
            if (clickedBookmark != null)
            {
                // Clears every flag before setting the clicked one, so at most one bookmark is the
                // favorite.
                foreach (var item in this.Bookmarks)
                {
                    item.IsFavorite = false;
                }
                clickedBookmark.IsFavorite = true;
                this.SubjectiveSpaceDataContext.UpdateToFavoriteBookmark();
                this.SubjectiveSpaceDataContext.FireFavoritesExistChanged();
                // The dialog result decides the outcome: Yes saves the favorite and closes the
                // parent form, and any other answer clears the favorite again.
                if (this.SubjectiveSpaceDataContext.DisplayChooseAsFavoriteDlg() == System.Windows.Forms.DialogResult.Yes)
                {
                    this.SubjectiveSpaceDataContext.SaveFavoriteAndCloseParentForm();
                }
                else
                {
                    this.SubjectiveSpaceDataContext.ClearFavorite();
                }           
            }            
        }

        private void ClearParameterSetActive()
        {
            // Removes the highlight from every bookmark.
            foreach (var item in this.Bookmarks)
            {
                item.IsParameterSetActive = false;
            }
        }

        private void MarkParameterSetActive(object sender)
        {
            if (sender is FrameworkElement)
            {
                var frameworkEle = sender as FrameworkElement;
                var clickedBookmark = frameworkEle.DataContext as BookmarkState;
                if (clickedBookmark != null)
                {
                    // Exactly one bookmark stays highlighted, and it also becomes
                    // _clickedBookmark, which toolbar placement and the remove button rely on.
                    ClearParameterSetActive();
                    clickedBookmark.IsParameterSetActive = true;
                    _clickedBookmark = clickedBookmark;
                }
            }
        }

        private bool _bookmarkHasBeenDragged = false;
        private BookmarkState _clickedBookmark;


        /// <summary>
        /// Live collection owned by the data context, so adding or removing here changes the
        /// model's list directly.
        /// </summary>
        private ObservableCollection<BookmarkState> Bookmarks
        {
            get
            {
                return this.SubjectiveSpaceDataContext.Bookmarks;
            }
        }

        /// <param name="result">Result of the hit test.</param>
        /// <returns>Behavior of the hit test for the next call.</returns>
        public HitTestResultBehavior MyHitTestResult(HitTestResult result)
        {
            // Returning Continue lets the hit test go on to visuals beneath this one.
            this.hitResultsList.Add(result.VisualHit);
            return HitTestResultBehavior.Continue;
        }

        private void ToggleInterpolation()
        {
            this.SubjectiveSpaceDataContext.ToggleInterpolationCommand.Execute(null);
        }

        /// <summary>
        /// Gets a reference to the data context.
        /// </summary>
        private SubjectiveSpaceDataContext SubjectiveSpaceDataContext
        {
            get
            {
                // Returns null when DataContext is any other type; most members use this result
                // without a null check.
                return this.DataContext as SubjectiveSpaceDataContext;
            }
        }

        /// <summary>
        /// Gets or sets the width of the native display size (i.e. the size of the raw data set used to display the image.)
        /// </summary>
        public Double NativeWidth
        {
            get
            {
                return (Double)this.GetValue(NativeWidthProperty);
            }
            set
            {
                this.SetValue(NativeWidthProperty, value);
            }
        }

        /// <summary>
        /// Value changed handler.
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="e">Event arguments.</param>
        private static void OnNativeWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DrawingUserControl)d).OnNativeWidthChanged(e);
        }

        /// <param name="e"></param>
        protected virtual void OnNativeWidthChanged(DependencyPropertyChangedEventArgs e)
        {
            // Every change to NativeWidth, NativeHeight or Scale rebuilds the preset transform
            // with the current render size.
            this.UpdateCanvasLayoutTransforms(this.RenderSize);
        }

        /// <summary>
        /// Coecrion handler.
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="value">Value to coerce.</param>
        /// <returns></returns>
        private static object CoerceNativeWidthValue(DependencyObject d, Object value)
        {
            Double retVal = (Double)value;
            // Zero or negative sizes are replaced with Double.Epsilon, so
            // UpdateCanvasLayoutTransforms never divides by zero.
            if (retVal <= 0)
            {
                retVal = Double.Epsilon;
            }
            return retVal;
        }

        /// <summary>
        /// Gets or sets the height of the native display size (i.e. the size of the raw data set used to display the image.)
        /// </summary>
        public Double NativeHeight
        {
            get
            {
                return (Double)this.GetValue(NativeHeightProperty);
            }
            set
            {
                this.SetValue(NativeHeightProperty, value);
            }
        }

        /// <summary>
        /// Value changed handler.
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="e">Event arguments.</param>
        private static void OnNativeHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DrawingUserControl)d).OnNativeHeightChanged(e);
        }

        /// <param name="e"></param>
        protected virtual void OnNativeHeightChanged(DependencyPropertyChangedEventArgs e)
        {
            this.UpdateCanvasLayoutTransforms(this.RenderSize);
        }

        /// <summary>
        /// Coecrion handler.
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="value">Value to coerce.</param>
        /// <returns></returns>
        private static object CoerceNativeHeightValue(DependencyObject d, Object value)
        {
            Double retVal = (Double)value;
            // Same coercion as for the width, keeping the vertical scale divisor above zero.
            if (retVal <= 0)
            {
                retVal = Double.Epsilon;
            }
            return retVal;
        }

        /// <summary>
        /// Gets or sets the scale of the control.
        /// </summary>
        public Double Scale
        {
            get
            {
                return (Double)this.GetValue(ScaleProperty);
            }
            set
            {
                this.SetValue(ScaleProperty, value);
            }
        }

        /// <summary>
        /// Value changed handler.
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="e">Event arguments.</param>
        private static void OnScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DrawingUserControl)d).OnScaleChanged(e);
        }

        /// <param name="e"></param>
        protected virtual void OnScaleChanged(DependencyPropertyChangedEventArgs e)
        {
            this.UpdateCanvasLayoutTransforms(this.RenderSize);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the visibility of the presets.
        /// </summary>
        public Boolean ShowPresets
        {
            get
            {
                return (Boolean)GetValue(ShowPresetsProperty);
            }

            set
            {
                SetValue(ShowPresetsProperty, value);
            }
        }

        #region Methods

        /// <summary>
        /// Event handler for the render size changed event.
        /// </summary>
        /// <param name="sizeInfo">Size change information.</param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // A resize rescales the preset areas to the new size.
            this.UpdateCanvasLayoutTransforms(sizeInfo.NewSize);
        }

        /// <summary>
        /// Returns where the screen size of the current window is small.
        /// This handles the "smallScreenResources" for the size of grid canvases that are used.
        /// </summary>
        public Double GridSize
        {
            get
            {
                // Primary screens at least 1024 px tall get 300; shorter screens get 235.
                return SystemParameters.PrimaryScreenHeight >= 1024 ? 300 : 235;
            }
        }

        /// <summary>
        /// Returns where the screen size of the current window is small.
        /// This handles the "smallScreenResources" for the graphing size of a window.
        /// </summary>
        public Double GraphSize
        {
            get
            {
                // Primary screens at least 1024 px tall get 270; shorter screens get 215.
                return SystemParameters.PrimaryScreenHeight >= 1024 ? 270 : 215;
            }
        }

        /// <summary>
        /// Makes adjustments based on the size of the control,
        /// so it can be scaled properly to a smaller area.
        /// </summary>
        /// <param name="renderSize">New render size.</param>
        private void UpdateCanvasLayoutTransforms(Size renderSize)
        {
            // Each axis scales by render size / native size * Scale, so the result can be
            // non-uniform; e.g. render 250x400, native 500x500 and Scale 1 give 0.5 by 0.8.
            var transform = new ScaleTransform(renderSize.Width / this.NativeWidth * this.Scale,
            renderSize.Height / this.NativeHeight * this.Scale);
            // Both preset areas share one transform instance, so they always scale alike.
            this._leftPresetLocation.LayoutTransform = transform;
            this._rightPresetLocation.LayoutTransform = transform;
        }

        #endregion

        private void Image_CancelRemote(object sender, MouseButtonEventArgs e)
        {
            this.SubjectiveSpaceDataContext.CancelRemote();
        }

        private void BookmarkToolbar_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering the toolbar pauses auto-hide, and leaving it restarts the full five
            // seconds.
            this.StopBookmarkToolbarTimer();
        }

        private void BookmarkToolbar_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ResetBookmarkToolbarTimer();
        }

        private void RemoveBookmarkTool_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing unless a bookmark is current; the timer tick and CreateBookmarkView
            // both clear that selection.
            if (this._clickedBookmark != null)
            {
                this.StopBookmarkToolbarTimer();
                this.SubjectiveSpaceDataContext.ShowToolbar = false;

                // Removes the label from the canvas and the state from the shared collection, so
                // both view and model lose the bookmark.
                this._childControlCanvas.Children.Remove(_clickedBookmark.UIObject as UIElement);
                this.Bookmarks.Remove(_clickedBookmark);

                ClearParameterSetActive();
                // After removal, the most recently added bookmark that remains becomes active and
                // drives the model; with none left, the model is moved to the canvas center.
                if (this.Bookmarks.Count > 0)
                {
                    BookmarkState bs = this.Bookmarks.Last();
                    bs.IsParameterSetActive = true;
                    this.SubjectiveSpaceDataContext.TrackMouseMove(bs, UpdateModelBehavior.DoUpdate);
                }
                else
                {
                    this.SubjectiveSpaceDataContext.TrackMouseMove(new Point(this._childControlCanvas.Width / 2, this._childControlCanvas.Height / 2), UpdateModelBehavior.DoUpdate, false);
                }
                this._clickedBookmark = null;
                e.Handled = true;
            }
        }

        private void Image_DisconnectRemote_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.SubjectiveSpaceDataContext.DisconnectRemote();
        }


        private void _grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Clips the grid to its own new bounds so children placed outside it are not drawn
            // past its edge.
            this._grid.Clip = new RectangleGeometry(new Rect(e.NewSize));
        }

        private void RichTextBox_Loaded(
            object sender,
            RoutedEventArgs e)
        {
            var rtb = (RichTextBox)sender;
            String format = DataFormats.Rtf;
            // The using block disposes the resource stream once the RTF has been loaded, and the
            // load replaces the whole document content.
            using (var stream = this.GetLicenseStream())
            {
                var range = new TextRange(rtb.Document.ContentStart, rtb.Document.ContentEnd);
                range.Load(stream, format);
            }
        }

        private Stream GetLicenseStream()
        {
            // A manifest resource name is the assembly's default namespace plus folder and file
            // name, so renaming or moving the RTF file changes this string.
            const String licenseInfoRtf = "Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.SoundSpaceLicenseInfo.rtf";
            var currentlyExecutingAssembly = Assembly.GetExecutingAssembly();
            var retVal = currentlyExecutingAssembly.GetManifestResourceStream(licenseInfoRtf);
            return retVal;
        }

        private void ResetDragPoints()
        {
            // NaN is the "no drag" marker that IsDraggingToolBar tests.
            this._dragStart = new Point(Double.NaN, Double.NaN);
            this._toolbarStart = new Point(Double.NaN, Double.NaN);
        }

        private Boolean IsDraggingToolBar()
        {
            return !Double.IsNaN(this._dragStart.X);
        }

        private void BookmarkToolbar_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Capture keeps the toolbar receiving mouse moves while the pointer leaves it during a
            // drag.
            this.BookmarkToolbar.CaptureMouse();
            // Subscribed per drag and removed in the handler itself, so handlers do not pile up
            // over repeated drags.
            this.BookmarkToolbar.LostMouseCapture += this.BookmarkToolbar_OnLostMouseCapture;

            this._dragStart = e.MouseDevice.GetPosition(this.toolbarCanvas);
            this._toolbarStart = new Point(Canvas.GetLeft(this.BookmarkToolbar), Canvas.GetTop(this.BookmarkToolbar));
        }

        private void BookmarkToolbar_OnLostMouseCapture(object sender, MouseEventArgs mouseEventArgs)
        {
            // Capture loss ends the drag whatever the cause, whether a button release or the
            // window losing capture.
            this.ResetDragPoints();
            this.BookmarkToolbar.LostMouseCapture -= this.BookmarkToolbar_OnLostMouseCapture;
        }

        private void BookmarkToolbar_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.IsDraggingToolBar())
            {
                var position = e.MouseDevice.GetPosition(this.toolbarCanvas);
                // E.g. toolbar start (40,180), drag start (60,200) and mouse now (90,150) move the
                // toolbar to (70,130).
                var newToolbarLeft = this._toolbarStart.X + (position.X - this._dragStart.X);
                var newToolbarTop = this._toolbarStart.Y + (position.Y - this._dragStart.Y);

                Canvas.SetLeft(this.BookmarkToolbar, newToolbarLeft);
                Canvas.SetTop(this.BookmarkToolbar, newToolbarTop);

                // Stops Resized from moving the toolbar back until the next bookmark hover.
                this._bookmarkHasBeenDragged = true;
            }

            // Marked handled whether or not a drag is in progress, so ordinary ancestor handlers
            // do not receive moves over the toolbar.
            e.Handled = true;
        }

        private void BookmarkToolbar_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing capture raises LostMouseCapture, which resets the drag points and
            // unsubscribes that handler.
            this.BookmarkToolbar.ReleaseMouseCapture();
        }

        public event RoutedEventHandler ExpandBookmark
        {
            // Routed-event wrapper, so handlers can be attached in XAML or by code.
            add { this.AddHandler(ExpandBookmarkEvent, value); }
            remove { this.RemoveHandler(ExpandBookmarkEvent, value); }
        }

        public event RoutedEventHandler CollapseBookmark
        {
            add { this.AddHandler(CollapseBookmarkEvent, value); }
            remove { this.RemoveHandler(CollapseBookmarkEvent, value); }
        }
    }
}
