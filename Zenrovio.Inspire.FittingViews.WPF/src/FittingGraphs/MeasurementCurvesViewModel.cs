/*
 * Holds bindable state for the soft, average and loud measurement displays of one side. Each
 * category has an integer level, a response curve, a validation curve, a speech-region point
 * collection and a visibility flag. Every setter stores its value and raises change notification
 * without comparing, so assigning an equal value still notifies. Values are assigned only from
 * outside, through the public setters. ClearCurves nulls all curves and regions and hides every
 * region, but leaves the three levels unchanged.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Displays the soft, average, and loud dynamic range measurement curves (only in
    /// Aided SPLogram mode)
    /// </summary>
    [Export]
    [PartCreationPolicy( CreationPolicy.NonShared )]
    public class MeasurementCurvesViewModel : BinauralFittingViewModel
    {
        #region Member Variables

        /// <summary>
        /// ClearCurves does not reset these levels, so they keep their last values across a clear.
        /// </summary>
        private int _softLevel;
        private int _averageLevel;
        private int _loudLevel;

        /// <summary>
        /// A SortedList enumerates its entries in ascending key order, whatever the insertion
        /// order. For example, adding 4000 and then 250 still yields 250 first.
        /// </summary>
        private SortedList<int, double> _softCurve;
        private SortedList<int, double> _averageCurve;
        private SortedList<int, double> _loudCurve;

        /// <summary>
        /// Validation curves are kept apart from the response curves, but ClearCurves resets both
        /// sets together.
        /// </summary>
        private SortedList<int, double> _softValidationCurve;
        private SortedList<int, double> _averageValidationCurve;
        private SortedList<int, double> _loudValidationCurve;

        /// <summary>
        /// Null means there is no region to draw; ClearCurves returns all three to null.
        /// </summary>
        private PointCollection _softSpeechRegion;
        private PointCollection _averageSpeechRegion;
        private PointCollection _loudSpeechRegion;
        
        /// <summary>
        /// These flags default to false, so no speech region is shown until a caller sets one.
        /// </summary>
        private bool _showSoftSpeechRegion;
        private bool _showAverageSpeechRegion;
        private bool _showLoudSpeechRegion;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for MeasurementCurvesViewModel
        /// </summary>
        /// <param name="vmContext">The FittingViewModelContext</param>
        [ImportingConstructor]
        public MeasurementCurvesViewModel( IFittingViewModelContext vmContext )
            : base( vmContext )
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Mapped to the side of this instance
        /// </summary>
        [Import]
        public Side Side { get; set; }

        /// <summary>
        /// The notification is raised even when the value is unchanged.
        /// </summary>
        public int SoftLevel
        {
            get { return _softLevel; }
            set
            {
                _softLevel = value;
                RaisePropertyChanged( () => SoftLevel );
            }
        }

        public int AverageLevel
        {
            get { return _averageLevel; }
            set
            {
                _averageLevel = value;
                RaisePropertyChanged( () => AverageLevel );
            }
        }

        public int LoudLevel
        {
            get { return _loudLevel; }
            set
            {
                _loudLevel = value;
                RaisePropertyChanged( () => LoudLevel );
            }
        }

        /// <summary>
        /// Assigning null is how ClearCurves takes a curve off screen, so bindings must accept
        /// null.
        /// </summary>
        public SortedList<int, double> SoftCurve
        {
            get { return _softCurve; }
            set
            {
                _softCurve = value;
                RaisePropertyChanged( () => SoftCurve );
            }
        }

        public SortedList<int, double> AverageCurve
        {
            get { return _averageCurve; }
            set
            {
                _averageCurve = value;
                RaisePropertyChanged( () => AverageCurve );
            }
        }

        public SortedList<int, double> LoudCurve
        {
            get { return _loudCurve; }
            set
            {
                _loudCurve = value;
                RaisePropertyChanged( () => LoudCurve );
            }
        }

        /// <summary>
        /// Set independently of SoftCurve. A caller can fill one without the other.
        /// </summary>
        public SortedList<int, double> SoftValidationCurve
        {
            get { return _softValidationCurve; }
            set
            {
                _softValidationCurve = value;
                RaisePropertyChanged( () => SoftValidationCurve );
            }
        }

        public SortedList<int, double> AverageValidationCurve
        {
            get { return _averageValidationCurve; }
            set
            {
                _averageValidationCurve = value;
                RaisePropertyChanged( () => AverageValidationCurve );
            }
        }

        public SortedList<int, double> LoudValidationCurve
        {
            get { return _loudValidationCurve; }
            set
            {
                _loudValidationCurve = value;
                RaisePropertyChanged( () => LoudValidationCurve );
            }
        }

        /// <summary>
        /// This notification uses a string name rather than a lambda, so renaming the property also
        /// means updating the string.
        /// </summary>
        public PointCollection SoftSpeechRegion
        {
            get { return _softSpeechRegion; }
            set
            {
                _softSpeechRegion = value;
                RaisePropertyChanged("SoftSpeechRegion");
            }
        }

        public PointCollection AverageSpeechRegion
        {
            get { return _averageSpeechRegion; }
            set
            {
                _averageSpeechRegion = value;
                RaisePropertyChanged("AverageSpeechRegion");
            }
        }

        public PointCollection LoudSpeechRegion
        {
            get { return _loudSpeechRegion; }
            set
            {
                _loudSpeechRegion = value;
                RaisePropertyChanged("LoudSpeechRegion");
            }
        }
        
        /// <summary>
        /// Visibility is separate from the region data. A region can be set while hidden, or shown
        /// while still null.
        /// </summary>
        public bool ShowSoftSpeechRegion
        {
            get { return _showSoftSpeechRegion; }
            set
            {
                _showSoftSpeechRegion = value;
                RaisePropertyChanged("ShowSoftSpeechRegion");
            }
        }

        public bool ShowAverageSpeechRegion
        {
            get { return _showAverageSpeechRegion; }
            set
            {
                _showAverageSpeechRegion = value;
                RaisePropertyChanged("ShowAverageSpeechRegion");
            }
        }

        public bool ShowLoudSpeechRegion
        {
            get { return _showLoudSpeechRegion; }
            set
            {
                _showLoudSpeechRegion = value;
                RaisePropertyChanged("ShowLoudSpeechRegion");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Resets the response curves to null (off-screen), and updates them
        /// </summary>
        public void ClearCurves()
        {
            // Each assignment raises its own notification, so one ClearCurves call sends twelve
            // notifications in this order.
            SoftCurve = null;
            AverageCurve = null;
            LoudCurve = null;
            SoftValidationCurve = null;
            AverageValidationCurve = null;
            LoudValidationCurve = null;
            LoudSpeechRegion = null;
            AverageSpeechRegion = null;
            SoftSpeechRegion = null;
            // The chained assignment runs right to left. ShowSoftSpeechRegion is set to false
            // first, then ShowLoudSpeechRegion, then ShowAverageSpeechRegion.
            ShowAverageSpeechRegion = ShowLoudSpeechRegion = ShowSoftSpeechRegion = false;
        }

        #endregion
    }
}
