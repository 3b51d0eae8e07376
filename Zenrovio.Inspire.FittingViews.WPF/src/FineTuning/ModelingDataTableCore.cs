/*
 * Callback shape for a rule applied to the selected modeling data view model.
 */
using System.Windows;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    public delegate void ModelingDataViewModelSelectionRule( ModelingDataViewModel selectedValue );
}
