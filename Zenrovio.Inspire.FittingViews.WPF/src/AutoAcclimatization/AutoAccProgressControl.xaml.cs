/*
 * Draws progress toward a target as a filled quarter-circle pie and a curved arrow, with the
 * filled part growing from the bottom-right end of the arc as Degrees rises. Each progress slice
 * is an active-range shape intersected with a wedge that starts at the baseline and opens to
 * Degrees. When StartAt45Degrees is set, the first 45 degrees are cut out of the active ranges, so
 * no fill shows until Degrees passes 45. Changes to Degrees or StartAt45Degrees rebuild all four
 * path geometries, and Side mirrors the whole control for the left ear.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenrovio.Hia.Audiology;

// ReSharper disable once CheckNamespace
namespace Zenrovio.Inspire.FittingViews.WPF.AutoAcclimatization
{
    public partial class AutoAccProgressControl : UserControl
    {
        /// <summary>
        /// The wedge's edges reach 1000 units, far beyond the roughly 100-unit shapes, so its far
        /// edge never clips them and only the angle decides what is kept.
        /// </summary>
        const double _intersectingPathRadius = 1000d;

        public static readonly DependencyProperty SmallIconModeProperty
            = DependencyProperty.Register("SmallIconMode", typeof(bool), typeof(AutoAccProgressControl), new FrameworkPropertyMetadata { DefaultValue = false });


        public static readonly DependencyProperty SideProperty
            = DependencyProperty.Register
            (
                "Side", typeof(Side), typeof(AutoAccProgressControl),
                new FrameworkPropertyMetadata
                {
                    DefaultValue = Side.Both,
                    PropertyChangedCallback = (o, e) => ((AutoAccProgressControl) o).UpdateOrientationForSide()
                }
            );

        public static readonly DependencyProperty CurrentSideProperty
            = DependencyProperty.Register
            (
                "CurrentSide", typeof(Side), typeof(AutoAccProgressControl),
                new FrameworkPropertyMetadata
                {
                    DefaultValue = Side.Right,
                    PropertyChangedCallback = (o, e) => { }
                }
            );

        public static readonly DependencyProperty DegreesProperty
            = DependencyProperty.Register(nameof(Degrees), typeof(double), typeof(AutoAccProgressControl),
                new FrameworkPropertyMetadata { DefaultValue = 0d, PropertyChangedCallback = (o, e) => (o as AutoAccProgressControl)?.UpdateGeometries() });

        public static readonly DependencyProperty StartAt45DegreesProperty
            = DependencyProperty.Register(nameof(StartAt45Degrees), typeof(bool), typeof(AutoAccProgressControl),
                new FrameworkPropertyMetadata { DefaultValue = false, PropertyChangedCallback = (o, e) => (o as AutoAccProgressControl)?.UpdateGeometries() });

        public bool SmallIconMode
        {
            get => (bool)GetValue(SmallIconModeProperty);
            set => SetValue(SmallIconModeProperty, value);
        }

        public Side Side
        {
            get => (Side)GetValue(SideProperty);
            set => SetValue(SideProperty, value);
        }

        private void UpdateOrientationForSide()
        {
            // Left gives an X scale of -1, which mirrors the drawing horizontally; Right and Both
            // draw unmirrored.
            RenderTransform = new ScaleTransform
                (
                    Side == Side.Left ? -1 : 1,
                    1
                );
        }

        public Side CurrentSide
        {
            get => (Side)GetValue(CurrentSideProperty);
            set => SetValue(CurrentSideProperty, value);
        }

        public double Degrees
        {
            get => (double)GetValue(DegreesProperty);
            set => SetValue(DegreesProperty, value);
        }

        public bool StartAt45Degrees
        {
            get => (bool)GetValue(StartAt45DegreesProperty);
            set => SetValue(StartAt45DegreesProperty, value);
        }

        public AutoAccProgressControl()
        {
            // Must run first because it creates the named paths that UpdateGeometries assigns to.
            InitializeComponent();
            // Property-changed callbacks fire only on changes, not for defaults, so the initial
            // geometries and orientation are built here.
            UpdateGeometries();
            UpdateOrientationForSide();
        }

        private void UpdateGeometries()
        {
            _pieSlicePath.Data = CreateCurrentProgressPieSliceGeometry();
            _arrowSlicePath.Data = CreateCurrentProgressArrowSliceGeometry();
            _activeArrowGeometry.Data = CreateActiveRangeArrowGeometry();
            _activePieGeometry.Data = CreateActiveRangePieGeometry();
        }

        // Intersect
        private Geometry CreateCurrentProgressArrowSliceGeometry()
        {
            // With StartAt45Degrees set and Degrees at 30, the active arrow already lacks the 0 to
            // 45 degree wedge, so this intersection is empty.
            return new CombinedGeometry
            {
                GeometryCombineMode = GeometryCombineMode.Intersect,
                Geometry1 = CreateActiveRangeArrowGeometry(),
                Geometry2 = GetIntersectingGeometry(Degrees)
            };
        }

        private Geometry CreateCurrentProgressPieSliceGeometry()
        {
            return new CombinedGeometry
            {
                GeometryCombineMode = GeometryCombineMode.Intersect,
                Geometry1 = CreateActiveRangePieGeometry(),
                Geometry2 = GetIntersectingGeometry(Degrees)
            };
        }

        // Exclude
        public Geometry CreateActiveRangeArrowGeometry()
        {
            return new CombinedGeometry
            {
                GeometryCombineMode = GeometryCombineMode.Exclude,
                Geometry1 = FullArrowGeometry,
                Geometry2 = StartAt45Degrees ? GetIntersectingGeometry(45d): Geometry.Empty
            };
        }

        /// <summary>
        /// An outer arc of radius 90 and an inner arc of radius 86 form a band, and the arrowhead
        /// points left near (0, 5); each access parses a new instance.
        /// </summary>
        public Geometry FullArrowGeometry => Geometry.Parse("M 100 93 A 90 90 0 0 0 10 3 L 10 0 L 0 5 L 10 10 L 10 7 A 86 86 0 0 1 96 93 Z");

        public Geometry CreateActiveRangePieGeometry()
        {
            // The pie without its first 45-degree wedge, matching the cut made to the arrow.
            if (StartAt45Degrees)
            {
                return SecondEigthPieGeometry;
            }
            return FullPieGeometry;
        }

        /// <summary>
        /// A quarter circle of radius 80 ending on the baseline y = 93 at x = 90, widened by a
        /// 10-unit strip on its left.
        /// </summary>
        public Geometry FullPieGeometry => Geometry.Parse("M 0 93 L 0 13 L 10 13 A 80 80 0 0 1 90 93 Z");

        /// <summary>
        /// Keeps only the part of the pie between the baseline and the 45-degree line.
        /// </summary>
        public Geometry FirstEigthPieGeometry
            => new CombinedGeometry
            {
                GeometryCombineMode = GeometryCombineMode.Intersect,
                Geometry1 = FullPieGeometry,
                Geometry2 = GetIntersectingGeometry(45d)
            };

        public Geometry SecondEigthPieGeometry
            => new CombinedGeometry
            {
                GeometryCombineMode = GeometryCombineMode.Exclude,
                Geometry1 = FullPieGeometry,
                Geometry2 = GetIntersectingGeometry(45d)
            };

        /// <summary>
        /// Clips a thin triangle running diagonally from (3, 90) to (93, 0) to the pie, which
        /// leaves a narrow diagonal stroke.
        /// </summary>
        public Geometry FortyFiveDegreeLineGeometry => new CombinedGeometry
        {
            GeometryCombineMode = GeometryCombineMode.Intersect,
            Geometry1 = FullPieGeometry,
            Geometry2 = Geometry.Parse("M 3 90 L 93 0 L 93.5 0.5 Z")
        };

        private Geometry GetIntersectingGeometry(double degrees)
        {
            // Converts degrees to radians: 45 gives π/4, 90 gives π/2.
            var radians
                = degrees * (Math.PI/2d)
                / 90d;
            return new PathGeometry
            {
                Figures = new PathFigureCollection
                {
                    new PathFigure
                    {
                        // The triangle runs from apex (0, 93) along the angle, then back along the
                        // baseline; at 45 degrees the vertices are (0, 93), (707.1, -614.1) and
                        // (1000, 93). At 0 degrees both far vertices sit at (1000, 93), which
                        // gives zero area and so no fill. At 90 degrees the triangle covers the
                        // whole region right of x = 0 and above the baseline.
                        StartPoint = new Point(0d, 93d),
                        IsClosed = true,
                        Segments = new PathSegmentCollection
                        {
                            new LineSegment {Point = new Point(Math.Cos(radians) * _intersectingPathRadius, 93d - Math.Sin(radians) * _intersectingPathRadius)},
                            new LineSegment {Point = new Point(_intersectingPathRadius, 93d)},
                        }
                    }
                }
            };
        }
    }
}
