/*
 * Supplies an audiogram chart with its curves and fitting-range shapes. The curve properties ask
 * the base class for AC, BC and UCL points by side and point type on every get and keep no copy,
 * so a change notification is all the chart needs to reread them. The four fitting-range
 * collections are stored only when assigned. UpdateUIProperties raises notifications for every
 * curve and range and then AudiogramUpdated; call it after the audiogram data changes, since no
 * other code here raises the curve notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts.DetailView
{
    public class SimulateProductsAudiogramViewModel : AudiogramViewModelBase
    {
        private PointCollection _rightPrimaryFittingRange;
        private PointCollection _rightSecondaryFittingRange;
        private PointCollection _leftPrimaryFittingRange;
        private PointCollection _leftSecondaryFittingRange;

        public event EventHandler AudiogramUpdated;

        /// <summary>
        /// The three calls run in this order. The notifications and AudiogramUpdated raised here
        /// reach no outside handler, because none can subscribe while the constructor runs, so a
        /// view attached later gets its first values from the initial binding read.
        /// </summary>
        public SimulateProductsAudiogramViewModel()
        {
            UpdateAudiograms();
            UpdateUIProperties();
            Initialize();
        }

        public String XAxis
        {
            get { return UITranslator.GetString(InspireStringKeys.AudiogramViewFrequency); }
        }

        public String YAxis
        {
            get { return UITranslator.GetString(InspireStringKeys.AudiogramViewLevel); }
        }

        /// <summary>
        /// Each All… property differs from the matching …Curve property only in passing true as the
        /// last argument. The three point types give the Normal, Estimated and NoResponse series
        /// for AC, BC and UCL on each side.
        /// </summary>
        public SortedList<int, double> AllLeftACPoints
        { get { return GetAudiogramCurveAsSortedList(Side.Left, "AC", AudiogramPointType.Normal, true); } }

        public SortedList<int, double> LeftACCurve
        { get { return GetAudiogramCurveAsSortedList(Side.Left, "AC", AudiogramPointType.Normal, false); } }

        public SortedList<int, double> AllRightACPoints
        { get { return GetAudiogramCurveAsSortedList(Side.Right, "AC", AudiogramPointType.Normal, true); } }

        public SortedList<int, double> RightACCurve
        { get { return GetAudiogramCurveAsSortedList(Side.Right, "AC", AudiogramPointType.Normal, false); } }

        public SortedList<int, double> LeftBCCurve
        { get { return GetAudiogramCurveAsSortedList(Side.Left, "BC", AudiogramPointType.Normal, false); } }

        public SortedList<int, double> RightBCCurve
        { get { return GetAudiogramCurveAsSortedList(Side.Right, "BC", AudiogramPointType.Normal, false); } }

        public SortedList<int, double> AllLeftUCLPoints
        { get { return GetAudiogramCurveAsSortedList(Side.Left, "UCL", AudiogramPointType.Normal, true); } }

        public SortedList<int, double> LeftUCLCurve
        { get { return GetAudiogramCurveAsSortedList(Side.Left, "UCL", AudiogramPointType.Normal, false); } }

        public SortedList<int, double> AllRightUCLPoints
        { get { return GetAudiogramCurveAsSortedList(Side.Right, "UCL", AudiogramPointType.Normal, true); } }

        public SortedList<int, double> RightUCLCurve
        { get { return GetAudiogramCurveAsSortedList(Side.Right, "UCL", AudiogramPointType.Normal, false); } }

        /// <summary>
        /// The Estimated and NoResponse series are offered only as curves; none has an All…
        /// variant.
        /// </summary>
        public SortedList<int, double> EstimatedLeftACCurve
        { get { return GetAudiogramCurveAsSortedList(Side.Left, "AC", AudiogramPointType.Estimated, false); } }

        public SortedList<int, double> EstimatedRightACCurve
        { get { return GetAudiogramCurveAsSortedList(Side.Right, "AC", AudiogramPointType.Estimated, false); } }

        public SortedList<int, double> EstimatedLeftBCCurve
        { get { return GetAudiogramCurveAsSortedList(Side.Left, "BC", AudiogramPointType.Estimated, false); } }

        public SortedList<int, double> EstimatedRightBCCurve
        { get { return GetAudiogramCurveAsSortedList(Side.Right, "BC", AudiogramPointType.Estimated, false); } }

        public SortedList<int, double> EstimatedLeftUCLCurve
        { get { return GetAudiogramCurveAsSortedList(Side.Left, "UCL", AudiogramPointType.Estimated, false); } }

        public SortedList<int, double> EstimatedRightUCLCurve
        { get { return GetAudiogramCurveAsSortedList(Side.Right, "UCL", AudiogramPointType.Estimated, false); } }

        public SortedList<int, double> LeftACCurveNoResponse
        { get { return GetAudiogramCurveAsSortedList(Side.Left, "AC", AudiogramPointType.NoResponse, false); } }

        public SortedList<int, double> RightACCurveNoResponse
        { get { return GetAudiogramCurveAsSortedList(Side.Right, "AC", AudiogramPointType.NoResponse, false); } }

        public SortedList<int, double> LeftBCCurveNoResponse
        { get { return GetAudiogramCurveAsSortedList(Side.Left, "BC", AudiogramPointType.NoResponse, false); } }

        public SortedList<int, double> RightBCCurveNoResponse
        { get { return GetAudiogramCurveAsSortedList(Side.Right, "BC", AudiogramPointType.NoResponse, false); } }

        public SortedList<int, double> LeftUCLCurveNoResponse
        { get { return GetAudiogramCurveAsSortedList(Side.Left, "UCL", AudiogramPointType.NoResponse, false); } }

        public SortedList<int, double> RightUCLCurveNoResponse
        { get { return GetAudiogramCurveAsSortedList(Side.Right, "UCL", AudiogramPointType.NoResponse, false); } }

        /// <summary>
        /// The fitting-range setters notify on every assignment, even when the same instance is
        /// assigned again. Each range stays null until it is first set, so a bound shape has no
        /// points to draw before then.
        /// </summary>
        public PointCollection RightPrimaryFittingRange
        {
            get
            {
                return _rightPrimaryFittingRange;
            }
            set
            {
                _rightPrimaryFittingRange = value;
                RaisePropertyChanged(() => RightPrimaryFittingRange);
            }
        }

        public PointCollection RightSecondaryFittingRange
        {
            get
            {
                return _rightSecondaryFittingRange;
            }
            set
            {
                _rightSecondaryFittingRange = value;
                RaisePropertyChanged(() => RightSecondaryFittingRange);
            }
        }

        public PointCollection LeftPrimaryFittingRange
        {
            get
            {
                return _leftPrimaryFittingRange;
            }
            set
            {
                _leftPrimaryFittingRange = value;
                RaisePropertyChanged(() => LeftPrimaryFittingRange);
            }
        }

        public PointCollection LeftSecondaryFittingRange
        {
            get
            {
                return _leftSecondaryFittingRange;
            }
            set
            {
                _leftSecondaryFittingRange = value;
                RaisePropertyChanged(() => LeftSecondaryFittingRange);
            }
        }

        /// <summary>
        /// Public pass-through to the base class's GetIsAudiogramInvalid for one side, for callers
        /// outside the view model.
        /// </summary>
        public bool IsAudiogramInvalid(Side sideToCheck)
        {
            return GetIsAudiogramInvalid(sideToCheck);
        }

        /// <summary>
        /// Notifications go out first for every curve property and then for the fitting ranges,
        /// which their setters also announce, so a full refresh covers ranges set earlier too.
        /// AudiogramUpdated fires last, after every binding has been told.
        /// </summary>
        public override void UpdateUIProperties()
        {
            RaisePropertyChanged(() => LeftACCurve);
            RaisePropertyChanged(() => RightACCurve);
            RaisePropertyChanged(() => LeftBCCurve);
            RaisePropertyChanged(() => RightBCCurve);
            RaisePropertyChanged(() => LeftUCLCurve);
            RaisePropertyChanged(() => RightUCLCurve);
            RaisePropertyChanged(() => AllLeftUCLPoints);
            RaisePropertyChanged(() => AllRightUCLPoints);
            RaisePropertyChanged(() => AllLeftACPoints);
            RaisePropertyChanged(() => AllRightACPoints);
            RaisePropertyChanged(() => EstimatedLeftACCurve);
            RaisePropertyChanged(() => EstimatedLeftBCCurve);
            RaisePropertyChanged(() => EstimatedLeftUCLCurve);
            RaisePropertyChanged(() => EstimatedRightACCurve);
            RaisePropertyChanged(() => EstimatedRightBCCurve);
            RaisePropertyChanged(() => EstimatedRightUCLCurve);
            RaisePropertyChanged(() => LeftACCurveNoResponse);
            RaisePropertyChanged(() => RightACCurveNoResponse);
            RaisePropertyChanged(() => LeftBCCurveNoResponse);
            RaisePropertyChanged(() => RightBCCurveNoResponse);
            RaisePropertyChanged(() => LeftUCLCurveNoResponse);
            RaisePropertyChanged(() => RightUCLCurveNoResponse);
            RaisePropertyChanged(() => RightPrimaryFittingRange);
            RaisePropertyChanged(() => LeftPrimaryFittingRange);
            RaisePropertyChanged(() => RightSecondaryFittingRange);
            RaisePropertyChanged(() => LeftSecondaryFittingRange);

            // The event is raised with null event arguments, so handlers must not read them; the
            // null check skips the call when no handler is attached.
            if (AudiogramUpdated != null)
            {
                AudiogramUpdated(this, null);
            }
        }

        /// <summary>
        /// Builds a closed polygon from the range curves. Null or incomplete input gives an empty
        /// collection. Primary mode traces the upper curve forward, then the lower curve backward.
        /// Secondary mode traces the lower curve backward, then forward at int.MinValue, filling
        /// everything below the lower curve. For a lower curve of 250→40 and 500→50, secondary
        /// gives (500,50), (250,40), (250,MinValue), (500,MinValue), then (500,50) again to close
        /// the shape.
        /// </summary>
        internal static PointCollection GetPrimaryFittingRange(FittingRange fittingRange, bool primary)
        {
            // Each point uses a curve key as x and its value as y, in the order given by the
            // curve's indexed Keys and Values.
            PointCollection range = new PointCollection();

            if (fittingRange == null || fittingRange.UpperCurve == null || fittingRange.LowerCurve == null)
            {
                return range;
            }

            Curve upperCurve = fittingRange.UpperCurve;
            Curve lowerCurve = fittingRange.LowerCurve;

            if (primary)
            {
                // Primary example: an upper curve of 250→80 and 500→90 with a lower curve of
                // 250→40 and 500→50 gives (250,80), (500,90), (500,50), (250,40), then (250,80) to
                // close.
                for (int i = 0; i < upperCurve.Count; i++)
                {
                    range.Add(new Point(upperCurve.Keys[i], upperCurve.Values[i]));
                }
            }

            // Walking the lower curve backward makes it start at the same end where the upper
            // curve stopped, so the outline runs round the band without crossing itself.
            for (int i = lowerCurve.Count - 1; i >= 0; i--)
            {
                range.Add(new Point(lowerCurve.Keys[i], lowerCurve.Values[i]));
            }

            if (!primary)
            {
                for (int i = 0; i < lowerCurve.Count; i++)
                {
                    // int.MinValue becomes a very low double y, which forms the bottom edge of the
                    // secondary fill.
                    range.Add(new Point(lowerCurve.Keys[i], int.MinValue));
                }
            }

            // When both traversals add nothing there is nothing to close, so an empty curve still
            // yields an empty collection rather than a lone point; otherwise repeating the first
            // point closes the outline.
            if (range.Count > 0)
            {
                range.Add(range[0]);
            }

            return range;
        }
    }
}
