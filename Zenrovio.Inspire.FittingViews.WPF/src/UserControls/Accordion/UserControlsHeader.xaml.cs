/*
 * Code-behind for the accordion header, a ToggleButton that loads its XAML and lets a small close
 * button shut its image popup.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion
{
    /// <summary>
    /// This class is just a toggle button with some settings.
    /// </summary>
    public partial class UserControlsHeader : ToggleButton
    {
        #region Constructors

        public UserControlsHeader()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Events

        private void _miniCloseButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // FindName searches this control's XAML namescope. The as cast and the null check make
            // the click do nothing if no Popup has that name.
            Popup imagePopup = FindName("ImagePopup") as Popup;
            if(imagePopup != null)
            {
                imagePopup.IsOpen = false;
            }
        }
        #endregion
    }
}
