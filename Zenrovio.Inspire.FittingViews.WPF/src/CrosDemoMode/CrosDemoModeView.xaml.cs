/*
 * Code-behind for a WPF user control. Its constructor only loads the layout defined in XAML
 * through InitializeComponent and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

using System.ComponentModel.Composition;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.CrosDemoMode
{
    /// <summary>
    /// Interaction logic for CrosDemoModeView.xaml
    /// </summary>
    public partial class CrosDemoModeView : UserControl
    {
        public CrosDemoModeView()
        {
            InitializeComponent();
        }
    }
}
