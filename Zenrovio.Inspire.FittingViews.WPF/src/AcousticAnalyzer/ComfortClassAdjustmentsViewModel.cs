/*
 * Observable list of comfort class adjustment view models; it adds no members of its own.
 */
using System.Collections.ObjectModel;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    public class ComfortClassAdjustmentsViewModel : ObservableCollection<ComfortClassAdjustmentViewModel>
    {
    }
}
