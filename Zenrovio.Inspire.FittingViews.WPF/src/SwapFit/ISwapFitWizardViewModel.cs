using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System.ComponentModel;

namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    /// <summary>
    /// Defines the behavior of the swap fit view model
    /// </summary>
    public interface ISwapFitWizardViewModel : IWizardViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Defines which side is actively being swap fit
        /// </summary>
        Side SwapFitSide { get; }
        
        /// <summary>
        /// Whether or not to show the swap fit progress bar
        /// </summary>
        bool ShowSwapFitProgress { get; }
    }
}
