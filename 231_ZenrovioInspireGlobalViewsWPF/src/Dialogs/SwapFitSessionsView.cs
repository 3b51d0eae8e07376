using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using AudioEnums = Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for SwapFitSessionsView.xaml
    /// </summary>
    public partial class SwapFitSessionsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SwapFitSessionsView"/> class.
        /// </summary>
        public SwapFitSessionsView()
        {
            // This view holds only an empty grid, so it carries no bindings or handlers of its
            // own.
            InitializeComponent();
        }
    }
}
