namespace Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate
{
    /// <summary>
    /// Tells the upgrade progress page whether it may show its progress on the Windows taskbar.
    /// </summary>
    public interface ICanAccessTaskbar
    {
        bool IsTaskbarAccessible { get; }
    }
}
