namespace Zenrovio.Inspire.Main.FittingDecorators
{
    /// <summary>
    /// interface to auto center the Y axis.
    /// </summary>
    internal interface IAdvancedRealEarAutoCenterProvider
    {
        /// <summary>
        /// Adjusts the Y axis so the current data is centred.
        /// </summary>
        void AutoCenterYAxis();
    }
}
