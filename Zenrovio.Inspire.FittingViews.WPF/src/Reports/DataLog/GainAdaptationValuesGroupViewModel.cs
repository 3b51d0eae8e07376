/*
 * Bindable group of report grid rows. Values starts as an empty collection and can be replaced,
 * and neither property raises change notification.
 */
using System.Collections.ObjectModel;
using Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DataLog
{
    public class GainAdaptationValuesGroupViewModel
    {
        public GainAdaptationValuesGroupViewModel()
        {
            Values = new ObservableCollection<GridVector>();
        }

        public ObservableCollection<GridVector> Values { get; set; }
        public string AlternativeText { get; set; }
    }
}
