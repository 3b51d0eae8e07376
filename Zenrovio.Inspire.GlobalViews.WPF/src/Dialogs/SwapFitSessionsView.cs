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
            // The view lists the retrieved sessions and binds OK and Cancel to its view model; it
            // carries no handlers of its own.
            InitializeComponent();
        }
    }
}
