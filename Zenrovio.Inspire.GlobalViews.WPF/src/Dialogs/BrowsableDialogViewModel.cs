namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Shared.Controls.WPF;

    /// <summary>
    /// This base class provides a self-contained dialog containing a user control with buttons that step left and right and a Close button.
    /// </summary>
    public class BrowsableDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Delegate for a registered SetWindowSize method
        /// </summary>
        /// <param name="toSetWindowSizeOn">The window.</param>
        /// <param name="ratio">The desired height of the window specified in terms of the easiest screen area dimensions.</param>
        /// <param name="minWidth">The minimum width.</param>
        /// <param name="minHeight">The minimum height.</param>
        public delegate void SetWindowSizeCallback(TopMostDialog toSetWindowSizeOn, double ratio, int minWidth, int minHeight);

        /// <summary>
        /// Gets or sets the registered SetWindowSize method, which will be called right after the dialog is instantiated.
        /// </summary>
        public static SetWindowSizeCallback SetWindowSize { get; set; }

        /// <summary>
        /// Delegate for a registered DimBackground method
        /// </summary>
        public delegate void DimBackgroundCallback();

        /// <summary>
        /// Gets or sets the registered DimBackground method, which will be called right after the dialog opens.
        /// </summary>
        public static DimBackgroundCallback DimBackground { get; set; }

        /// <summary>
        /// Delegate for a registered ShowBackground method
        /// </summary>
        public delegate void ShowBackgroundCallback();

        /// <summary>
        /// Gets or sets the registered ShowBackground, which will be called after the window is closed.
        /// </summary>
        public static ShowBackgroundCallback ShowBackground { get; set; }

        /// <summary>
        /// Delegate for a registered SetOwner method.
        /// </summary>
        /// <param name="toSetOwnerOn">To set owner on.</param>
        public delegate void SetOwnerCallback(TopMostDialog toSetOwnerOn);

        /// <summary>
        /// Gets or sets the registered SetOwner method, which will be called right after the dialog opens.
        /// </summary>
        public static SetOwnerCallback SetOwner { get; set; }

        /// <summary>
        /// Built in the constructor and kept for the life of this view model; Close and ShowDialog
        /// both act on it.
        /// </summary>
        protected TopMostDialog _dialog;

        public ICommand CloseCommand { get; protected set; }
        public ICommand BrowseToNextCommand { get; protected set; }
        public ICommand BrowseToPreviousCommand { get; protected set; }

        protected void ExecuteCloseCommand(object parameter)
        {
            this._dialog.Close();
        }

        /// <summary>
        /// Wraps from the last page back to the first. With 3 pages the index runs 0, 1, 2, 0.
        /// </summary>
        protected void ExecuteBrowseToNextCommand(object parameter)
        {
            if (_currentPageIndex >= _numberOfPages - 1)
            {
                _currentPageIndex = 0;
            }
            else
            {
                _currentPageIndex++;
            }

            // Browsing calls PageChanged before Refresh, while SetPage calls them in the reverse
            // order.
            this.PageChanged();

            this.Refresh();
        }

        protected void ExecuteBrowseToPreviousCommand(object parameter)
        {
            // Wraps from the first page to the last. With zero pages this sets the index to -1,
            // and then reading the current item throws.
            if (_currentPageIndex <= 0)
            {
                _currentPageIndex = _numberOfPages - 1;
            }
            else
            {
                _currentPageIndex--;
            }

            this.PageChanged();

            this.Refresh();
        }

        protected int _currentPageIndex;
        protected int _numberOfPages;
        protected int _height = 500;
        protected int _width = 700;

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowsableDialogViewModel" /> class.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="innerView">The inner view.</param>
        public BrowsableDialogViewModel(object view, object innerView, IIsActive isActive) : base(isActive)
        {
            // The Viewbox scales the whole view to whatever size SetWindowSize gives the dialog.
            Viewbox viewBox = new Viewbox();
            viewBox.Child = view as UIElement;

            this.InnerView = innerView as UserControl;

            this._dialog = new TopMostDialog();
            this._dialog.Icon = IconLoader.IconImageSource;
            // A borderless, transparent window; the view draws its own frame and buttons.
            this._dialog.WindowStyle = WindowStyle.None;
            this._dialog.AllowsTransparency = true;
            this._dialog.ShowSystemMenu = false;
            this._dialog.Background = Brushes.Transparent;
            this._dialog.Content = viewBox;
            this._dialog.SetTopmostOnActivated = false;
            // SetOwner is called without a null check, so it must be registered before any dialog
            // is built, or this throws.
            BrowsableDialogViewModel.SetOwner(this._dialog);
            if (BrowsableDialogViewModel.SetWindowSize != null)
            {
                // Sizes the window to 0.8 of the screen ratio, with a minimum of 530 by 410.
                BrowsableDialogViewModel.SetWindowSize(this._dialog, 0.8, 530, 410);
            }
            // Runs the virtual Refresh before the derived constructor has set its fields.
            this.Refresh();
            this._dialog.Closed += this._dialog_Closed;
        }

        public int Height
        {
            get
            {
                return this._height;
            }
            protected set
            {
                this._height = value;
            }
        }

        public int Width
        {
            get
            {
                return this._width;
            }
            protected set
            {
                this._width = value;
            }
        }

        public Visibility BrowseButtonVisibility
        {
            get
            {
                if (this._numberOfPages > 1)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public UserControl InnerView
        {
            get;
            private set;
        }

        /// <summary>
        /// DimBackground must be registered; ShowDialog blocks until the window closes.
        /// </summary>
        public void ShowDialog()
        {
            BrowsableDialogViewModel.DimBackground();

            this._dialog.ShowDialog();
        }

        /// <summary>
        /// Indexes outside 0 to _numberOfPages - 1 are ignored with no error.
        /// </summary>
        public void SetPage(int pageIndex)
        {
            if (pageIndex >= 0 && pageIndex < this._numberOfPages)
            {
                this._currentPageIndex = pageIndex;

                this.Refresh();

                this.PageChanged();
            }
        }

        /// <summary>
        /// Restores the background dimmed in ShowDialog; ShowBackground must be registered.
        /// </summary>
        private void _dialog_Closed(object sender, EventArgs e)
        {
            BrowsableDialogViewModel.ShowBackground();
        }

        protected virtual void PageChanged()
        {

        }

        protected virtual void Refresh()
        {

        }

        /// <summary>
        /// Only the first "{0}" gets an extra line break before it, so the bullet list starts one
        /// blank line below the intro. For example, "A{0}B{0}C" becomes "A", blank line, "• B", "•
        /// C". Throws if text is null.
        /// </summary>
        protected string FormatTextWithBulletPoints(string text)
        {
            if (!text.Contains("{0}"))
            {
                return text;
            }

            int index = text.IndexOf("{0}");
            string formatted = text.Insert(index, Environment.NewLine);

            string bulletString = Environment.NewLine + "• ";

            return formatted.Replace("{0}", bulletString);
        }
    }
}
