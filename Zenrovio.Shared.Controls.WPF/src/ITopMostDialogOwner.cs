namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// A window (or wrapper of one) that can own a TopMostDialog.
    /// </summary>
    public interface ITopMostDialogOwner
    {
        /// <summary>
        /// Makes this the owner of the dialog; false when it could not.
        /// </summary>
        bool SetAsOwner(TopMostDialog dialog);
    }
}
