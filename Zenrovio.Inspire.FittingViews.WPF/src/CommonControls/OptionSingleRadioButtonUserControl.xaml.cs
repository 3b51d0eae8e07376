using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.CommonControls
{
    /// <summary>
    /// A view displaying a single "Radio Button" that will display an option and that option's tool tip.
    /// OptionCompositeAdjustmentUserControl uses this view under the hood.
    /// </summary>
    public partial class OptionSingleRadioButtonUserControl : System.Windows.Controls.UserControl
    {
        #region Public Properties

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionSingleRadioButtonUserControl"/> class.
        /// </summary>
        public OptionSingleRadioButtonUserControl()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Private Methods

        private void OptionFrameworkElement_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Only data contexts that are option choices get the preview; anything else is
            // ignored.
            var fe = sender as FrameworkElement;
            // The preview flag is turned on here and turned off again in MouseLeave; the two
            // handlers must stay paired or a choice keeps showing as previewed.
            if (fe.DataContext is Zenrovio.Inspire.Controls.General.WPF.IOptionAdjustmentChoice)
            {
                ((Zenrovio.Inspire.Controls.General.WPF.IOptionAdjustmentChoice)fe.DataContext).IsSelectionPreviewed = true;
            }
        }

        private void OptionFrameworkElement_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var fe = sender as FrameworkElement;
            if (fe.DataContext is Zenrovio.Inspire.Controls.General.WPF.IOptionAdjustmentChoice)
            {
                ((Zenrovio.Inspire.Controls.General.WPF.IOptionAdjustmentChoice)fe.DataContext).IsSelectionPreviewed = false;
            }
        }
        #endregion
    }
}
