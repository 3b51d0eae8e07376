/*
 * Supplies fixed sample data so the audiogram report view can be laid out in a designer without
 * real patient data. The constructor builds six curves, one for each side and test type. It fills
 * only the two air conduction curves, both with the same four points. Every speech value and the
 * notes are read-only constants, so the view can only read them.
 */
using Zenrovio.AudiogramModule.Data;
using Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor;
using Zenrovio.Shared.Controls.WPF;
using System.Collections.ObjectModel;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramReport
{
    /// <summary>
    /// for view creation at design time only
    /// </summary>
    public class AudiogramReportDesignTimeViewModel : PropertyChangedViewModel, IAudiogramReportViewModel
    {
        public AudiogramReportDesignTimeViewModel()
        {
            // The bone and UCL curves below get a side and type but no points, so in this sample
            // only the air conduction curves have anything to plot.
            LeftAcCurve = new AudiogramCurve { Side = Side.Left, CurveType = PureToneAudiogramType.Air };
            LeftBcCurve = new AudiogramCurve { Side = Side.Left, CurveType = PureToneAudiogramType.Bone };
            LeftUclCurve = new AudiogramCurve { Side = Side.Left, CurveType = PureToneAudiogramType.UCL };

            RightAcCurve = new AudiogramCurve { Side = Side.Right, CurveType = PureToneAudiogramType.Air };
            RightBcCurve = new AudiogramCurve { Side = Side.Right, CurveType = PureToneAudiogramType.Bone };
            RightUclCurve = new AudiogramCurve { Side = Side.Right, CurveType = PureToneAudiogramType.UCL };

            // One collection instance is built here and given to both air conduction curves. Left
            // and right therefore show the same readings: levels 30, 40, 50 and 160 at 500, 1000,
            // 2000 and 4000.
            ObservableCollection<AudiogramPoint> pointsToAdd = new ObservableCollection<AudiogramPoint>();
            pointsToAdd.Add(new AudiogramPoint { Frequency = 500, Level = 30 });
            pointsToAdd.Add(new AudiogramPoint { Frequency = 1000, Level = 40 });
            pointsToAdd.Add(new AudiogramPoint { Frequency = 2000, Level = 50 });
            pointsToAdd.Add(new AudiogramPoint { Frequency = 4000, Level = 160 });

            LeftAcCurve.ObservableCurvePoints = pointsToAdd;
            RightAcCurve.ObservableCurvePoints = pointsToAdd;
        }
        
        /// <summary>
        /// The curve properties have public setters, so other curves can be swapped in after
        /// construction; the speech values below cannot be.
        /// </summary>
        public AudiogramCurve LeftAcCurve { get; set; }
        public AudiogramCurve LeftBcCurve { get; set; }
        public AudiogramCurve LeftUclCurve { get; set; }
        public AudiogramCurve RightAcCurve { get; set; }
        public AudiogramCurve RightBcCurve { get; set; }
        public AudiogramCurve RightUclCurve { get; set; }
        /// <summary>
        /// Each speech getter returns the constant 40 and has no setter, so every speech field in
        /// the view shows the same fixed number.
        /// </summary>
        public int? SpeechMclLeft { get { return 40; } }
        public int? SpeechMclRight { get { return 40; } }
        public int? SpeechMclBinauralRight { get { return 40; } }
        public int? SpeechMclBinauralLeft { get { return 40; } }
        public int? SpeechUclRight { get { return 40; } }
        public int? SpeechUclBinauralRight { get { return 40; } }
        public int? SpeechUclLeft { get { return 40; } }
        public int? SpeechUclBinauralLeft { get { return 40; } }
        public int? SpeechSrtLeft { get { return 40; } }
        public int? SpeechSrtRight { get { return 40; } }
        public int? SpeechSrtBinaural { get { return 40; } }
        public int? SpeechWrPercentLeft { get { return 40; } }
        public int? SpeechWrPercentRight { get { return 40; } }
        public int? SpeechWrPercentBinaural { get { return 40; } }
        public int? SpeechWrPresentationLevelLeft { get { return 40; } }
        public int? SpeechWrPresentationLevelRight { get { return 40; } }
        public int? SpeechWrPresentationLevelBinauralRight { get { return 40; } }
        public int? SpeechWrPresentationLevelBinauralLeft { get { return 40; } }
        /// <summary>
        /// Notes is likewise a fixed sentence with no setter.
        /// </summary>
        public string Notes { get { return "Audiogram notes go here..."; } }
    }
}
