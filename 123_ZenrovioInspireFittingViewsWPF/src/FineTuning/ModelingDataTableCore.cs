using System.Windows;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.FineTuning.CoreModelingTableActions;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.DataVisualization.WPF4;
namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    /// <summary>
    /// Applied to the view model that has just been selected.
    /// </summary>
    public delegate void ModelingDataViewModelSelectionRule( ModelingDataViewModel selectedValue );
}
