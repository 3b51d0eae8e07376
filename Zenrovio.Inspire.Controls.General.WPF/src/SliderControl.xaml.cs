using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// Used on the StimulusControl_THIS / DynamicRange_Simple and _Complete
    /// 
    /// To use this control, you must set:
    ///  List<SliderTickData> Ticks - to be a list of data for displaying the custom tick boxes.
    ///  
    ///  There are 2 ways in which you can attach an interaction to the use of this control:
    ///     ICommand ValueChangedCommand - set this command to bind to a command that will be executed when the value during a drag or a click.
    ///     or 
    ///     attach an event for PropertyChanged and check for the 'CurrentTick' property, whose value will contain the data associated
    ///     with the tick that was active ending the last drag or click.
    /// 
    /// ...and, you can OPTIONALLY use the following properties to customize its size.  For sizing properties, simply set them to new double values
    /// if you wish to change the default value they have.  Note that changing their value could cause the overall control to size unproportionally :
    /// 
    ///  ThumbDiameter - the diameter of the Thumb (slider handle).
    ///  TickMarkWidth - the width of the tick marks
    ///  GapBetweenTicks - the amount of space between each of the tick marks
    /// </summary>
    public partial class SliderControl : UserControl, INotifyPropertyChanged
    {
        public SliderControl()
        {
            // This runs before InitializeComponent, so it only raises notifications;
            // CalcUIElements reads no named parts, which don't exist yet.
            CalcUIElements();
            InitializeComponent();
            Loaded += SliderControl_Loaded;
        }

        private void SliderControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The shaded-bar bindings are refreshed once the control loads, when the sliders and
            // ticks are in place.
            OnPropertyChanged("ShadedBarHeight");
            OnPropertyChanged("ShadedBarColor");
            OnPropertyChanged("ShadedBarY");
        }

        /// <summary>
        /// A MVVM the PropertyChanged event notifier.  Use this control's value change event if you want to 
        /// use CurrentTick, found in PropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #region DependencyProperties

        #region Ticks

        /// <summary>
        /// Replacing the whole list reruns CalculateTickInfo. Changing items inside the same list
        /// does not.
        /// </summary>
        public static readonly DependencyProperty TicksProperty =
            DependencyProperty.Register("Ticks", typeof(List<SliderTickData>),
                                        typeof(SliderControl), new PropertyMetadata((o, e) =>
                                            {
                                                (o as SliderControl).CalculateTickInfo();
                                            }));

        /// <summary>
        /// List of data used when creating the tick mark bar used in the slider.
        /// </summary>
        public List<SliderTickData> Ticks
        {
            get { return (List<SliderTickData>)GetValue(TicksProperty); }
            set { SetValue(TicksProperty, value); }
        }

        #endregion

        #region Orientation
        /// <summary>
        /// Switching orientation changes which slider CurrentSlider returns, so the tick state is
        /// pushed onto that slider.
        /// </summary>
        public static readonly DependencyProperty SliderOrientationProperty =
            DependencyProperty.Register("SliderOrientation", typeof(Orientation),
                                        typeof(SliderControl), new PropertyMetadata(Orientation.Vertical, (o, e) =>
                                            {
                                                (o as SliderControl).CalculateTickInfo();
                                            }));

        /// <summary>
        /// Vertical, or Horizontal - default is Vertical
        /// </summary>
        public Orientation SliderOrientation
        {
            get { return (Orientation)GetValue(SliderOrientationProperty); }
            set { SetValue(SliderOrientationProperty, value); }
        } 
        #endregion
        #endregion

        #region Non-Dependency Properties

        private SliderTickData _currentTick;

        /// <summary>
        /// This is the actual data that's associated to the tick selected on the slider.
        /// </summary>
        public SliderTickData CurrentTick
        {
            get { return _currentTick; }
            set
            {
                _currentTick = value;
                OnPropertyChanged("CurrentTick");
            }
        }

        public double Maximum { get; private set; }
        #endregion

        #region Private Methods

        /// <summary>
        /// This syncs the active slider with Ticks. The first tick marked Selected wins, otherwise
        /// index 0. With no ticks the slider is hidden and CurrentTick is null.
        /// </summary>
        private void CalculateTickInfo()
        {
            if (Ticks != null && Ticks.Count > 0)
            {
                // Maximum is the last tick index. Five ticks give 0 to 4, and the slider's range
                // uses it below.
                Maximum = Ticks.Count - 1;
                CurrentTick = Ticks.FirstOrDefault(t => t.Selected);
                if (CurrentTick == null)
                    CurrentTick = Ticks[0];

                // Setting Value can raise Slider_ValueChanged and run the command, so
                // _valueChanged is cleared afterwards, at the end of this method.
                CurrentSlider.Value = Ticks.IndexOf(CurrentTick);
                CurrentSlider.Visibility = Visibility.Visible;
            }
            else
            {
                CurrentTick = null;
                Maximum = 0;
                CurrentSlider.Value = 0;
                CurrentSlider.Visibility = Visibility.Hidden;
            }

            CurrentSlider.Minimum = 0;
            CurrentSlider.Maximum = Maximum;

            OnPropertyChanged("SliderHeight");

            _valueChanged = false;
            OnPropertyChanged("ShadedBarHeight");
            OnPropertyChanged("ShadedBarColor");
            OnPropertyChanged("ShadedBarY");
        }


        #region Available Sizes for Overall component - Sizes space, visual overlap correction

        public double ThumbDiameter
        {
            get { return (double)GetValue(ThumbDiameterProperty); }
            set { SetValue(ThumbDiameterProperty, value); }
        }
        public static readonly DependencyProperty ThumbDiameterProperty =
            DependencyProperty.Register("ThumbDiameter", typeof(double), typeof(SliderControl),
            new PropertyMetadata(24.0, (o, e) =>
            {
                (o as SliderControl).CalcUIElements();
            }));

        public double GapBetweenTicks
        {
            get { return (double)GetValue(GapBetweenTicksProperty); }
            set { SetValue(GapBetweenTicksProperty, value); }
        }
        public static readonly DependencyProperty GapBetweenTicksProperty =
            DependencyProperty.Register("GapBetweenTicks", typeof(double), typeof(SliderControl),
            new PropertyMetadata(12.0, (o, e) =>
            {
                (o as SliderControl).CalcUIElements();
            }));

        public double TickMarkWidth
        {
            get { return (double)GetValue(TickMarkWidthProperty); }
            set { SetValue(TickMarkWidthProperty, value); }
        }
        public static readonly DependencyProperty TickMarkWidthProperty =
            DependencyProperty.Register("TickMarkWidth", typeof(double), typeof(SliderControl),
            new PropertyMetadata(22.0, (o, e) =>
            {
                (o as SliderControl).CalcUIElements();
            }));

        public double SliderHeight
        {
            // There is one gap per step plus room for the thumb. With five ticks and the defaults
            // that is 4 × 12 + 24 = 72.
            get { return Maximum * GapBetweenTicks + ThumbDiameter; }
        }

        public double ThumbWidth
        {
            get { return ThumbDiameter + 12; }
        }

        private void CalcUIElements()
        {
            OnPropertyChanged("SliderHeight");
            OnPropertyChanged("ThumbWidth");
            OnPropertyChanged("ShadedBarHeight");
            OnPropertyChanged("ShadedBarColor");
            OnPropertyChanged("ShadedBarY");
        }
        #endregion
        #endregion

        #region EventHandlers

        #region ValueChanged-related vars, props, and CoDP

        /// <summary>
        /// A command that gets run when you click a tick or drag the slider to a tick.
        /// </summary>
        public ICommand ValueChangedCommand
        {
            get { return (ICommand)GetValue(ValueChangedCommandProperty); }
            set { SetValue(ValueChangedCommandProperty, value); }
        }
        /// <summary>
        /// DO NOT BE USED BECAUSE THIS FIRES EACH TIME THE SLIDER MOVES WITHIN ANY TICK BOUNDARY
        /// </summary>
        public static readonly DependencyProperty ValueChangedCommandProperty =
             DependencyProperty.Register("ValueChangedCommand", typeof(ICommand),
             typeof(SliderControl));

        #endregion

        /// <summary>
        /// The slider value is used as a list index, so the slider must snap to whole tick
        /// positions inside 0 to Maximum.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (Ticks != null && CurrentTick != null)
            {
                // The old tick is unselected before moving, so only one tick is marked Selected
                // when a later CalculateTickInfo reads the flags.
                CurrentTick.Selected = false;
                _valueChanged = true;
                var slider = sender as Slider;
                CurrentTick = Ticks[(int)slider.Value];
                CurrentTick.Selected = true;

                //Only apply changes to the level if you dragged and released if that's specified by the ticking option.
                if (!CurrentTick.SelectOnDragReleaseOnly || !_dragStarted)
                {
                    if (ValueChangedCommand != null)
                    {
                        ValueChangedCommand.Execute(CurrentTick);   
                    }
                }

                OnPropertyChanged("ShadedBarHeight");
                OnPropertyChanged("ShadedBarColor");
                OnPropertyChanged("ShadedBarY");
            }
        }

        /// <summary>
        /// Used for CurrentTick - specifying whether or not the tick value changed when a user has let go of the thumb
        /// </summary>
        private bool _valueChanged = false;

        //Hook into the user clicks and releases of the thumb so that we can put a hold the actual change until they let go.
        //That makes it so they can drag their mouse, and the thumb position from point a to b, but only apply the change
        //at point b and not all of the points along the way.  It makes them use less CPU.

        #region ThumbDragStarted/Completed - states of clicking and dragging

        private bool _dragStarted = false;

        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            _dragStarted = true;
        }

        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // On release the command runs only if the value moved during the drag and the final
            // tick defers its update to release.
            if (_valueChanged)
            {
                _valueChanged = false;
                if (CurrentTick.SelectOnDragReleaseOnly)
                {
                    if (ValueChangedCommand != null)
                    {
                        ValueChangedCommand.Execute(CurrentTick);
                    }
                }
            }
            // This is cleared even when nothing changed, so the next click isn't treated as part
            // of a drag.
            _dragStarted = false; //We have completed dragging no matter what.
        }

        #endregion

        #region ShadedBarColor

        /// <summary>
        /// Sets the color to be drawn.  By default is has a value (by using a default value in the DP registration), but
        /// can be overridden by setting the property to use a new color.
        /// </summary>
        public Color ArrowColor
        {
            get { return (Color)GetValue(ArrowColorProperty); }
            set { SetValue(ArrowColorProperty, value); }
        }
        public static readonly DependencyProperty ArrowColorProperty =
            DependencyProperty.Register("ArrowColor", typeof(Color), typeof(SliderControl),
            new PropertyMetadata(Color.FromArgb(255, 33, 121, 188), (o, e) =>
            {
                (o as SliderControl).OnPropertyChanged("ShadedBarColor");
            }));

        public Color ShadedBarColor
        {
            get
            {
                // Below home the bar uses the reddish tint, at home or above the blue one. Both
                // are drawn at alpha 64. With no home tick HomeIndex is 0.
                if (CurrentSlider.Value < HomeIndex)
                    return Color.FromArgb(64, 154, 22, 19);
                else
                    return Color.FromArgb(64, 33, 121, 188);
            }
        }

        #endregion

        #region Shaded Bar

        public double ShadedBarHeight
        {
            get
            {
                if (Ticks == null || !Ticks.Any(t=> t.Home))
                {
                    return 0;
                }
                else
                {
                    // The bar length is the tick distance from home times the gap. Three ticks
                    // from home with a gap of 12 gives 36.
                    return (Math.Abs(CurrentSlider.Value - HomeIndex) * GapBetweenTicks);
                }
            }
        }

        public double ShadedBarY
        {
            get
            {
                // The two orientations compare in opposite directions. The bar either starts at
                // the home line or ends there, depending on which side of home the value is on.
                if (SliderOrientation == Orientation.Vertical)
                {
                    if (CurrentSlider.Value < HomeIndex)
                    {
                        return HomeY;
                    }
                    else
                    {
                        return HomeY - ShadedBarHeight;
                    }
                }
                else
                {
                    if (CurrentSlider.Value > HomeIndex)
                    {
                        return HomeY;
                    }
                    else
                    {
                        return HomeY - ShadedBarHeight;
                    }
                }
            }
        }


        private double HomeY
        {
            get
            {
                if (Ticks == null || !Ticks.Any(t => t.Home))
                {
                    return 0;
                }
                else
                {
                    // The home line's position is its index times the gap plus half the thumb,
                    // which matches how SliderHeight reserves the thumb.
                    return ((Ticks.IndexOf(Ticks.First(t => t.Home)) * GapBetweenTicks)) + (ThumbDiameter / 2);
                }
            }
        }

        private int HomeIndex
        {
            get
            {
                // With no tick flagged Home this is 0. If several are flagged, only the first
                // counts.
                if (Ticks == null || !Ticks.Any(t => t.Home))
                {
                    return 0;
                }
                else
                {
                    return Ticks.IndexOf(Ticks.First(t => t.Home));
                }
            }
        }

        #endregion

        #region Helpers
        private Slider CurrentSlider
        {
            // The vertical and horizontal sliders are separate named parts, and SliderOrientation
            // picks which one all the logic reads and writes.
            get { return SliderOrientation == Orientation.Vertical ? VerticalSlider : HorizontalSlider; }
        }
        #endregion


        #endregion
    }

    public class SliderTickData
    {
        /// <summary>
        /// Returns whether or not this item is currently selected.
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// Accomodation text used a a label to visually inform of the current tick's value
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Whether to use the default tick template, or use the clean one
        /// </summary>
        public bool UseAlternateTickTemplate { get; set; }

        /// <summary>
        /// Whether or not the CurrentTick data will be changed on drag and drop OR on a single click to a value.
        /// </summary>
        public bool SelectOnDragReleaseOnly { get; set; }

        /// <summary>
        /// This can be a custom data object that you wish to attach to the tick that gets returned when the dependency property list of ticks gets updated.
        /// </summary>
        public object Param { get; set; }

        /// <summary>
        /// Lets the slider know to draw a dark bold line to mark a starting / home point for the slider.
        /// </summary>
        public bool Home { get; set; }
    }

    public class SliderTickBar : TickBar
    {
        public SliderTickBar()
            : base()
        { }

        #region Properties

        #region Dependency Properties
        public List<SliderTickData> TickMarks
        {
            get { return (List<SliderTickData>)GetValue(TickMarksProperty); }
            set { SetValue(TickMarksProperty, value); }
        }
        public static readonly DependencyProperty TickMarksProperty =
            DependencyProperty.Register("TickMarks", typeof(List<SliderTickData>),
            typeof(SliderTickBar), new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.AffectsRender));

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation),
            typeof(SliderTickBar), new FrameworkPropertyMetadata(Orientation.Vertical, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion

        #endregion

        #region Draw & Layout
        protected override void OnRender(DrawingContext dc)
        {
            // This assumes the tick bar sits inside both a Slider and a SliderControl. If either
            // ancestor is missing the lookups return null and drawing fails.
            var track = GetParent<Slider>(this) as Slider;
            var parent = GetParent<SliderControl>(this);

            //Problem - vertical and horizontal drawing using the same code - unified the dynamic thinking too much.
            //The dimensions being passed don't make sense to anyone but whoever wrote the checks on the code.

            if (TickMarks == null)
            {
                return;
            }
            var thickness = parent.TickMarkWidth;

            // where to start drawing along the x-axis
            double offset = 0;

            if (Orientation == Orientation.Vertical)
            {
                offset = (Placement == TickBarPlacement.Right) ? track.ActualWidth - thickness : 0;
            }
            else
            {
                offset = (Placement == TickBarPlacement.Bottom) ? track.ActualHeight - thickness : 0;
            }

            // how many ticks to draw
            int count = TickMarks.Count;

            // draw each tick line vertically
            double y = Orientation == Orientation.Vertical ? (this.ActualHeight - ReservedSpace) / (count - 1) :
                                                            (this.ActualWidth - ReservedSpace) / (count - 1);

            // where to start drawing along the x-axis
            double x = ReservedSpace / 2;
            bool first = true;

            double padding = 10; //Pads the left of the drawn line so it doesn't go clean to clean.

            var color = Color.FromRgb(88, 89, 91);            

            var lineColor = new SolidColorBrush(color);
            foreach (var g in TickMarks)
            {
                if (first)
                {
                    // These adjustments happen once, on the first tick, and the changed offset and
                    // thickness carry over to every later tick.
                    offset += 3; //Gets it off the slider by 3 pixels.
                    thickness -= 6; //Don't draw past the wall of the slider.  Necessary since we're offsetting it by the 3 on the previous line.

                    var pen = g.Home ? new Pen(lineColor, 4) : new Pen(lineColor, 2);

                    if (Orientation == Orientation.Vertical)
                    {
                        if (g.Home)
                        {
                            // Home ticks span the full width with a 4-pixel pen. The others are
                            // inset by padding at both ends with a 2-pixel pen.
                            dc.DrawLine(pen, new Point(offset, x - .5), new Point(offset + thickness, x - .5));
                        }
                        else
                        {
                            dc.DrawLine(pen, new Point(offset + padding, x - .5), new Point(offset + thickness - padding, x - .5));
                        }
                    }
                    else
                    {
                        if (g.Home)
                        {
                            dc.DrawLine(pen, new Point(x, offset), new Point(x, offset + thickness));    
                        }
                        else
                        {
                            dc.DrawLine(pen, new Point(x, offset + padding), new Point(x, offset + thickness - padding));
                        }
                    }
                    
                    first = false;
                }
                else
                {
                    x += y;

                    var pen = g.Home ? new Pen(lineColor, 4) : new Pen(lineColor, 2);

                    if (Orientation == Orientation.Vertical)
                    {
                        if (g.Home)
                        {
                            dc.DrawLine(pen, new Point(offset, x - .5), new Point(offset + thickness, x - .5));
                        }
                        else
                        {
                            dc.DrawLine(pen, new Point(offset + padding, x - .5), new Point(offset + thickness - padding, x - .5));
                        }
                    }
                    else
                    {
                        if (g.Home)
                        {
                            dc.DrawLine(pen, new Point(x, offset), new Point(x, offset + thickness));    
                        }
                        else
                        {
                            dc.DrawLine(pen, new Point(x, offset + padding), new Point(x, offset + thickness - padding));
                        }
                    }
                }
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Used to get a specific parent Control type from nested Child elements in a tree.
        /// </summary>
        public static T GetParent<T>(FrameworkElement child) where T : System.Windows.FrameworkElement
        {
            FrameworkElement parent = child;
            while (true)
            {
                var treeParent = VisualTreeHelper.GetParent(parent);
                if (treeParent is T)
                    return (T)treeParent;
                // The walk stops at the first non-FrameworkElement ancestor, so a matching parent
                // above that is never found and null is returned.
                if (treeParent == null || !(treeParent is FrameworkElement))
                    break;
                parent = (FrameworkElement)treeParent;
            }
            return default(T);
        }

        #endregion
    }
}
