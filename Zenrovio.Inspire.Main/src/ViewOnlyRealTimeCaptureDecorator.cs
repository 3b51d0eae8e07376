/*
 * Draws previously saved real-time capture measurements for one side on a graph. The graphics
 * manager, built from the graphing data's capture manager, supplies the captures.
 * RealTimeCaptureGraphicsList picks a bounded subset, Decorate plots it, and UnDecorate removes
 * every capture in the manager from the graph. GetGraphBitmap renders the graph for a chosen
 * memory into an image.
 */
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Main.RealTimeCapture;
using Zenrovio.Hia.Audiology;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Compression;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// This decorator loads all previously saved measurements with Real Time Capture.
    /// </summary>
    internal class ViewOnlyRealTimeCaptureDecorator : GraphDecoratorBase
    {
        private readonly RealTimeCaptureGraphicsManager _RealTimeCaptureGraphicsManager;

        private bool AppliedDecoration;

        public ViewOnlyRealTimeCaptureDecorator(IGraphingData graphingData, Side side, GraphControl graphControl) : base(graphingData, side, graphControl)
        {
            _RealTimeCaptureGraphicsManager = new RealTimeCaptureGraphicsManager(GraphingData.RealTimeCaptureManager, side);
        }
        /// <summary>
        /// Real time capture manager for the graph
        /// </summary>
        public RealTimeCaptureGraphicsManager RealTimeCaptureGraphicsManager
        {
            get { return _RealTimeCaptureGraphicsManager; }
        }

        private IList<RealTimeCaptureGraphics> _RealTimeCaptureGraphicsList;
        /// <summary>
        /// list of all measurements and max of one of each taken INITIAL/DPOAE etc
        /// </summary>
        public IList<RealTimeCaptureGraphics> RealTimeCaptureGraphicsList
        {
            get
            {
                // Built on the first read and cached afterwards, so later changes to the manager's
                // collection are not picked up.
                if(_RealTimeCaptureGraphicsList == null)
                {
                    // Visible captures are pushed onto a stack, so they are taken in the reverse
                    // of the collection's enumeration order.
                    Stack<RealTimeCaptureGraphics> allMeasurements = new Stack<RealTimeCaptureGraphics>();
                    foreach (KeyValuePair<Guid, RealTimeCaptureGraphics> captureEntry in _RealTimeCaptureGraphicsManager.GraphicsCollection)
                    {
                        if(captureEntry.Value.Visible)
                            allMeasurements.Push(captureEntry.Value);

                    }
                    _RealTimeCaptureGraphicsList = new List<RealTimeCaptureGraphics>();
                    int count = allMeasurements.Count;
                    int maxCaptures = 6;
                    int addedCaptures = 0;
                    // At most six curve slots are filled: each capture uses one slot, and one more
                    // if it has two or more curves. Example: captures with 1, 2, 2 and 2 curves
                    // reach 1, 3, 5 and then 6 on the fourth. That capture's second curve is
                    // removed from its own Curves list before it is added, and the loop ends.
                    for (int i = 0; addedCaptures < maxCaptures & i < count; i++)
                    {
                        addedCaptures++;
                        RealTimeCaptureGraphics graphics = allMeasurements.Pop();
                        if(graphics.Curves.Count > 1)
                        {
                            if(addedCaptures == maxCaptures)
                            {
                                graphics.Curves.RemoveAt(1);
                            }
                            addedCaptures++;
                        }
                        _RealTimeCaptureGraphicsList.Add(graphics);
                    }
                }
                return _RealTimeCaptureGraphicsList;
            }
        }

        /// <inheritdoc />
        protected override void Decorate()
        {
            if (AppliedDecoration)
            {
                return;
            }
            
            foreach (RealTimeCaptureGraphics captureGraphics in RealTimeCaptureGraphicsList)
            {
                captureGraphics.PlotOnGraph(GraphControl);
            }
            AppliedDecoration = true;
            base.Decorate();
        }

        /// <inheritdoc />
        protected override void UnDecorate()
        {
            if(!AppliedDecoration)
            {
                return;
            }

            // Removes the plots of every capture in the manager, including those the cached list
            // left out.
            foreach (KeyValuePair<Guid, RealTimeCaptureGraphics> captureEntry in _RealTimeCaptureGraphicsManager.GraphicsCollection)
            {
                captureEntry.Value.RemovePlotOnGraph(GraphControl);
            }

            AppliedDecoration = false;
            
            base.UnDecorate();
        }

        public Image GetGraphBitmap(int memoryIndex)
        {
            // The memory index is set before drawing, so the image is drawn after the switch to
            // that memory.
            GraphingData.CurrentMemoryIndex = memoryIndex;
            Size dotsPerLine;
            using (Graphics graphics = GraphControl.CreateGraphics())
            {
                // Each side is 4.5 inches at the control's DPI; at 96 DPI this is 432 pixels. The
                // control is resized to that size and stays resized after the call.
                dotsPerLine = new Size((int)(graphics.DpiX * 4.5), (int)(graphics.DpiY * 4.5));
            }
            // A new bitmap is created on each call and handed to the caller, who disposes it.
            var gImage = new Bitmap(dotsPerLine.Width, dotsPerLine.Height);
            GraphControl.Size = dotsPerLine;
            GraphControl.DrawToBitmap(gImage, new Rectangle(Point.Empty, GraphControl.Size));
            return gImage;
        }
    }
}
