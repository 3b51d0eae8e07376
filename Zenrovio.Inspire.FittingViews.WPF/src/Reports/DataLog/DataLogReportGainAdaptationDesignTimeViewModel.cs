/*
 * Supplies fixed sample gain adaptation data so the report layout can be previewed in a designer
 * without a real instrument. The constructor builds two memory groups, each a list of grid rows
 * whose first cell is a header. The first group carries a frequency header row and one row of
 * values; the second has only a header row plus alternative text.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DataLog
{
    public class DataLogReportGainAdaptationDesignTimeViewModel : IDataLogReportGainAdaptationViewModel
    {
        public string Header
        {
            get
            {
                return @"Right Ear";
            }
        }

        public ObservableCollection<GainAdaptationValuesGroupViewModel> GainAdaptationLevels
        {
            get;
        }

        public DataLogReportGainAdaptationDesignTimeViewModel()
        {
            var data = new ObservableCollection<GainAdaptationValuesGroupViewModel>();

            // Each group's header row has one label cell followed by these five frequency cells,
            // so a data row needs five values to line up under them.
            var frequecies = new List<string> { @".15K", @".5k", ".75k", "1.1k", "1.4k" };

            var memory1 = new GainAdaptationValuesGroupViewModel();

            var quietVector = new GridVector();

            quietVector.Values.Add(new GridVectorItem { Value = "1 - *Normal", IsHeader = true });

            foreach (var freq in frequecies)
            {
                quietVector.Values.Add(new GridVectorItem { Value = freq, IsHeader = true });
            }

            memory1.Values.Add(quietVector);

            // A header cell followed by five values, one for each frequency column above.
            var vector1 = new GridVector();

            vector1.Values.Add(new GridVectorItem { Value = "Quiet", IsHeader = true });
            vector1.Values.Add(new GridVectorItem { Value = "-3" });
            vector1.Values.Add(new GridVectorItem { Value = "-3" });
            vector1.Values.Add(new GridVectorItem { Value = "-2" });
            vector1.Values.Add(new GridVectorItem { Value = "-2" });
            vector1.Values.Add(new GridVectorItem { Value = "-2" });

            memory1.Values.Add(vector1);

            data.Add(memory1);

            var memory2 = new GainAdaptationValuesGroupViewModel();
            var speechVector = new GridVector();

            speechVector.Values.Add(new GridVectorItem { Value = "2 - Music", IsHeader = true });

            foreach (var freq in frequecies)
            {
                speechVector.Values.Add(new GridVectorItem { Value = freq, IsHeader = true });
            }

            memory2.Values.Add(speechVector);

            // Gives this group a message in place of data rows, of which it has none.
            memory2.AlternativeText = "No Gain Adaptation for this memory type";

            data.Add(memory2);

            GainAdaptationLevels = data;
        }
    }
}
