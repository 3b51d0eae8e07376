/*
 * Code-behind for a WPF user control that only builds its XAML-defined content in the constructor.
 */
using Zenrovio.Inspire.Cloud.Remoting;
using System.Windows.Controls;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;

namespace Zenrovio.Inspire.GlobalViews.WPF.CloudSession
{
    /// <summary>
    /// Interaction logic for CloudSessionView.xaml
    /// </summary>
    public partial class CloudSessionView : UserControl
    {
        public CloudSessionView()
        {
            InitializeComponent();
        }        
    }
}
