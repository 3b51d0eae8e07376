// The WinForms graph curves of one side of a real-time capture (for the real-time capture decorators, sound-view panels
// and fitting controller), and the manager that keeps them in step with Zenrovio.Inspire.Framework.FittingLogicCore's captures.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Main.MediaPlayer;
using Curve = Zenrovio.Graphing.GraphControl.Curve;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
    /// <summary>
    /// One curve per captured Y series of a side (the average points over the capture's X points, as Zenrovio.Inspire.FittingViews.WPF's capture
    /// converter draws them), in the capture's colour; mouse events on the curves are raised with this object as sender.
    /// </summary>
    public class RealTimeCaptureGraphics
    {
        private readonly RealTimeCaptureCompositeData _CompositeData;
        private readonly RealTimeCaptureData _CaptureData;
        private readonly List<Curve> _Curves = new List<Curve>();
        private GraphControl _GraphControl;

        /// <summary>
        /// Builds one curve per Y series of the side's capture data, pairing X and Y points up to
        /// the shorter array. For example, 5 X points and 3 averages give 3 symbols. When the
        /// composite has no data for this side, or no X points, no curves are made, and Label and
        /// Visible fall back to the composite's own values.
        /// </summary>
        public RealTimeCaptureGraphics(RealTimeCaptureCompositeData compositeData, Side side)
        {
            _CompositeData = compositeData;
            // May be null when the composite has nothing captured for this side; every member
            // below checks for that.
            _CaptureData = compositeData.GetRealTimeCaptureData(side);
            double[] xPoints = _CaptureData == null ? null : _CaptureData.XDataPoints;
            for (int index = 0; xPoints != null && index < _CaptureData.YDataPointCount; index++)
            {
                double[] yPoints = _CaptureData.GetYDataPoints(index).YAveragePoints;
                InteractiveCurve curve = new InteractiveCurve();
                curve.Selectable = false;
                curve.Dragable = false;
                curve.Tag = this;
                // The bound on both lengths keeps a Y series shorter than the X points from
                // indexing past its end.
                for (int point = 0; point < xPoints.Length && point < yPoints.Length; point++)
                {
                    // Symbols are stored as float and hidden, so only the curve line carries the
                    // data.
                    curve.Symbols.Add(new InteractiveSymbol { X = (float)xPoints[point], Y = (float)yPoints[point], Visible = false });
                }
                // Only InteractiveCurve instances are added, which is what makes the casts in
                // PlotOnGraph and RemovePlotOnGraph hold.
                _Curves.Add(curve);
            }
            // Runs before the change events are hooked, so new curves already carry the capture's
            // colour, label and visibility.
            ApplyCaptureState();
            _CompositeData.CaptureVisibilityChanged += CompositeData_CaptureVisibilityChanged;
            _CompositeData.CurveColorChanged += CompositeData_CurveColorChanged;
            _CompositeData.CaptureLabelChanged += CompositeData_CaptureLabelChanged;
        }

        public event MouseEventHandler CurveMouseDown;

        public event MouseEventHandler CurveMouseEnter;

        public event MouseEventHandler CurveMouseLeave;

        /// <summary>
        /// True while the media player plays an ISTS sound (an audio file whose ID names ISTS, such as the sound-view
        /// calibration file).
        /// </summary>
        public static bool IsISTSFileCurrentlyPlaying
        {
            // A case-insensitive substring test; when nothing is playing the ID is empty, so the
            // result is false.
            get { return PlayingAudioFileID.IndexOf("ISTS", StringComparison.OrdinalIgnoreCase) >= 0; }
        }

        /// <summary>
        /// The conditions a capture taken now is made under: which ISTS sound the media player plays (the calibration
        /// file, or another ISTS file, which is uncorrected); captures outside the speech-mapping wizard.
        /// </summary>
        public static RealTimeCaptureConditions GetRealTimeCapturePreconditions()
        {
            // The calibration file counts only if its ID also contains ISTS, and the ID must match
            // the calibration constant exactly (case-sensitive). A calibration file and an
            // uncorrected ISTS file are never both reported. The last argument is always false.
            bool calibrationPlaying = IsISTSFileCurrentlyPlaying
                && PlayingAudioFileID == AudioFilesManagementManager.AUDIO_FILES_MGMT_CALIBRATION_AUIDIO_FILE;
            return new RealTimeCaptureConditions(IsISTSFileCurrentlyPlaying && !calibrationPlaying, calibrationPlaying, false);
        }

        private static string PlayingAudioFileID
        {
            get
            {
                // Returns an empty string rather than null when there is no player, nothing is
                // playing or no file is selected, so the IndexOf caller needs no null check.
                if (!MediaPlayerManager.HasInstance || !MediaPlayerManager.Instance.IsPlaying || MediaPlayerManager.Instance.SelectedAudioFile == null)
                {
                    return string.Empty;
                }
                // A null ID is also mapped to an empty string.
                return MediaPlayerManager.Instance.SelectedAudioFile.ID ?? string.Empty;
            }
        }

        public Guid CaptureID
        {
            get { return _CompositeData.ID; }
        }

        public string Label
        {
            // Prefers the side's own label and falls back to the composite's label when the side
            // has no data.
            get { return _CaptureData != null ? _CaptureData.Label : _CompositeData.Label; }
        }

        public bool Visible
        {
            // Follows the same fallback as Label: the side's visibility first, otherwise the
            // composite's curve visibility.
            get { return _CaptureData != null ? _CaptureData.Visible : _CompositeData.CurveVisible; }
        }

        public IList<Curve> Curves
        {
            get { return _Curves; }
        }

        /// <summary>
        /// Remembers the graph so that later state changes can repaint it. Also hooks the curves'
        /// mouse events so they surface through this object's events.
        /// </summary>
        public void PlotOnGraph(GraphControl graphControl)
        {
            _GraphControl = graphControl;
            foreach (Curve curve in _Curves)
            {
                InteractiveCurve interactiveCurve = (InteractiveCurve)curve;
                interactiveCurve.CurveMouseDown += Curve_CurveMouseDown;
                interactiveCurve.MouseEnter += Curve_MouseEnter;
                interactiveCurve.MouseLeave += Curve_MouseLeave;
                // The Contains check keeps a curve from being added to the same graph twice.
                if (!graphControl.Curves.Contains(curve))
                {
                    graphControl.Curves.Add(curve);
                }
            }
        }

        public void RemovePlotOnGraph(GraphControl graphControl)
        {
            foreach (Curve curve in _Curves)
            {
                InteractiveCurve interactiveCurve = (InteractiveCurve)curve;
                interactiveCurve.CurveMouseDown -= Curve_CurveMouseDown;
                interactiveCurve.MouseEnter -= Curve_MouseEnter;
                interactiveCurve.MouseLeave -= Curve_MouseLeave;
                graphControl.Curves.Remove(curve);
            }
            // Forgets the remembered graph only when it is this one, so removing the curves from
            // some other graph keeps repaints going to the current one.
            if (_GraphControl == graphControl)
            {
                _GraphControl = null;
            }
        }

        /// <summary>
        /// All three composite change events end here, and every property is reapplied whichever
        /// one changed. This keeps colour, legend text and visibility consistent without tracking
        /// which one moved.
        /// </summary>
        private void ApplyCaptureState()
        {
            foreach (Curve curve in _Curves)
            {
                curve.CurveStyle.Color = _CompositeData.CurveColor;
                curve.LegendText = Label;
                curve.Visible = Visible;
            }
            // Before PlotOnGraph there is no graph, so only the curve objects are updated.
            if (_GraphControl != null)
            {
                _GraphControl.Invalidate();
            }
        }

        private void CompositeData_CaptureVisibilityChanged(object sender, CaptureVisibilityChangedEventArgs e)
        {
            ApplyCaptureState();
        }

        private void CompositeData_CurveColorChanged(object sender, CurveColorChangedEventArgs e)
        {
            ApplyCaptureState();
        }

        private void CompositeData_CaptureLabelChanged(object sender, CaptureLabelChangedEventArgs e)
        {
            ApplyCaptureState();
        }

        private void Curve_CurveMouseDown(object sender, CurveMouseDownEventArgs e)
        {
            // Re-raised with this object as sender, unwrapping the graph's args to plain
            // MouseEventArgs so handlers can tell which capture was hit.
            CurveMouseDown?.Invoke(this, e.MouseEventArgs);
        }

        private void Curve_MouseEnter(object sender, MouseEventArgs e)
        {
            CurveMouseEnter?.Invoke(this, e);
        }

        private void Curve_MouseLeave(object sender, MouseEventArgs e)
        {
            CurveMouseLeave?.Invoke(this, e);
        }
    }

    /// <summary>
    /// Carries the graphics object that was just added to or removed from a
    /// RealTimeCaptureGraphicsManager.
    /// </summary>
    public class CaptureGraphicsTransactionEventArgs : EventArgs
    {
        public CaptureGraphicsTransactionEventArgs(RealTimeCaptureGraphics realTimeCaptureGraphics)
        {
            RealTimeCaptureGraphics = realTimeCaptureGraphics;
        }

        public RealTimeCaptureGraphics RealTimeCaptureGraphics { get; }
    }

    /// <summary>
    /// Holds the graphics of every capture of the given types that has data for the side, by capture ID, and raises
    /// Added/Deleted as Zenrovio.Inspire.Framework.FittingLogicCore's capture manager adds and deletes captures.
    /// </summary>
    public class RealTimeCaptureGraphicsManager
    {
        private readonly RealTimeCaptureManager _CaptureManager;
        private readonly Side _Side;
        /// <summary>
        /// Null means every capture type is accepted.
        /// </summary>
        private readonly List<CaptureType> _CaptureTypesIncluded;
        /// <summary>
        /// Keyed by composite ID, so each capture has at most one graphics object here.
        /// </summary>
        private readonly Dictionary<Guid, RealTimeCaptureGraphics> _GraphicsCollection = new Dictionary<Guid, RealTimeCaptureGraphics>();

        public RealTimeCaptureGraphicsManager(RealTimeCaptureManager captureManager, Side side)
            : this(captureManager, side, null)
        {
        }

        /// <summary>
        /// Existing captures are loaded before the manager events are hooked, and no Added events
        /// are raised for them. Callers read GraphicsCollection for the initial set.
        /// </summary>
        public RealTimeCaptureGraphicsManager(RealTimeCaptureManager captureManager, Side side, List<CaptureType> captureTypesIncluded)
        {
            _CaptureManager = captureManager;
            _Side = side;
            _CaptureTypesIncluded = captureTypesIncluded;
            foreach (RealTimeCaptureCompositeData compositeData in captureManager.CompositeDataCollection)
            {
                AddGraphics(compositeData);
            }
            captureManager.CaptureCompositeAdded += CaptureManager_CaptureCompositeAdded;
            captureManager.CaptureCompositeDeleted += CaptureManager_CaptureCompositeDeleted;
        }

        public event EventHandler<CaptureGraphicsTransactionEventArgs> CaptureGraphicsAdded;

        public event EventHandler<CaptureGraphicsTransactionEventArgs> CaptureGraphicsDeleted;

        public IDictionary<Guid, RealTimeCaptureGraphics> GraphicsCollection
        {
            get { return _GraphicsCollection; }
        }

        /// <summary>
        /// Returns null, adding nothing, when the composite is null, has no data for this side, is
        /// already held, or its type is not in the included list. For example, with only type A
        /// included, a type B capture returns null.
        /// </summary>
        private RealTimeCaptureGraphics AddGraphics(RealTimeCaptureCompositeData compositeData)
        {
            RealTimeCaptureData captureData = compositeData == null ? null : compositeData.GetRealTimeCaptureData(_Side);
            if (captureData == null || _GraphicsCollection.ContainsKey(compositeData.ID)
                || (_CaptureTypesIncluded != null && !_CaptureTypesIncluded.Contains(captureData.CaptureType)))
            {
                return null;
            }
            RealTimeCaptureGraphics graphics = new RealTimeCaptureGraphics(compositeData, _Side);
            _GraphicsCollection.Add(compositeData.ID, graphics);
            return graphics;
        }

        private void CaptureManager_CaptureCompositeAdded(object sender, CaptureCompositeTransactionEventArgs e)
        {
            // Added is raised only when a new graphics object was actually created, so duplicates
            // and filtered captures stay silent.
            RealTimeCaptureGraphics graphics = AddGraphics(e.RealTimeCaptureCompositeData);
            if (graphics != null)
            {
                CaptureGraphicsAdded?.Invoke(this, new CaptureGraphicsTransactionEventArgs(graphics));
            }
        }

        private void CaptureManager_CaptureCompositeDeleted(object sender, CaptureCompositeTransactionEventArgs e)
        {
            RealTimeCaptureGraphics graphics;
            // Deletions of captures this manager never held are ignored.
            if (e.RealTimeCaptureCompositeData != null && _GraphicsCollection.TryGetValue(e.RealTimeCaptureCompositeData.ID, out graphics))
            {
                // Removed before the event is raised, so handlers already see the collection
                // without it.
                _GraphicsCollection.Remove(e.RealTimeCaptureCompositeData.ID);
                CaptureGraphicsDeleted?.Invoke(this, new CaptureGraphicsTransactionEventArgs(graphics));
            }
        }
    }
}
