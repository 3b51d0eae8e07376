/*
 * Code-behind for the report view; the constructor only loads the markup compiled from the XAML
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    /// <summary>
    /// Interaction logic for ReportAProblemView.xaml
    /// </summary>
    public partial class ReportAProblemView : UserControl
    {
        public ReportAProblemView()
        {
            InitializeComponent();
        }
    }
}
