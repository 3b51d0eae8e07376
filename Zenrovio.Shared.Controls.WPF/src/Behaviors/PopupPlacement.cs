namespace Zenrovio.Shared.Controls.WPF.Behaviors
{
    /// <summary>
    /// Placement that PopupHelper.Placement applies to a Popup; Unknown, the default, leaves the
    /// Popup as it is.
    /// </summary>
    public enum PopupPlacement
    {
        Unknown,
        CenterBottom
    }
}
