using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    ///  Interaction logic for Data logging disabled view.
    /// <para>Handles the data logging disabled user control.</para>
    /// </summary>
    public partial class DataLogDisabledView: UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataLogDisabledView" /> class.
        /// </summary>
        public DataLogDisabledView()
        {
            // This view has no logic of its own; everything it shows is defined in its markup.
            InitializeComponent();
        }
    }
}
