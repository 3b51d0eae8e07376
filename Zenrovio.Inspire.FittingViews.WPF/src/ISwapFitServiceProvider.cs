namespace Zenrovio.Inspire.FittingViews.WPF
{
    /// <summary>
    /// Swaps fitting data between the sides.
    /// </summary>
    public interface ISwapFitServiceProvider
    {
        /// <summary>
        /// Swap sides and apply adjustments
        /// </summary>
        /// <param name="LeftToRight"> setting true means you are reversing the sides</param>
        void SwapBestfit( bool LeftToRight );
    }
}
