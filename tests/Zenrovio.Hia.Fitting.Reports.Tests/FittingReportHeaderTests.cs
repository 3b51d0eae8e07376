/*
 * Runs the fitting report's instrument header on a one-record XML source for a left instrument. It
 * checks that the side given to the constructor decides which ear label the detail section shows.
 */
using DataDynamics.ActiveReports.DataSources;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Reports.FittingReport;
using Zenrovio.Hia.Fitting.Reports.Utils;

namespace Zenrovio.Hia.Fitting.Reports.Tests
{
    public class FittingReportHeaderTests
    {
        // The instrument header of a left instrument's page names the left ear and not the right.
        [Fact]
        public void LeftHeaderShowsTheLeftEarLabel()
        {
            XMLDataSource data = new XMLDataSource();
            // The pattern uses the ns prefix, so the record's root element must be in
            // SerializationStrings.NAMESPACE for it to match.
            data.RecordsetPattern = "//ns:haInstrument";
            data.LoadXML("<haInstrument xmlns=\"" + SerializationStrings.NAMESPACE + "\" haInstrumentID=\"Left\" haInstrumentModel=\"Model\" />");
            FittingReportHeader header = new FittingReportHeader(Side.Left);
            header.DataSource = data;

            header.Run();

            Assert.True(header.Sections["detail"].Controls["lblLeftEar"].Visible);
            Assert.False(header.Sections["detail"].Controls["lblRightEar"].Visible);
        }
    }
}
