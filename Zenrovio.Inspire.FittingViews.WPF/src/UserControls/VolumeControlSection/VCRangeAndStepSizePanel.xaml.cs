/*
 * WPF UserControl code-behind that only initializes the layout defined in its XAML file.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.VolumeControlSection
{
    public partial class VCRangeAndStepSizePanel : UserControl
    {
        #region ctor

        /// <summary>
        /// Constructor
        /// </summary>
        public VCRangeAndStepSizePanel()
        {
            // The XAML elements are available after this call.
            InitializeComponent();
        }

        #endregion
    }
}
