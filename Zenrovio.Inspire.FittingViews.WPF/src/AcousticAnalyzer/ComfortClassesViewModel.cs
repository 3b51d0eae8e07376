/*
 * Observable collection of ComfortClassViewModel rows, raising notifications when rows are added
 * or removed.
 */
using System.Collections.ObjectModel;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    public class ComfortClassesViewModel : ObservableCollection<ComfortClassViewModel>
    {
        public ComfortClassesViewModel()
        { }
    }
}
