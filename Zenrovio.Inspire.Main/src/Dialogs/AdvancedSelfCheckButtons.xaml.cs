/*
 * Code-behind for a WPF user control whose layout lives entirely in its XAML; the constructor only
 * loads that markup through InitializeComponent.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Main.Dialogs
{
    /// <summary>
    /// AdvancedSelfCheckButtons.xaml.cs
    /// </summary>
    public partial class AdvancedSelfCheckButtons : UserControl
    {
        public AdvancedSelfCheckButtons()
        {
            InitializeComponent();
        }
    }
}
