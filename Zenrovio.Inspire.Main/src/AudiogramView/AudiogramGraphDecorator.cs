/*
 * Plots audiogram data for one or both ears onto a GraphControl and keeps the plot in step with
 * the fitting session's audiogram. Decorate first clears everything. Then, for each requested ear,
 * DisplayAudiogram reads the air, bone and UCL curves, and PlotAudiogramCurve turns each frequency
 * entry into an image symbol through CreateCurve and AddSymbol. Graph curves are tracked per curve
 * type and ear in a Hashtable keyed by HashKey. Symbol bitmaps come from a static table that is
 * filled once from embedded resources and shared by all instances. InitializeAxis must run before
 * InitializeAxisLabels, because the second writes into the axis objects the first creates.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Resources;

using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Curve = Zenrovio.Graphing.GraphControl.Curve;

namespace Zenrovio.Inspire.Main.AudiogramView
{
    /// <summary>
    /// Holds one GraphControl and one ear setting for its whole life. Callers can draw a complete
    /// audiogram through Decorate, or build curves point by point with CreateCurve and AddSymbol.
    /// Both paths share the same curve table, so a curve made by CreateCurve is the one AddSymbol
    /// later fills.
    /// </summary>
    public class AudiogramGraphDecorator
    {
        /// <summary>
        /// Curve type given to each non-bone curve at the moment CreateCurve builds it; bone curves
        /// are made dashed no matter what this holds.
        /// </summary>
        private Zenrovio.Graphing.GraphControl.CurveType _DefaultCurveType = Zenrovio.Graphing.GraphControl.CurveType.Solid;
        /// <summary>
        /// Both axis fields are created and filled only by InitializeAxis and stay null until it
        /// runs; InitializeAxisLabels dereferences them.
        /// </summary>
        private XAxis m_xAxis;
        private YAxis m_yAxis;
        /// <summary>
        /// Target control. Curves are added to and removed from its Curves collection, and
        /// RemoveCurveFromGraphControl does nothing while it is null.
        /// </summary>
        private GraphControl _GraphControl;
        /// <summary>
        /// Ear chosen at construction. Both draws left then right; Left or Right draws that ear
        /// only. Any other value reaches the throwing default branch of DisplayAudiogram once
        /// Decorate gets a non-null audiogram.
        /// </summary>
        private Zenrovio.Hia.Audiology.Side _Side;
        /// <summary>
        /// Curves this instance created, keyed by HashKey (for example "AirLeft"). There is at most
        /// one curve per key, because CreateCurve returns early when the key is already present.
        /// </summary>
        private Hashtable m_audiogramCurves = new Hashtable();
        /// <summary>
        /// Horizontal offsets passed into the symbol style for bone points only: +9 for left-ear
        /// and -9 for right-ear symbols. Left and right bone markers at the same frequency are
        /// therefore pushed in opposite directions from the frequency's grid line.
        /// </summary>
        private const float LEFT_BONE_POINT_OFFSET = 9f;
        private const float RIGHT_BONE_POINT_OFFSET = -9f;
        /// <summary>
        /// Static image table shared by every instance. Its keys are curve type, side, masked flag
        /// and no-response flag concatenated as strings, and LoadGraphSymbols fills it once.
        /// </summary>
        protected static System.Collections.Hashtable m_symbols;
        /// <summary>
        /// Created lazily by GetCurrentResourceManager and then reused for every bitmap lookup.
        /// </summary>
        private static ResourceManager _ResourceManager;


        #region Public Methods
        /// <summary>
        /// Stores the control and ear but does not touch the axes; InitializeAxis (and
        /// InitializeAxisLabels, if wanted) must be called separately. The symbol load is static,
        /// so only the first instance constructed in the process actually fills the table.
        /// </summary>
        public AudiogramGraphDecorator(GraphControl graphControl, Zenrovio.Hia.Audiology.Side side)
        {
            _GraphControl = graphControl;
            _Side = side;

            // Runs on every construction, but the Count check inside makes later calls return at
            // once.
            LoadGraphSymbols();
        }

        /// <summary>
        /// Decorates the graph with the audiogram's points
        /// </summary>
        /// <param name="audiogram">Zenrovio.Hia.Audiology.Audiogram</param>
        public virtual void Decorate(Zenrovio.Hia.Audiology.Audiogram audiogram)
        {
            // Clearing first makes each Decorate call a full redraw: curves from an earlier
            // audiogram are emptied, hidden and detached before anything new is plotted.
            ClearAllCurves();

            // While fitting, listen for audiogram changes so the plot redraws itself. The handler
            // goes through UnDecorate, which removes this same subscription before Decorate adds
            // it again.
            if (CurrentViewManager.Instance.IsInFitting)
                CurrentViewManager.Instance.BoundFittingState.FittingDataManager.AudiogramChanged += FittingDataManager_AudiogramChanged;

            // Always visibly display an audiogram based on side...
            if (_Side == Zenrovio.Hia.Audiology.Side.Both)
            {
                // A null audiogram leaves the graph empty after the clear above, rather than
                // failing.
                if (audiogram != null)
                {
                    // Left is plotted before right. Each ear gets separate air, bone and UCL
                    // curves because HashKey includes the side, so the two calls never reuse each
                    // other's curves.
                    DisplayAudiogram(audiogram, Zenrovio.Hia.Audiology.Side.Left);
                    DisplayAudiogram(audiogram, Zenrovio.Hia.Audiology.Side.Right);
                }
            }
            else
            {
                // Single-ear mode: _Side is passed on unchanged, so only Left or Right avoids the
                // exception in DisplayAudiogram.
                if (audiogram != null)
                    DisplayAudiogram(audiogram, this._Side);
            }
        }

        /// <summary>
        /// Removes all the curves.
        /// </summary>
        public virtual void UnDecorate()
        {
            // Removes the handler only if IsInFitting is true at this moment. If the flag changed
            // since Decorate subscribed, the subscription stays attached.
            if (CurrentViewManager.Instance.IsInFitting)
                CurrentViewManager.Instance.BoundFittingState.FittingDataManager.AudiogramChanged -= FittingDataManager_AudiogramChanged;

            // Curves are cleared whatever the fitting state.
            ClearAllCurves();
        }

        /// <summary>
        /// Redraws from the fitting data manager's current audiogram each time it reports a change;
        /// the sender and event arguments are not used.
        /// </summary>
        private void FittingDataManager_AudiogramChanged(object sender, EventArgs e)
        {
            // Unsubscribe and clear before redecorating. Decorate subscribes again, so while
            // IsInFitting stays true the pair leaves the number of attached handlers as it was.
            this.UnDecorate();

            // The audiogram is read again from the manager instead of from the event, so the
            // redraw always shows what the manager holds after the change.
            this.Decorate(CurrentViewManager.Instance.BoundFittingState.FittingDataManager.Audiogram);
        }
        #endregion

        /// <summary>
        /// Builds new X and Y axes and installs them on the control, replacing the axes it had.
        /// Calling it again creates new axis objects, and m_xAxis and m_yAxis then point at the
        /// newest ones. The X axis is logarithmic from 107 to 9500 with grid lines from 125 to
        /// 8000. The Y axis is linear from -14 to 124 with grid lines every 5 from -10 to 120.
        /// </summary>
        public void InitializeAxis()
        {
            m_xAxis = new XAxis();

            // Grid lines at 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000 and 8000, with
            // a K shorthand in the label from 1000 upward. The label's third boolean argument is
            // true for 125, 250, 500, 1000, 2000, 4000 and 8000 and false for 750, 1500, 3000 and
            // 6000, so the label treats those two groups differently.
            m_xAxis.GridLines.Add(new GridLine(125, new LineStyle(SystemColors.WindowFrame, 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("125", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            m_xAxis.GridLines.Add(new GridLine(250, new LineStyle(SystemColors.WindowFrame, 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("250", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            m_xAxis.GridLines.Add(new GridLine(500, new LineStyle(SystemColors.WindowFrame, 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("500", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            m_xAxis.GridLines.Add(new GridLine(750, new LineStyle(SystemColors.WindowFrame, 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("750", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, false, System.Drawing.StringAlignment.Center), true));
            m_xAxis.GridLines.Add(new GridLine(1000, new LineStyle(SystemColors.WindowFrame, 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("1K", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            m_xAxis.GridLines.Add(new GridLine(1500, new LineStyle(SystemColors.WindowFrame, 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("1.5K", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, false, System.Drawing.StringAlignment.Center), true));
            m_xAxis.GridLines.Add(new GridLine(2000, new LineStyle(SystemColors.WindowFrame, 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("2K", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            m_xAxis.GridLines.Add(new GridLine(3000, new LineStyle(SystemColors.WindowFrame, 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("3K", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, false, System.Drawing.StringAlignment.Center), true));
            m_xAxis.GridLines.Add(new GridLine(4000, new LineStyle(SystemColors.WindowFrame, 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("4K", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            m_xAxis.GridLines.Add(new GridLine(6000, new LineStyle(SystemColors.WindowFrame, 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("6K", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, false, System.Drawing.StringAlignment.Center), true));
            m_xAxis.GridLines.Add(new GridLine(8000, new LineStyle(SystemColors.WindowFrame, 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("8K", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            // Grid lines are switched on as a set after all eleven have been added.
            m_xAxis.GridLines.Visible = true;
            // Generic bold title that InitializeAxisLabels replaces with translated text when it
            // runs.
            m_xAxis.Label = new AxisLabel("X Axis", new Font("Microsoft Sans Serif", 10f, FontStyle.Bold, GraphicsUnit.Point, 0), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, false, System.Drawing.StringAlignment.Center);
            // Logarithmic spacing gives each doubling of frequency the same width, so 125 to 250
            // spans as much of the axis as 4000 to 8000.
            m_xAxis.Logarithmic = true;
            // The limits leave a margin past the outer grid lines (9500 beyond 8000, 107 below
            // 125), so points at the outermost frequencies are not drawn on the border of the
            // plot.
            m_xAxis.Max = 9500;
            m_xAxis.Min = 107;
            m_xAxis.Reversed = false;
            m_xAxis.Visible = true;
            // The control receives this axis here; m_xAxis keeps the reference that
            // InitializeAxisLabels later writes to.
            _GraphControl.XAxis = m_xAxis;

            // The Y grid lines are drawn in a half-transparent grey (alpha 128 over 96, 96, 96)
            // instead of the window-frame colour used for the X grid.
            m_yAxis = new YAxis();

            // Y grid lines every 5 from -10 to 120. The last GridLine argument is true on
            // multiples of 10 and false on the odd multiples of 5 between them, so the two sets of
            // lines are treated differently. Every line still gets a label.
            m_yAxis.GridLines.Add(new GridLine(-10, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("-10", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            m_yAxis.GridLines.Add(new GridLine(-5, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("-5", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), false));
            m_yAxis.GridLines.Add(new GridLine(0, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("0", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            m_yAxis.GridLines.Add(new GridLine(5, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("5", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), false));
            m_yAxis.GridLines.Add(new GridLine(10, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("10", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            m_yAxis.GridLines.Add(new GridLine(15, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("15", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), false));
            m_yAxis.GridLines.Add(new GridLine(20, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("20", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            m_yAxis.GridLines.Add(new GridLine(25, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("25", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), false));
            m_yAxis.GridLines.Add(new GridLine(30, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("30", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            m_yAxis.GridLines.Add(new GridLine(35, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("35", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), false));
            m_yAxis.GridLines.Add(new GridLine(40, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("40", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            m_yAxis.GridLines.Add(new GridLine(45, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("45", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), false));
            m_yAxis.GridLines.Add(new GridLine(50, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("50", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            m_yAxis.GridLines.Add(new GridLine(55, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("55", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), false));
            m_yAxis.GridLines.Add(new GridLine(60, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("60", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            m_yAxis.GridLines.Add(new GridLine(65, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("65", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), false));
            m_yAxis.GridLines.Add(new GridLine(70, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("70", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            m_yAxis.GridLines.Add(new GridLine(75, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("75", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), false));
            m_yAxis.GridLines.Add(new GridLine(80, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("80", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            m_yAxis.GridLines.Add(new GridLine(85, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("85", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), false));
            m_yAxis.GridLines.Add(new GridLine(90, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("90", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            m_yAxis.GridLines.Add(new GridLine(95, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("95", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), false));
            m_yAxis.GridLines.Add(new GridLine(100, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("100", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            m_yAxis.GridLines.Add(new GridLine(105, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("105", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), false));
            m_yAxis.GridLines.Add(new GridLine(110, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("110", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            m_yAxis.GridLines.Add(new GridLine(115, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("115", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), false));
            m_yAxis.GridLines.Add(new GridLine(120, new LineStyle(Color.FromArgb(128, 96, 96, 96), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("120", new System.Drawing.Font("Microsoft Sans Serif", 8.25f), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, true, System.Drawing.StringAlignment.Center), true));
            // As on the X axis, grid lines are made visible only after all 27 are in place.
            m_yAxis.GridLines.Visible = true;
            m_yAxis.Label = new AxisLabel("Y Axis", new Font("Microsoft Sans Serif", 10f, FontStyle.Bold, GraphicsUnit.Point, 0), SystemColors.ControlText, 0.0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, false, false, System.Drawing.StringAlignment.Center);
            // Linear range from -14 to 124, leaving 4 units beyond the -10 and 120 grid lines at
            // each end.
            m_yAxis.Logarithmic = false;
            m_yAxis.Max = 124;
            m_yAxis.Min = -14;
            // Reversed is set here but left false on the X axis.
            m_yAxis.Reversed = true;
            m_yAxis.Visible = true;
            // From here on, curves using AxisType.Left are placed against this axis.
            _GraphControl.YAxis = m_yAxis;
        }

        /// <summary>
        /// Replaces both axis titles with the translated strings for the frequency and dBHL label
        /// keys, in bold Segoe UI. It writes through m_xAxis and m_yAxis, so InitializeAxis must
        /// have run first or this throws a NullReferenceException.
        /// </summary>
        public void InitializeAxisLabels()
        {
            // A fresh label object is built each time, so repeated calls replace the title
            // completely instead of editing the previous one.
            AxisLabel xAxisLabel = new AxisLabel();
            xAxisLabel.Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudiogramFrequencyLabelKey);

            xAxisLabel.Font = new Font("Segoe UI", 10f, FontStyle.Bold, GraphicsUnit.Point, 0);
            xAxisLabel.Color = SystemColors.ControlText;
            // Both titles use angle 0, the same setting for the vertical axis as for the
            // horizontal one.
            xAxisLabel.Angle = 0;
            xAxisLabel.AntiAliased = true;
            xAxisLabel.Visible = true;
            xAxisLabel.Alignment = System.Drawing.StringAlignment.Center;
            m_xAxis.Label = xAxisLabel;

            AxisLabel yAxisLabel = new AxisLabel();
            // The text is fetched through UITranslator on each call, so calling again after a
            // language change picks up the new strings.
            yAxisLabel.Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudiogramdBHLLabelKey);

            yAxisLabel.Font = new Font("Segoe UI", 10f, FontStyle.Bold, GraphicsUnit.Point, 0);
            yAxisLabel.Color = SystemColors.ControlText;
            yAxisLabel.Angle = 0f;
            yAxisLabel.AntiAliased = true;
            yAxisLabel.Visible = true;
            yAxisLabel.Alignment = System.Drawing.StringAlignment.Center;
            m_yAxis.Label = yAxisLabel;
        }

        /// <summary>
        /// Removes all symbols from all curves
        /// </summary>
        public void ClearCurveData()
        {
            // Empties every curve's symbols but keeps the curves in the table and on the control.
            // A later CreateCurve for the same type and ear then returns early, and AddSymbol
            // refills the existing curve.
            if (m_audiogramCurves != null)
            {
                foreach (Zenrovio.Graphing.GraphControl.Curve audiogramCurve in m_audiogramCurves.Values)
                {
                    audiogramCurve.Symbols.Clear();
                }
            }
        }

        /// <summary>
        /// Removes all curves
        /// </summary>
        public void ClearAllCurves()
        {
            // Each curve is emptied, hidden and detached from the control. The table is cleared
            // only after the loop, because a Hashtable throws if it changes while foreach
            // enumerates its Values.
            if (m_audiogramCurves != null)
            {
                foreach (Zenrovio.Graphing.GraphControl.Curve audiogramCurve in m_audiogramCurves.Values)
                {
                    audiogramCurve.Symbols.Clear();
                    audiogramCurve.Visible = false;
                    // Detaching from the control is what removes the line from the graph; clearing
                    // the table alone would leave it drawn.
                    RemoveCurveFromGraphControl(audiogramCurve);
                }
                // Empties the table, so the next CreateCurve for any key builds a new curve.
                m_audiogramCurves.Clear();
            }
        }

        /// <summary>
        /// Sets the default audiogram CurveType.
        /// Note: changing this value does not take effect until a new curve is added to the graph.
        /// </summary>
        public Zenrovio.Graphing.GraphControl.CurveType DefaultCurveType
        {
            get { return _DefaultCurveType; }
            set { _DefaultCurveType = value; }
        }

        /// <summary>
        /// Go ahead and create a blank audiogram curve.
        /// </summary>
        /// <param name="audiogramCurveType"></param>
        /// <param name="side"></param>
        public void CreateCurve(InternalHelpers.AudiogramCurveType audiogramCurveType, InternalHelpers.Side side)
        {
            // A curve already present for this type and ear is kept as it is, symbols included.
            // Repeated calls therefore have no further effect, and PlotAudiogramCurve can call
            // this before every plot.
            if (m_audiogramCurves != null && m_audiogramCurves.Contains(HashKey(audiogramCurveType, side)))
                return;

            // This starting value is always overwritten by the branch below.
            Zenrovio.Graphing.GraphControl.CurveType curveType = (Zenrovio.Graphing.GraphControl.CurveType)Zenrovio.Graphing.GraphControl.CurveType.Solid;

            Zenrovio.Graphing.GraphControl.Curve currentCurve = new Zenrovio.Graphing.GraphControl.Curve();

            // Air, UCL and Bone curves each get their own GraphObjectDescriptor tag value. Other
            // curve types, such as MCL, SF or SFA, are created with no tag.
            switch (audiogramCurveType)
            {
                case InternalHelpers.AudiogramCurveType.Air:
                    currentCurve.Tag = new GraphObjectDescriptor(150);
                    break;
                case InternalHelpers.AudiogramCurveType.UCL:
                    currentCurve.Tag = new GraphObjectDescriptor(155);
                    break;
                case InternalHelpers.AudiogramCurveType.Bone:
                    currentCurve.Tag = new GraphObjectDescriptor(160);
                    break;
            }

            // The colour depends only on the ear, so all curve types for one ear share a line
            // colour.
            Color colorCurve = GetCurveColor(side);

            // Bone is always dashed; every other type takes DefaultCurveType as it is now. Curves
            // created earlier keep the type they were built with.
            if (audiogramCurveType == InternalHelpers.AudiogramCurveType.Bone)
            {
                curveType = Zenrovio.Graphing.GraphControl.CurveType.Dashed;
            }
            else
            {
                curveType = this.DefaultCurveType;
            }

            // Line width 2 and the chosen curve type. The DashStyle argument is Solid for every
            // curve; only the CurveType argument differs between bone and other curves.
            currentCurve.CurveStyle = new CurveStyle(colorCurve, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, true, curveType, 11f);
            currentCurve.Visible = true;
            // Curves are plotted against the bottom and left axes that InitializeAxis sets up.
            currentCurve.XAxis = Zenrovio.Graphing.GraphControl.AxisType.Bottom;
            currentCurve.YAxis = Zenrovio.Graphing.GraphControl.AxisType.Left;
            // The curve goes onto the control and into the table together. ClearAllCurves undoes
            // both, and the table entry is what AddSymbol and RemoveSymbol look up.
            _GraphControl.Curves.Add(currentCurve);
            m_audiogramCurves.Add(HashKey(audiogramCurveType, side), currentCurve);
        }


        /// <summary>
        /// The audiogram should already have the points (y values), so x is the frequency.
        /// </summary>
        /// <param name="curveType"></param>
        /// <param name="side"></param>
        /// <param name="masked"></param>
        /// <param name="nonResponsive"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void AddSymbol(InternalHelpers.AudiogramCurveType curveType, InternalHelpers.Side side, bool masked, bool nonResponsive, float x, float y)
        {
            // The image comes from the static table keyed by type, ear, masked and no-response
            // flags. A combination with no entry, such as a masked MCL ("MCLRightTrueFalse"),
            // yields a null image and the symbol is still created, without an error.
            Zenrovio.Graphing.GraphControl.Symbol symbol = CreateSymbol(curveType, side, x, y, GetSymbolImage(curveType, side, masked, nonResponsive), nonResponsive);

            // Air and Bone choose between a no-response legend and a normal one, and UCL always
            // gets one legend. Any other curve type leaves LegendText untouched here.
            switch (curveType)
            {
                case InternalHelpers.AudiogramCurveType.Air:
                    if (nonResponsive)
                        symbol.LegendText = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudiogramNoResponseATKey);
                    else
                        symbol.LegendText = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudiogramAirConductionKey);
                    break;
                case InternalHelpers.AudiogramCurveType.UCL:
                    symbol.LegendText = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudiogramUncomfortableLoudnessLevelKey);
                    break;
                case InternalHelpers.AudiogramCurveType.Bone:
                    if (nonResponsive)
                        symbol.LegendText = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudiogramNoResponseBCKey);
                    else
                        symbol.LegendText = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.AudiogramBoneConductionKey);
                    break;
            }

            // The curve must already exist through CreateCurve. For a missing key the Hashtable
            // indexer returns null, and the static AddSymbol then fails on the null curve.
            Curve desiredCurve = ((Zenrovio.Graphing.GraphControl.Curve)m_audiogramCurves[HashKey(curveType, side)]);
            // The class-qualified call selects the static two-argument overload. It removes any
            // symbol already at the same X, adds the new one and sorts the collection, so each
            // curve holds one symbol per frequency. For example, adding 1000 Hz twice keeps only
            // the second symbol.
            AudiogramGraphDecorator.AddSymbol(desiredCurve, symbol);
        }
        #region helper functions

        /// <summary>
        /// Left gets the theme's left-ear colour and every other value the right-ear colour. It is
        /// virtual, so a derived class can supply a different scheme.
        /// </summary>
        protected virtual System.Drawing.Color GetCurveColor(Zenrovio.Inspire.Main.AudiogramView.InternalHelpers.Side side)
        {
            if (side == Main.AudiogramView.InternalHelpers.Side.Left)
                return Zenrovio.Inspire.Framework.GlobalResources.ColorTheme.GetColor(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.AudiogramLeftEarLineColor);
            else
                return Zenrovio.Inspire.Framework.GlobalResources.ColorTheme.GetColor(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.AudiogramRightEarLineColor);
        }

        /// <summary>
        /// Fills the shared image table once per process; later calls see a non-empty table and
        /// return. Keys are built exactly as in GetSymbolImage: curve type, side, masked and
        /// no-response names concatenated. For example, Air, Right, False, True gives
        /// "AirRightFalseTrue".
        /// </summary>
        private static void LoadGraphSymbols()
        {
            if (m_symbols == null)
            {
                // A protected static field can still be null on the first call, so the table is
                // created here before any Count check.
                m_symbols = new Hashtable();
            }

            // The early return also keeps Hashtable.Add from throwing on duplicate keys when a
            // second instance is constructed.
            if (m_symbols.Count > 0)
            {
                return;
            }

            // Air and Bone have all four masked and no-response combinations for each ear; MCL,
            // UCL, SF and SFA have only unmasked entries. That makes 32 entries in total, each
            // fetched through the cached ResourceManager and cast to Bitmap.
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.Air.ToString() + Main.AudiogramView.InternalHelpers.Side.Right.ToString() + false.ToString() + false.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_ACunmaskRT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.Air.ToString() + Main.AudiogramView.InternalHelpers.Side.Right.ToString() + false.ToString() + true.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_NOrespACunmaskRT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.Air.ToString() + Main.AudiogramView.InternalHelpers.Side.Right.ToString() + true.ToString() + false.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_ACmaskRT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.Air.ToString() + Main.AudiogramView.InternalHelpers.Side.Right.ToString() + true.ToString() + true.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_NOrespACmaskRT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.Air.ToString() + Main.AudiogramView.InternalHelpers.Side.Left.ToString() + false.ToString() + false.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_ACunmaskLT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.Air.ToString() + Main.AudiogramView.InternalHelpers.Side.Left.ToString() + false.ToString() + true.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_NOrespACunmaskLT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.Air.ToString() + Main.AudiogramView.InternalHelpers.Side.Left.ToString() + true.ToString() + false.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_ACmaskLT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.Air.ToString() + Main.AudiogramView.InternalHelpers.Side.Left.ToString() + true.ToString() + true.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_NOrespACmaskLT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.Bone.ToString() + Main.AudiogramView.InternalHelpers.Side.Right.ToString() + false.ToString() + false.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_BCunmaskRT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.Bone.ToString() + Main.AudiogramView.InternalHelpers.Side.Right.ToString() + false.ToString() + true.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_NOrespBCunmaskRT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.Bone.ToString() + Main.AudiogramView.InternalHelpers.Side.Right.ToString() + true.ToString() + false.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_BCmaskRT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.Bone.ToString() + Main.AudiogramView.InternalHelpers.Side.Right.ToString() + true.ToString() + true.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_NOrespBCmaskRT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.Bone.ToString() + Main.AudiogramView.InternalHelpers.Side.Left.ToString() + false.ToString() + false.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_BCunmaskLT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.Bone.ToString() + Main.AudiogramView.InternalHelpers.Side.Left.ToString() + false.ToString() + true.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_NOrespBCunmaskLT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.Bone.ToString() + Main.AudiogramView.InternalHelpers.Side.Left.ToString() + true.ToString() + false.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_BCmaskLT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.Bone.ToString() + Main.AudiogramView.InternalHelpers.Side.Left.ToString() + true.ToString() + true.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_NOrespBCmaskLT"));
            // From here on only unmasked keys (False in the third position) are added.
            // GetSymbolImage therefore returns null for any masked MCL, UCL, SF or SFA request.
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.MCL.ToString() + Main.AudiogramView.InternalHelpers.Side.Right.ToString() + false.ToString() + false.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_MCLunmaskRT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.MCL.ToString() + Main.AudiogramView.InternalHelpers.Side.Right.ToString() + false.ToString() + true.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_NOrespMCLunmaskRT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.MCL.ToString() + Main.AudiogramView.InternalHelpers.Side.Left.ToString() + false.ToString() + false.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_MCLunmaskLT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.MCL.ToString() + Main.AudiogramView.InternalHelpers.Side.Left.ToString() + false.ToString() + true.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_NOrespMCLunmaskLT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.UCL.ToString() + Main.AudiogramView.InternalHelpers.Side.Right.ToString() + false.ToString() + false.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_UCLunmaskRT_red"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.UCL.ToString() + Main.AudiogramView.InternalHelpers.Side.Right.ToString() + false.ToString() + true.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_NOrespUCLunmaskRT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.UCL.ToString() + Main.AudiogramView.InternalHelpers.Side.Left.ToString() + false.ToString() + false.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_UCLunmaskLT_blue"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.UCL.ToString() + Main.AudiogramView.InternalHelpers.Side.Left.ToString() + false.ToString() + true.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_NOrespUCLunmaskLT"));
            // SF and SFA follow the same pattern: for each ear, one entry for a normal response
            // and one for no response.
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.SF.ToString() + Main.AudiogramView.InternalHelpers.Side.Right.ToString() + false.ToString() + false.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_SFunaidedRT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.SF.ToString() + Main.AudiogramView.InternalHelpers.Side.Right.ToString() + false.ToString() + true.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_NOrespSFunaidedRT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.SF.ToString() + Main.AudiogramView.InternalHelpers.Side.Left.ToString() + false.ToString() + false.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_SFunaidedLT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.SF.ToString() + Main.AudiogramView.InternalHelpers.Side.Left.ToString() + false.ToString() + true.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_NOrespSFunaidedLT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.SFA.ToString() + Main.AudiogramView.InternalHelpers.Side.Right.ToString() + false.ToString() + false.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_SFaidedRT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.SFA.ToString() + Main.AudiogramView.InternalHelpers.Side.Right.ToString() + false.ToString() + true.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_NOrespSFaidedRT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.SFA.ToString() + Main.AudiogramView.InternalHelpers.Side.Left.ToString() + false.ToString() + false.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_SFaidedLT"));
            m_symbols.Add(Main.AudiogramView.InternalHelpers.AudiogramCurveType.SFA.ToString() + Main.AudiogramView.InternalHelpers.Side.Left.ToString() + false.ToString() + true.ToString(), (Bitmap)AudiogramGraphDecorator.GetCurrentResourceManager().GetObject("symbolAG_NOrespSFaidedLT"));
        }

        /// <summary>
        /// Defines the graphical representation of an audiogram for a given side.
        /// </summary>
        /// <param name="audiogram">Zenrovio.Hia.Audiology.Audiogram controlling the view.</param>
        /// <param name="side">Which side to plot</param>
        private void DisplayAudiogram(Zenrovio.Hia.Audiology.Audiogram audiogram, Zenrovio.Hia.Audiology.Side side)
        {
            // Plots one ear's air, bone and UCL curves, translating the audiology side into the
            // view's own Side type first.
            InternalHelpers.Side audiogramDecorationSide;

            // Only Left and Right map across. Anything else, Both included, throws, so callers
            // must split Both into two calls as Decorate does.
            switch (side)
            {
                case Zenrovio.Hia.Audiology.Side.Right:
                    audiogramDecorationSide = InternalHelpers.Side.Right;
                    break;
                case Zenrovio.Hia.Audiology.Side.Left:
                    audiogramDecorationSide = InternalHelpers.Side.Left;
                    break;
                default:
                    throw new Exception(String.Format(System.Globalization.CultureInfo.InvariantCulture, "AudiogramGraphDecorator -- DisplayAudiogram cannot display this side: {0}", side.ToString()));
            }

            // Plot order is air, then bone, then UCL. A null curve from any getter is skipped by
            // PlotAudiogramCurve, so an ear with only air data gets only an air curve.
            Zenrovio.Hia.Audiology.AudiogramCurve audiogramATL = audiogram.GetATLCurve(side);
            PlotAudiogramCurve(InternalHelpers.AudiogramCurveType.Air, audiogramATL, audiogramDecorationSide);

            Zenrovio.Hia.Audiology.AudiogramCurve audiogramBoneThreshold = audiogram.GetBoneThresholdCurve(side);
            PlotAudiogramCurve(InternalHelpers.AudiogramCurveType.Bone, audiogramBoneThreshold, audiogramDecorationSide);

            Zenrovio.Hia.Audiology.AudiogramCurve audiogramUCL = audiogram.GetUCLCurve(side);
            PlotAudiogramCurve(InternalHelpers.AudiogramCurveType.UCL, audiogramUCL, audiogramDecorationSide);
        }

        /// <summary>
        /// Turns one audiogram curve into a graph curve. CreateCurve makes sure the graph curve
        /// exists, then each frequency key becomes a symbol at (frequency, value). Example: key
        /// 1000 holding 35 with point type NoResponse on the left air curve gives a symbol at
        /// (1000, 35) using the image keyed "AirLeftFalseTrue" and the air no-response legend.
        /// </summary>
        private void PlotAudiogramCurve(InternalHelpers.AudiogramCurveType audiogramCurveType, Zenrovio.Hia.Audiology.AudiogramCurve currentCurve, InternalHelpers.Side audiogramDecorationSide)
        {
            // A missing curve creates nothing, so no empty graph curve appears for it.
            if (currentCurve == null)
                return;

            // The curve is created before the loop. An audiogram curve with no keys therefore
            // still leaves an empty, visible graph curve on the control.
            CreateCurve(audiogramCurveType, audiogramDecorationSide);

            foreach (int frequency in currentCurve.Keys)
            {
                float xFrequency = frequency;
                // The point's Value becomes the Y coordinate, cast to float. The integer frequency
                // key becomes X unchanged.
                float yAmplitude = (float)currentCurve[frequency].Value;
                // Only NoResponse points count as non-responsive; every other point type is drawn
                // as a normal response.
                bool nonResponsive = currentCurve[frequency].AudiogramPointType == Zenrovio.Hia.Audiology.AudiogramPointType.NoResponse;

                // masked is always false on this path, so audiogram points only use unmasked
                // images. This path also goes through the public AddSymbol, so each point gets the
                // same replace-and-sort handling as a caller's point.
                AddSymbol(audiogramCurveType, audiogramDecorationSide, false, nonResponsive, xFrequency, yAmplitude);
            }
        }

        /// <summary>
        /// Looks up the curve for the given type and ear and removes its symbol at frequency x. As
        /// with AddSymbol, the curve must already exist in the table.
        /// </summary>
        private void RemoveSymbol(InternalHelpers.AudiogramCurveType curveType, InternalHelpers.Side side, float x)
        {
            Zenrovio.Graphing.GraphControl.Curve desiredCurve = ((Zenrovio.Graphing.GraphControl.Curve)m_audiogramCurves[HashKey(curveType, side)]);
            RemoveSymbol(desiredCurve, x);
        }

        /// <summary>
        /// Removes the first entry of the control's Curves that compares equal to curve. The index
        /// is counted alongside the foreach, because the collection is removed from by position.
        /// </summary>
        private void RemoveCurveFromGraphControl(Curve curve)
        {
            if (_GraphControl != null)
            {
                int index = 0;
                foreach (Curve currentCurve in _GraphControl.Curves)
                {
                    if (currentCurve == curve)
                    {
                        // Breaking right after RemoveAt stops the enumeration before it moves on
                        // over a changed collection. It also means any later equal entry stays in
                        // place.
                        _GraphControl.Curves.RemoveAt(index);
                        break;
                    }
                    index++;
                }
            }
        }
        #endregion

        #region static helpers
        /// <summary>
        /// Adds the symbol in the correct location.
        /// </summary>
        /// <param name="curve">The curve to add the symbol.</param>
        /// <param name="symbol">The symbol to add.</param>
        private static void AddSymbol(Zenrovio.Graphing.GraphControl.Curve curve, Zenrovio.Graphing.GraphControl.Symbol symbol)
        {
            //Remove the symbol for that given frequency if it already exists.
            RemoveSymbol(curve, symbol.X);
            //Go ahead and add the symbol.
            curve.Symbols.Add(symbol);
            //Resort all the symbols along the x axis.
            curve.Symbols.Sort();
        }

        /// <summary>
        /// Finds any symbol residing in the x frequency and destroys it.
        /// </summary>
        /// <param name="curve">The curve to search.</param>
        /// <param name="x">The frequency at which to search.</param>
        /// <returns>True if found. False if not found.</returns>
        private static bool RemoveSymbol(Zenrovio.Graphing.GraphControl.Curve curve, float x)
        {
            // Linear scan for the first symbol whose X equals x exactly, using float ==; only that
            // first match is removed.
            bool removed = false;
            // Declared outside the loop so it keeps its value. It stops at the match, or ends
            // equal to symbols.Count when there is none, and that is how "not found" is detected.
            int foundIndex;
            Zenrovio.Graphing.GraphControl.Symbols symbols = curve.Symbols;

            //Locate the index.
            for (foundIndex = 0; foundIndex < symbols.Count; foundIndex++)
            {
                // Exact comparison works for bone symbols too, because CreateSymbol gives them
                // their unshifted frequency as X and puts the offset in the style.
                if (symbols[foundIndex].X == x)
                    break;
            }

            //Make sure we found one.
            if (foundIndex != symbols.Count)
            {
                //Go ahead and remove the symbol.
                symbols.RemoveAt(foundIndex);
                removed = true;
            }
            // True only when a symbol was removed; the static AddSymbol does not look at the
            // result.
            return removed;
        }

        /// <summary>
        /// Computes the collection key for the audiogram curve and side.
        /// </summary>
        /// <param name="audiogramCurve">The curve type.</param>
        /// <param name="side">The side the curve is representing.</param>
        /// <returns>The key used for the collection.</returns>
        private static string HashKey(InternalHelpers.AudiogramCurveType audiogramCurve, InternalHelpers.Side side)
        {
            // Enum names concatenated: Bone and Right give "BoneRight". The same text is the
            // prefix of the symbol-image key, which adds the masked and no-response names after
            // it.
            return audiogramCurve.ToString() + side.ToString();
        }

        /// <summary>
        /// Creates the proper audiogram symbol.
        /// </summary>
        /// <param name="curve">The curve to add the symbol to</param>
        /// <param name="side">The side the symbol is represented on</param>
        /// <param name="x">The frequency to apply the symbol</param>
        /// <param name="y">The dB HL at the frequency</param>
        /// <param name="symbolImage">The image of the symbol to show</param>
        /// <returns>The Zenrovio.Graphing.GraphControl.Symbol</returns>
        private static Zenrovio.Graphing.GraphControl.Symbol CreateSymbol(InternalHelpers.AudiogramCurveType curve, InternalHelpers.Side side, float x, float y, System.Drawing.Image symbolImage, bool nonResponsive)
        {
            // Only bone symbols get a horizontal offset; every other type sits exactly at its
            // frequency.
            float xOffsetPointPosition = 0;

            // Offset any Bone points left or right of the line location to match current audiogram display expectations.
            if (curve == Main.AudiogramView.InternalHelpers.AudiogramCurveType.Bone)
            {
                // Right-ear bone points get -9 and left-ear points +9. Any value other than Right
                // counts as left here.
                xOffsetPointPosition = (side == Main.AudiogramView.InternalHelpers.Side.Right) ? RIGHT_BONE_POINT_OFFSET : LEFT_BONE_POINT_OFFSET;
            }

            // The style uses the image symbol type with symbolImage, and the bone offset sits in
            // the position after the two 25 values. nonResponsive is passed to the Symbol
            // constructor as well, beyond having chosen the image.
            Zenrovio.Graphing.GraphControl.Symbol symbol = new Zenrovio.Graphing.GraphControl.Symbol(x, y, nonResponsive,
                                        new Zenrovio.Graphing.GraphControl.SymbolStyle(
                                                Zenrovio.Graphing.GraphControl.SymbolType.Image,
                                                25, 25,
                                                xOffsetPointPosition,
                                                0, 0, System.Drawing.Color.Blue, 2, System.Drawing.SystemColors.WindowFrame, false, true, symbolImage),
                                                    true);

            return symbol;
        }

        /// <summary>
        /// Builds the same concatenated key as LoadGraphSymbols and returns null when no image
        /// exists for the combination. It relies on m_symbols having been created by a constructor
        /// call.
        /// </summary>
        private static System.Drawing.Image GetSymbolImage(InternalHelpers.AudiogramCurveType curve, InternalHelpers.Side side, bool masked, bool nonResponsive)
        {
            System.Drawing.Image imageToReturn = null;

            // bool.ToString gives "True" or "False", so Air, Right, masked false, no-response true
            // gives "AirRightFalseTrue".
            string keyName = curve.ToString() + side.ToString() + masked.ToString() + nonResponsive.ToString();
            if (m_symbols.Contains(keyName))
            {
                imageToReturn = (System.Drawing.Image)(m_symbols[keyName]);
            }

            // Null flows into CreateSymbol unchanged when the key is absent.
            return imageToReturn;
        }

        /// <summary>
        /// Creates the ResourceManager for the symbol resources in the executing assembly on first
        /// use and caches it in the static field. Every bitmap load in LoadGraphSymbols goes
        /// through it.
        /// </summary>
        private static System.Resources.ResourceManager GetCurrentResourceManager()
        {
            if (_ResourceManager == null)
            {
                _ResourceManager = new System.Resources.ResourceManager("Zenrovio.Inspire.Main.GraphDecorators.AudiogramGraphSymbols", System.Reflection.Assembly.GetExecutingAssembly());
            }
            return _ResourceManager;
        }

        #endregion
    }
}
