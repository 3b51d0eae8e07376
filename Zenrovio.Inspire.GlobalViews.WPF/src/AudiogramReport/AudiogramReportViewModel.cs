/*
 * Builds a read-only audiogram report from one stored record. The constructor creates six empty
 * curves, one per ear for each of air, bone and UCL. PopulateAudiogramData then decodes the
 * record's blob with an AudiogramParser and fills the curve points and eighteen speech values.
 * Curve scores and speech values both pass the bound check in IsInRange: rejected points are
 * skipped and rejected speech values become null. Pure-tone averages are computed on read from the
 * AC curves, and notes come from the shared AudiogramManager rather than from the record.
 */
using Zenrovio.AudiogramModule.Data;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor;
using Zenrovio.Inspire.OfficeSystem;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramReport
{
    /// <summary>
    /// Read-only report model: all values are filled once from the stored record in the constructor
    /// and exposed with private setters.
    /// </summary>
    public class AudiogramReportViewModel : Controls.General.WPF.ViewModelBase, IAudiogramReportViewModel
    {
        public AudiogramReportViewModel(OfficeSystemRawAudiogramData audiogramData)
            : base(null)
        {
            // The curves must exist before parsing, because PopulateAudiogramData assigns points
            // onto these instances and returns early on missing data, leaving them empty.
            InitDefaultCurveLists();
            PopulateAudiogramData(audiogramData);
        }

        /// <summary>
        /// Side and CurveType are fixed here and are not changed anywhere else in this class.
        /// Parsing only replaces ObservableCurvePoints, so the six curve objects stay the same
        /// instances for the model's lifetime.
        /// </summary>
        private void InitDefaultCurveLists()
        {
            LeftAcCurve = new AudiogramCurve { Side = Side.Left, CurveType = PureToneAudiogramType.Air };
            LeftBcCurve = new AudiogramCurve { Side = Side.Left, CurveType = PureToneAudiogramType.Bone };
            LeftUclCurve = new AudiogramCurve { Side = Side.Left, CurveType = PureToneAudiogramType.UCL };
            
            RightAcCurve = new AudiogramCurve { Side = Side.Right, CurveType = PureToneAudiogramType.Air };
            RightBcCurve = new AudiogramCurve { Side = Side.Right, CurveType = PureToneAudiogramType.Bone };
            RightUclCurve = new AudiogramCurve { Side = Side.Right, CurveType = PureToneAudiogramType.UCL };

        }

        #region Audiometry data

        #region AC, BC, UCL Curves

        /// <summary>
        /// Each of these is assigned only in InitDefaultCurveLists, so it is never null after
        /// construction, even when the record is null.
        /// </summary>
        public AudiogramCurve LeftAcCurve { get; private set; }
        public AudiogramCurve RightAcCurve { get; private set; }
        public AudiogramCurve LeftBcCurve { get; private set; }
        public AudiogramCurve RightBcCurve { get; private set; }
        public AudiogramCurve LeftUclCurve { get; private set; }
        public AudiogramCurve RightUclCurve { get; private set; }

        #endregion

        #region Speech Data

        /// <summary>
        /// Each speech value is either null or a rounded int strictly between -1000 and 1000. It is
        /// null when the record or its blob is missing, or when the parser's value fails IsInRange.
        /// </summary>
        public int? SpeechMclBinauralLeft { get; private set; }
        public int? SpeechMclBinauralRight { get; private set; }
        public int? SpeechMclLeft { get; private set; }
        public int? SpeechMclRight { get; private set; }
        public int? SpeechSrtBinaural { get; private set; }
        public int? SpeechSrtLeft { get; private set; }
        public int? SpeechSrtRight { get; private set; }
        public int? SpeechUclBinauralLeft { get; private set; }
        public int? SpeechUclBinauralRight { get; private set; }
        public int? SpeechUclLeft { get; private set; }
        public int? SpeechUclRight { get; private set; }
        public int? SpeechWrPercentBinaural { get; private set; }
        public int? SpeechWrPercentLeft { get; private set; }
        public int? SpeechWrPercentRight { get; private set; }
        public int? SpeechWrPresentationLevelBinauralLeft { get; private set; }
        public int? SpeechWrPresentationLevelBinauralRight { get; private set; }
        public int? SpeechWrPresentationLevelLeft { get; private set; }
        public int? SpeechWrPresentationLevelRight { get; private set; }

        #endregion

        #region Pure Tone Average Data

        /// <summary>
        /// Computed on each read from the current AC curve points, so it reflects whatever
        /// PopulateAudiogramData assigned.
        /// </summary>
        public string RightPureToneAverage
        {
            // Only the AC curves enter the average: right uses RightAcCurve and left uses
            // LeftAcCurve, while bone and UCL curves are ignored.
            get { return AudiogramEditor.AudiogramEditorViewModel.CalculatePureToneAverage(RightAcCurve); }
        }
        public string LeftPureToneAverage
        {
            get { return AudiogramEditor.AudiogramEditorViewModel.CalculatePureToneAverage(LeftAcCurve); }
        }

        #endregion

        #region Notes

        /// <summary>
        /// Notes come from the shared AudiogramManager instance, not from the raw record passed to
        /// this model.
        /// </summary>
        public string Notes
        {
            get
            {
                // The singleton is read on every get, so two reports built from different records
                // show the same notes.
                return Framework.FittingLogicCore.AudiogramManager.Instance.Notes;
            }
        }

        #endregion

        #region Parsing the Audiogram Data

        /// <summary>
        /// With a null record or no public audiogram blob, every curve keeps its empty default and
        /// every speech value stays null.
        /// </summary>
        public void PopulateAudiogramData(OfficeSystemRawAudiogramData rawData)
        {
            // One null-conditional test covers both a null record and a record without a public
            // blob. AudiogramFormat is not checked and goes to SetBlob as it is.
            if(rawData?.PublicAudiogramData == null)
                return;

            // A new parser is created on each call, so no parsed state is kept between calls or
            // shared between report instances.
            InspireOfficeSystemRawDataProvider.AudiogramParser parser = new InspireOfficeSystemRawDataProvider.AudiogramParser();

            // The blob must be set before any Get call, since all curve and speech reads below go
            // through this parser.
            parser.SetBlob(rawData.AudiogramFormat, rawData.PublicAudiogramData);

            #region Curves

            // Right AC
            Dictionary<int, InspireOfficeSystemRawDataProvider.FrequencyEntry> curveAirConductionRight = parser.GetTHRCurve(InspireOfficeSystemRawDataProvider.audiogramSide.RIGHT, InspireOfficeSystemRawDataProvider.ConductionEnum.AC);
            // GetTHRCurve returns points keyed by frequency. CopyAudiogramPoints turns each key
            // into the point's Frequency.
            RightAcCurve.ObservableCurvePoints = CopyAudiogramPoints(curveAirConductionRight);

            // Left AC
            Dictionary<int, InspireOfficeSystemRawDataProvider.FrequencyEntry> curveAirConductionLeft = parser.GetTHRCurve(InspireOfficeSystemRawDataProvider.audiogramSide.LEFT, InspireOfficeSystemRawDataProvider.ConductionEnum.AC);
            LeftAcCurve.ObservableCurvePoints = CopyAudiogramPoints(curveAirConductionLeft);

            // Left BC
            Dictionary<int, InspireOfficeSystemRawDataProvider.FrequencyEntry> curveBoneConductionLeft = parser.GetTHRCurve(InspireOfficeSystemRawDataProvider.audiogramSide.LEFT, InspireOfficeSystemRawDataProvider.ConductionEnum.BC);
            LeftBcCurve.ObservableCurvePoints = CopyAudiogramPoints(curveBoneConductionLeft);

            // Right BC
            Dictionary<int, InspireOfficeSystemRawDataProvider.FrequencyEntry> curveBoneConductionRight = parser.GetTHRCurve(InspireOfficeSystemRawDataProvider.audiogramSide.RIGHT, InspireOfficeSystemRawDataProvider.ConductionEnum.BC);
            RightBcCurve.ObservableCurvePoints = CopyAudiogramPoints(curveBoneConductionRight);

            // UCL left
            Dictionary<int, InspireOfficeSystemRawDataProvider.FrequencyEntry> uclCurveLeft = parser.GetUCLCurve(InspireOfficeSystemRawDataProvider.audiogramSide.LEFT);
            // UCL curves come from GetUCLCurve, which takes only a side, while threshold curves
            // also need a conduction type.
            LeftUclCurve.ObservableCurvePoints = CopyAudiogramPoints(uclCurveLeft);

            // UCL right
            Dictionary<int, InspireOfficeSystemRawDataProvider.FrequencyEntry> uclCurveRight = parser.GetUCLCurve(InspireOfficeSystemRawDataProvider.audiogramSide.RIGHT);
            RightUclCurve.ObservableCurvePoints = CopyAudiogramPoints(uclCurveRight);

            #endregion

            #region Speech

            // Every speech getter's result goes through GetSpeechValue, so it is range-checked and
            // rounded before it reaches a property.
            this.SpeechSrtRight = this.GetSpeechValue(parser.GetSpeechSRTPoint(InspireOfficeSystemRawDataProvider.audiogramSide.RIGHT));
            this.SpeechMclRight = this.GetSpeechValue(parser.GetSpeechMCLPoint(InspireOfficeSystemRawDataProvider.audiogramSide.RIGHT));
            this.SpeechUclRight = this.GetSpeechValue(parser.GetSpeechUCLPoint(InspireOfficeSystemRawDataProvider.audiogramSide.RIGHT));
            this.SpeechWrPercentRight = this.GetSpeechValue(parser.GetSpeechWRSPercentPoint(InspireOfficeSystemRawDataProvider.audiogramSide.RIGHT));
            this.SpeechWrPresentationLevelRight = this.GetSpeechValue(parser.GetSpeechWRSLevelPoint(InspireOfficeSystemRawDataProvider.audiogramSide.RIGHT));

            this.SpeechSrtLeft = this.GetSpeechValue(parser.GetSpeechSRTPoint(InspireOfficeSystemRawDataProvider.audiogramSide.LEFT));
            this.SpeechMclLeft = this.GetSpeechValue(parser.GetSpeechMCLPoint(InspireOfficeSystemRawDataProvider.audiogramSide.LEFT));
            this.SpeechUclLeft = this.GetSpeechValue(parser.GetSpeechUCLPoint(InspireOfficeSystemRawDataProvider.audiogramSide.LEFT));
            this.SpeechWrPercentLeft = this.GetSpeechValue(parser.GetSpeechWRSPercentPoint(InspireOfficeSystemRawDataProvider.audiogramSide.LEFT));
            this.SpeechWrPresentationLevelLeft = this.GetSpeechValue(parser.GetSpeechWRSLevelPoint(InspireOfficeSystemRawDataProvider.audiogramSide.LEFT));

            // SRT and word-recognition percent have a single binaural value, while MCL, UCL and
            // WRS level are stored per ear within the binaural test.
            this.SpeechSrtBinaural = this.GetSpeechValue(parser.GetSpeechSRTPoint(InspireOfficeSystemRawDataProvider.audiogramSide.BINAURAL));

            // Binaural MCL, UCL and WRS level use dedicated BinauralPoint getters that take the
            // ear as argument. Binaural SRT and WR percent instead reuse the monaural getters with
            // BINAURAL as the side.
            this.SpeechMclBinauralRight = this.GetSpeechValue(parser.GetSpeechMCLBinauralPoint(InspireOfficeSystemRawDataProvider.audiogramSide.RIGHT));
            this.SpeechMclBinauralLeft = this.GetSpeechValue(parser.GetSpeechMCLBinauralPoint(InspireOfficeSystemRawDataProvider.audiogramSide.LEFT));
            this.SpeechUclBinauralRight = this.GetSpeechValue(parser.GetSpeechUCLBinauralPoint(InspireOfficeSystemRawDataProvider.audiogramSide.RIGHT));
            this.SpeechUclBinauralLeft = this.GetSpeechValue(parser.GetSpeechUCLBinauralPoint(InspireOfficeSystemRawDataProvider.audiogramSide.LEFT));

            this.SpeechWrPercentBinaural = this.GetSpeechValue(parser.GetSpeechWRSPercentPoint(InspireOfficeSystemRawDataProvider.audiogramSide.BINAURAL));

            this.SpeechWrPresentationLevelBinauralRight = this.GetSpeechValue(parser.GetSpeechWRSLevelBinauralPoint(InspireOfficeSystemRawDataProvider.audiogramSide.RIGHT));
            this.SpeechWrPresentationLevelBinauralLeft = this.GetSpeechValue(parser.GetSpeechWRSLevelBinauralPoint(InspireOfficeSystemRawDataProvider.audiogramSide.LEFT));

            #endregion
        }

        /// <summary>
        /// Builds a fresh collection for each curve; a null dictionary yields an empty collection,
        /// never null.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<AudiogramPoint> CopyAudiogramPoints(Dictionary<int, InspireOfficeSystemRawDataProvider.FrequencyEntry> points)
        {
            // Points are added in the dictionary's enumeration order, and no sort by frequency is
            // done here.
            System.Collections.ObjectModel.ObservableCollection<AudiogramPoint> curvePoints = new System.Collections.ObjectModel.ObservableCollection<AudiogramPoint>();
            if (points != null)
            {
                foreach (KeyValuePair<int, InspireOfficeSystemRawDataProvider.FrequencyEntry> entry in points)
                {
                    // Scores outside the open range -1000 to 1000 are dropped, so such values
                    // never reach the curve.
                    double level = Convert.ToDouble(entry.Value.Score, CultureInfo.InvariantCulture);
                    if (IsInRange(level))
                    {
                        // The no-response and masked flags are copied unchanged, and only Level is
                        // converted.
                        AudiogramPoint point = new AudiogramPoint
                        {
                            Frequency = entry.Key,
                            Level = level,
                            IsNoResponse = entry.Value.IsNoResponse,
                            IsMasked = entry.Value.IsMasked
                        };

                        curvePoints.Add(point);
                    }
                }
            }

            return curvePoints;
        }

        /// <summary>
        /// Out-of-range values map to null so the report shows no value; Convert.ToInt32 rounds to
        /// even, so 42.5 becomes 42 and 43.5 becomes 44.
        /// </summary>
        private int? GetSpeechValue(double value)
        {
            if (!IsInRange(value))
            {
                return null;
            }

            // The range check above keeps the value far inside the int range, so this conversion
            // cannot overflow.
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Strict bounds: 999.9 passes, 1000 and -1000 are rejected.
        /// </summary>
        private bool IsInRange(double value)
        {
            // NaN fails both comparisons and is rejected, so it becomes a skipped point or a null
            // speech value.
            return value < 1000 && value > -1000;
        }
        #endregion
        #endregion
    }
}
