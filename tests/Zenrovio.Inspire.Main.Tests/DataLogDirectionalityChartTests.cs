using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using Xunit;
using Zenrovio.Inspire.Main.DataLogging;

namespace Zenrovio.Inspire.Main.Tests
{
    // The job of Zenrovio.Inspire.Main's data-logging charts (Windows Forms): the directionality data log shows the soft/average/loud
    // input mix as a pie and the share of time in each microphone setting as a second pie, as
    // DataLoggingDirectionalityFormDirector fills them; with nothing logged each is one grey slice. (The other data-log
    // controls draw with Zenrovio.Inspire.Framework.GlobalResources's themes, whose manager holds a WPF control, so they do not run under Mono.)
    public class DataLogDirectionalityChartTests
    {
        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                {
                    yield return grandChild;
                }
            }
        }

        private static double[] Values(Chart chart)
        {
            return chart.Series[0].Points.Select(p => p.YValues[0]).ToArray();
        }

        [Fact]
        public void LoggedSharesAreDrawnAndAnEmptyLogIsOneGreySlice()
        {
            using (Form form = new Form())
            {
                var directionality = new UserControlDataLogDirectionality { Dock = DockStyle.Fill, HeaderLabelText = "Right" };
                form.Controls.Add(directionality);
                form.Show();
                Application.DoEvents();
                Chart[] charts = All(directionality).OfType<Chart>().ToArray();
                Chart inputMix = charts[0], directional = charts[1];

                directionality.UpdatePieGraphData(new[] { 20.0, 50.0, 30.0 });
                directionality.UpdateDirectionalityChartData(new[] { 35.0, 65.0 });
                Assert.Equal(new[] { 20.0, 50.0, 30.0 }, Values(inputMix));
                Assert.Equal(new[] { 35.0, 65.0 }, Values(directional));
                Assert.All(directional.Series[0].Points, p => Assert.True(p.ShowLabelAsValue));

                directionality.UpdatePieGraphData(null);
                directionality.UpdateDirectionalityChartData(null);
                Assert.Equal(new[] { 100.0, 0.0, 0.0 }, Values(inputMix));
                Assert.Equal(new[] { 100.0, 0.0 }, Values(directional));
                Assert.All(directional.Series[0].Points, p => Assert.False(p.ShowLabelAsValue));
            }
        }

        [Fact]
        public void TheDirectionalChartIsHiddenWhereNothingIsLoggedForIt()
        {
            using (Form form = new Form())
            {
                var directionality = new UserControlDataLogDirectionality();
                form.Controls.Add(directionality);
                form.Show();
                Application.DoEvents();
                Chart directional = All(directionality).OfType<Chart>().Last();

                directionality.UpdateCurrentSettingValue("Omni");
                Assert.Contains(All(directionality).OfType<Label>(), l => l.Text == "Omni" && l.Visible);

                directionality.DirectionalitySupported = false;
                Assert.False(directional.Visible);
                directionality.UpdateCurrentSettingValue(string.Empty);
                Assert.DoesNotContain(All(directionality).OfType<Label>(), l => l.Text == "Omni");
            }
        }
    }
}
