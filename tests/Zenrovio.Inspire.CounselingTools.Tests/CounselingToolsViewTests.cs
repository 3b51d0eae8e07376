using Xunit;
using Zenrovio.Tests.Common;

namespace Zenrovio.Inspire.CounselingTools.Tests
{
    /// <summary>
    /// Zenrovio.Inspire.CounselingTools's views, read as data (WPF does not run under Mono), with the view model that the simulator's view and
    /// Zenrovio.Inspire.Main's report page give them.
    /// </summary>
    public class CounselingToolsViewTests
    {
        private static readonly string[] Graph =
        {
            "RightAudiogramPoints", "LeftAudiogramPoints", "RightBCPoints", "LeftBCPoints", "RightAudiogramPointsNoResponse",
            "LeftAudiogramPointsNoResponse", "RightBCPointsNoResponse", "LeftBCPointsNoResponse", "RegionAboveRightAudiogram",
            "RegionAboveLeftAudiogram", "SpeechSpectrumPolygonPoints", "ShowRightAudiogram", "ShowLeftAudiogram"
        };

        [Fact]
        public void EachViewBindsItsViewModelAndHoldsWhatTheCodeLooksUp()
        {
            var problems = new XamlViewChecks("Zenrovio.Inspire.CounselingTools", "Zenrovio.Inspire.CounselingTools")
                .PairByName()
                .Pair("src/HearingLossSimulatorReport/HearingLossSimulatorReportView.xaml",
                    "Zenrovio.Inspire.CounselingTools.HearingLossSimulator.HearingLossSimulatorViewModel")
                // the simulator's graph with its sound icons, which takes the data context of the view that holds it
                .Pair("src/HearingLossSimulator/HLSGraph.xaml",
                    "Zenrovio.Inspire.CounselingTools.HearingLossSimulator.HearingLossSimulatorViewModel")
                // both graphs draw the ears' audiograms, no-response points and regions and the speech spectrum
                .Binds("src/HearingLossSimulator/HearingLossSimulatorView.xaml", Graph)
                .Binds("src/HearingLossSimulator/HLSGraph.xaml", Graph)
                .Binds("src/HearingLossSimulatorReport/HearingLossSimulatorReportView.xaml", Graph)
                // the preset button's fill, which the view model takes from the dictionary by its key
                .Lookup("src/HearingLossSimulator/Resources/Templates/ButtonResources.xaml", "hls_presetaudiogram")
                .Problems();

            Assert.True(problems.Count == 0, string.Join("\n", problems));
        }
    }
}
