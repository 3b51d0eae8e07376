/*
 * Drives a left and a right numeric value from the single thumb of a slider defined in the
 * accompanying XAML, with integer ticks from Minimum to Maximum inclusive. A thumb move flows from
 * OnSlider_ValueChanged through ProcessNewThumbPosition into SetValueIfSideIsCurrentAndEnabled.
 * That method never writes LeftValue or RightValue itself; it executes the LeftValueChanged or
 * RightValueChanged command for each side that is current, wired up, enabled and would change, and
 * leaves updating the properties to the command's handler. Mouse capture on the layout root
 * brackets a drag, and AdjustmentSequenceBegins and AdjustmentSequenceEnds are raised once around
 * each drag or isolated change, guarded by _insideAdjustmentSequence and HasCapture. Tick pixel
 * positions, tick spacing and tooltip hit areas are computed only when CalculateTickBarData is
 * called with measured bar sizes, and the plain properties publish their changes through
 * INotifyPropertyChanged for the XAML bindings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using System.Windows.Threading;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public partial class BinauralPositionControl : UserControl, INotifyPropertyChanged
    {
        // ***********************************************************
        // CONSTRUCTORS
        // ***********************************************************

        public BinauralPositionControl()
            : base()
        {
            // InitializeComponent must run first, because it creates _mainGrid, _slider and
            // _labelBar from the XAML, and UpdateGridForOrientation and the later handlers reach
            // into them.
            this.InitializeComponent();

            // Sizes the grid for the default horizontal orientation and 20-pixel thumb, since the
            // Orientation and ThumbDiameter setters, which normally make this call, have not run
            // yet.
            this.UpdateGridForOrientation();

            // Builds the initial ticks from the default range of Minimum 0 and Maximum 1, giving
            // the two ticks 0 and 1; the Minimum and Maximum callbacks rebuild them on later
            // changes.
            this.CreateTickCollections();

            // The initial thumb position is taken from LeftValue or RightValue in OnLoaded rather
            // than here in the constructor.
            this.Loaded += this.OnLoaded;
        }

        // ***********************************************************
        // LOADED
        // ***********************************************************
        private bool _inOnLoaded = false;
        /// <summary>
        /// Places the thumb on the current value without echoing it back: while _inOnLoaded is set,
        /// OnSlider_ValueChanged ignores the resulting change, so this initial sync fires no
        /// command and opens no adjustment sequence. Left wins over right when both qualify. A side
        /// qualifies when its value is not NaN and it is either included in CurrentSide or is the
        /// only side whose value property is set or bound. When neither side qualifies, the thumb
        /// goes to Minimum.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                _inOnLoaded = true;
                // Example: with LeftValue NaN, RightValue 3 and CurrentSide including Right, the
                // thumb is put on 3.
                if (!double.IsNaN(LeftValue) && (CurrentSide.IsSideIncluded(Side.Left) || SideSupported == Side.Left))
                    _slider.Value = this.LeftValue;
                else if (!double.IsNaN(RightValue) && (CurrentSide.IsSideIncluded(Side.Right) || SideSupported == Side.Right))
                    _slider.Value = this.RightValue;
                else
                    _slider.Value = this.Minimum;
            }
            catch
            {
            }
            finally
            {
                // Cleared in finally, so a failure while assigning the slider cannot leave every
                // later thumb move ignored.
                _inOnLoaded = false;
            }
        }

        /// <summary>
        /// True when SideSupported resolves to exactly Left or exactly Right, that is, when only
        /// one of LeftValue and RightValue is set or bound.
        /// </summary>
        internal bool IsSingleSidedUsage()
        {
            return SideSupported == Side.Left || SideSupported == Side.Right;
        }
        #region PropertyChanged support

        /// <summary>
        /// Event to be fired when a dependency object's property value is changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Event to be fired when a custom, non-optimal way of updating the dependency object is being used
        /// </summary>
        /// <param name="property">Name of the public property</param>
        public void OnPropertyChanged(string property)
        {
            // The plain CLR and computed properties of this control are not dependency properties,
            // so their bindings learn of changes only through this event.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        #endregion

        // ***********************************************************
        // INSTANCE-LEVEL ENUM PROPERTIES
        // ***********************************************************

        #region CrosTransmitterSide dependency property
        public Side CrosTransmitterSide
        {
            get { return (Side)GetValue(CrosTransmitterSideProperty); }
            set { SetValue(CrosTransmitterSideProperty, value); }
        }
        /// <summary>
        /// The Inherits flag lets the value flow down the element tree to child elements; the
        /// default is Side.None.
        /// </summary>
        public static readonly DependencyProperty CrosTransmitterSideProperty =
            DependencyProperty.Register("CrosTransmitterSide", typeof(Side), typeof(BinauralPositionControl), new FrameworkPropertyMetadata(Side.None, FrameworkPropertyMetadataOptions.Inherits, null));
        #endregion

        #region SideSupported
        /// <summary>
        /// Reports which sides the host has actually wired up, recomputed on every read. A side
        /// counts when its value property has a non-default value source, such as a local value or
        /// a style, or is driven by an expression such as a binding. A side whose value property
        /// was never touched is left out, and ProcessNewThumbPosition and
        /// SetValueIfSideIsCurrentAndEnabled then never drive it.
        /// </summary>
        public Side SideSupported
        {
            get
            {
                SideHelper helper = new SideHelper();
                if (DependencyPropertyHelper.GetValueSource(this, BinauralPositionControl.LeftValueProperty).BaseValueSource != BaseValueSource.Default ||
                    DependencyPropertyHelper.GetValueSource(this, BinauralPositionControl.LeftValueProperty).IsExpression)
                {
                    helper.Add(Side.Left);
                }
                if (DependencyPropertyHelper.GetValueSource(this, BinauralPositionControl.RightValueProperty).BaseValueSource != BaseValueSource.Default ||
                    DependencyPropertyHelper.GetValueSource(this, BinauralPositionControl.RightValueProperty).IsExpression)
                {
                    helper.Add(Side.Right);
                }
                return helper.Side;
            }
        }
        #endregion

        // SLIDER STRUCTURE ************************************************************/

        #region SliderCornerRadius

        private double _sliderCornerRadius = 7d;
        public double SliderCornerRadius
        {
            get { return _sliderCornerRadius; }
            set
            {
                // Skips the notification for an unchanged value, whereas the other plain setters
                // in this control notify on every assignment.
                if (_sliderCornerRadius == value) return;
                _sliderCornerRadius = value;
                OnPropertyChanged("SliderCornerRadius");
            }
        }

        #endregion

        #region OuterMargin
        private double _outerMargin = 5d;
        public double OuterMargin
        {
            get { return _outerMargin; }
            set
            {
                _outerMargin = value;
                OnPropertyChanged("OuterMargin");
            }
        }
        #endregion

        #region InnerMargin
        private double _innerMargin = 5;
        public double InnerMargin
        {
            get { return _innerMargin; }
            set
            {
                _innerMargin = value;
                OnPropertyChanged("InnerMargin");
            }
        }
        #endregion

        #region ThumbDiameter
        private double _thumbDiameter = 20;

        /// <summary>
        /// Every derived thumb geometry depends on the diameter, so the setter announces each
        /// dependent computed property and resizes the grid's fixed thumb rows or columns to half
        /// the new diameter.
        /// </summary>
        public double ThumbDiameter
        {
            get
            {
                return _thumbDiameter;
            }
            set
            {
                _thumbDiameter = value;
                OnPropertyChanged("ThumbDiameter");
                OnPropertyChanged("ThumbRadius");
                OnPropertyChanged("RightHalfOfThumbArea");
                OnPropertyChanged("LeftHalfOfThumbArea");
                OnPropertyChanged("TopHalfOfThumbArea");
                OnPropertyChanged("BottomHalfOfThumbArea");
                OnPropertyChanged("CenterPointOfThumbArea");
                OnPropertyChanged("PreGlassGeo");
                // Must come after the assignment, because the grid sizes are read from
                // ThumbRadius, which derives from the stored diameter.
                UpdateGridForOrientation();
            }
        }
        #endregion

        #region IsDirectionReversed
        private bool _isDirectionReversed;

        /// <summary>
        /// Read by ConvertValueToPixels to mirror tick positions. The setter raises only its own
        /// notification, so tick pixel positions keep their old values until CalculateTickBarData
        /// runs again.
        /// </summary>
        public bool IsDirectionReversed
        {
            get
            {
                return _isDirectionReversed;
            }
            set
            {
                _isDirectionReversed = value;
                OnPropertyChanged("IsDirectionReversed");
            }
        }
        #endregion

        #region Orientation
        private Orientation _orientation;

        /// <summary>
        /// Selects the axis used by every tick, pixel and tooltip calculation. The setter resizes
        /// the grid at once but, like IsDirectionReversed, leaves tick positions unchanged until
        /// CalculateTickBarData is next called.
        /// </summary>
        public Orientation Orientation
        {
            get
            {
                return _orientation;
            }
            set
            {
                _orientation = value;
                OnPropertyChanged("Orientation");
                UpdateGridForOrientation();
            }
        }
        #endregion

        #region ShowLabel
        private bool _showLabel;

        public bool ShowLabel
        {
            get
            {
                return _showLabel;
            }
            set
            {
                _showLabel = value;
                OnPropertyChanged("ShowLabel");
            }
        }
        #endregion

        #region LabelFontFamily dependency property
        public FontFamily LabelFontFamily
        {
            get { return (FontFamily)GetValue(LabelFontFamilyProperty); }
            set { SetValue(LabelFontFamilyProperty, value); }
        }
        /// <summary>
        /// The default FontFamily object in this metadata is shared by every instance that does not
        /// set its own.
        /// </summary>
        public static readonly DependencyProperty LabelFontFamilyProperty =
            DependencyProperty.Register("LabelFontFamily", typeof(FontFamily), typeof(BinauralPositionControl), new PropertyMetadata(new FontFamily("Verdana")));
        #endregion

        #region LabelFontSize dependency property
        public double LabelFontSize
        {
            get { return (double)GetValue(LabelFontSizeProperty); }
            set { SetValue(LabelFontSizeProperty, value); }
        }
        public static readonly DependencyProperty LabelFontSizeProperty =
            DependencyProperty.Register("LabelFontSize", typeof(double), typeof(BinauralPositionControl), new FrameworkPropertyMetadata(12d));
        #endregion

        #region LabelFontForeground dependency property
        public Brush LabelFontForeground
        {
            get { return (Brush)GetValue(LabelFontForegroundProperty); }
            set { SetValue(LabelFontForegroundProperty, value); }
        }
        /// <summary>
        /// A single default brush instance serves every control that does not set its own
        /// foreground.
        /// </summary>
        public static readonly DependencyProperty LabelFontForegroundProperty =
            DependencyProperty.Register("LabelFontForeground", typeof(Brush), typeof(BinauralPositionControl), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Black)));
        #endregion

        #region AllowLabelTextWrapping dependency property
        public bool AllowLabelTextWrapping
        {
            get { return (bool)GetValue(AllowLabelTextWrappingProperty); }
            set { SetValue(AllowLabelTextWrappingProperty, value); }
        }
        public static readonly DependencyProperty AllowLabelTextWrappingProperty =
            DependencyProperty.Register("AllowLabelTextWrapping", typeof(bool), typeof(BinauralPositionControl), new PropertyMetadata(false));
        #endregion

        // ***********************************************************
        // COMPUTED PROPERTIES
        // ***********************************************************

        #region ThumbRadius

        public double ThumbRadius
        {
            get
            {
                // Half the diameter; the default diameter of 20 gives 10.
                return this.ThumbDiameter / 2;
            }
        }
        #endregion

        #region RightHalfOfThumbArea

        /// <summary>
        /// Rectangle over the thumb's box from x 0 to x ThumbRadius at full height; the default
        /// diameter of 20 gives (0, 0, 10, 20).
        /// </summary>
        public Rect RightHalfOfThumbArea
        {
            get
            {
                return new Rect(0, 0, this.ThumbRadius, this.ThumbDiameter);
            }
        }
        #endregion

        #region LeftHalfOfThumbArea

        /// <summary>
        /// Rectangle from x ThumbRadius to the right edge of the thumb's box at full height; the
        /// default diameter of 20 gives (10, 0, 10, 20).
        /// </summary>
        public Rect LeftHalfOfThumbArea
        {
            get
            {
                return new Rect(this.ThumbRadius, 0, this.ThumbRadius, this.ThumbDiameter);
            }
        }
        #endregion

        #region TopHalfOfThumbArea

        /// <summary>
        /// Upper half of the thumb's box at full width; the default diameter of 20 gives (0, 0, 20,
        /// 10).
        /// </summary>
        public Rect TopHalfOfThumbArea
        {
            get
            {
                return new Rect(0, 0, this.ThumbDiameter, this.ThumbRadius);
            }
        }
        #endregion

        #region BottomHalfOfThumbArea

        /// <summary>
        /// Lower half of the thumb's box at full width; the default diameter of 20 gives (0, 10,
        /// 20, 10).
        /// </summary>
        public Rect BottomHalfOfThumbArea
        {
            get
            {
                return new Rect(0, this.ThumbRadius, this.ThumbDiameter, this.ThumbRadius);
            }
        }
        #endregion

        #region CenterPointOfThumbArea

        /// <summary>
        /// Centre of the thumb's box; the default diameter of 20 gives (10, 10).
        /// </summary>
        public Point CenterPointOfThumbArea
        {
            get
            {
                return new Point(this.ThumbRadius, this.ThumbRadius);
            }
        }
        #endregion

        #region PreGlassGeo

        /// <summary>
        /// Builds a new closed path on every read, with every coordinate a multiple of ThumbRadius
        /// so the shape scales with the thumb. It starts a quarter radius above the thumb's top
        /// centre, curves down the left to a height of 0.9 r, arches across to the right at that
        /// height, and curves back up to the start, with control points reaching slightly outside
        /// the 0..2r box. With radius 10 it starts at (10, -2.5). Bindings fetch the resized shape
        /// only because the ThumbDiameter setter announces PreGlassGeo.
        /// </summary>
        public System.Windows.Media.Geometry PreGlassGeo
        {
            get
            {
                return new PathGeometry()
                {
                    Figures = new PathFigureCollection()
                    {
                        new PathFigure()
                        {
                            StartPoint = new Point(this.ThumbRadius, -this.ThumbRadius / 4),
                            IsClosed = true,
                            Segments = new PathSegmentCollection()
                            {
                                new BezierSegment()
                                {
                                    Point1 = new Point(-this.ThumbRadius * 0.1, 0),
                                    Point2 = new Point(-this.ThumbRadius * 0.15, this.ThumbRadius * 1.2),
                                    Point3 = new Point(this.ThumbRadius / 4, this.ThumbRadius * 0.9)
                                },
                                new QuadraticBezierSegment()
                                {
                                    Point1 = new Point(this.ThumbRadius, this.ThumbRadius * 0.7),
                                    Point2 = new Point(this.ThumbRadius*1.75, this.ThumbRadius * 0.9)
                                },
                                new BezierSegment()
                                {
                                    Point1 = new Point(this.ThumbRadius * 2.15, this.ThumbRadius * 1.2),
                                    Point2 = new Point(this.ThumbRadius * 2.1, 0),
                                    Point3 = new Point(this.ThumbRadius, -this.ThumbRadius * 0.25)
                                }
                            }
                        }
                    }
                };
            }
        }
        #endregion

        #region UpdateGridForOrientation
        /// <summary>
        /// Requires at least five rows and five columns in _mainGrid. Rows or columns 3 and 4 form
        /// the track. Along the slider axis they share the space as equal stars. Across the axis
        /// each one is ThumbRadius wide, so the pair is exactly one thumb diameter thick and meets
        /// on the thumb's centre line. Example: horizontal with diameter 20 gives rows 3 and 4 of
        /// 10 pixels each and columns 3 and 4 of 1* each.
        /// </summary>
        private void UpdateGridForOrientation()
        {
            if (this.Orientation == Orientation.Vertical)
            {
                _mainGrid.RowDefinitions[3].Height = new GridLength(1, GridUnitType.Star);
                _mainGrid.RowDefinitions[4].Height = new GridLength(1, GridUnitType.Star);
                _mainGrid.ColumnDefinitions[3].Width = new GridLength(this.ThumbRadius);
                _mainGrid.ColumnDefinitions[4].Width = new GridLength(this.ThumbRadius);
            }
            else
            {
                _mainGrid.RowDefinitions[3].Height = new GridLength(this.ThumbRadius);
                _mainGrid.RowDefinitions[4].Height = new GridLength(this.ThumbRadius);
                _mainGrid.ColumnDefinitions[3].Width = new GridLength(1, GridUnitType.Star);
                _mainGrid.ColumnDefinitions[4].Width = new GridLength(1, GridUnitType.Star);
            }
        }
        #endregion

        // ***********************************************************
        // RANGE DEPENDENCY PROPERTIES
        // ***********************************************************

        #region Minimum

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// Integer lower bound of the range. The default of 0, together with Maximum's default of
        /// 1, starts the control with two ticks.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(int), typeof(BinauralPositionControl), new FrameworkPropertyMetadata(0, OnMinimumOrMaximumChanged));

        /// <summary>
        /// Rebuilds the tick collections for the new range but does not recompute pixel positions;
        /// the new ticks sit at 0 pixels until CalculateTickBarData runs again.
        /// </summary>
        private static void OnMinimumOrMaximumChanged(object o, DependencyPropertyChangedEventArgs args)
        {
            ((BinauralPositionControl)o).CreateTickCollections();
        }

        #endregion

        #region Maximum

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// If Maximum is set below Minimum, CreateTickCollections produces no ticks at all.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(int), typeof(BinauralPositionControl), new FrameworkPropertyMetadata(1, OnMinimumOrMaximumChanged));

        #endregion

        // ***********************************************************
        // PLACEMENT DEPENDENCY PROPERTIES
        // ***********************************************************

        private static void CurrentSidePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Mirrors the dependency property change into PropertyChanged, so listeners on
            // INotifyPropertyChanged also learn of the new side.
            BinauralPositionControl control = d as BinauralPositionControl;
            if (control == null) return;
            control.OnPropertyChanged("CurrentSide");
        }

        #region CurrentSide dependency property
        /// <summary>
        /// The side or sides the thumb currently edits; a side is written only when it is included
        /// here and is also wired up and enabled. AffectsRender triggers a re-render on every
        /// change.
        /// </summary>
        public Side CurrentSide
        {
            get { return (Side)GetValue(CurrentSideProperty); }
            set { SetValue(CurrentSideProperty, value); }
        }

        public static readonly DependencyProperty CurrentSideProperty =
            DependencyProperty.Register("CurrentSide", typeof(Side), typeof(BinauralPositionControl), new FrameworkPropertyMetadata(Side.None, FrameworkPropertyMetadataOptions.AffectsRender, CurrentSidePropertyChanged));
        #endregion

        #region LeftIsEnabled dependency property
        /// <summary>
        /// Defaults to false, so a side is never written until the host enables it, even when it is
        /// bound and current.
        /// </summary>
        public bool LeftIsEnabled
        {
            get { return (bool)GetValue(LeftIsEnabledProperty); }
            set { SetValue(LeftIsEnabledProperty, value); }
        }

        public static readonly DependencyProperty LeftIsEnabledProperty =
            DependencyProperty.Register("LeftIsEnabled", typeof(bool), typeof(BinauralPositionControl), new FrameworkPropertyMetadata(false));
        #endregion

        #region RightIsEnabled dependency property
        public bool RightIsEnabled
        {
            get { return (bool)GetValue(RightIsEnabledProperty); }
            set { SetValue(RightIsEnabledProperty, value); }
        }

        public static readonly DependencyProperty RightIsEnabledProperty =
            DependencyProperty.Register("RightIsEnabled", typeof(bool), typeof(BinauralPositionControl), new FrameworkPropertyMetadata(false));
        #endregion

        #region IsRightAvailable dependency property
        public bool IsRightAvailable
        {
            get { return (bool)GetValue(IsRightAvailableProperty); }
            set { SetValue(IsRightAvailableProperty, value); }
        }

        public static readonly DependencyProperty IsRightAvailableProperty =
            DependencyProperty.Register("IsRightAvailable", typeof(bool), typeof(BinauralPositionControl), new FrameworkPropertyMetadata(false));
        #endregion

        #region IsLeftAvailable dependency property
        public bool IsLeftAvailable
        {
            get { return (bool)GetValue(IsLeftAvailableProperty); }
            set { SetValue(IsLeftAvailableProperty, value); }
        }

        public static readonly DependencyProperty IsLeftAvailableProperty =
            DependencyProperty.Register("IsLeftAvailable", typeof(bool), typeof(BinauralPositionControl), new FrameworkPropertyMetadata(false));
        #endregion

        #region FillToThumb

        public bool FillToThumb
        {
            get { return (bool)GetValue(FillToThumbProperty); }
            set { SetValue(FillToThumbProperty, value); }
        }

        public static readonly DependencyProperty FillToThumbProperty =
            DependencyProperty.Register("FillToThumb", typeof(bool), typeof(BinauralPositionControl), new PropertyMetadata(false));
        #endregion

        #region IsSnapToTickEnabled

        public bool IsSnapToTickEnabled
        {
            get { return (bool)GetValue(IsSnapToTickEnabledProperty); }
            set { SetValue(IsSnapToTickEnabledProperty, value); }
        }

        public static readonly DependencyProperty IsSnapToTickEnabledProperty =
            DependencyProperty.Register("IsSnapToTickEnabled", typeof(bool), typeof(BinauralPositionControl), new PropertyMetadata(true));
        #endregion

        #region Event Properties
        #region LeftValue

        /// <summary>
        /// Left value, where NaN means no value. The control only reads this property: thumb moves
        /// are reported through LeftValueChanged, and the property changes only when the host sets
        /// it or its binding updates.
        /// </summary>
        public double LeftValue
        {
            get { return (double)GetValue(LeftValueProperty); }
            set { SetValue(LeftValueProperty, value); }
        }

        public static readonly DependencyProperty LeftValueProperty =
            DependencyProperty.Register("LeftValue", typeof(double), typeof(BinauralPositionControl), new FrameworkPropertyMetadata(double.NaN, (o, e) =>
            {
                // On every change, the label bar is redrawn when requested, and every tick's
                // tooltip-related properties are re-announced.
                BinauralPositionControl control = (BinauralPositionControl)o;
                if (control.UpdateLabelsWhenValueChanges) control._labelBar.InvalidateVisual();
                control.UpdateTooltips();
            }));
        #endregion

        #region RightValue

        public double RightValue
        {
            get { return (double)GetValue(RightValueProperty); }
            set { SetValue(RightValueProperty, value); }
        }

        public static readonly DependencyProperty RightValueProperty =
            DependencyProperty.Register("RightValue", typeof(double), typeof(BinauralPositionControl), new FrameworkPropertyMetadata(double.NaN, (o, e) =>
            {
                // Same refresh as for LeftValue, so the ticks and the label bar follow the right
                // value too.
                BinauralPositionControl control = (BinauralPositionControl)o;
                if (control.UpdateLabelsWhenValueChanges) control._labelBar.InvalidateVisual();
                control.UpdateTooltips();
            }));
        #endregion

        #region LeftValueChanged

        /// <summary>
        /// Command executed with the new left value, as a double, when the thumb moves the left
        /// side; while it is null the left side is never written.
        /// </summary>
        public ICommand LeftValueChanged
        {
            get { return (ICommand)GetValue(LeftValueChangedProperty); }
            set { SetValue(LeftValueChangedProperty, value); }
        }

        public static readonly DependencyProperty LeftValueChangedProperty =
            DependencyProperty.Register("LeftValueChanged", typeof(ICommand), typeof(BinauralPositionControl), new FrameworkPropertyMetadata(null, (o, e) =>
            {
                // Redraws the label bar when the command is swapped, but only if
                // UpdateLabelsWhenValueChanges is on.
                BinauralPositionControl control = (BinauralPositionControl)o;
                if (control.UpdateLabelsWhenValueChanges) control._labelBar.InvalidateVisual();
            }));
        #endregion

        #region RightValueChanged

        public ICommand RightValueChanged
        {
            get { return (ICommand)GetValue(RightValueChangedProperty); }
            set { SetValue(RightValueChangedProperty, value); }
        }

        public static readonly DependencyProperty RightValueChangedProperty =
            DependencyProperty.Register("RightValueChanged", typeof(ICommand), typeof(BinauralPositionControl), new FrameworkPropertyMetadata(null, (o, e) =>
            {
                BinauralPositionControl control = (BinauralPositionControl)o;
                if (control.UpdateLabelsWhenValueChanges) control._labelBar.InvalidateVisual();
            }));
        #endregion

        #region UpdateLabelsWhenValueChanges

        /// <summary>
        /// Off by default, in which case value and command changes leave the label bar's visual as
        /// it was.
        /// </summary>
        public bool UpdateLabelsWhenValueChanges
        {
            get { return (bool)GetValue(UpdateLabelsWhenValueChangesProperty); }
            set { SetValue(UpdateLabelsWhenValueChangesProperty, value); }
        }

        public static readonly DependencyProperty UpdateLabelsWhenValueChangesProperty =
            DependencyProperty.Register("UpdateLabelsWhenValueChanges", typeof(bool), typeof(BinauralPositionControl), new FrameworkPropertyMetadata(false));
        #endregion

        #region AdjustmentSequenceBeginsProperty
        /// <summary>
        /// Executed with a null parameter at most once at the start of each adjustment sequence;
        /// see BeginAdjustmentSequenceIfNecessary.
        /// </summary>
        public ICommand AdjustmentSequenceBegins
        {
            get { return (ICommand)this.GetValue(AdjustmentSequenceBeginsProperty); }
            set { this.SetValue(AdjustmentSequenceBeginsProperty, value); }
        }

        public static readonly DependencyProperty AdjustmentSequenceBeginsProperty =
            DependencyProperty.Register("AdjustmentSequenceBegins", typeof(ICommand), typeof(BinauralPositionControl), new FrameworkPropertyMetadata(null, null));
        #endregion

        #region AdjustmentSequenceEnds
        /// <summary>
        /// Executed with a null parameter once when an open adjustment sequence closes and no mouse
        /// capture is held.
        /// </summary>
        public ICommand AdjustmentSequenceEnds
        {
            get { return (ICommand)this.GetValue(AdjustmentSequenceEndsProperty); }
            set { this.SetValue(AdjustmentSequenceEndsProperty, value); }
        }

        public static readonly DependencyProperty AdjustmentSequenceEndsProperty =
            DependencyProperty.Register("AdjustmentSequenceEnds", typeof(ICommand), typeof(BinauralPositionControl), new FrameworkPropertyMetadata(null, null));
        #endregion

        #endregion

        #region Tick Management

        #region Ticks

        /// <summary>
        /// Tick values as doubles in ascending order; GetSurroundingTickValues and GetClosestTick
        /// rely on that order.
        /// </summary>
        private DoubleCollection _ticks;

        /// <summary>
        /// Rebuilds both tick collections from scratch and swaps them in whole through the setters,
        /// so bindings receive new instances and a notification. Each TickData holds its value and
        /// two position strings formatted with the invariant culture; pixel positions start at 0
        /// and are filled in by CalculateTickBarData. Example: Minimum 2 and Maximum 4 give ticks
        /// 2, 3 and 4, and tick 3 gets "3" as its zero-based string and "4" as its one-based
        /// string. A Maximum below Minimum yields empty collections.
        /// </summary>
        private void CreateTickCollections()
        {
            var newTicks = new DoubleCollection();
            var tickDataList = new List<TickData>();

            for (int i = this.Minimum; i <= this.Maximum; i++)
            {
                newTicks.Add(i);
                tickDataList.Add(new TickData
                {
                    TickValue = i,
                    TickPositionPix = 0,
                    ZeroBasedPositionString = i.ToString(CultureInfo.InvariantCulture),
                    OneBasedPositionString = (i + 1).ToString(CultureInfo.InvariantCulture),
                    ParentControl = this
                });
            }

            Ticks = newTicks;
            TickDataList = tickDataList;
        }

        public DoubleCollection Ticks
        {
            get
            {
                return _ticks;
            }
            set
            {
                _ticks = value;
                OnPropertyChanged("Ticks");
            }
        }

        #endregion

        #region TickDataList

        private List<TickData> _tickDataList;

        /// <summary>
        /// Holds one entry per tick in the same order as Ticks; TickDataUnderThumb also uses it as
        /// an index-addressed list.
        /// </summary>
        public List<TickData> TickDataList
        {
            get
            {
                return _tickDataList;
            }
            set
            {
                _tickDataList = value;
                OnPropertyChanged("TickDataList");
            }
        }
        #endregion

        #region TickDataUnderThumb
        /// <summary>
        /// Truncates the slider value and uses the result as an index into TickDataList, not as a
        /// tick value, so a value of 2.7 reads index 2. An index outside the list gives null.
        /// Re-announced whenever the thumb moves, is entered or a side value changes.
        /// </summary>
        public TickData TickDataUnderThumb
        {
            get
            {
                int idx = (int)_slider.Value;
                if (idx < 0 || idx >= this.TickDataList.Count)
                    return null;
                return this.TickDataList[idx];
            }
        }
        #endregion

        #region TickBarWidth
        /// <summary>
        /// These layout figures are set only by CalculateTickBarData. Their plain setters raise
        /// nothing, so FireOnDimensionsChanged announces them afterwards.
        /// </summary>
        public double TickBarWidth { get; set; }
        #endregion

        #region TickBarHeight
        public double TickBarHeight { get; set; }
        #endregion

        public double TickBarWidthIncludingReservedSpace { get; set; }

        public double TickBarHeightIncludingReservedSpace { get; set; }

        public double SpaceBetweenTickMarks { get; set; }

        /// <summary>
        /// Extra pixels along the axis that are not counted in TickBarWidth or TickBarHeight. Each
        /// tick's hit area in TickMarkValueDirectlyUnderMouse is this long, and
        /// ConvertValueToLengthAlongAxis shifts by half of it.
        /// </summary>
        public double ReservedSpace { get; set; }

        /// <summary>
        /// Rounded rectangle over the whole bar including reserved space, with corners rounded by
        /// ThumbRadius, built afresh on every read.
        /// </summary>
        public System.Windows.Media.Geometry ClipRectForFillRegion
        {
            get
            {
                return new RectangleGeometry(new Rect(0, 0, this.TickBarWidthIncludingReservedSpace, this.TickBarHeightIncludingReservedSpace), this.ThumbRadius, this.ThumbRadius);
            }
        }

        /// <summary>
        /// Called with the measured bar size to derive tick spacing and the pixel position of every
        /// tick, then to announce every layout-dependent property. Reserved space is subtracted
        /// only along the slider's axis. Example: horizontal, width 220, reserved 20 and ticks 0 to
        /// 10 give a TickBarWidth of 200 and eleven ticks spaced 200 / 10 = 20 apart, so tick 3
        /// lands at 60, or at 140 when reversed.
        /// </summary>
        internal void CalculateTickBarData(double actualTickBarWidth, double actualTickBarHeight, double reservedSpace)
        {
            this.ReservedSpace = reservedSpace;

            // ReservedSpace is stored before this check, so it is kept even when there are no
            // ticks yet; the other layout figures are not updated in that case.
            if (this.TickDataList == null) return;

            this.TickBarWidthIncludingReservedSpace = actualTickBarWidth;
            this.TickBarHeightIncludingReservedSpace = actualTickBarHeight;

            this.TickBarWidth = this.Orientation == System.Windows.Controls.Orientation.Horizontal ? actualTickBarWidth - this.ReservedSpace : actualTickBarWidth;
            this.TickBarHeight = this.Orientation == System.Windows.Controls.Orientation.Vertical ? actualTickBarHeight - this.ReservedSpace : actualTickBarHeight;

            // A single tick, or none, has no gaps, and this branch also avoids dividing by zero.
            if (this.TickDataList.Count <= 1)
            {
                this.SpaceBetweenTickMarks = 0;
            }
            else
            {
                this.SpaceBetweenTickMarks = this.Orientation == System.Windows.Controls.Orientation.Horizontal ? this.TickBarWidth / (this.TickDataList.Count - 1) : this.TickBarHeight / (this.TickDataList.Count - 1);
            }

            // Positions depend on Orientation and IsDirectionReversed as they are at this moment,
            // so a later change to either needs another call here.
            foreach (TickData tick in this.TickDataList)
            {
                tick.TickPositionPix = this.ConvertValueToPixels(tick.TickValue);
            }

            // Computed properties such as the clip rectangle and the tooltip hit areas are read by
            // bindings, so they are announced together after all values are updated.
            this.FireOnDimensionsChanged();
        }

        private void FireOnDimensionsChanged()
        {
            OnPropertyChanged("TickBarWidth");
            OnPropertyChanged("TickBarHeight");
            OnPropertyChanged("TickBarWidthIncludingReservedSpace");
            OnPropertyChanged("TickBarHeightIncludingReservedSpace");
            OnPropertyChanged("ClipRectForFillRegion");
            OnPropertyChanged("TickDataList");
            OnPropertyChanged("ReservedSpace");
            OnPropertyChanged("FillToThumb");
            OnPropertyChanged("TooltipHitTestAreaWidth");
            OnPropertyChanged("TooltipHitTestAreaHeight");
            OnPropertyChanged("TooltipHitTestAreaTranslationX");
            OnPropertyChanged("TooltipHitTestAreaTranslationY");
        }

        /// <summary>
        /// Maps a value linearly onto the tick bar length, which excludes reserved space, measured
        /// from the start of the axis. The offset is mirrored when the slider is horizontal and
        /// reversed, or vertical and not reversed, so by default a vertical slider puts Minimum at
        /// the bottom. Example: Minimum 0, Maximum 10, length 200 and value 3 give 60 horizontally
        /// and 140 vertically.
        /// </summary>
        internal double ConvertValueToPixels(double value)
        {
            if (this.TickDataList == null) return 0;

            double tickBarLength = this.Orientation == System.Windows.Controls.Orientation.Horizontal ? this.TickBarWidth : this.TickBarHeight;

            double offset = (value - this.Minimum) / (this.Maximum - this.Minimum) * tickBarLength;

            if (this.Orientation == System.Windows.Controls.Orientation.Horizontal && this.IsDirectionReversed ||
                this.Orientation == System.Windows.Controls.Orientation.Vertical && !this.IsDirectionReversed)
            {
                offset = tickBarLength - offset;
            }

            return offset;
        }

        /// <summary>
        /// Uses the same linear mapping but never mirrors it and shifts the result by half the
        /// reserved space. Example: value 3 on a range of 0 to 10 with length 200 and reserved
        /// space 20 gives 60 + 10 = 70.
        /// </summary>
        internal double ConvertValueToLengthAlongAxis(double value)
        {
            if (this.TickDataList == null) return 0;

            double tickBarLength = this.Orientation == System.Windows.Controls.Orientation.Horizontal ? this.TickBarWidth : this.TickBarHeight;

            return (value - this.Minimum) / (this.Maximum - this.Minimum) * tickBarLength + this.ReservedSpace / 2;
        }

        #endregion

        #region Tooltips
        /// <summary>
        /// Along the axis the hit area spans one tick gap; across the axis it spans one thumb
        /// diameter.
        /// </summary>
        public double TooltipHitTestAreaWidth
        {
            get
            {
                return (this.Orientation == System.Windows.Controls.Orientation.Horizontal) ? this.SpaceBetweenTickMarks : this.ThumbDiameter;
            }
        }

        public double TooltipHitTestAreaHeight
        {
            get
            {
                return (this.Orientation == System.Windows.Controls.Orientation.Vertical) ? this.SpaceBetweenTickMarks : this.ThumbDiameter;
            }
        }

        /// <summary>
        /// Centres the hit area on the thumb by shifting it back half a gap and forward one radius.
        /// Example: a gap of 40 with diameter 20 gives -20 + 10 = -10, and a gap of 20 gives 0.
        /// </summary>
        public double TooltipHitTestAreaTranslationX
        {
            get
            {
                return (this.Orientation == System.Windows.Controls.Orientation.Horizontal) ? -this.TooltipHitTestAreaWidth / 2 + this.ThumbDiameter / 2 : 0;
            }
        }

        /// <summary>
        /// Same centring for the vertical axis; for a horizontal slider there is no vertical shift.
        /// </summary>
        public double TooltipHitTestAreaTranslationY
        {
            get
            {
                return (this.Orientation == System.Windows.Controls.Orientation.Vertical) ? -this.TooltipHitTestAreaHeight / 2 + this.ThumbDiameter / 2 : 0;
            }
        }
        #endregion

        #region TooltipTemplate
        private DataTemplate _tooltipTemplate;
        /// <summary>
        /// Falls back to the _defaultTooltipContentTemplate entry in this control's own Resources
        /// when no template has been assigned; assigning null restores that fallback.
        /// </summary>
        public DataTemplate TooltipTemplate
        {
            get
            {
                if (_tooltipTemplate != null)
                    return _tooltipTemplate;
                else
                    return (DataTemplate)this.Resources["_defaultTooltipContentTemplate"];
            }
            set
            {
                _tooltipTemplate = value;
                OnPropertyChanged("TooltipTemplate");
            }
        }

        #region ToolTipBase dependency property
        public string ToolTipBase
        {
            get { return (string)GetValue(ToolTipBaseProperty); }
            set { SetValue(ToolTipBaseProperty, value); }
        }
        public static readonly DependencyProperty ToolTipBaseProperty =
            DependencyProperty.Register("ToolTipBase", typeof(string), typeof(BinauralPositionControl), new PropertyMetadata(""));
        #endregion

        #region ToolTipPositionPrefix dependency property
        public string ToolTipPositionPrefix
        {
            get { return (string)GetValue(ToolTipPositionPrefixProperty); }
            set { SetValue(ToolTipPositionPrefixProperty, value); }
        }
        public static readonly DependencyProperty ToolTipPositionPrefixProperty =
            DependencyProperty.Register("ToolTipPositionPrefix", typeof(string), typeof(BinauralPositionControl), new PropertyMetadata(""));
        #endregion

        #region PositionToLabelConverterFunc dependency property
        public Func<Side, double, string> PositionToLabelConverterFunc
        {
            get { return (Func<Side, double, string>)GetValue(PositionToLabelConverterFuncProperty); }
            set { SetValue(PositionToLabelConverterFuncProperty, value); }
        }
        public static readonly DependencyProperty PositionToLabelConverterFuncProperty =
            DependencyProperty.Register("PositionToLabelConverterFunc", typeof(Func<Side, double, string>), typeof(BinauralPositionControl));
        #endregion

        #region PositionToTooltipTextConverterFunc dependency property
        public Func<double, string> PositionToTooltipTextConverterFunc
        {
            get { return (Func<double, string>)GetValue(PositionToTooltipTextConverterFuncProperty); }
            set { SetValue(PositionToTooltipTextConverterFuncProperty, value); }
        }
        public static readonly DependencyProperty PositionToTooltipTextConverterFuncProperty =
            DependencyProperty.Register("PositionToTooltipTextConverterFunc", typeof(Func<double, string>), typeof(BinauralPositionControl));
        #endregion

        /// <summary>
        /// Re-announces the tick under the thumb and asks every tick to re-raise its tooltip text
        /// and side-visibility properties, so their bindings re-read them after LeftValue or
        /// RightValue changes. Expects TickDataList to be non-null, which holds once the
        /// constructor has built it.
        /// </summary>
        private void UpdateTooltips()
        {
            this.OnPropertyChanged("TickDataUnderThumb");
            foreach (var tick in this.TickDataList)
            {
                tick.OnPropertyChanged("PositionTooltipTextOneBased");
                tick.OnPropertyChanged("PositionTooltipTextZeroBased");
                tick.OnPropertyChanged("ShowBinaural");
                tick.OnPropertyChanged("ShowRight");
                tick.OnPropertyChanged("ShowLeft");
            }
        }
        #endregion

        // ***********************************************************
        // LIVEBAR
        // ***********************************************************
        public static readonly DependencyProperty InLiveBarViewProperty = DependencyProperty.Register("InLiveBarView", typeof(bool), typeof(BinauralPositionControl), new PropertyMetadata(false));
        public bool InLiveBarView
        {
            get { return (bool)GetValue(InLiveBarViewProperty); }
            set { SetValue(InLiveBarViewProperty, value); }
        }

        public static readonly DependencyProperty LeftLiveBarValueProperty = DependencyProperty.Register("LeftLiveBarValue", typeof(double), typeof(BinauralPositionControl), new PropertyMetadata(0.0));
        public double LeftLiveBarValue
        {
            get { return (double)GetValue(LeftLiveBarValueProperty); }
            set { SetValue(LeftLiveBarValueProperty, value); }
        }

        public static readonly DependencyProperty RightLiveBarValueProperty = DependencyProperty.Register("RightLiveBarValue", typeof(double), typeof(BinauralPositionControl), new PropertyMetadata(0.0));
        public double RightLiveBarValue
        {
            get { return (double)GetValue(RightLiveBarValueProperty); }
            set { SetValue(RightLiveBarValueProperty, value); }
        }


        // ***********************************************************
        // EVENT HANDLERS
        // ***********************************************************

        private void OnThumb_MouseEnter(object sender, MouseEventArgs e)
        {
            // Refreshes the tick-under-thumb binding as the pointer reaches the thumb.
            this.OnPropertyChanged("TickDataUnderThumb");
            // If the button is already down as the pointer enters, a synthetic MouseLeftButtonDown
            // using the original mouse device and timestamp is raised on the Thumb, so it starts
            // dragging as if it had been pressed directly.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                MouseButtonEventArgs newEvent = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left);
                newEvent.RoutedEvent = Control.MouseLeftButtonDownEvent;
                (sender as Thumb)?.RaiseEvent(newEvent);
            }
        }

        private void OnSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Ignores the change made by OnLoaded, so the initial sync fires no commands; every
            // other value change reported by the slider goes through ProcessNewThumbPosition.
            if (_inOnLoaded)
                return;
            // Writing back the value the slider already holds raises no further ValueChanged,
            // because the value does not change.
            _slider.Value = e.NewValue;
            ProcessNewThumbPosition();
        }

        #region TickMark functionality

        #region LabelBar support


        #region CurrentTick dependency property
        public double CurrentTickUnderThumb
        {
            get { return (double)GetValue(CurrentTickUnderThumbProperty); }
            set { SetValue(CurrentTickUnderThumbProperty, value); }
        }
        public static readonly DependencyProperty CurrentTickUnderThumbProperty =
            DependencyProperty.Register("CurrentTickUnderThumb", typeof(double), typeof(BinauralPositionControl), new PropertyMetadata(double.NaN));

        #endregion

        #endregion


        /// <summary>
        /// Locates a position within the ascending Ticks. Returns true only when the position lies
        /// strictly between two ticks, with belowVal and aboveVal set to them. Returns false with
        /// idxDirectHit set when the position equals a tick, and false with outOfRange set when it
        /// lies below the first tick or above the last. Example: for ticks 0 to 4 and position 2.5,
        /// belowVal steps through 1 and 2, and the scan stops with aboveVal 3.
        /// </summary>
        private bool GetSurroundingTickValues(double position, out double aboveVal, out double belowVal, out int idxDirectHit, out bool outOfRange)
        {
            outOfRange = false;
            idxDirectHit = -1;
            try
            {
                // Starts from the outer ends; an empty or null Ticks throws here and ends in the
                // NaN, out-of-range result below.
                aboveVal = this.Ticks[this.Ticks.Count - 1];
                belowVal = this.Ticks[0];
                if (position < belowVal || position > aboveVal)
                {
                    outOfRange = true;
                    return false;
                }

                if (position == belowVal)
                {
                    idxDirectHit = 0;
                    return false;
                }

                if (position == aboveVal)
                {
                    idxDirectHit = this.Ticks.Count - 1;
                    return false;
                }
                // With just two ticks, any position equal to neither lies between them, and the
                // outer ends already hold the answer.
                if (this.Ticks.Count == 2)
                    return true;

                for (int i = 1; i < this.Ticks.Count; i++)
                {
                    if (this.Ticks[i] == position)
                    {
                        idxDirectHit = i;
                        return false;
                    }
                    if (this.Ticks[i] > position)
                    {
                        aboveVal = this.Ticks[i];
                        return true;
                    }
                    belowVal = this.Ticks[i];
                }
            }
            catch
            {
            }
            // Reached after an exception or when the scan finds nothing; both bounds become NaN
            // and the result counts as out of range.
            outOfRange = true;
            aboveVal = double.NaN;
            belowVal = double.NaN;

            return false;
        }


        /// <summary>
        /// Linear scan for the tick at the least distance. On a tie the earlier, lower tick wins,
        /// because only a strictly smaller distance replaces the best so far. Example: 2.5 among
        /// ticks 0 to 4 gives 2. Returns NaN when Ticks is null or empty.
        /// </summary>
        private double GetClosestTick(double position)
        {
            if (this.Ticks == null)
                return double.NaN;

            double minDist = double.MaxValue;
            double closestTick = double.NaN;
            foreach(var value in this.Ticks)
            {
                var dist = Math.Abs(value - position);
                if(dist < minDist)
                {
                    minDist = dist;
                    closestTick = value;
                }
            }

            return closestTick;
        }
        /// <summary>
        /// Runs when mouse capture ends: snaps both sides to the tick closest to where the thumb
        /// was released, subject to the usual per-side checks.
        /// </summary>
        private void ProcessFinalPlacement()
        {
            var closestTick = this.GetClosestTick(_slider.Value);
            if (!double.IsNaN(closestTick))
            {
                this.SetValueIfSideIsCurrentAndEnabled(Side.Left, closestTick);
                this.SetValueIfSideIsCurrentAndEnabled(Side.Right, closestTick);
            }
        }
        /// <summary>
        /// Turns a thumb position into side updates. When both sides are active and disagree, both
        /// are set to the nearest tick so that they move together from then on. Otherwise, while
        /// the thumb is between ticks, each side follows it one tick boundary at a time, and on an
        /// exact hit each side jumps to the thumb's value; an out-of-range position changes
        /// nothing.
        /// </summary>
        private void ProcessNewThumbPosition()
        {
            OnPropertyChanged("TickDataUnderThumb");
            // A side counts only when it is enabled, wired up through SideSupported and current.
            // SetValueIfSideIsCurrentAndEnabled applies the same tests, plus its command and
            // inequality checks.
            bool leftSupported = LeftIsEnabled && SideSupported.IsSideIncluded(Side.Left) && CurrentSide.IsSideIncluded(Side.Left);
            bool rightSupported = RightIsEnabled && SideSupported.IsSideIncluded(Side.Right) && CurrentSide.IsSideIncluded(Side.Right);

            int count = 0;
            if (leftSupported) count++;
            if (rightSupported) count++;
            // Example: LeftValue 2, RightValue 5 and the thumb at 3.4 set both sides to 3, where
            // each side's own checks allow it, and the method stops there.
            if (count == 2 && this.LeftValue != this.RightValue)
            {
                double closest = GetClosestTick(_slider.Value);
                if (!double.IsNaN(closest))
                {
                    SetValueIfSideIsCurrentAndEnabled(Side.Left, closest);
                    SetValueIfSideIsCurrentAndEnabled(Side.Right, closest);
                }
                return;
            }


            double above, below;
            int idxDirectHit;
            bool outOfRange;
            // Between two ticks, a side already on one of the bounding ticks is left alone, and a
            // side further away is pulled to the nearer bounding tick. Example: with the thumb at
            // 2.5 between 2 and 3, a LeftValue of 1 becomes 2 and a LeftValue of 5 becomes 3. A
            // NaN value fails every comparison and is not changed.
            if (GetSurroundingTickValues(_slider.Value, out above, out below, out idxDirectHit, out outOfRange))
            {
                if (this.LeftValue != above && this.LeftValue != below)
                {
                    if (this.LeftValue < below)
                        SetValueIfSideIsCurrentAndEnabled(Side.Left, below);
                    else if (this.LeftValue > above)
                        SetValueIfSideIsCurrentAndEnabled(Side.Left, above);
                }

                if (this.RightValue != above && this.RightValue != below)
                {
                    if (this.RightValue < below)
                        SetValueIfSideIsCurrentAndEnabled(Side.Right, below);
                    else if (this.RightValue > above)
                        SetValueIfSideIsCurrentAndEnabled(Side.Right, above);
                }
            }
            else
            {
                // On an exact hit the slider value is a tick value, and so the whole number that
                // SetValueIfSideIsCurrentAndEnabled demands.
                if (idxDirectHit >= 0)
                {
                    SetValueIfSideIsCurrentAndEnabled(Side.Left, _slider.Value);
                    SetValueIfSideIsCurrentAndEnabled(Side.Right, _slider.Value);
                }
            }
        }

        /// <summary>
        /// Executes the side's value-changed command when the side is current, wired up, enabled,
        /// has a command and would actually change. Any call that issues a command first opens an
        /// adjustment sequence. When no drag holds capture, closing the sequence is posted to the
        /// dispatcher at Background priority rather than done inside this call.
        /// </summary>
        private void SetValueIfSideIsCurrentAndEnabled(Side side, double newValue)
        {
            // Accepts whole numbers only: 2.5 throws InvalidOperationException, and so does NaN,
            // whose difference is NaN. Callers therefore pass tick values or exact hits and check
            // for NaN first.
            if (newValue - (int)newValue != 0)
            {
                throw new InvalidOperationException("");
            }
            // NaN marks "no change" for each side in the steps below.
            double newLeft = double.NaN;
            double newRight = double.NaN;

            switch (side)
            {
                case Side.Left:
                    if (CurrentSide.IsSideIncluded(Side.Left) && SideSupported.IsSideIncluded(Side.Left) && this.LeftIsEnabled && this.LeftValueChanged != null && this.LeftValue != newValue)
                    {
                        newLeft = newValue;
                    }
                    break;

                case Side.Right:
                    if (CurrentSide.IsSideIncluded(Side.Right) && SideSupported.IsSideIncluded(Side.Right) && this.RightIsEnabled && this.RightValueChanged != null && this.RightValue != newValue)
                    {
                        newRight = newValue;
                    }
                    break;
            }

            if (!double.IsNaN(newLeft) || !double.IsNaN(newRight))
            {
                this.BeginAdjustmentSequenceIfNecessary();
                if (!double.IsNaN(newLeft))
                {
                    this.LeftValueChanged.Execute(newLeft);
                }
                if (!double.IsNaN(newRight))
                {
                    this.RightValueChanged.Execute(newRight);
                }
                // During a drag HasCapture is true and the sequence stays open until
                // OnLayoutRoot_LostMouseCapture closes it.
                if (!this.HasCapture)
                    this.Dispatcher.BeginInvoke(new Action(EndAdjustmentSequenceIfNecessary), DispatcherPriority.Background, new object[] { });
            }
        }

        #region HasCapture dependency property
        /// <summary>
        /// True between the layout root gaining and losing mouse capture; it keeps the adjustment
        /// sequence open across a drag.
        /// </summary>
        public bool HasCapture
        {
            get { return (bool)GetValue(HasCaptureProperty); }
            set { SetValue(HasCaptureProperty, value); }
        }

        public static readonly DependencyProperty HasCaptureProperty =
            DependencyProperty.Register("HasCapture", typeof(bool), typeof(BinauralPositionControl), new PropertyMetadata(false));
        #endregion

        /// <summary>
        /// Start of a drag: opens the adjustment sequence and jumps the thumb to the tick whose hit
        /// area is under the pointer, with no buffer. Setting the slider value then goes through
        /// OnSlider_ValueChanged like any other move.
        /// </summary>
        private void OnLayoutRoot_GotMouseCapture(object sender, MouseEventArgs e)
        {
            this.HasCapture = true;
            this.BeginAdjustmentSequenceIfNecessary();
            double tickUnderMouse = this.TickMarkValueDirectlyUnderMouse(0);
            if (!double.IsNaN(tickUnderMouse))
            {
                _slider.Value = tickUnderMouse;
            }
        }

        private void OnLayoutRoot_LostMouseCapture(object sender, MouseEventArgs e)
        {
            // Order matters: final placement runs while HasCapture is still true, so any command
            // it executes posts no end of its own. HasCapture is then cleared so that
            // EndAdjustmentSequenceIfNecessary can close the sequence once.
            this.ProcessFinalPlacement();
            this.HasCapture = false;
            this.EndAdjustmentSequenceIfNecessary();
        }
        /// <summary>
        /// The flag makes repeated calls during one drag or one burst of changes raise
        /// AdjustmentSequenceBegins only once; it is set even when no command is bound.
        /// </summary>
        private void BeginAdjustmentSequenceIfNecessary()
        {
            if (!_insideAdjustmentSequence)
            {
                _insideAdjustmentSequence = true;
                if (this.AdjustmentSequenceBegins != null)
                {
                    this.AdjustmentSequenceBegins.Execute(null);
                }
            }
        }

        /// <summary>
        /// Does nothing while capture is held or when no sequence is open. So when both the posted
        /// call from SetValueIfSideIsCurrentAndEnabled and the direct call on capture loss run,
        /// only the first raises AdjustmentSequenceEnds.
        /// </summary>
        private void EndAdjustmentSequenceIfNecessary()
        {
            if (_insideAdjustmentSequence && !HasCapture)
            {
                _insideAdjustmentSequence = false;
                if (this.AdjustmentSequenceEnds != null)
                {
                    this.AdjustmentSequenceEnds.Execute(null);
                }
            }
        }

        /// <summary>
        /// Finds the tick whose hit area contains the pointer's coordinate along the axis, measured
        /// relative to the slider. Each area starts at the tick's pixel position and is
        /// ReservedSpace long, narrowed by the buffer at both ends. Example: a tick at 60 with
        /// reserved space 20 gives 60..80 with buffer 0 and 64..76 with buffer 4. Where areas
        /// touch, the first matching tick in list order wins; returns NaN when none matches or an
        /// exception occurs.
        /// </summary>
        private double TickMarkValueDirectlyUnderMouse(double bufferToIgnore)
        {
            // Clamps the buffer to the range 0 to ReservedSpace/2, so an area never gets a
            // negative length.
            bufferToIgnore = Math.Max(0, Math.Min(bufferToIgnore, this.ReservedSpace / 2));
            try
            {
                var mousePositionPix = Mouse.GetPosition(this._slider);
                var mouseInPixesAlongAxis = this.Orientation == System.Windows.Controls.Orientation.Horizontal ? mousePositionPix.X : mousePositionPix.Y;
                foreach (var tick in this.TickDataList)
                {
                    var beginOfArea = tick.TickPositionPix + bufferToIgnore;
                    var endOfArea = beginOfArea + this.ReservedSpace - bufferToIgnore * 2;
                    if (mouseInPixesAlongAxis >= beginOfArea && mouseInPixesAlongAxis <= endOfArea)
                        return tick.TickValue;
                }
            }
            catch
            {
            }
            return double.NaN;
        }

        /// <summary>
        /// Set between the begin and end commands, and shared by the capture handlers and
        /// SetValueIfSideIsCurrentAndEnabled.
        /// </summary>
        bool _insideAdjustmentSequence = false;
        #endregion
    }
}
