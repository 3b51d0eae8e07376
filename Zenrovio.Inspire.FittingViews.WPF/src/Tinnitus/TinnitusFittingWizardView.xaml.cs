/*
 * Code-behind for a user control that hosts two graphs, one per ear, in named content containers
 * declared in its markup. The RightGraph and LeftGraph properties read and replace whatever those
 * containers display.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.FittingViews.WPF.Tinnitus;

namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus
{
    /// <summary>
    /// Interaction logic for TinnitusFittingWizardView.xaml
    /// </summary>
    public partial class TinnitusFittingWizardView : UserControl
    {
        public TinnitusFittingWizardView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Getting or setting this goes straight to the right container's Content, so the value is
        /// whatever the container currently holds.
        /// </summary>
        public object RightGraph
        {
            get
            {
                return this.rightGraphContainer.Content;
            }
            set
            {
                this.rightGraphContainer.Content = value;
            }
        }

        public object LeftGraph
        {
            get
            {
                return this.leftGraphContainer.Content;
            }
            set
            {
                this.leftGraphContainer.Content = value;
            }
        }
    }
}
