/*
 * Code-behind for the upgrade side panel user control, whose layout and bindings are defined in
 * its XAML.
 */
using System.Windows.Controls;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology.Instrument;
using System.Windows.Markup;

using Zenrovio.Framework;

namespace Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate
{
    /// <summary>
    /// Interaction logic for UpgradeSideControl.xaml
    /// </summary>
    public partial class UpgradeSide : UserControl
    {
        public UpgradeSide()
        {
            // Loads the XAML-defined content; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
