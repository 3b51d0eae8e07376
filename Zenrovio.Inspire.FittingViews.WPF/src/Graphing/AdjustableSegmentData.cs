/*
 * Backs one draggable handle on a graph curve, exposing the position, size, brushes and visibility
 * that a bound handle visual reads. The selection, highlight, hover and playing flags raise change
 * notifications for the values derived from them (Fill, Stroke, Visibility, Diameter, offsets), so
 * bound visuals refresh when a flag flips. Visibility and the brushes read the parent curve's
 * state on every get. When IsPlayingVerifyComfort turns on, the handle finds its own canvas in the
 * parent's handle elements by matching Index and adds a temporary ellipse that expands and fades;
 * turning the flag off removes that ellipse.
 */
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    public class AdjustableSegmentData : PropertyChangedViewModel
    {
        /// <summary>
        /// Supplies the colours, the enabled state, the show-handle flags and the element container
        /// that GetGrabHandleElementCanvas searches.
        /// </summary>
        private GraphCurveControl _parentCurve;
        /// <summary>
        /// GetGrabHandleElementCanvas matches this value against each handle canvas's DataContext,
        /// so if two handles share an index the first canvas found wins.
        /// </summary>
        private int _index;
        private int _graphX;

        private bool _isPlayingVerifyComfort;

        private bool _selected;

        // weakSelected set when a node within this segment is selected, but this one is not
        // displayed so the user does not have a false since of which node is selected
        private bool _weakSelected;

        // highlighted set when mouse hovers over node furthest to right of the highlighted segment
        private bool _highlighted;

        /// <summary>
        /// X and Y are stored exactly as set; unlike Diameter and the ellipse offsets, they are not
        /// adjusted for mouse-over.
        /// </summary>
        private double _x;
        private double _y;

        // mouseover allows drag thumb to grow in size when user is about to click on it
        private bool _isMouseOver;

        /// <summary>
        /// These hold the base values; the Diameter and EllipseOffsetX/Y getters enlarge or shift
        /// them while IsMouseOver is true.
        /// </summary>
        private double _diameter;
        private double _ellipseOffsetX;
        private double _ellipseOffsetY;
        private double _strokeThickness;

        /// <summary>
        /// Holds the pulse ellipse that is currently on the handle canvas, or null when no pulse is
        /// shown.
        /// </summary>
        private Ellipse _soundWave;

        /// <summary>
        /// Provides the visual representation for a single segment draggable handle
        /// </summary>
        public AdjustableSegmentData(GraphCurveControl parentCurve, int graphX, int index)
        {
            _parentCurve = parentCurve;
            _graphX = graphX;
            _index = index;
        }

        public int Index { get { return _index; } }

        public int GraphX { get { return _graphX; } }


        /// <summary>
        /// These two brushes are built once and shared by every Fill read, while the highlight and
        /// base colour brushes are rebuilt on each read.
        /// </summary>
        private readonly Brush _verifyComfortIsPlayingFillBrush = new SolidColorBrush(Colors.LightGreen);
        private readonly Brush _hollowBrush = new SolidColorBrush(Colors.White);

        public bool IsPlayingVerifyComfort
        {
            get { return _isPlayingVerifyComfort; }
            set
            {
                // Because of this equality check, BeginIsPlayingAnimation runs only on a
                // false-to-true change, so setting true again does not restart the pulse.
                if (value != _isPlayingVerifyComfort)
                {
                    _isPlayingVerifyComfort = value;
                    RaisePropertyChanged(() => IsPlayingVerifyComfort);
                    // Fill and Stroke are both derived from this flag, so they are raised along
                    // with it.
                    RaisePropertyChanged(() => Fill);
                    RaisePropertyChanged(() => Stroke);

                    if (value)
                        BeginIsPlayingAnimation();
                    else
                        ClearIsPlayingAnimation();
                }
            }
        }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    RaisePropertyChanged(() => Selected);
                    RaisePropertyChanged(() => Fill);
                    RaisePropertyChanged(() => Stroke);
                    // Selection feeds into Fill, Stroke and Visibility, so all three are re-read
                    // by bindings.
                    RaisePropertyChanged(() => Visibility);
                }
            }
        }

        public bool WeakSelected
        {
            get { return _weakSelected; }
            set
            {
                if (_weakSelected != value)
                {
                    _weakSelected = value;
                    RaisePropertyChanged(() => WeakSelected);
                    RaisePropertyChanged(() => Fill);
                    RaisePropertyChanged(() => Stroke);
                    RaisePropertyChanged(() => Visibility);
                }
            }
        }

        /// <summary>
        /// Visibility also depends on parent-curve flags that this class does not observe, so the
        /// parent calls this method to make bindings re-read it after those flags change.
        /// </summary>
        public void FirePropertyChanged_Visibility()
        {
            RaisePropertyChanged(() => Visibility);
        }

        public Visibility Visibility
        {
            get
            {
                // Collapsed whenever the curve is disabled; otherwise Visible if the handle is
                // selected and ShowHandlesIfSelected is set, or if any of ShowHandles,
                // AlwaysShowHandles, Highlighted or WeakSelected is true. For example, an enabled
                // curve with Selected true, ShowHandlesIfSelected false and every other flag false
                // gives Collapsed.
                return _parentCurve.IsEnabled && (Selected && _parentCurve.ShowHandlesIfSelected || (_parentCurve.ShowHandles || _parentCurve.AlwaysShowHandles || Highlighted || WeakSelected)) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public bool Highlighted
        {
            get { return _highlighted; }
            set
            {
                if (_highlighted != value)
                {
                    _highlighted = value;
                    // Highlighted does not affect Fill or Stroke, so only Visibility is raised
                    // with it.
                    RaisePropertyChanged(() => Highlighted);
                    RaisePropertyChanged(() => Visibility);
                }
            }
        }

        public Brush Fill
        {
            get
            {
                // Fill is chosen in priority order: light green while playing, then the highlight
                // colour for a selected or weak-selected handle (or the base colour when the
                // highlight colour is Transparent), and otherwise hollow white.
                if (IsPlayingVerifyComfort)
                    return _verifyComfortIsPlayingFillBrush;
                else if (Selected || WeakSelected)
                    return _parentCurve.HighlightColor != Colors.Transparent
                        ? (Brush)new SolidColorBrush(_parentCurve.HighlightColor)
                        : new SolidColorBrush(_parentCurve.BaseColor);
                else
                    return _hollowBrush;
            }
        }
        public Brush Stroke
        {
            get
            {
                // Stroke ignores selection: it uses the highlight colour unless that is
                // Transparent, in which case it uses the base colour.
                return _parentCurve.HighlightColor != Colors.Transparent
                    ? (Brush)new SolidColorBrush(_parentCurve.HighlightColor)
                    : new SolidColorBrush(_parentCurve.BaseColor);
            }
        }

        public double X
        {
            get { return _x; }
            set
            {
                if (_x != value)
                {
                    _x = value;
                    RaisePropertyChanged(() => X);
                }
            }
        }
        public double Y
        {
            get { return _y; }
            set
            {
                if (_y != value)
                {
                    _y = value;
                    RaisePropertyChanged(() => Y);
                }
            }
        }

        public bool IsMouseOver
        {
            get { return _isMouseOver; }
            set {
                // Hovering changes the derived Diameter and both offsets, so those are raised
                // along with IsMouseOver.
                _isMouseOver = value;
                RaisePropertyChanged(() => IsMouseOver);
                RaisePropertyChanged(() => Diameter);
                RaisePropertyChanged(() => EllipseOffsetX);
                RaisePropertyChanged(() => EllipseOffsetY);
            }
        }
        public double Diameter
        {
            // While hovered, the diameter grows by 30%; for example, a base diameter of 10 is
            // reported as 13.
            get { return _diameter * (IsMouseOver ? 1 + 0.3 : 1); }
            set
            {
                if (_diameter != value)
                {
                    _diameter = value;
                    RaisePropertyChanged(() => Diameter);
                }
            }
        }

        /// <summary>
        /// While hovered, each offset moves back by 15% of the base diameter, which is half of the
        /// 30% growth, so the enlarged circle stays centred. For example, with a diameter of 10 and
        /// an offset of 4, the hovered circle is 13 wide and starts at 2.5.
        /// </summary>
        public double EllipseOffsetX { get { return _ellipseOffsetX + (IsMouseOver ? -(_diameter * 0.15) : 0); } set { if (_ellipseOffsetX != value) { _ellipseOffsetX = value; RaisePropertyChanged(() => EllipseOffsetX); } } }
        public double EllipseOffsetY { get { return _ellipseOffsetY + (IsMouseOver ? -(_diameter * 0.15) : 0); } set { if (_ellipseOffsetY != value) { _ellipseOffsetY = value; RaisePropertyChanged(() => EllipseOffsetY); } } }
        public double StrokeThickness
        {
            get { return _strokeThickness; }
            set
            {
                if (_strokeThickness != value)
                {
                    _strokeThickness = value;
                    RaisePropertyChanged(() => StrokeThickness);
                }
            }
        }

        private void BeginIsPlayingAnimation()
        {
            // If the handle's canvas is not in the visual tree yet, no pulse is shown and
            // _soundWave is left unchanged.
            var canvas = GetGrabHandleElementCanvas();
            if (canvas == null)
                return;

            // A pulse that is still on the canvas is removed first, so at most one pulse ellipse
            // is tracked.
            if (_soundWave != null && canvas.Children.Contains(_soundWave))
                ClearIsPlayingAnimation();

            // The pulse ring is drawn with three quarters of the handle's stroke thickness.
            _soundWave = new Ellipse() { Stroke = new SolidColorBrush(Colors.Green), StrokeThickness = StrokeThickness * 0.75 };
            canvas.Children.Add(_soundWave);

            // Over half a second, left and top move out by 15 while width and height grow by 30,
            // so the ring expands evenly around the handle. For example, an offset of 4 and a
            // diameter of 10 end at an offset of -11 and a size of 40.
            var duration = 0.5;
            var endSize = 15;

            DoubleAnimation leftAnimation = new DoubleAnimation(EllipseOffsetX, EllipseOffsetX - endSize, new Duration(TimeSpan.FromSeconds(duration)));
            Storyboard.SetTargetProperty(leftAnimation, new PropertyPath(Canvas.LeftProperty));

            DoubleAnimation topAnimation = new DoubleAnimation(EllipseOffsetY, EllipseOffsetY - endSize, new Duration(TimeSpan.FromSeconds(duration)));
            Storyboard.SetTargetProperty(topAnimation, new PropertyPath(Canvas.TopProperty));

            DoubleAnimation widthAnimation = new DoubleAnimation(Diameter, Diameter + (endSize * 2), new Duration(TimeSpan.FromSeconds(duration)));
            Storyboard.SetTargetProperty(widthAnimation, new PropertyPath(FrameworkElement.WidthProperty));

            DoubleAnimation heightAnimation = new DoubleAnimation(Diameter, Diameter + (endSize * 2), new Duration(TimeSpan.FromSeconds(duration)));
            Storyboard.SetTargetProperty(heightAnimation, new PropertyPath(FrameworkElement.HeightProperty));

            // The fade to zero opacity hides the ring at the end, but it stays in the canvas
            // children until ClearIsPlayingAnimation or the next BeginIsPlayingAnimation removes
            // it.
            DoubleAnimation opacityAnimation = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(duration)));
            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(UIElement.OpacityProperty));

            Storyboard sb = new Storyboard()
            {
                Children = { leftAnimation, topAnimation, widthAnimation, heightAnimation, opacityAnimation }
            };

            // The storyboard targets the ellipse directly, so each animation's property path
            // applies to it; Canvas.Left and Canvas.Top take effect because the ellipse is a child
            // of a Canvas.
            sb.Begin(_soundWave);
        }

        private void ClearIsPlayingAnimation()
        {
            var canvas = GetGrabHandleElementCanvas();
            // This only has an effect while the handle is still in the visual tree.
            if (_soundWave != null && canvas != null && canvas.Children.Contains(_soundWave))
            {
                // The reference is cleared only after a successful removal; if the canvas cannot
                // be found, _soundWave keeps pointing at the old ellipse.
                canvas.Children.Remove(_soundWave);
                _soundWave = null;
            }
        }

        /// <summary>
        /// Finds the first Canvas under the parent's handle elements, then, for each of its
        /// children, the first nested Canvas whose DataContext has this handle's Index. It returns
        /// null if the outer canvas is missing or nothing matches. The cast assumes every nested
        /// canvas it checks has an AdjustableSegmentData as its DataContext.
        /// </summary>
        private Canvas GetGrabHandleElementCanvas()
        {
            var grabHnadleElements = _parentCurve._adjustableSegmentElements;
            var canvas = WPFUtilities.FindVisualDescendantByType<Canvas>(grabHnadleElements);

            if (canvas != null)
            {
                foreach (var child in canvas.Children)
                {
                    var childCanvas = WPFUtilities.FindVisualDescendantByType<Canvas>((FrameworkElement)child);
                    if (childCanvas != null && ((AdjustableSegmentData)childCanvas.DataContext).Index == this.Index)
                        return childCanvas;
                }
            }

            return null;
        }
    }
}
