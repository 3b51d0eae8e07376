/*
 * Code-behind with no logic of its own. The panel's content and behaviour come entirely from its
 * XAML markup.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.TinnitusSection
{
    public partial class TinnitusRangeAndStepSizePanel : UserControl
    {
        #region ctor

        /// <summary>
        /// Constructor
        /// </summary>
        public TinnitusRangeAndStepSizePanel()
        {
            // Creates the markup's controls.
            InitializeComponent();
        }

        #endregion        
    }
}
