using Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommandParameters;

namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    /// <summary>
    /// Defines the structure of a dedicated class to handle the creation of new SwapFit wizard data
    /// </summary>
    public interface ISwapFitWizardDataBuilder
    {
        /// <summary>
        /// Helper function to build all of the SwapFit wizard data
        /// </summary>
        /// <returns>SwapFitWizardData object containing all available information for the swap fit dialog</returns>
        SwapFitWizardData GetWizardData();
    }
}
