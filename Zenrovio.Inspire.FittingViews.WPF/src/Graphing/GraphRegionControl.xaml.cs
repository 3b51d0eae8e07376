/*
 * Draws a region given in graph data coordinates: AllPoints holds the data-space points, and
 * UpdateAllPoints converts each one through the enclosing GraphControl's X and Y axes into the
 * pixel-space Points collection. The enclosing graph is located on the first LayoutUpdated, once
 * the control is in the visual tree. At that moment a binding to the graph's
 * ArrangeCompletedBindingObject is placed on a private property, and its change callback
 * recomputes the pixel points whenever the graph finishes arranging. ActualCurveVisibility
 * combines a nullable override with a default flag and is announced through INotifyPropertyChanged
 * whenever either input changes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    public partial class GraphRegionControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Any change to this dependency property, including one made by a binding, reruns the
        /// pixel conversion through this callback.
        /// </summary>
        public static readonly DependencyProperty AllPointsProperty = DependencyProperty.Register
            ("AllPoints", typeof(PointCollection), typeof(GraphRegionControl), new FrameworkPropertyMetadata(
                new PointCollection(), new PropertyChangedCallback(
                    delegate(DependencyObject o, DependencyPropertyChangedEventArgs e)
                    {
                        ((GraphRegionControl)o).UpdateAllPoints();
                    })));

        public static readonly DependencyProperty FillProperty = DependencyProperty.Register
            ("Fill", typeof(Brush), typeof(GraphRegionControl), new FrameworkPropertyMetadata(
                Brushes.Black, new PropertyChangedCallback(
                    delegate(DependencyObject o, DependencyPropertyChangedEventArgs e)
                    {
                    })));

        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register
            ("Stroke", typeof(Brush), typeof(GraphRegionControl), new FrameworkPropertyMetadata(
                Brushes.Black, new PropertyChangedCallback(
                    delegate(DependencyObject o, DependencyPropertyChangedEventArgs e)
                    {
                    })));

        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register
            ("StrokeThickness", typeof(double), typeof(GraphRegionControl), new FrameworkPropertyMetadata(
                0.0, new PropertyChangedCallback(
                    delegate(DependencyObject o, DependencyPropertyChangedEventArgs e)
                    {
                    })));

        /// <summary>
        /// Only the binding set in GraphRegionControl_LayoutUpdated writes to this property; its
        /// value is never read, and only the change notification matters.
        /// </summary>
        private static readonly DependencyProperty PerformLayoutProperty = DependencyProperty.Register
              ("PerformLayout", typeof(int), typeof(GraphRegionControl), new FrameworkPropertyMetadata(
                  new PropertyChangedCallback(
                      delegate(DependencyObject o, DependencyPropertyChangedEventArgs e)
                      {
                          // need to trigger an recalcaute of the points anytime the graph control's layout has been updated
                          ((GraphRegionControl)o).UpdateAllPoints();
                      })));

        public static readonly DependencyProperty DefaultVisibilityProperty = DependencyProperty.Register
            ("DefaultVisibility", typeof(bool), typeof(GraphRegionControl), new FrameworkPropertyMetadata(
                true, new PropertyChangedCallback(
                    delegate(DependencyObject o, DependencyPropertyChangedEventArgs e)
                    {
                        // this callback only tracks changes in value of DefaultVisibility, and invalidates ActualCurveVisibility
                        // itself cannot resolve callbacks for changes to ActualCurveVisibility
                        ((GraphRegionControl)o).OnPropertyChanged("ActualCurveVisibility");
                    })));

        public static readonly DependencyProperty VisibilityOverrideProperty = DependencyProperty.Register
            ("VisibilityOverride", typeof(bool?), typeof(GraphRegionControl), new FrameworkPropertyMetadata(
                null, new PropertyChangedCallback(
                    delegate(DependencyObject o, DependencyPropertyChangedEventArgs e)
                    {
                        // this callback only tracks changes in value of VisibilityOverride, and invalidates ActualCurveVisibility
                        // itself cannot resolve callbacks for changes to ActualCurveVisibility
                        ((GraphRegionControl)o).OnPropertyChanged("ActualCurveVisibility");
                    })));

        /// <summary>
        /// Stays null until the first LayoutUpdated, and UpdateAllPoints does nothing while it is
        /// null.
        /// </summary>
        private GraphControl _graphControl;
        internal GraphControl GraphControl { get { return _graphControl; } }

        public GraphRegionControl()
        {
            InitializeComponent();
            this.LayoutUpdated += new EventHandler(GraphRegionControl_LayoutUpdated);
        }

        /// <summary>
        /// LayoutUpdated fires on every layout pass and the handler stays attached, so this flag
        /// makes the lookup and binding setup run only once.
        /// </summary>
        private bool JustLoaded = true;

        private void GraphRegionControl_LayoutUpdated(object sender, EventArgs e)
        {
            if (JustLoaded)
            {
                JustLoaded = false;
                _graphControl = GraphControl.FindOuterGraphControl(this);
                // In the designer a missing graph is tolerated; the binding then has a null source
                // and UpdateAllPoints returns early.
                if (_graphControl == null && !DesignerProperties.GetIsInDesignMode(this))
                    throw new InvalidOperationException("GraphRegionControl must be a descendant of GraphControl.");

                Binding binding = new Binding("ArrangeCompletedBindingObject");
                binding.Source = _graphControl;
                this.SetBinding(GraphRegionControl.PerformLayoutProperty, binding);

                // The initial conversion runs here because the new binding may not yet have
                // produced a value change that would trigger the callback.
                UpdateAllPoints();
            }
        }

        private void UpdateAllPoints()
        {
            if (_graphControl == null || AllPoints == null)
                return;

            // A new collection is built on every update instead of editing the old one, so raising
            // "Points" gives bindings a different instance to pick up.
            _allPointsConverted = new PointCollection();
            foreach (Point xyOriginal in this.AllPoints)
            {
                // Each coordinate goes through its own axis, so changes to either axis scale
                // affect the converted points after the next update.
                double xConvertedToPix = _graphControl.XAxis.ToPix(xyOriginal.X);
                double yConvertedToPix = _graphControl.YAxis.ToPix(xyOriginal.Y);
                // A y value that maps to negative infinity is replaced with the pixel position of
                // YAxis.Min, so the polygon keeps a finite vertex.
                if (double.IsNegativeInfinity(yConvertedToPix))
                    yConvertedToPix = _graphControl.YAxis.ToPix(_graphControl.YAxis.Min);
                _allPointsConverted.Add(new Point(xConvertedToPix, yConvertedToPix));
            }
            OnPropertyChanged("Points");
        }

        private PointCollection _allPointsConverted;
        public PointCollection Points { get { return _allPointsConverted; } }

        public PointCollection AllPoints
        {
            get { return (PointCollection)GetValue(AllPointsProperty); }
            set
            {
                SetValue(AllPointsProperty, value);
                // Bindings and styles set the dependency property directly and skip this setter,
                // so this notification fires only when code assigns the property; the conversion
                // still runs through the metadata callback in both cases.
                OnPropertyChanged("AllPoints");
            }
        }

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }

        private int PerformLayout
        {
            get { return (int)GetValue(PerformLayoutProperty); }
            set { SetValue(PerformLayoutProperty, value); }
        }

        public bool DefaultVisibility
        {
            get { return (bool)GetValue(DefaultVisibilityProperty); }
            set { SetValue(DefaultVisibilityProperty, value); }
        }

        public bool? VisibilityOverride
        {
            get { return (bool?)GetValue(VisibilityOverrideProperty); }
            set { SetValue(VisibilityOverrideProperty, value); }
        }

        public Visibility ActualCurveVisibility
        {
            get
            {
                // The override wins when it has a value (true gives Visible, false gives
                // Collapsed); only when it is null does DefaultVisibility decide. For example, an
                // override of null with DefaultVisibility false gives Collapsed.
                if (VisibilityOverride.HasValue)
                {
                    if (VisibilityOverride.Value == false)
                        return Visibility.Collapsed;
                    else
                        return Visibility.Visible;
                }
                else if (DefaultVisibility == false)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised for Points, AllPoints and ActualCurveVisibility, which are the plain CLR-facing
        /// values bindings watch here.
        /// </summary>
        private void OnPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}
