/*
 * Code-behind that starts the programmer search once, after the first DataContext is assigned, and
 * clears wired selections when an empty area is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
    /// <summary>
    /// Interaction logic for ProgrammerSelectionPanel.xaml
    /// </summary>
    public partial class ProgrammerSelectionPanel : UserControl
    {
        /// <summary>
        /// Keeps the search start to a single run, even if the DataContext is replaced later.
        /// </summary>
        private bool _CalledSearchProgrammersIfNeeded = false;

        public ProgrammerSelectionPanel()
        {
            InitializeComponent();

            this.DataContextChanged += ProgrammerSelectionPanel_DataContextChanged;
        }

        void ProgrammerSelectionPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!_CalledSearchProgrammersIfNeeded)
            {
                // Input priority is lower than data binding and rendering, so the search runs
                // after the pending binding and layout work instead of inside this handler. A
                // DataContext of another type throws InvalidCastException here.
                Dispatcher.BeginInvoke(new Action(((ProgrammerSelectionViewModel)this.DataContext).SearchProgrammersIfNeeded), System.Windows.Threading.DispatcherPriority.Input);

                _CalledSearchProgrammersIfNeeded = true;
            }
        }

        /// <summary>
        /// The cast requires a ProgrammerSelectionViewModel DataContext; the view model decides
        /// which selections count as wired.
        /// </summary>
        private void Rectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ((ProgrammerSelectionViewModel)this.DataContext).UnselectAllWired();
        }
    }
}
