/*
 * Draws real-time capture curves on a graph control and keeps their mouse handlers, tooltip and
 * right-click delete menu in step with the set of captures. Decorate subscribes to the graphics
 * manager's add and delete events, wires mouse events on each existing curve and plots it.
 * UnDecorate undoes each of those steps and clears the tooltip. Curves added or deleted while
 * decorated are wired or unwired through the manager events. A right-click stores the clicked
 * curve so the shared context menu can delete it through the graphing data's capture manager.
 */
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Main.RealTimeCapture;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main
{
    public class RealTimeCaptureDecorator : GraphDecoratorBase
    {
        #region Variables
        /// <summary>
        /// Built from the graphing data's capture manager for this side; its GraphicsCollection,
        /// keyed by Guid, is what Decorate and UnDecorate walk.
        /// </summary>
        private RealTimeCaptureGraphicsManager _RealTimeCaptureGraphicsManager;
        /// <summary>
        /// True between a Decorate and the next UnDecorate; guards both so neither runs its steps
        /// twice in a row.
        /// </summary>
        private Boolean AppliedDecoration = false;
        private ContextMenu _curveContextMenu;
        /// <summary>
        /// Set by a right-click on a curve and read later by the Delete Curve click, so it holds
        /// the most recently right-clicked curve.
        /// </summary>
        private RealTimeCaptureGraphics _graphicsContextMenuAppliedTo;
        #endregion

        #region Constructor
        public RealTimeCaptureDecorator(IGraphingData graphingData, Side side, GraphControl graphControl)
            : base(graphingData, side, graphControl)
        {
            _RealTimeCaptureGraphicsManager = new RealTimeCaptureGraphicsManager(base.GraphingData.RealTimeCaptureManager, side);
        }

        /// <summary>
        /// Same as the other constructor, but hands captureTypesIncluded unchanged to the graphics
        /// manager.
        /// </summary>
        public RealTimeCaptureDecorator(IGraphingData graphingData, Side side, GraphControl graphControl, List<CaptureType> captureTypesIncluded)
            : base(graphingData, side, graphControl)
        {
            _RealTimeCaptureGraphicsManager = new RealTimeCaptureGraphicsManager(base.GraphingData.RealTimeCaptureManager, side, captureTypesIncluded);
        }
        #endregion

        #region Overrides
        protected override void Decorate()
        {
            // Without this guard a second call would add every handler again, so each event would
            // run its handler twice.
            if (AppliedDecoration)
            {
                return;
            }

            _RealTimeCaptureGraphicsManager.CaptureGraphicsAdded += this.RealTimeCaptureGraphicsManager_CaptureGraphicsAdded;
            _RealTimeCaptureGraphicsManager.CaptureGraphicsDeleted += this.RealTimeCaptureGraphicsManager_CaptureGraphicsDeleted;

            foreach (KeyValuePair<Guid, RealTimeCaptureGraphics> kvp in _RealTimeCaptureGraphicsManager.GraphicsCollection)
            {
                RealTimeCaptureGraphics graphics = kvp.Value;
                graphics.CurveMouseDown += new MouseEventHandler(RealTimeCaptureGraphics_MouseDown);
                graphics.CurveMouseEnter += new MouseEventHandler(RealTimeCaptureGraphics_MouseEnter);
                graphics.CurveMouseLeave += new MouseEventHandler(RealTimeCaptureGraphics_MouseLeave);
                graphics.PlotOnGraph(this.GraphControl);
            }

            AppliedDecoration = true;

            // The base step runs only after the flag is set and all curves are plotted.
            base.Decorate();
        }

        protected override void UnDecorate()
        {
            // The cast comes before the guard, so GraphControl must be a MainGraphControl even
            // when nothing was applied.
            MainGraphControl mainGraphControl = (MainGraphControl)this.GraphControl;
            if (!AppliedDecoration)
            {
                return;
            }

            _RealTimeCaptureGraphicsManager.CaptureGraphicsAdded -= this.RealTimeCaptureGraphicsManager_CaptureGraphicsAdded;
            _RealTimeCaptureGraphicsManager.CaptureGraphicsDeleted -= this.RealTimeCaptureGraphicsManager_CaptureGraphicsDeleted;

            foreach (KeyValuePair<Guid, RealTimeCaptureGraphics> kvp in _RealTimeCaptureGraphicsManager.GraphicsCollection)
            {
                RealTimeCaptureGraphics graphics = kvp.Value;
                // Removing a newly built delegate works because delegates compare equal by target
                // and method, so this drops the one added earlier.
                graphics.CurveMouseDown -= new MouseEventHandler(RealTimeCaptureGraphics_MouseDown);
                graphics.CurveMouseEnter -= new MouseEventHandler(RealTimeCaptureGraphics_MouseEnter);
                graphics.CurveMouseLeave -= new MouseEventHandler(RealTimeCaptureGraphics_MouseLeave);
                graphics.RemovePlotOnGraph(this.GraphControl);
            }

            // Clears any label left showing from a curve that was under the pointer.
            if (mainGraphControl.ToolTip != null)
            {
                mainGraphControl.ToolTip.SetToolTip(mainGraphControl, null);
            }

            AppliedDecoration = false;
            base.UnDecorate();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Built on first use and then reused; its single item deletes the curve saved in
        /// _graphicsContextMenuAppliedTo.
        /// </summary>
        private ContextMenu CurveContextMenu
        {
            get
            {
                if (_curveContextMenu == null)
                {
                    _curveContextMenu = new ContextMenu();
                    MenuItem menuItemDeleteCurve = new MenuItem("Delete Curve");
                    menuItemDeleteCurve.Click += new System.EventHandler(menuItemDeleteCurve_Click);
                    _curveContextMenu.MenuItems.Add(menuItemDeleteCurve);
                }

                return _curveContextMenu;
            }
        }
        #endregion

        #region Event Handlers        
        /// <summary>
        /// Only subscribed while decorated, so a curve added then gets the same wiring and plotting
        /// that Decorate gives existing ones.
        /// </summary>
        private void RealTimeCaptureGraphicsManager_CaptureGraphicsAdded(object sender, CaptureGraphicsTransactionEventArgs e)
        {
            e.RealTimeCaptureGraphics.CurveMouseDown += new MouseEventHandler(RealTimeCaptureGraphics_MouseDown);
            e.RealTimeCaptureGraphics.CurveMouseEnter += new MouseEventHandler(RealTimeCaptureGraphics_MouseEnter);
            e.RealTimeCaptureGraphics.CurveMouseLeave += new MouseEventHandler(RealTimeCaptureGraphics_MouseLeave);
            e.RealTimeCaptureGraphics.PlotOnGraph(this.GraphControl);
        }

        private void RealTimeCaptureGraphicsManager_CaptureGraphicsDeleted(object sender, CaptureGraphicsTransactionEventArgs e)
        {
            MainGraphControl mainGraphControl = (MainGraphControl)this.GraphControl;
            e.RealTimeCaptureGraphics.CurveMouseDown -= new MouseEventHandler(RealTimeCaptureGraphics_MouseDown);
            e.RealTimeCaptureGraphics.CurveMouseEnter -= new MouseEventHandler(RealTimeCaptureGraphics_MouseEnter);
            e.RealTimeCaptureGraphics.CurveMouseLeave -= new MouseEventHandler(RealTimeCaptureGraphics_MouseLeave);
            // Clears the tooltip before the curve leaves the graph, so its label does not stay
            // shown after removal.
            mainGraphControl.ToolTip.SetToolTip(mainGraphControl, null);
            e.RealTimeCaptureGraphics.RemovePlotOnGraph(this.GraphControl);
        }

        private void RealTimeCaptureGraphics_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                //Save info for what we right-clicked on
                _graphicsContextMenuAppliedTo = (RealTimeCaptureGraphics)sender; ;

                // e.X and e.Y are used as coordinates on GraphControl for where the menu opens.
                CurveContextMenu.Show(base.GraphControl, new Point(e.X, e.Y));
            }
        }

        private void menuItemDeleteCurve_Click(object sender, System.EventArgs e)
        {
            // Deletes by the CaptureID of the curve saved at the last right-click.
            base.GraphingData.RealTimeCaptureManager.DeleteCaptureCurve(_graphicsContextMenuAppliedTo.CaptureID);
        }

        private void RealTimeCaptureGraphics_MouseEnter(object sender, MouseEventArgs e)
        {
            RealTimeCaptureGraphics graphics = sender as RealTimeCaptureGraphics;
            MainGraphControl mainGraphControl = (MainGraphControl)this.GraphControl;
            // The tooltip is set on the whole control, not per curve, so the text shown is the
            // Label of the last curve entered until MouseLeave clears it.
            mainGraphControl.ToolTip.SetToolTip(mainGraphControl, graphics.Label);
        }

        private void RealTimeCaptureGraphics_MouseLeave(object sender, MouseEventArgs e)
        {
            MainGraphControl mainGraphControl = (MainGraphControl)this.GraphControl;
            mainGraphControl.ToolTip.SetToolTip(mainGraphControl, null);
        }
        #endregion
    }
}
