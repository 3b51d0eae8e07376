/*
 * Draws the speech banana as one filled region whose outline is built from a high and a low curve
 * chosen by the display mode. Decorate adds the lazily created region to the graph control,
 * registers it for auto enable/disable and fills its points; UnDecorate removes it and drops the
 * reference, so the next Decorate builds a fresh region. The AppliedDecoration flag makes repeated
 * Decorate or UnDecorate calls do nothing. Changing BananaDisplayMode rebuilds the points at once.
 */
using System.Drawing;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Region = Zenrovio.Graphing.GraphControl.Region;
using PointF = Zenrovio.Graphing.GraphControl.PointF;
using Curve = Zenrovio.Hia.Audiology.Curve;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Graph Decorator responsible for showing the Speech Banana.
    /// </summary>
    public class SpeechBananaGraphDecorator : GraphDecoratorBase
    {
        #region Fields

        private Region _SpeechBananaRegion = null;

        private bool AppliedDecoration = false;

        private SpeechBananaDisplayMode _bananaDisplayMode = SpeechBananaDisplayMode.Low;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SpeechBananaGraphDecorator"/> class.
        /// </summary>
        /// <param name="graphingData">The graphing data.</param>
        /// <param name="side">The side.</param>
        /// <param name="graphControl">The graph control.</param>
        public SpeechBananaGraphDecorator(IGraphingData graphingData, Side side, GraphControl graphControl, SpeechBananaDisplayMode initialBananaDisplayMode)
            : base(graphingData, side, graphControl)
        {
            // The mode is stored before any region exists; it is read when the points are first
            // filled in Decorate.
            _bananaDisplayMode = initialBananaDisplayMode;
            // Starts as empty rather than null, because the region copies this text when it is
            // created.
            LegendText = string.Empty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the banana display mode.
        /// </summary>
        /// <value>The banana display mode.</value>
        public SpeechBananaDisplayMode BananaDisplayMode
        {
            get { return _bananaDisplayMode; }
            set
            {
                _bananaDisplayMode = value;
                // Setting the mode while undecorated still builds and fills the region through the
                // lazy getter, but does not add it to the graph.
                RefreshBananaRegion();
            }
        }

        private Region SpeechBananaRegion
        {
            get { 
                if (_SpeechBananaRegion == null)
                {
                    _SpeechBananaRegion = new Region();
                    // The alpha of 50 keeps the fill translucent, so curves drawn under the banana
                    // stay visible.
                    _SpeechBananaRegion.RegionStyle = new RegionStyle(Color.FromArgb(50, 149, 53, 218), FillGradientType.None, SystemColors.Window, true);
                    // The legend text is copied only at creation, so a later LegendText change
                    // shows only after UnDecorate and Decorate recreate the region.
                    _SpeechBananaRegion.LegendText = this.LegendText;
                    _SpeechBananaRegion.Tag = new GraphObjectDescriptor(GraphObjectDescriptor.LegendSortOrder.SpeechSpectrumRegion);
                }
                return _SpeechBananaRegion; 
            }
            set { _SpeechBananaRegion = value; }
        }

        /// <summary>
        /// Gets or sets the legend text.
        /// </summary>
        /// <value>The legend text.</value>
        public string LegendText { get; set; }
        #endregion 

        #region Methods

        /// <summary>
        /// Adds decorator separately from parent graph control.
        /// </summary>
        public void ExternalDecorate()
        {
            this.Decorate();
        }

        /// <summary>
        /// Removes decorator separately from parent graph control.
        /// </summary>
        public void ExternalUnDecorate()
        {
            this.UnDecorate();
        }

        #endregion


        #region Override Members

        /// <summary>
        /// Add Speech Banana to graph area.
        /// </summary>
        protected override void Decorate()
        {
            if (AppliedDecoration)
            {
                return;
            }

            AppliedDecoration = true;

            // The getter creates the region here on first use or after UnDecorate cleared it.
            GraphControl.Regions.Add(SpeechBananaRegion);
            RegisterRegionForAutoEnableDisable(SpeechBananaRegion);

            RefreshBananaRegion();

            base.Decorate();
        }

        /// <summary>
        /// UnDecorate any changes made in Decorate method.
        /// </summary>
        protected override void UnDecorate()
        {
            if (!AppliedDecoration)
            {
                return;
            }

            RemoveRegionFromGraphControl(SpeechBananaRegion);
            // Clearing the reference makes the next Decorate build a new region carrying the
            // current LegendText.
            SpeechBananaRegion = null;

            AppliedDecoration = false;

            base.UnDecorate();
        }

        #endregion

        #region Private Members

        private void RefreshBananaRegion()
        {
            if (SpeechBananaRegion == null)
            {
                return;
            }
            // Points are cleared first so a mode change replaces the outline instead of appending
            // to it.
            SpeechBananaRegion.Points.Clear();
            Curve bananaHighCurve = CommonFittingDataFunctions.GetSpeechBananaHighPointCurve(this._bananaDisplayMode);
            foreach (int hz in bananaHighCurve.Keys)
            {
                SpeechBananaRegion.Points.Add(new PointF(System.Convert.ToSingle(hz), System.Convert.ToSingle(bananaHighCurve[hz])));
            }
            Curve bananaLowCurve = CommonFittingDataFunctions.GetSpeechBananaLowPointCurve(this._bananaDisplayMode);
            // The low curve is walked in reverse index order so the outline runs back along the
            // bottom and closes the shape. For example, high keys 250, 500, 1000 and low keys 250,
            // 500, 1000 give the points H250, H500, H1000, L1000, L500, L250.
            for (int i = bananaLowCurve.Keys.Count - 1; i >= 0; i--)
            {
                SpeechBananaRegion.Points.Add(new PointF(System.Convert.ToSingle(bananaLowCurve.GetKey(i)), System.Convert.ToSingle(bananaLowCurve.Values[i])));
            }
        }

        #endregion
    }
}
