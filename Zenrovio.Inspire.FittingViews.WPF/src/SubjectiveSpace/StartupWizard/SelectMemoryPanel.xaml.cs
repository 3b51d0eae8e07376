using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.StartupWizard
{
    /// <summary>
    /// Interaction logic for SelectMemoryPanel.xaml
    /// </summary>
    public partial class SelectMemoryPanel : UserControl
    {
        public SelectMemoryPanel()
        {
            InitializeComponent();
        }

        #region code behind

        /// <summary>
        /// The button's CommandParameter must be a boxed int memory index and its DataContext a
        /// MemoryInfo, otherwise the casts below throw.
        /// </summary>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            int idx = (int)button.CommandParameter;
            var mi = button.DataContext as SelectMemoryPanelViewModel.MemoryInfo;
            SelectMemoryPanelViewModel vm = mi.SelectMemoryPanelViewModel;

            // close tooltip immediately: corner case: 'Save for Memory X' removes the ToolTip after a second so we remove it here
            (button.ToolTip as ToolTip).Visibility = Visibility.Hidden;

            // Deferred by 100 ms at Loaded priority, so the tooltip hide and the click feedback
            // render before the copy and the state change run.
            var dt = new DispatcherTimer(DispatcherPriority.Loaded, System.Windows.Threading.Dispatcher.CurrentDispatcher);
            dt.Interval = TimeSpan.FromMilliseconds(100);
            dt.Tick += (o, args) =>
            {
                (o as DispatcherTimer).Stop();

                // The copy runs only when the can-execute rule allows it; the transition back to
                // selection happens either way.
                if (vm.ApplyTinnitusToAllMemoriesCommand.CanExecute(idx))
                {
                    vm.ApplyTinnitusToAllMemories(idx);
                }

                // go back to selection state after flash, in either case
                vm.StateManager.TransitionToState<SelectMemoryState>();
            };
            dt.Start();
        }
        #endregion
    }
}
