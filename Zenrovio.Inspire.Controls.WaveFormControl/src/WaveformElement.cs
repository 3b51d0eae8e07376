/*
 * Draws a waveform as a one-pixel center line plus a filled outline between per-column maximum and
 * minimum values, drawn twice: once for all the data and once, in a second brush, only up to the
 * current position. ArrangeOverride rebuilds both frozen geometries in raw data units whenever the
 * size, the waveform or the position changes. OnRender only maps them onto the control with a
 * flip-and-center transform. GenerateGeometry builds both, and its percentage argument decides how
 * many columns it emits.
 */
using Zenrovio.Inspire.Framework.WaveForm;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Zenrovio.Inspire.Controls.WaveFormControl
{
    //This control generates 3 distinct drawings. A one pixel line to form the middle of the OSCP. The top geometry and the bottom geometry
    public class WaveformElement : FrameworkElement
    {
        /// <summary>
        /// Waveform and position are AffectsArrange, so a change reruns ArrangeOverride and
        /// rebuilds the geometry; the brushes are only AffectsRender because the geometries do not
        /// depend on them.
        /// </summary>
        public static readonly DependencyProperty WaveformProperty =
            DependencyProperty.Register(nameof(Waveform), typeof(WFMData), typeof(WaveformElement),
                new FrameworkPropertyMetadata(default(WFMData), FrameworkPropertyMetadataOptions.AffectsArrange
                                                                | FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty WaveformBrushProperty =
           DependencyProperty.Register(nameof(WaveformBrush), typeof(Brush), typeof(WaveformElement),
               new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty WaveformCurrentPositionBrushProperty =
           DependencyProperty.Register(nameof(WaveformCurrentPositionBrush), typeof(Brush), typeof(WaveformElement),
               new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Fraction of the drawable columns to highlight, where 1 is the whole width; for example
        /// 0.5 highlights the left half.
        /// </summary>
        public static readonly DependencyProperty CurrentPositionPercentageProperty =
           DependencyProperty.Register(nameof(CurrentPositionPercentage), typeof(double), typeof(WaveformElement),
               new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsArrange
                                                        | FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Built in ArrangeOverride and read in OnRender; frozen once built, so the geometries
        /// cannot be changed afterwards.
        /// </summary>
        private StreamGeometry _waveformGeometry;
        private StreamGeometry _waveformCurrentPositionGeometry;

        public WFMData Waveform
        {
            get => (WFMData) GetValue(WaveformProperty);
            set => SetValue(WaveformProperty, value);
        }

        public Brush WaveformBrush
        {
            get => (Brush) GetValue(WaveformBrushProperty);
            set => SetValue(WaveformBrushProperty, value);
        }

        public Brush WaveformCurrentPositionBrush
        {
            get => (Brush)GetValue(WaveformCurrentPositionBrushProperty);
            set => SetValue(WaveformCurrentPositionBrushProperty, value);
        }

        public double CurrentPositionPercentage
        {
            get => (double) GetValue(CurrentPositionPercentageProperty);
            set => SetValue(CurrentPositionPercentageProperty, value);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            //Loading Data into StreamGeometry Using Linq

            //Create StreamGeometry
            _waveformGeometry = new StreamGeometry();

            //Open StreamGeometry
            using (StreamGeometryContext streamGeometryContext = _waveformGeometry.Open())
            {
                GenerateGeometry(streamGeometryContext, finalSize, 1);
            }

            //Freeze the StreamGeometry
            _waveformGeometry.Freeze();

            //Create StreamGeometry
            _waveformCurrentPositionGeometry = new StreamGeometry();

            //Open StreamGeometry
            using (StreamGeometryContext streamGeometryContext = _waveformCurrentPositionGeometry.Open())
            {
                // Same data and size as the full geometry, only cut short, so it lies exactly over
                // the left part of the full shape.
                GenerateGeometry(streamGeometryContext, finalSize, CurrentPositionPercentage);
            }

            //Freeze the StreamGeometry
            _waveformCurrentPositionGeometry.Freeze();

            return finalSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            double halfHeight = ActualHeight / 2;

            //Draw Horizontal 1px Center Line
            drawingContext.DrawLine(new Pen(WaveformBrush, 1), new Point(0, halfHeight),
                new Point(ActualWidth, halfHeight));

            //Calculate Yscale. We need to reverse the transform so the audio profile is pointing in the correct direction
            int waveformMaxMinDifference = Waveform.Maximum - Waveform.Minimum;

            double yScale;
            // When the range is zero, GenerateGeometry returns before drawing anything, so -1 only
            // avoids dividing by zero.
            if (waveformMaxMinDifference == 0)
                yScale = -1;
            else
                yScale = ActualHeight / waveformMaxMinDifference * -1;

            // Scale runs before translate, so y' = -y * H / range + H / 2. With H 200, minimum
            // -100 and maximum 100: yScale is -1, 100 maps to 0 (top), -100 to 200 (bottom) and 0
            // to the center line.
            TransformGroup transformGroup = new TransformGroup();
            transformGroup.Children.Add(new ScaleTransform(1, yScale));
            transformGroup.Children.Add(new TranslateTransform(0, ActualHeight / 2));

            //Flip the projected waveform brush
            drawingContext.PushTransform(transformGroup);

            drawingContext.DrawGeometry(WaveformBrush, null, _waveformGeometry);

            // Drawn after the full waveform so it covers it up to the current position.
            drawingContext.DrawGeometry(WaveformCurrentPositionBrush, null, _waveformCurrentPositionGeometry);

            // Removes the transform so nothing drawn later is flipped or scaled.
            drawingContext.Pop();
        }

        private void GenerateGeometry(StreamGeometryContext streamGeometryContext, Size waveformElementSize, double percentage)
        {
            double width = waveformElementSize.Width;
            double height = waveformElementSize.Height;

            if (width == 0 || height == 0)
                return;

            // An unset waveform value yields an empty geometry rather than reading its arrays.
            if (Waveform.Equals(default(WFMData)))
                return;

            int dataLenth = Waveform.MaximumData.GetLength(0);

            if (dataLenth == 0)
                return;

            int minimum = Waveform.Minimum;
            int maximum = Waveform.Maximum;

            int range = maximum - minimum;

            if (range == 0)
                return;

            //Geometry will be drawn up until the current position. 
            //We need to get the smaller dimension in order to decide how we are going to convert the data sizes. big to small/small to big

            double widthRatio = Double.NaN;
            double heightRatio = Double.NaN;

            int dataPointEnd;

            // With fewer samples than pixels, each sample gets one point spread across the width
            // (100 samples, width 200: x = 0, 2, 4 …). Otherwise there is one point per pixel
            // column, and samples are skipped by heightRatio.
            if (dataLenth < width)
            {
                dataPointEnd = dataLenth;

                widthRatio = (double)width / dataLenth;
                heightRatio = 1;
            }
            else
            {
                dataPointEnd = Convert.ToInt32(width);

                widthRatio = 1;
                heightRatio = (double)dataLenth / width;
            }

            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even one:
            // 100 columns at 0.255 give 26 points.
            dataPointEnd = Convert.ToInt32(dataPointEnd * percentage);

            Point[] minimumPoints = new Point[dataPointEnd];
            Point[] maximumPoints = new Point[dataPointEnd];

            for (int i = 0; i < dataPointEnd; i++)
            {
                // Width 100 and 400 samples give heightRatio 4, so column i reads sample 4i. The
                // largest index, (width - 1) * length / width, stays below length.
                int dataPoint = Convert.ToInt32(i * heightRatio);
                int drawingPoint = Convert.ToInt32(i * widthRatio);

                double yMinimum = Waveform.MinimumData[dataPoint];
                double yMaximum = Waveform.MaximumData[dataPoint];

                minimumPoints[i] = new Point(drawingPoint, yMinimum);
                maximumPoints[i] = new Point(drawingPoint, yMaximum);
            }

            // The figure starts at data origin (0, 0), which the render transform puts on the
            // center line. It runs through the maxima left to right, then back through the minima
            // right to left, and is closed and filled. With no pen in OnRender only the fill
            // shows.
            streamGeometryContext.BeginFigure(new Point(0, 0), true, true /* is filled */);
            streamGeometryContext.PolyLineTo(maximumPoints, true, true);
            streamGeometryContext.PolyLineTo(minimumPoints.Reverse().ToArray(), true, true);
        }
    }
}
