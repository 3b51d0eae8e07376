/*
 * A graph items panel for target curves whose content is defined in its markup; the constructor
 * only loads it, and the class adds no members or behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for TargetCurves.xaml
    /// </summary>
    public partial class TargetCurves : GraphItemsPanel
    {
        public TargetCurves()
        {
            InitializeComponent();
        }
    }
}
