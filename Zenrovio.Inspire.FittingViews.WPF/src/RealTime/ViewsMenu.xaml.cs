/*
 * Code-behind for the views menu control. Its constructor only loads the layout defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Shared.Controls.WPF;
using System.Windows.Markup;

namespace Zenrovio.Inspire.FittingViews.WPF.RealTime
{
    public partial class ViewsMenu : UserControl
    {
        public ViewsMenu()
        {
            InitializeComponent();
        }
    }
}
