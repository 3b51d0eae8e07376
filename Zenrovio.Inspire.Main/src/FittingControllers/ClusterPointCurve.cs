/*
 * Draws a cluster symbol on a graph where several AdjustmentBoundCurve points overlap, labelled
 * with their count, and fans those curves out on spokes around it when expanded.
 * SetOverlapLocationAndCurves places the symbol and fills the overlapping list, and Hide empties
 * it. Expand and Collapse start or reverse a 250 ms animation of the expanded fraction between 0
 * and 1. Each Update turns that fraction into a spoke length, shows each overlapping curve at its
 * spoke end, and redraws the symbol bitmap with spokes, ellipse and count. Selecting the symbol
 * cancels any animation and collapses it at once.
 */
#region Includes

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Shared.Controls.Widgets;
using PointF = Zenrovio.Graphing.GraphControl.PointF;

#endregion

namespace Zenrovio.Inspire.Main.FittingControllers
{
    internal class ClusterPointCurve : DraggableSymbolCurve, AnimationCoordinator.IAnimation
    {
        #region Public Events

        /// <summary>
        /// Notified anytime cluster point is expanded. 
        /// Used to notify the parent fitting controller
        /// that it is time to turn off directional 
        /// microphones.
        /// </summary>
        public event MouseEventHandler CurveExpanded;

        #endregion

        #region Member Variables

        /// <summary>
        /// Graph used for converting between graph and device coordinates when placing spoke ends;
        /// its font also draws the count.
        /// </summary>
        private Zenrovio.Graphing.GraphControl.GraphControl _ParentGraph = null;
        /// <summary>
        /// Curves this cluster stands for. Their order matches the spoke order, so the curve at
        /// index i is placed at the i-th spoke endpoint.
        /// </summary>
        private readonly List<AdjustmentBoundCurve> _OverlappingCurves = new List<AdjustmentBoundCurve>();
        /// <summary>
        /// Size of the collapsed ellipse in pixels; the bitmap grows by twice the spoke length
        /// around it.
        /// </summary>
        private readonly Size _IconSize;

        /// <summary>
        /// Fraction expanded, from 0 (collapsed) to 1 (full spoke length). Expand starts a new
        /// animation only when this is exactly 0.
        /// </summary>
        private double _PercentExpanded = 0;

        /// <summary>
        /// Running expand or collapse animation, or null when there is none. Finish, Hide and
        /// selection changes clear it.
        /// </summary>
        private AnimationState<double> _CurrentAnimationState;

        bool _HidingAdjustmentCurves = false;

        #endregion

        #region Construction

        /// <summary>
        /// The symbol starts visible but the curve itself is hidden, so nothing shows until
        /// SetOverlapLocationAndCurves makes it visible.
        /// </summary>
        public ClusterPointCurve(Zenrovio.Graphing.GraphControl.GraphControl parentGraph, Size iconSize)
        {
            _DraggableSymbol.SymbolStyle.SymbolType = SymbolType.MicrophoneLocationCluster;

            _DraggableSymbol.MouseEnter += ClusterPoint_MouseEnter;
            _DraggableSymbol.Visible = true;

            _ParentGraph = parentGraph;
            _IconSize = iconSize;

            Visible = false;
            
            // Add symbol to this curve's list of sym
            Symbols.Add(_DraggableSymbol);
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// Raises CurveExpanded on pointer entry, passing the original mouse arguments, whether or
        /// not the cluster then expands.
        /// </summary>
        void ClusterPoint_MouseEnter(object sender, MouseEventArgs e)
        {
            CurveExpanded?.Invoke(this, e);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns to hidden and collapsed and forgets the overlapping curves; it does not change
        /// those curves' own visibility.
        /// </summary>
        internal void Hide()
        {
            Visible = false;

            _CurrentAnimationState = null;
            _PercentExpanded = 0;

            _OverlappingCurves.Clear();
        }

        /// <summary>
        /// Appends to the existing list without clearing it. If Hide does not run between uses,
        /// curves repeat and each copy gets its own spoke.
        /// </summary>
        internal void SetOverlapLocationAndCurves(PointF location, List<AdjustmentBoundCurve> overlappingCurves)
        {
            _DraggableSymbol.X = location.X;
            _DraggableSymbol.Y = location.Y;

            foreach (AdjustmentBoundCurve adjustmentBoundCurve in overlappingCurves)
            {
                _OverlappingCurves.Add(adjustmentBoundCurve);
            }

            Visible = true;
            // Starting at zero hides every overlapping curve and draws the collapsed icon with its
            // count.
            SetPercentExpanded(0);
        }

        /// <summary>
        /// Union of the overlapping curves' candidate locations, kept in first-seen order, with
        /// points PointFsAreEqual treats as equal kept once. The linear scan over the result makes
        /// this quadratic in the number of points.
        /// </summary>
        internal override IEnumerable<PointF> GetPossiblePointLocations()
        {
            List<PointF> possiblePointLocations = new List<PointF>();

            foreach (AdjustmentBoundCurve overlappingCurve in _OverlappingCurves)
            {
                foreach (PointF pointLocation in overlappingCurve.GetPossiblePointLocations())
                {
                    bool equalityFound = false;
                    foreach (PointF possiblePointLocation in possiblePointLocations)
                    {
                        if (GraphControlUtil.PointFsAreEqual(possiblePointLocation, pointLocation))
                        {
                            equalityFound = true;
                            break;
                        }
                    }

                    if (!equalityFound)
                    {
                        possiblePointLocations.Add(pointLocation);
                    }
                }
            }

            return possiblePointLocations;
        }
        
        /// <summary>
        /// Ignored while selected. An animation still heading to a positive target is reversed in
        /// place. Otherwise a 250 ms animation from the current fraction to 0 starts only if some
        /// expansion remains, so an already collapsed cluster does nothing.
        /// </summary>
        internal void Collapse()
        {
            if (SymbolSelected)
                return;

            if (_CurrentAnimationState != null && _CurrentAnimationState.FinalValue > 0)
            {
                _CurrentAnimationState.Reverse();
            }
            else if (_PercentExpanded > 0)
            {
                double finalValue = 0;
                _CurrentAnimationState = new AnimationState<double>(_PercentExpanded, finalValue, LinearInterpolators.InterpolateDouble, TimeSpan.FromMilliseconds(250));
                AnimationCoordinator.AddAnimation(this);
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Mirror of Collapse. It reverses an animation heading to 0, and otherwise starts one
        /// toward 1 only from a fully collapsed state. A cluster already partly or fully expanded
        /// with no animation stays as it is.
        /// </summary>
        internal void Expand()
        {
            if (SymbolSelected)
                return;

            if (_CurrentAnimationState != null && _CurrentAnimationState.FinalValue == 0)
            {
                _CurrentAnimationState.Reverse();
            }
            else if (_PercentExpanded == 0)
            {
                double finalValue = 1;

                _CurrentAnimationState = new AnimationState<double>(_PercentExpanded, finalValue, LinearInterpolators.InterpolateDouble, TimeSpan.FromMilliseconds(250));

                AnimationCoordinator.AddAnimation(this);
            }
        }

        /// <summary>
        /// False whenever no animation exists, even while the cluster is at rest.
        /// </summary>
        public bool IsComplete
        {
            get { return (_CurrentAnimationState != null && _CurrentAnimationState.Complete); }
        }

        /// <summary>
        /// While selected the frame is skipped, leaving the collapsed state the selection change
        /// set. Otherwise the fraction is sampled at the tick and applied; with no animation the
        /// current fraction is simply reapplied.
        /// </summary>
        public void Update(DateTime animationTick)
        {
            if (SymbolSelected)
                return;
            if (_CurrentAnimationState != null)
                _PercentExpanded = _CurrentAnimationState.GetCurrentValue(animationTick);
            SetPercentExpanded(_PercentExpanded);
        }

        /// <summary>
        /// Drops the animation but keeps the fraction it reached, so a later Expand or Collapse
        /// starts from there.
        /// </summary>
        public void Finish()
        {
            _CurrentAnimationState = null;
        }

        #region Constants
        private const double FullCircle = 2 * Math.PI;


        #endregion
        #endregion

        #region Private Methods


        private void SetPercentExpanded(double percent)
        {
            // Spoke length scales the maximum by the fraction. With a 20-pixel icon and 3 curves
            // the maximum is 20 × 1.1³ ≈ 26.6, so a fraction of 0.5 gives about 13.3.
            double spokeLength = MaximumSpokeLength * percent;

            //This might be unnecessary because of the interplay with Collapsible Points. But dont think it hurts to do this as well.
            if (percent == 0) //Collapse
            {
                _HidingAdjustmentCurves = true;

                for (int i = 0; i < _OverlappingCurves.Count; i++)
                {
                    var adjustmentBoundCurve = _OverlappingCurves[i];
                    adjustmentBoundCurve.Visible = false;
                }

                _HidingAdjustmentCurves = false;

            }
            else //Expand
            {
                // GetExpandedPointLocations yields one point per overlapping curve, so this
                // counter indexes the list in the same order the spokes are laid out.
                int count = 0;
                foreach (PointF pointLocation in GetExpandedPointLocations(spokeLength))
                {
                    AdjustmentBoundCurve adjustmentBoundCurve = _OverlappingCurves[count++];
                    adjustmentBoundCurve.Visible = true;
                    adjustmentBoundCurve.SetDisplayPosition(pointLocation);
                }
            }

            // The length is truncated to whole pixels for the bitmap, so 13.3 is drawn as 13.
            UpdateSymbolStyleImage((int)spokeLength);
        }

        internal override void SetAdjustmentPositionsFrom(Symbol closestSymbol)
        {
            foreach (AdjustmentBoundCurve adjustmentCurve in _OverlappingCurves)
            {
                adjustmentCurve.SetAdjustmentPositionsFrom(closestSymbol);
            }
        }

        /// <summary>
        /// Selection cancels the animation and collapses at once. This also redraws the bitmap with
        /// or without the highlight fill, which CreateTextImage picks from SymbolSelected.
        /// </summary>
        protected override void OnSymbolSelectedChanged(EventArgs e)
        {
            base.OnSymbolSelectedChanged(e);
            _CurrentAnimationState = null;
            _PercentExpanded = 0;
            SetPercentExpanded(0);
        }

        /// <summary>
        /// Endpoints at full expansion, regardless of the current animation fraction.
        /// </summary>
        internal IEnumerable<PointF> GetExpandedPointLocations()
        {
            return GetExpandedPointLocations(MaximumSpokeLength);
        }

        /// <summary>
        /// Each endpoint is computed in device space and converted back to graph space, so spokes
        /// keep the same pixel length whatever the axis scales are. Angles step by 2π/n from
        /// InitialAngle; with 3 curves they are 0, 2π/3 and 4π/3.
        /// </summary>
        private IEnumerable<PointF> GetExpandedPointLocations(double spokeLength)
        {
            //Determine rotation between each spoke based on how many there are to draw
            double currentAngle = InitialAngle;
            int numberOfSpokes = _OverlappingCurves.Count;
            PointF graphLocation = new PointF(_DraggableSymbol.X, _DraggableSymbol.Y);

            for (int i = 0; i < numberOfSpokes; i++)
            {
                Point origin = GraphControlUtil.Graph2Device(_ParentGraph, graphLocation);

                Point spokeEndpoint = PointAt(origin, spokeLength, currentAngle);

                PointF leafSpokeLocation = GraphControlUtil.Device2Graph(_ParentGraph, spokeEndpoint);

                currentAngle += (FullCircle / numberOfSpokes); //Increment angle between spokes for next iteration
                
                yield return leafSpokeLocation;
            }
        }

        #endregion

        #region Image Creation

        /// <summary>
        /// The same image is reused for the mouse-over, selected and mouse-down styles, so the
        /// symbol keeps one look across those states.
        /// </summary>
        private void UpdateSymbolStyleImage(int spokeLength)
        {
            Image symbolImage = CreateTextImage(_OverlappingCurves.Count, spokeLength, SymbolSelected);

            _DraggableSymbol.SymbolStyle.Image = symbolImage;

            _DraggableSymbol.SymbolStyle.Height = symbolImage.Height;
            _DraggableSymbol.SymbolStyle.Width = symbolImage.Width;
           

            _DraggableSymbol.MouseOverSymbolStyle = _DraggableSymbol.SymbolStyle;
            _DraggableSymbol.SelectedSymbolStyle = _DraggableSymbol.SymbolStyle;
            _DraggableSymbol.SymbolMouseDownSymbolStyle = _DraggableSymbol.SymbolStyle;

            // This allows mouse clicks to be detected only when an event occurs inside the "normal" size of the cluster,
            // so that the user doesn't accidentally grab or select it when it is still expanded.
            _DraggableSymbol.HitTestPadding = -spokeLength;
        }

        /// <summary>
        /// The bitmap is the icon plus the spoke length on every side. Spokes are drawn from its
        /// centre before the ellipse covers their inner ends. With a 20×20 icon and spoke length
        /// 10, the bitmap is 40×40, the centre is (20,20) and the ellipse sits at (11,11) with size
        /// 18×18.
        /// </summary>
        private Image CreateTextImage(int numberOfSpokes, int spokeLength, bool highlight)
        {
            const int padding = 1;
            Image imageContainer = new Bitmap(_IconSize.Width + spokeLength * 2, _IconSize.Height + spokeLength * 2);
            Rectangle ellipseRectangle = new Rectangle(padding+spokeLength, padding+spokeLength, _IconSize.Width - 2 * padding, _IconSize.Height - 2 * padding);
            using (Graphics graphics = Graphics.FromImage(imageContainer))
            using (Pen penBorder = new Pen(Color.Black,padding))
            using (Brush brushFill = (highlight ? new SolidBrush(Color.FromArgb(248, 149, 49)) : (Brush)new LinearGradientBrush(ellipseRectangle, Color.LightGray, Color.SlateGray, 45f)))
            using (Brush brushText = new SolidBrush(Color.Black))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                double currentAngle = InitialAngle;

                Point origin = new Point(imageContainer.Width / 2, imageContainer.Height / 2);
                for (int i = 0; i < numberOfSpokes; i++)
                {
                    
                    graphics.DrawLine(penBorder, origin, PointAt(origin, spokeLength, currentAngle));
                    currentAngle += (FullCircle / numberOfSpokes);
                }

                graphics.FillEllipse(brushFill, ellipseRectangle);
                graphics.DrawEllipse(penBorder, ellipseRectangle);

                StringFormat textFormatter = new StringFormat();
                textFormatter.Alignment = StringAlignment.Center;
                textFormatter.LineAlignment = StringAlignment.Center;

                // The count is centred in the ellipse, using the parent graph's font and the
                // current culture.
                graphics.DrawString(_OverlappingCurves.Count.ToString(System.Globalization.CultureInfo.CurrentCulture), _ParentGraph.Font,  brushText, ellipseRectangle, textFormatter);
            }

            // The bitmap is not disposed here; UpdateSymbolStyleImage hands it to the symbol
            // style.
            return imageContainer;
        }

        #endregion

        #region properties

        private double MaximumSpokeLength
        {
            // Grows by 10% per overlapping curve so larger clusters spread further: 2 curves give
            // 1.21 × the icon width, and 4 give about 1.46 ×.
            get { return _IconSize.Width * Math.Pow(BufferSpace, _OverlappingCurves.Count); }
        }

        private double InitialAngle
        {
            // Counts divisible by 4 start at π/4, so 4 spokes point at 45°, 135°, 225° and 315°;
            // every other count starts at angle 0.
            get
            {
                //If we have a multiple of the quadrants, let's start from the vertical axis.
                if ((_OverlappingCurves.Count % 4) == 0)
                {
                    return FullCircle / 8;
                }
                return 0;
            }
        }

        private double BufferSpace
        {
            get {return 1.1;}
        }

        

        #endregion

        #region Geometry

        private static Point PointAt(Point origin, double distanceAway, double radiansRotated)
        {
            // Polar offset truncated to integer pixels; at angle 0 the point lies distanceAway
            // along positive X from the origin.
            return new Point((int)(origin.X + Math.Cos(radiansRotated) * distanceAway), (int)(origin.Y + Math.Sin(radiansRotated) * distanceAway));
        }

        #endregion
    }
}
