namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// Popup - Appears below parent
    /// </summary>
    public class NonTopMostPopup : ConfigurablePopup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NonTopMostPopup"/> class.
        /// </summary>
        public NonTopMostPopup()
        {
            // OnOpened places this popup behind all topmost windows.
            IsTopMost = false;
        }
    }
}
