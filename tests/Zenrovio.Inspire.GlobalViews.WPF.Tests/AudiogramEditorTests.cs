/*
 * Enters points on the curves of one ReadonlyAudiogramViewModel and saves them with
 * GetAudiogramData. It loads the result into a fresh view model or an audiogram report and
 * compares the two curve by curve. The comparisons apply Assert.Equal to point lists drawn from
 * different objects, so they depend on AudiogramPoint comparing by value.
 */
using System.Linq;
using Xunit;
using Zenrovio.AudiogramModule.Data;
using Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor;
using Zenrovio.Inspire.GlobalViews.WPF.AudiogramReport;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.GlobalViews.WPF.Tests
{
    /// <summary>
    /// The audiogram editor's curves: a patient's thresholds entered on the curves are written to the NOAH
    /// audiogram record (format 200) through Zenrovio.AudiogramModule.Data's audiogram data and read back by the editor and the
    /// audiogram report. (The editor's own view model holds a WPF overlay and cannot load under Mono.)
    /// </summary>
    public class AudiogramEditorTests
    {
        /// <summary>
        /// Masked and no-response default to false, so plain thresholds need only a frequency and a
        /// level.
        /// </summary>
        private static void Enter(AudiogramCurve curve, int frequency, double level, bool masked = false, bool noResponse = false)
        {
            curve.ObservableCurvePoints.Add(new AudiogramPoint { Frequency = frequency, Level = level, IsMasked = masked, IsNoResponse = noResponse });
        }

        [Fact]
        public void EnteredThresholdsComeBackOnTheirEarAndCurve()
        {
            ReadonlyAudiogramViewModel editor = new ReadonlyAudiogramViewModel();
            Enter(editor.LeftAcCurve, 500, 20);
            Enter(editor.LeftAcCurve, 1000, 35, masked: true);
            Enter(editor.RightAcCurve, 1000, 50);
            Enter(editor.RightBcCurve, 2000, 45, noResponse: true);
            Enter(editor.LeftUclCurve, 1000, 100);

            ReadonlyAudiogramViewModel reopened = new ReadonlyAudiogramViewModel();
            reopened.SetAudiogramData(editor.GetAudiogramData(), AudiogramDataConstants.NOAH_DATA_FMT_CODE_200);

            // LeftAcCurve has two points, and the stored order may differ from the entry order, so
            // both sides are sorted by frequency; the other curves hold one point each.
            Assert.Equal(editor.LeftAcCurve.ObservableCurvePoints.OrderBy(p => p.Frequency), reopened.LeftAcCurve.ObservableCurvePoints.OrderBy(p => p.Frequency));
            Assert.Equal(editor.RightAcCurve.ObservableCurvePoints, reopened.RightAcCurve.ObservableCurvePoints);
            Assert.Equal(editor.RightBcCurve.ObservableCurvePoints, reopened.RightBcCurve.ObservableCurvePoints);
            Assert.Equal(editor.LeftUclCurve.ObservableCurvePoints, reopened.LeftUclCurve.ObservableCurvePoints);
            // Curves that were given no points come back empty.
            Assert.Empty(reopened.LeftBcCurve.ObservableCurvePoints);
            Assert.Empty(reopened.RightUclCurve.ObservableCurvePoints);
        }

        [Fact]
        public void EditedThresholdReplacesTheStoredOneAndUclDropsMasking()
        {
            ReadonlyAudiogramViewModel editor = new ReadonlyAudiogramViewModel();
            Enter(editor.RightAcCurve, 4000, 60);
            Enter(editor.RightUclCurve, 4000, 105, masked: true);
            ReadonlyAudiogramViewModel reopened = new ReadonlyAudiogramViewModel();
            reopened.SetAudiogramData(editor.GetAudiogramData(), AudiogramDataConstants.NOAH_DATA_FMT_CODE_200);

            AudiogramPoint threshold = reopened.RightAcCurve.ObservableCurvePoints.Single();
            // The loaded point is edited in place and saved again, so the second load checks that
            // a changed level and masking replace the stored threshold rather than add a second
            // one.
            threshold.Level = 65;
            threshold.IsMasked = true;
            ReadonlyAudiogramViewModel edited = new ReadonlyAudiogramViewModel();
            edited.SetAudiogramData(reopened.GetAudiogramData(), AudiogramDataConstants.NOAH_DATA_FMT_CODE_200);

            AudiogramPoint stored = edited.RightAcCurve.ObservableCurvePoints.Single();
            Assert.Equal(4000, stored.Frequency);
            Assert.Equal(65, stored.Level);
            Assert.True(stored.IsMasked);
            AudiogramPoint ucl = edited.RightUclCurve.ObservableCurvePoints.Single();
            Assert.Equal(105, ucl.Level);
            // The UCL point was entered masked, yet it is expected back unmasked.
            Assert.False(ucl.IsMasked);
        }

        [Fact]
        public void AudiogramReportReadsTheSavedRecord()
        {
            ReadonlyAudiogramViewModel editor = new ReadonlyAudiogramViewModel();
            Enter(editor.LeftAcCurve, 500, 25, masked: true);
            Enter(editor.LeftBcCurve, 500, 15, noResponse: true);
            // A negative level, -10, is expected to come back unchanged from the record.
            Enter(editor.RightAcCurve, 250, -10);

            // The report is built from a raw office system record that holds the saved bytes and
            // format 200, not from the editor's view model.
            AudiogramReportViewModel report = new AudiogramReportViewModel(new OfficeSystemRawAudiogramData { AudiogramFormat = 200, PublicAudiogramData = editor.GetAudiogramData() });

            Assert.Equal(editor.LeftAcCurve.ObservableCurvePoints, report.LeftAcCurve.ObservableCurvePoints);
            Assert.Equal(editor.LeftBcCurve.ObservableCurvePoints, report.LeftBcCurve.ObservableCurvePoints);
            Assert.Equal(editor.RightAcCurve.ObservableCurvePoints, report.RightAcCurve.ObservableCurvePoints);
            Assert.Empty(report.RightBcCurve.ObservableCurvePoints);
            // No speech data was entered, so SpeechSrtLeft is expected to be null.
            Assert.Null(report.SpeechSrtLeft);
        }
    }
}
