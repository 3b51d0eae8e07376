using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.DataSources;
using Xunit;
using Zenrovio.Hia.Fitting.Reports.DataLogReport.TopazTwo;
using Zenrovio.Hia.Fitting.Reports.Utils;

namespace Zenrovio.Hia.Fitting.Reports.Tests
{
    public class DataLogFeaturesReportTests
    {
        // A memory whose data log holds no feature nodes: each channel table sizes its rows from the node
        // count when it starts, and it renders empty instead of failing.
        [Fact]
        public void FeatureTablesRunOnAMemoryWithNoFeatureNodes()
        {
            ActiveReport[] reports =
            {
                new Features6Channels("VoiceIQ"), new Features8Channels("VoiceIQ"), new Features10Channels("VoiceIQ"),
                new Features12Channels("VoiceIQ"), new Features16Channels("VoiceIQ"), new Features20Channels(),
                new Features24Channels(),
            };

            foreach (ActiveReport report in reports)
            {
                XMLDataSource data = new XMLDataSource();
                data.RecordsetPattern = "//ns:featuresData";
                data.LoadXML("<memoryData xmlns=\"" + SerializationStrings.NAMESPACE + "\" />");
                report.DataSource = data;

                report.Run();

                Assert.Empty(data.NodeList);
            }
        }
    }
}
