/*
 * Code-behind for a GraphItemsPanel subclass whose content is defined entirely in its XAML, loaded
 * by the constructor.
 */
using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using System.Windows;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for SubjectiveSpaceBeforeAfterResponseCurves.xaml
    /// </summary>
    public partial class SubjectiveSpaceBeforeAfterResponseCurves : GraphItemsPanel
    {
        public SubjectiveSpaceBeforeAfterResponseCurves()
        {
            InitializeComponent();
        }
    }
}
