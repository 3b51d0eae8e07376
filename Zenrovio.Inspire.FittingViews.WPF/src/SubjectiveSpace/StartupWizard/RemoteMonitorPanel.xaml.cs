/*
 * Code-behind for the remote monitor panel that turns mouse events on bookmark elements, push pins
 * and the help button into calls on the panel's view model, reaching bookmark actions through its
 * SubjectiveSpaceDataContext. Each bookmark handler takes the BookmarkState from the sender
 * element's DataContext and the view model from LayoutRoot's DataContext, while the help handler
 * casts the control's own DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.StartupWizard
{
    public partial class RemoteMonitorPanel : UserControl
    {
        /// <summary>
        /// Static, so it is shared by every panel instance in the process: the Loaded block runs at
        /// most once across all of them, not once per panel.
        /// </summary>
        private static bool _firstTime = true;

        public RemoteMonitorPanel()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(RemoteMonitorPanel_Loaded);
        }

        private void RemoteMonitorPanel_Loaded(object sender, RoutedEventArgs e)
        {
            if (_firstTime)
            {
                RemoteMonitorPanelViewModel dc = (RemoteMonitorPanelViewModel)this.DataContext;

                _firstTime = false;
            }
        }

        private void OnMouseUp_ClearHyperlink(object sender, MouseButtonEventArgs e)
        {
            BookmarkState bm = ((FrameworkElement)sender).DataContext as BookmarkState;

            // The view model is looked up on LayoutRoot rather than on the sender, because the
            // sender's DataContext is the bookmark itself.
            RemoteMonitorPanelViewModel vm = this.LayoutRoot.DataContext as RemoteMonitorPanelViewModel;
            vm.SubjectiveSpaceDataContext.RemoveBookmark(bm);
        }

        private void OnMouseEnter_BookmarkElement(object sender, MouseEventArgs e)
        {
            BookmarkState bm = ((FrameworkElement)sender).DataContext as BookmarkState;

            RemoteMonitorPanelViewModel vm = this.LayoutRoot.DataContext as RemoteMonitorPanelViewModel;
            vm.SubjectiveSpaceDataContext.SetCurrentlyVisibleBookmark(bm);
        }

        private void _helpButton_Click(object sender, RoutedEventArgs e)
        {
            // A direct cast, so a DataContext of another type throws InvalidCastException here,
            // while the as-casts in the other handlers yield null instead.
            RemoteMonitorPanelViewModel vm = (RemoteMonitorPanelViewModel)this.DataContext;
            vm.ToggleHelp();
        }

        private void PushPin_MouseDown(object sender, MouseButtonEventArgs e)
        {
            BookmarkState bm = ((FrameworkElement)sender).DataContext as BookmarkState;
            
            RemoteMonitorPanelViewModel vm = this.LayoutRoot.DataContext as RemoteMonitorPanelViewModel;
            vm.SubjectiveSpaceDataContext.MarkBookmarkAsFavorite(bm);
        }


        private void PushPin_MouseEnter(object sender, MouseEventArgs e)
        {
            BookmarkState bm = ((FrameworkElement)sender).DataContext as BookmarkState;
            
            RemoteMonitorPanelViewModel vm = this.LayoutRoot.DataContext as RemoteMonitorPanelViewModel;
            // Unlike the bookmark-element handler, hovering a push pin first selects the bookmark
            // and only then makes it the visible one.
            vm.SubjectiveSpaceDataContext.SelectBookmark(bm);
            vm.SubjectiveSpaceDataContext.SetCurrentlyVisibleBookmark(bm);
        }


    }
}
