/*
 * Read-only data a report needs to draw an audiogram: the AC, BC and UCL curves for each ear, the
 * speech test values for each ear and binaural, and free-text notes.
 */
using Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramReport
{
    public interface IAudiogramReportViewModel
    {
        AudiogramCurve LeftAcCurve { get; }
        AudiogramCurve RightAcCurve { get; }
        AudiogramCurve LeftBcCurve { get; }
        AudiogramCurve RightBcCurve { get; }
        AudiogramCurve LeftUclCurve { get; }
        AudiogramCurve RightUclCurve { get; }

        /// <summary>
        /// Speech values are nullable, so a report can tell an unset measurement apart from zero.
        /// </summary>
        int? SpeechMclLeft { get; }
        int? SpeechMclRight { get; }
        int? SpeechMclBinauralRight { get; }
        int? SpeechMclBinauralLeft { get; }
        int? SpeechUclRight { get; }
        int? SpeechUclLeft { get; }
        int? SpeechUclBinauralRight { get; }
        int? SpeechUclBinauralLeft { get; }
        int? SpeechSrtLeft { get; }
        int? SpeechSrtRight { get; }
        int? SpeechSrtBinaural { get; }
        int? SpeechWrPercentLeft { get; }
        int? SpeechWrPercentRight { get; }
        int? SpeechWrPercentBinaural { get; }
        int? SpeechWrPresentationLevelLeft { get; }
        int? SpeechWrPresentationLevelRight { get; }
        int? SpeechWrPresentationLevelBinauralRight { get; }
        int? SpeechWrPresentationLevelBinauralLeft { get; }

        string Notes { get; }
    }
}
