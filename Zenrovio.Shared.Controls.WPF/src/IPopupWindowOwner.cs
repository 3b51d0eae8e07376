namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// A window (or wrapper of one) that can own a PopupWindow.
    /// </summary>
    public interface IPopupWindowOwner
    {
        /// <summary>
        /// Makes this the owner of the popup window; false when it could not.
        /// </summary>
        bool SetAsOwner(PopupWindow popupWindow);
    }
}
