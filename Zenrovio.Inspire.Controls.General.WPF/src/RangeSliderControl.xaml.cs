/*
 * A vertical tick slider: the DualSliderTickData list in UpperTicks sets the slider range, the
 * current tick and each tick's Selected flag, while RangeSliderTickBar draws the tick lines.
 * Assigning UpperTicks rebuilds state through CalculateTickInfo; moving the slider swaps the
 * current tick and runs UpperValueChangedCommand, either queued on the dispatcher or, for
 * SelectOnDragReleaseOnly ticks, when the thumb drag ends. Layout properties raise PropertyChanged
 * for derived sizes and the shaded bar position.
 */
using Zenrovio.Shared.Controls.WPF;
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
	/// Interaction logic for RangeSliderControl.xaml
	/// </summary>
	public partial class RangeSliderControl : System.Windows.Controls.UserControl, INotifyPropertyChanged
	{
		public RangeSliderControl()
		{
			// With no PropertyChanged handler attached yet, this sends nothing, so UpperSlider is
			// not read before InitializeComponent creates it.
			this.CalcUIElements();
			this.InitializeComponent();
			this.Loaded += RangeSliderControl_Loaded;
		}

        /// <summary>
        /// ShadedBarY reads UpperSlider.ActualHeight, which is known only after layout, so the
        /// shaded bar values are announced again on load.
        /// </summary>
        private void RangeSliderControl_Loaded(object sender, RoutedEventArgs e)
        {
			OnPropertyChanged(nameof(this.ShadedBarHeight));
			OnPropertyChanged(nameof(this.ShadedBarY));
		}

		#region INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;

		public void OnPropertyChanged(string property)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(property));
		}
		#endregion INotifyPropertyChanged

		public List<DualSliderTickData> UpperTicks
		{
			get
			{
				return (List<DualSliderTickData>)GetValue(UpperTicksProperty);
			}
			set
			{
				SetValue(UpperTicksProperty, value);
			}
		}

		/// <summary>
		/// The callback runs only when a different list is assigned; changing items inside the same
		/// list does not recalculate.
		/// </summary>
		public static readonly DependencyProperty UpperTicksProperty =
			 DependencyProperty.Register("UpperTicks", typeof(List<DualSliderTickData>), typeof(RangeSliderControl),
				 new PropertyMetadata((o, e) => (o as RangeSliderControl).CalculateTickInfo()));

		private DualSliderTickData _currentTickUpper;
		public DualSliderTickData CurrentTickUpper
		{
			get { return _currentTickUpper; }
			set
			{
				_currentTickUpper = value;
				OnPropertyChanged("CurrentTickUpper");
			}
		}

		public Func<double, bool> UseAlternateTickMarkPredicateUpper
		{
			get { return HasAltTick_Upper; }
		}

		/// <summary>
		/// Positions count from the top: with five ticks UpperMaximum is 4, so position 4 reads
		/// UpperTicks[0] and position 0 reads UpperTicks[4].
		/// </summary>
		private bool HasAltTick_Upper(double pos)
		{
			if (this.UpperTicks != null)
			{
				int index = (Int32)(this.UpperMaximum - pos);
				return (this.UpperTicks[index]).UseAlternateTickTemplate;
			}
			return false;
		}

		public double UpperMaximum { get; private set; }

		/// <summary>
		/// The first Selected tick becomes current, else the first tick, and the slider moves to
		/// its index; a null or empty list clears the current tick and hides the slider while
		/// keeping its layout space.
		/// </summary>
		private void CalculateTickInfo()
		{
			if (this.UpperTicks != null && this.UpperTicks.Count > 0)
			{
				this.UpperMaximum = this.UpperTicks.Count -1;
				this.CurrentTickUpper = this.UpperTicks.FirstOrDefault(t => t.Selected);

				if (this.CurrentTickUpper == null)
				{
					this.CurrentTickUpper = this.UpperTicks[0];
				}

				// A changed Value raises ValueChanged, so UpperSlider_ValueChanged runs here and
				// may execute UpperValueChangedCommand.
				this.UpperSlider.Value = this.UpperTicks.IndexOf(this.CurrentTickUpper);

				this.UpperSlider.Visibility = Visibility.Visible;
			}
			else
			{
				this.CurrentTickUpper = null;
				this.UpperMaximum = 0;
				this.UpperSlider.Value = 0;

				this.UpperSlider.Visibility = Visibility.Hidden;
			}
			this.UpperSlider.Minimum = 0;
			this.UpperSlider.Maximum = UpperMaximum;

			OnPropertyChanged(nameof(this.UpperSliderHeight));

			// Cleared after that programmatic move so a later DragCompleted does not count it as a
			// drag change.
			_upperValueChanged = false;

			OnPropertyChanged(nameof(this.ShadedBarHeight));
			OnPropertyChanged(nameof(this.ShadedBarY));
		}

		public double ThumbHeight
		{
			get { return (double)GetValue(ThumbHeightProperty); }
			set { SetValue(ThumbHeightProperty, value); }
		}

		/// <summary>
		/// Fixed sizes, not dependency properties, so they never raise change notifications.
		/// </summary>
		public double ThumbCircleDiameter { get { return 22; } }

		public double ThumbWidth { get { return 34; } }

		/// <summary>
		/// The space in between tick marks
		/// </summary>
		public double GapBetweenTicks
		{
			get { return (double)GetValue(GapBetweenTicksProperty); }
			set { SetValue(GapBetweenTicksProperty, value); }
		}

		public static readonly DependencyProperty ThumbHeightProperty =
			DependencyProperty.Register(nameof(ThumbHeight), typeof(double), typeof(RangeSliderControl),
				new PropertyMetadata(74.0, (o, e) => (o as RangeSliderControl).CalcUIElements()));

		public static readonly DependencyProperty GapBetweenTicksProperty =
			DependencyProperty.Register(nameof(GapBetweenTicks), typeof(double), typeof(RangeSliderControl),
				new PropertyMetadata(12.0, (o, e) => (o as RangeSliderControl).CalcUIElements()));

		/// <summary>
		/// number of Ticks BELOW the lowest range tick
		/// </summary>
		public double LowerRangeTicks
		{
			get { return (double)GetValue(LowerRangeTicksProperty); }
			set { SetValue(LowerRangeTicksProperty, value); }
		}

		/// <summary>
		/// OnRender compares this with a loop counter, so 2.5 draws two extra ticks.
		/// </summary>
		public static readonly DependencyProperty LowerRangeTicksProperty =
			DependencyProperty.Register(nameof(LowerRangeTicks), typeof(double), typeof(RangeSliderControl),
				new PropertyMetadata(5.0, (o, e) => (o as RangeSliderControl).CalcUIElements()));
		
		/// <summary>
		/// Width of each tick
		/// </summary>
		public double TickMarkWidth
		{
			get { return (double)GetValue(TickMarkWidthProperty); }
			set { SetValue(TickMarkWidthProperty, value); }
		}

		public static readonly DependencyProperty TickMarkWidthProperty =
			DependencyProperty.Register(nameof(TickMarkWidth), typeof(double), typeof(RangeSliderControl),
				new PropertyMetadata(22.0, (o, e) => (o as RangeSliderControl).CalcUIElements()));

		/// <summary>
		/// Thickness of the outer border
		/// </summary>
		public double OuterBorderThickness
		{
			get { return (double)GetValue(OuterBorderThicknessProperty); }
			set { SetValue(OuterBorderThicknessProperty, value); }
		}

		public static readonly DependencyProperty OuterBorderThicknessProperty =
			DependencyProperty.Register(nameof(OuterBorderThickness), typeof(double), typeof(RangeSliderControl),
				new PropertyMetadata(0.0));
		/// <summary>
		/// Mirror the ticks on the upper side (helps with binaural slider)
		/// </summary>
		public bool UseMirrorOnUpperSide
		{
			get { return (bool)GetValue(UseMirrorOnUpperSideProperty); }
			set { SetValue(UseMirrorOnUpperSideProperty, value); }
		}

		public static readonly DependencyProperty UseMirrorOnUpperSideProperty =
			DependencyProperty.Register(nameof(UseMirrorOnUpperSide), typeof(bool), typeof(RangeSliderControl),
				new PropertyMetadata(true));

		/// <summary>
		/// One gap per step plus the thumb: five ticks, gap 12 and thumb 74 give 4 * 12 + 74 = 122.
		/// </summary>
		public double UpperSliderHeight { get { return (UpperMaximum) * GapBetweenTicks + ThumbHeight; } }

		private void CalcUIElements()
		{
			OnPropertyChanged(nameof(UpperSliderHeight));
			OnPropertyChanged(nameof(this.ShadedBarHeight));
			OnPropertyChanged(nameof(this.ShadedBarY));
		}

		/// <summary>
		/// command to execute when the upper slider value changes
		/// The only parameter provided with the command is the DualSliderTickData for the tick selected
		/// </summary>
		public ICommand UpperValueChangedCommand
		{
			get { return (ICommand)GetValue(UpperValueChangedCommandProperty); }
			set { SetValue(UpperValueChangedCommandProperty, value); }
		}

		public static readonly DependencyProperty UpperValueChangedCommandProperty =
			DependencyProperty.Register("UpperValueChangedCommand", typeof(ICommand), typeof(RangeSliderControl), new PropertyMetadata(null));

		/// <summary>
		/// Does nothing until CalculateTickInfo has set a current tick; then the old tick is
		/// deselected and the tick at the truncated slider value becomes current and Selected.
		/// </summary>
		private void UpperSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (this.UpperTicks != null && this.CurrentTickUpper != null)
			{
				this.CurrentTickUpper.Selected = false;
				_upperValueChanged = true;

				Slider slider = sender as Slider;
				this.CurrentTickUpper = UpperTicks[(Int32)slider.Value];
				this.CurrentTickUpper.Selected = true;
				
				// Runs now unless this tick is SelectOnDragReleaseOnly and a thumb drag is in
				// progress; that case waits for UpperThumb_DragCompleted.
				if (!this.CurrentTickUpper.SelectOnDragReleaseOnly || !_upperDragStarted)
				{
					if (UpperValueChangedCommand != null)
					{
						// The lambda reads CurrentTickUpper when it runs, so quick successive
						// changes each pass the latest tick.
						Application.Current.Dispatcher.BeginInvoke(new Action(() =>
						{
							UpperValueChangedCommand.Execute(CurrentTickUpper);
						}));
					}
				}

				OnPropertyChanged(nameof(this.ShadedBarHeight));
				OnPropertyChanged(nameof(this.ShadedBarY));
			}
		}

		private bool _upperValueChanged;
		private bool _upperDragStarted;
		private int? _upperDragStartValue;

		/// <summary>
		/// Lets UpperSlider_ValueChanged hold back the command for SelectOnDragReleaseOnly ticks
		/// while dragging.
		/// </summary>
		private void UpperThumb_DragStarted(object sender, DragStartedEventArgs e)
		{
			this._upperDragStarted = true;
			var slider = WPFUtilities.FindVisualAncestorByType<Slider>(sender as Thumb);
			this._upperDragStartValue = (int)slider.Value;
		}

		/// <summary>
		/// _upperValueChanged is set by any value change since the last reset, so the held-back
		/// command runs once, synchronously, if the tick reached is SelectOnDragReleaseOnly.
		/// </summary>
		private void UpperThumb_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			if (this._upperValueChanged)
			{
				this._upperValueChanged = false;
				if (CurrentTickUpper.SelectOnDragReleaseOnly && UpperValueChangedCommand != null)
				{
					UpperValueChangedCommand.Execute(CurrentTickUpper);
				}
			}
			this._upperDragStarted = false;
			this._upperDragStartValue = null;
		}

		public Color ArrowColor
		{
			get { return (Color)GetValue(ArrowColorProperty); }
			set { SetValue(ArrowColorProperty, value); }
		}

		/// <summary>
		/// ArrowColor at alpha 64: the default (255, 33, 121, 188) gives (64, 33, 121, 188), and
		/// the ArrowColor callback announces this value.
		/// </summary>
		public Color ShadedBarColor
		{
			get { return Color.FromArgb(64, this.ArrowColor.R, this.ArrowColor.G, this.ArrowColor.B); }
		}

		public static readonly DependencyProperty ArrowColorProperty =
		DependencyProperty.Register("ArrowColor", typeof(Color), typeof(RangeSliderControl), new PropertyMetadata(Color.FromArgb(255, 33, 121, 188),
		(o, e) => { (o as RangeSliderControl).OnPropertyChanged(nameof(ShadedBarColor)); }));

		/// <summary>
		/// With the defaults 74 and 22 the bar is 52 high.
		/// </summary>
		public double ShadedBarHeight { get { return this.ThumbHeight - this.ThumbCircleDiameter; } }

		/// <summary>
		/// Moves up one gap per slider step: ActualHeight 122, ThumbHeight 74, gap 12 and Value 2
		/// give 122 - 74 - 24 + 11 = 35.
		/// </summary>
		public double ShadedBarY { get { return this.UpperSlider.ActualHeight - this.ThumbHeight - GapBetweenTicks * (this.UpperSlider.Value) + (this.ThumbCircleDiameter / 2.0); } }

	}


	/// <summary>
	/// Draws tick lines from TickMarks, reading the width, thumb sizes and extra lower tick count
	/// from its RangeSliderControl ancestor.
	/// </summary>
	public class RangeSliderTickBar : TickBar
	{
		public RangeSliderTickBar()
		{
		}

		public Func<double, bool> UseAlternateTickMark { get; set; }

		public static readonly DependencyProperty TickMarksProperty =
			DependencyProperty.Register(nameof(TickMarks), typeof(List<DualSliderTickData>), typeof(RangeSliderTickBar),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		public List<DualSliderTickData> TickMarks
		{
			get
			{
				return (List<DualSliderTickData>)GetValue(TickMarksProperty);
			}
			set
			{
				SetValue(TickMarksProperty, value);
			}
		}

		protected override void OnRender(DrawingContext dc)
		{
			Slider slider = GetParent<Slider>(this);
			var rangeSlider = GetParent<RangeSliderControl>(this);
			if (TickMarks == null)
			{
				return;
			}
			double width = rangeSlider.TickMarkWidth;
			double x = (this.Placement == TickBarPlacement.Right) ? slider.ActualWidth - width : 0;
			int numTicks = TickMarks.Count;
			// Negative, so ticks step upward evenly over the height left after ReservedSpace:
			// height 122, ReservedSpace 74 and five ticks give -48 / 4 = -12.
			double delta = (-(this.ActualHeight - this.ReservedSpace)) / (numTicks - 1);
			// Bottom tick line: with 122, 74, 74 and 22 this is 122 - 37 - 37 + 11 = 59.
			double y = this.ActualHeight - this.ReservedSpace / 2 - rangeSlider.ThumbHeight / 2 + rangeSlider.ThumbCircleDiameter / 2;

			bool firstTick = true;
			foreach (var tickData in TickMarks)
			{
				// The bottom tick is a thicker full-width mark; all later ticks, the extra lower
				// ones included, are inset by 3 on each side.
				if (firstTick)
				{
					Pen selectedPen = new Pen(Brushes.Black, 2);
					dc.DrawRectangle(null, selectedPen, new Rect(x, y - .5, width, 1));
					x += 3;
					width = width - 6;
					firstTick = false;
				}
				else
				{
					y = y + delta;
					Pen pen = new Pen(Brushes.Black, 1);
					dc.DrawLine(pen,
						new Point(x, y - 0.5),
						new Point(x + width, y - 0.5));
				}
			}

			//Back to the bottom again
			y = this.ActualHeight - this.ReservedSpace / 2 - rangeSlider.ThumbHeight / 2 + rangeSlider.ThumbCircleDiameter / 2;
			// Flipped so the extra ticks step down from the bottom tick with the same spacing.
			delta = -delta;
			//and draw the extra ticks below
			for (int i = 1; i <= rangeSlider.LowerRangeTicks; i++)
			{
				y = y + delta;
				Pen pen = new Pen(Brushes.Black, 1);
				dc.DrawLine(pen,
				new Point(x, y - 0.5),
				new Point(x + width, y - 0.5));
			}
		}

		private Geometry GetAlternateTickMarkGeometry(double startX, double startY, double width)
		{
			return new PathGeometry
			{
				Figures = new PathFigureCollection()
				{
					new PathFigure
					{
						StartPoint= new Point(startX,startY-1),
						IsClosed = false,
						Segments = new PathSegmentCollection()
						{
							new BezierSegment()
							{
								Point1 = new Point(startX+(width/3),startY+4),
								Point2 = new Point(startX+(width*2/3),startY-4),
								Point3 = new Point(startX+width,startY+1),
							},
						},
					},
				},
			};
		}

		/// <summary>
		/// Convenience method for tree traversal
		/// </summary>
		public static T GetParent<T>(FrameworkElement child) where T : FrameworkElement
		{
			// The search starts above child, so child itself never matches; it returns null at the
			// root or at an ancestor that is not a FrameworkElement.
			FrameworkElement parent = child;
			do
			{
				parent = VisualTreeHelper.GetParent(parent) as FrameworkElement;

				if (parent is T)
				{
					return (T)parent;
				}
			}
			while (parent != null);

			return null;
		}
	}



	[System.Diagnostics.DebuggerDisplay("{Label}{Selected ? \" Selected\" : \"\",nq}")]
	public class DualSliderTickData
	{
		/// <summary>
		/// Moved by RangeSliderControl as the slider changes and read by CalculateTickInfo to pick
		/// the starting tick.
		/// </summary>
		public bool Selected { get; set; }
		public string Label { get; set; }
		public string RangeMinLabel { get; set; }
		public bool UseAlternateTickTemplate { get; set; }
		/// <summary>
		/// When set, the value-changed command waits for the end of a thumb drag that reaches this
		/// tick.
		/// </summary>
		public bool SelectOnDragReleaseOnly { get; set; }
		public object Param { get; set; }
	}
}
