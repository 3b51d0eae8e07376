/*
 * Implements IAudiometerReader as a set of settable properties. It holds per-ear air-conduction,
 * bone-conduction and UCL point collections, speech-test values per ear and binaural, and two
 * validity flags. ReadAudiometerOverlayViewModel reads these flags to enable its OK button and
 * disposes the reader when the overlay closes.
 */
using Zenrovio.AudiogramModule.Data;
using System;
using System.Collections.ObjectModel;
namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    public class InventisAudiometerReader : IAudiometerReader
    {
        #region Public Properties

        /// <summary>
        /// Each collection starts null and no member here creates it, so a caller must assign a
        /// collection before adding points.
        /// </summary>
        public ObservableCollection<AudiogramPoint> LeftAcPoints { get; set; }
        public ObservableCollection<AudiogramPoint> LeftBcPoints { get; set; }
        public ObservableCollection<AudiogramPoint> LeftUclPoints { get; set; }

        public ObservableCollection<AudiogramPoint> RightAcPoints { get; set; }
        public ObservableCollection<AudiogramPoint> RightBcPoints { get; set; }
        public ObservableCollection<AudiogramPoint> RightUclPoints { get; set; }

        /// <summary>
        /// Null means no value was recorded. Binaural MCL, UCL and presentation level are each
        /// split into left and right values, while SRT and word-recognition percent have a single
        /// binaural value.
        /// </summary>
        public int? SpeechMclLeft { get; set; }
        public int? SpeechMclRight { get; set; }
        public int? SpeechMclBinauralRight { get; set; }
        public int? SpeechMclBinauralLeft { get; set; }

        public int? SpeechUclLeft { get; set; }
        public int? SpeechUclRight { get; set; }
        public int? SpeechUclBinauralRight { get; set; }
        public int? SpeechUclBinauralLeft { get; set; }

        public int? SpeechSrtLeft { get; set; }
        public int? SpeechSrtRight { get; set; }
        public int? SpeechSrtBinaural { get; set; }

        public int? SpeechWrPercentLeft { get; set; }
        public int? SpeechWrPercentRight { get; set; }
        public int? SpeechWrPercentBinaural { get; set; }

        public int? SpeechWrPresentationLevelLeft { get; set; }
        public int? SpeechWrPresentationLevelRight { get; set; }
        public int? SpeechWrPresentationLevelBinauralRight { get; set; }
        public int? SpeechWrPresentationLevelBinauralLeft { get; set; }

        /// <summary>
        /// ReadAudiometerOverlayViewModel reads and writes these two flags, and OK is enabled when
        /// either one is true.
        /// </summary>
        public bool IsSpeechDataValid { get; set; }
        public bool IsPureToneDataValid { get; set; }

        public void Read()
        {
        }

        #endregion

        #region Disposing


        /// <summary>
        /// This follows the standard dispose pattern. Dispose forwards true to the virtual
        /// Dispose(bool) so subclasses can release resources by overriding it. SuppressFinalize
        /// tells the GC that no finalizer needs to run.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {

        }

        #endregion
    }
}
