/*
 * WPF user control whose code-behind builds its XAML-declared elements and passes a cancel click
 * to the view model held in its DataContext, leaving all other behavior to that view model and the
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate;
using System.Windows.Markup;

using Zenrovio.Framework;

namespace Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate
{
    /// <summary>
    /// Interaction logic for PerformanceUpdateWindow.xaml
    /// </summary>
    public partial class PerformanceUpdateWindow : UserControl
    {
        public PerformanceUpdateWindow()
        {
            // Must run before any named element from the XAML is used, since it creates them from
            // the markup.
            InitializeComponent();
        }

        /// <summary>
        /// Casts on every access, so it returns whatever DataContext is set at click time, not at
        /// construction.
        /// </summary>
        private PerformanceUpdateViewModel ViewModel
        {
            // Null when the DataContext is not a PerformanceUpdateViewModel, so the click handler
            // below would throw.
            get { return DataContext as PerformanceUpdateViewModel; }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // The control keeps no state of its own, so the cancel action is left entirely to the
            // view model.
            ViewModel.Cancel();
        }
    }
}
