using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    using System.ComponentModel.Composition;

    /// <summary>
    /// For acoustic analyzer - displays the music details.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class AcousticAnalyzerMusicDetailsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AcousticAnalyzerMusicDetailsView"/> class.
        /// </summary>
        public AcousticAnalyzerMusicDetailsView()
        {
            // The content and bindings come from the XAML; the view model is supplied separately.
            this.InitializeComponent();
        }
    }
}
