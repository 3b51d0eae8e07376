namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    /// <summary>
    /// Marks a view that closes its host dialog when its view model runs its close command.
    /// </summary>
    public interface ICloseableView
    {
    }
}
