/*
 * Code-behind for the direct audio input settings view, which only loads its XAML; all behavior
 * comes from the bound view model.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.Compression;

namespace Zenrovio.Inspire.FittingViews.WPF.DAISettings
{
    /// <summary>
    /// Interaction logic for DAISettingsView.xaml
    /// </summary>
    public partial class DAISettingsView : UserControl
    {
        public DAISettingsView()
        {
            InitializeComponent();
        }
    }
}
