using Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    /// <summary>
    /// The status we parse back from the audiometer reader execution.  Can eventually communicate if it was successful.
    /// </summary>
    public enum ReadAudiometerStatus
    {
        /// <summary>
        /// Status returned after a read from the audiometer.
        /// </summary>
        Success,
        Failed
    }

    /// <summary>
    /// IAudiometerReader interface.  This classification embraces boths the Audiometer.ReadInstruments() and Audiometer.ReadBinaural()
    /// methods so that we can key off both of these events with the same interface.
    /// </summary>
    public interface IAudiometerReader : IDisposable
    {
        /// <summary>
        /// Pure-tone AC, BC and UCL points for each ear, filled by Read.
        /// </summary>
        ObservableCollection<AudiogramPoint> LeftAcPoints { get; set; }
        ObservableCollection<AudiogramPoint> LeftBcPoints { get; set; }
        ObservableCollection<AudiogramPoint> LeftUclPoints { get; set; }

        ObservableCollection<AudiogramPoint> RightAcPoints { get; set; }
        ObservableCollection<AudiogramPoint> RightBcPoints { get; set; }
        ObservableCollection<AudiogramPoint> RightUclPoints { get; set; }


        /// <summary>
        /// Speech values are nullable, so a test that was not read stays null instead of zero.
        /// </summary>
        int? SpeechMclLeft { get; set; }
        int? SpeechMclRight { get; set; }
        int? SpeechMclBinauralRight { get; set; }
        int? SpeechMclBinauralLeft { get; set; }

        int? SpeechUclLeft { get; set; }
        int? SpeechUclRight { get; set; }
        int? SpeechUclBinauralRight { get; set; }
        int? SpeechUclBinauralLeft { get; set; }

        int? SpeechSrtLeft { get; set; }
        int? SpeechSrtRight { get; set; }
        int? SpeechSrtBinaural { get; set; }

        int? SpeechWrPercentLeft { get; set; }
        int? SpeechWrPercentRight { get; set; }
        int? SpeechWrPercentBinaural { get; set; }

        int? SpeechWrPresentationLevelLeft { get; set; }
        int? SpeechWrPresentationLevelRight { get; set; }
        int? SpeechWrPresentationLevelBinauralRight { get; set; }
        int? SpeechWrPresentationLevelBinauralLeft { get; set; }

        /// <summary>
        /// These flags tell whether the speech values and the pure-tone points from the last read
        /// may be used.
        /// </summary>
        bool IsSpeechDataValid { get; set; }
        bool IsPureToneDataValid { get; set; }

        /// <summary>
        /// Read audio/speech related values from the device.
        /// </summary>
        void Read();
    }
}
