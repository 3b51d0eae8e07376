using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using System.Windows;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// This class displays the average, soft curve, and loud curves for each ear
    /// </summary>
    public partial class ResponseCurves : Graphing.GraphItemsPanel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ResponseCurves()
        {
            // The three curve controls named in markup exist only after this call, so code that
            // uses them must run after construction.
            InitializeComponent();
        }

    }
}
