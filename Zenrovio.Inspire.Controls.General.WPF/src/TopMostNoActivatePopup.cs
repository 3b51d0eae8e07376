namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// Popup - Appears above parent, does not take focus away from parent
    /// </summary>
    public class TopMostNoActivatePopup : ConfigurablePopup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TopMostNoActivatePopup"/> class.
        /// </summary>
        public TopMostNoActivatePopup()
        {
            // OnOpened places this popup above non-topmost windows, without activating it.
            IsTopMost = true;
        }
    }
}
