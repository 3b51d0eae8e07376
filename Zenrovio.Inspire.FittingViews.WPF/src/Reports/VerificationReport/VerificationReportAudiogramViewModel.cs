using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.VerificationReport {
    /// <summary>
    /// This is the viewmodel for the audiogram
    /// of the Verification Report.
    /// </summary>
    public class VerificationReportAudiogramViewModel : PropertyChangedViewModel, IVerificationReportAudiogramVM {
        private Audiogram _audiogram;
        private Side _side;
        private IAudiologyInstrument _instrument;

        /// <summary>
        /// Initializes a new instance of the <see cref="VerificationReportAudiogramViewModel"/> class.
        /// </summary>
        public VerificationReportAudiogramViewModel(Side side, Audiogram audiogram, IAudiologyInstrument instrument) {
            _side = side;
            _audiogram = audiogram;
            _instrument = instrument;
        }
        /// <summary>
        /// Gets the <see cref="AC"/> curve as a <see cref="SortedList{F, O}"/>
        /// </summary>
        public SortedList<int, double> ACCurve => GetAudiogramCurveAsSortedList("AC", AudiogramPointType.Normal);

        /// <summary>
        /// Gets the <see cref="BC"/> curve as a <see cref="SortedList{F, O}"/>
        /// </summary>
        public SortedList<int, double> BCCurve => GetAudiogramCurveAsSortedList("BC", AudiogramPointType.Normal);

        /// <summary>
        /// Gets the <see cref="UCL"/> curve as a <see cref="SortedList{F, O}"/>
        /// </summary>
        public SortedList<int, double> UCLCurve => GetAudiogramCurveAsSortedList("UCL", AudiogramPointType.Normal);

        /// <summary>
        /// Gets the <see cref="AC"/> No Response curve as a <see cref="SortedList{F, O}"/>
        /// </summary>
        public SortedList<int, double> ACCurveNoResponse => GetAudiogramCurveAsSortedList("AC", AudiogramPointType.NoResponse);

        /// <summary>
        /// Gets the <see cref="BC"/> No Response curve as a <see cref="SortedList{F, O}"/>
        /// </summary>
        public SortedList<int, double> BCCurveNoResponse => GetAudiogramCurveAsSortedList("BC", AudiogramPointType.NoResponse);

        /// <summary>
        /// Gets the <see cref="UCL"/> No Response curve as a <see cref="SortedList{F, O}"/>
        /// </summary>
        public SortedList<int, double> UCLCurveNoResponse => GetAudiogramCurveAsSortedList("UCL", AudiogramPointType.NoResponse);

        /// <summary>
        /// Gets the Audiogram curve as an <see cref="SortedList{F, O}"/>
        /// </summary>
        /// <param name="curveType">The type of curve to retrieve.</param>
        /// <returns>An audiogram curve as a <see cref="SortedList{F, O}"/></returns>
        protected SortedList<int, double> GetAudiogramCurveAsSortedList(string curveType, AudiogramPointType pointType) {
            // Callers always get a list: empty when there is no audiogram or no curve for this
            // side.
            SortedList<int, double> curveSortedList = new SortedList<int, double>();
            if (_audiogram == null) {
                return curveSortedList;
            }

            AudiogramCurve curve;
            // Curve names map to audiogram curves: AC to the air threshold, BC to the bone
            // threshold, UCL to the UCL curve. Any other string throws.
            switch (curveType) {
                case "AC":
                    curve = _audiogram.GetATLCurve(_side);
                    break;
                case "BC":
                    curve = _audiogram.GetBoneThresholdCurve(_side);
                    break;
                case "UCL":
                    curve = _audiogram.GetUCLCurve(_side);
                    break;
                default:
                    throw new Exception("Unexpected curve type!");
            }

            if (curve == null) {
                return curveSortedList;
            }

            // Points are filtered by type, so the Response and NoResponse lists for one curve
            // split its points between them. For example, a curve with 500 Hz as a response and
            // 4000 Hz as no-response gives {500} and {4000}.
            for (int i = 0; i < curve.Count; i++) {
                int freq = curve.Keys[i];
                double value = curve.Values[i].Value;
                if( curve.Values[i].AudiogramPointType == pointType) {
                    // Keys come from the curve, so they are unique and Add cannot throw on
                    // duplicates.
                    curveSortedList.Add(freq, value);
                }
            }
            return curveSortedList;
        }

        /// <summary>
        /// Gets the X axis label text
        /// </summary>
        public string XAxis => UITranslator.GetString(InspireStringEnums.InspireStringKeys.STR_AUDIOGRAM_FREQUENCY_TITLE_HZ);

        /// <summary>
        /// Gets the Y axis label text.
        /// </summary>
        public string YAxis => UITranslator.GetString(InspireStringEnums.InspireStringKeys.STR_GLOBAL_UNIT_DB_HL);

        /// <summary>
        /// Gets the <see cref="Side"/>
        /// </summary>
        public Side Side {
            get {
                return _side;
            }
        }
    }
}
