using System.Windows;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Displays a watermark on the fitting screen.
    /// </summary>
    public partial class Watermark : Graphing.GraphItemsPanel
    {
        #region Constructor

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public Watermark()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Interface

        /// <summary>
        /// Strings to display
        /// </summary>
        public string[] Strings
        {
            // The array is returned as stored, so changing its elements in place raises no
            // property change and the display may not refresh.
            get { return (string[])GetValue(StringsProperty); }
            // Assign a new array to get a change notification, because setting the same reference
            // again is not seen as a change.
            set { SetValue(StringsProperty, value); }
        }

        /// <summary>
        /// Strings to Display
        /// </summary>
        public static readonly DependencyProperty StringsProperty =
                    DependencyProperty.Register("Strings", typeof(string[]), typeof(Watermark));

        #endregion
    }
}
