namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Which placements CalloutBorder reacts to; None means a placement change does nothing.
    /// </summary>
    public enum CalloutPlacementType
    {
        None,
        LeftRight,
        TopBottom
    }
}
