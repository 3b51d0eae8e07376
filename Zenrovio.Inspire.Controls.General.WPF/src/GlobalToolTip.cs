namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// The tooltip view model that a screen shows in its shared tooltip area (ToolTipVM); a view sets it
    /// when it shows a tooltip there.
    /// </summary>
    public static class GlobalToolTip
    {
        public static object ToolTipVM { get; set; }
    }
}
