using System.Windows;
using Zenrovio.Inspire.Utility.BonjourBrowser.Properties;

namespace Zenrovio.Inspire.Utility.BonjourBrowser
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
