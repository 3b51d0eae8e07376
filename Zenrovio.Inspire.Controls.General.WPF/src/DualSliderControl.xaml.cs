/*
 * Runs two stacked sliders whose positions are indexes into two lists of tick data. Replacing
 * UpperTicks or LowerTicks recomputes that slider: its range, its current tick (the first Selected
 * one, else the first) and its value, or collapses it when the list is empty. User changes then
 * flow through the ValueChanged and drag handlers, which move the Selected flag and execute the
 * bound command. Per-slider flags suppress the command for recalculation-driven moves and defer it
 * to thumb release for ticks that ask for that. Layout values are plain properties refreshed by
 * raising PropertyChanged.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Zenrovio.Hia.Audiology;
using Size = System.Windows.Size;

namespace Zenrovio.Inspire.Controls.General.WPF {
	/// <summary>
	/// Interaction logic for DualSliderControl.xaml
	/// </summary>
	public partial class DualSliderControl : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// The callback runs only when a different list reference is set, so adding to or removing
		/// from the same list in place does not recalculate the slider.
		/// </summary>
		public static readonly DependencyProperty UpperTicksProperty =
			DependencyProperty.Register( "UpperTicks", typeof( List<DualSliderTickData> ), typeof( DualSliderControl ), new PropertyMetadata( ( o, e ) => ( (DualSliderControl)o ).CalculateUpperSliderTickInfo() ) );

		public static readonly DependencyProperty LowerTicksProperty =
			DependencyProperty.Register( "LowerTicks", typeof( List<DualSliderTickData> ), typeof( DualSliderControl ), new PropertyMetadata( ( o, e ) => ( (DualSliderControl)o ).CalculateLowerSliderTickInfo() ) );

		/// <summary>
		/// These locks cover only the CLR wrappers; a binding writes the dependency property
		/// directly and bypasses them.
		/// </summary>
		private readonly object _upperTicksLock = new object();
		private readonly object _lowerTicksLock = new object();

		/// <summary>
		/// Changing any of these layout values reruns CalcUIElements, so the grid rows, slider
		/// heights and shaded bar are re-announced.
		/// </summary>
		public static readonly DependencyProperty ThumbDiameterProperty =
			DependencyProperty.Register( "ThumbDiameter", typeof( double ), typeof( DualSliderControl ), new PropertyMetadata( 24.0, ( o, e ) => ( o as DualSliderControl ).CalcUIElements() ) );

		/// <summary>
		/// Star weight of the upper row; the lower row gets the remainder, so 0.7 yields 0.7* and
		/// 0.3*.
		/// </summary>
		public static readonly DependencyProperty UpperHeightRatioProperty =
			DependencyProperty.Register( "UpperHeightRatio", typeof( double ), typeof( DualSliderControl ), new PropertyMetadata( 0.5, ( o, e ) => ( o as DualSliderControl ).CalcUIElements() ) );

		/// <summary>
		/// Pixels per slider step, used in the slider heights and in both shaded bar values.
		/// </summary>
		public static readonly DependencyProperty GapBetweenTicksProperty =
			DependencyProperty.Register( "GapBetweenTicks", typeof( double ), typeof( DualSliderControl ), new PropertyMetadata( 12.0, ( o, e ) => ( o as DualSliderControl ).CalcUIElements() ) );

		/// <summary>
		/// DualSliderTickBar reads this as the drawn length of each tick line.
		/// </summary>
		public static readonly DependencyProperty TickMarkWidthProperty =
			DependencyProperty.Register( "TickMarkWidth", typeof( double ), typeof( DualSliderControl ), new PropertyMetadata( 22.0, ( o, e ) => ( o as DualSliderControl ).CalcUIElements() ) );

		public static readonly DependencyProperty OuterBorderThicknessProperty =
			DependencyProperty.Register( "OuterBorderThickness", typeof( double ), typeof( DualSliderControl ), new PropertyMetadata( 0.0 ) );

		/// <summary>
		/// When true, the lower offset row and the shaded bar height both grow by GapBetweenTicks.
		/// </summary>
		public static readonly DependencyProperty AddGapBetweenSlidersProperty =
			DependencyProperty.Register( "AddGapBetweenSliders", typeof( bool ), typeof( DualSliderControl ), new PropertyMetadata( false, ( o, e ) => ( o as DualSliderControl ).CalcUIElements() ) );
		
		public static readonly DependencyProperty UseMirrorOnUpperSideProperty =
			DependencyProperty.Register( "UseMirrorOnUpperSide", typeof( bool ), typeof( DualSliderControl ), new PropertyMetadata(true) );

		public static readonly DependencyProperty UseMirrorOnLowerSideProperty =
			DependencyProperty.Register( "UseMirrorOnLowerSide", typeof( bool ), typeof( DualSliderControl ), new PropertyMetadata(false) );

		public static readonly DependencyProperty UpperValueChangedCommandProperty =
			DependencyProperty.Register( "UpperValueChangedCommand", typeof( ICommand ), typeof( DualSliderControl ) );

		public static readonly DependencyProperty LowerValueChangedCommandProperty =
			DependencyProperty.Register( "LowerValueChangedCommand", typeof( ICommand ), typeof( DualSliderControl ) );

		/// <summary>
		/// ShadedBarColor is derived from this colour, so its change is announced too.
		/// </summary>
		public static readonly DependencyProperty ArrowColorProperty =
			DependencyProperty.Register( "ArrowColor", typeof( Color ), typeof( DualSliderControl ),
				new PropertyMetadata( Color.FromArgb( 255, 33, 121, 188 ), ( o, e ) => ( o as DualSliderControl ).OnPropertyChanged( "ShadedBarColor" ) ) );

		public DualSliderControl()
		{
			// Runs before InitializeComponent so the grid lengths already hold values from the
			// property defaults when the XAML loads.
			CalcUIElements();
			InitializeComponent();

			// ActualHeight is zero until layout, so ShadedBarY is only meaningful after Loaded.
			Loaded += DualSliderControl_Loaded;
		}

		private void DualSliderControl_Loaded( object sender, RoutedEventArgs e )
		{
			// once loaded, tell the shaded bar to update based on the actual size
			OnPropertyChanged( "ShadedBarHeight" );
			OnPropertyChanged( "ShadedBarY" );
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Public so the computed properties, which have no dependency property of their own, can
		/// be re-announced from elsewhere.
		/// </summary>
		public void OnPropertyChanged( string property )
		{
			PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( property ) );
		}

		/// <summary>
		/// Each read returns a new shallow copy. Callers can iterate it while another thread edits
		/// the stored list, but the tick objects inside are shared, so setting Selected on them
		/// changes the stored items.
		/// </summary>
		public List<DualSliderTickData> UpperTicks
		{
			get
			{
				lock( _upperTicksLock )
				{
					var ticks = (List<DualSliderTickData>)GetValue( UpperTicksProperty );
					try
					{
						// try to make a copy in case of Enumeration Modification Exceptions
						return ticks?.ToList();
					}
					catch
					{
						// If copying throws because the list changed mid-copy, the live list is
						// returned instead.
						return ticks;
					}
				}
			}
			set
			{
				lock( _upperTicksLock )
				{
					SetValue( UpperTicksProperty, value );
				}
			}
		}

		/// <summary>
		/// Same snapshot-or-live-list behaviour as UpperTicks.
		/// </summary>
		public List<DualSliderTickData> LowerTicks
		{
			get
			{
				lock( _lowerTicksLock )
				{
					var ticks = (List<DualSliderTickData>)GetValue( LowerTicksProperty );
					try
					{
						// Feels extremely hacky and dirty, but the best way to keep the UI doesn't crash if/when a background 
						// thread adds/removes an element to the list.
						// try to make a copy in case of Enumeration Modification Exceptions
						return ticks?.ToList();
					}
					catch
					{
						return ticks;
					}
				}
			}
			set
			{
				lock( _lowerTicksLock )
				{
					SetValue( LowerTicksProperty, value );
				}
			}
		}

		private DualSliderTickData _currentTickUpper;

		/// <summary>
		/// Tracks the tick at the upper slider's index; set by recalculation and by ValueChanged.
		/// </summary>
		public DualSliderTickData CurrentTickUpper
		{
			get { return _currentTickUpper; }
			set
			{
				_currentTickUpper = value;
				OnPropertyChanged( "CurrentTickUpper" );
			}
		}

		private DualSliderTickData _currentTickLower;

		public DualSliderTickData CurrentTickLower
		{
			get { return _currentTickLower; }
			set
			{
				_currentTickLower = value;
				OnPropertyChanged( "CurrentTickLower" );
			}
		}

		/// <summary>
		/// Given to the tick bar so it can ask, per slider position, whether a tick uses the
		/// alternate template.
		/// </summary>
		public Func<double, bool> UseAlternateTickMarkPredicateUpper => HasAltTick_Upper;

		private bool HasAltTick_Upper( double pos )
		{
			if( UpperTicks != null )
			{
				// The upper index is counted down from UpperMaximum: with 5 ticks, position 1 maps
				// to index 3. The double is truncated by the cast.
				int index = (int)( UpperMaximum - pos );
				return UpperTicks[index].UseAlternateTickTemplate;
			}

			return false;
		}

		public Func<double, bool> UseAlternateTickMarkPredicateLower => HasAltTick_Lower;

		private bool HasAltTick_Lower( double pos )
		{
			if( LowerTicks != null )
			{
				// Lower positions map straight to list indexes.
				int index = (int)( pos );
				return LowerTicks[index].UseAlternateTickTemplate;
			}

			return false;
		}

		/// <summary>
		/// Tick count minus one, or 0 when there are no ticks; sets the slider Maximum and its
		/// height.
		/// </summary>
		public double UpperMaximum { get; private set; }
		public double LowerMaximum { get; private set; }

		/// <summary>
		/// Set only when recalculation will really move the slider. Slider.ValueChanged fires only
		/// on an actual change, and the handler is what clears this flag, so setting it on a no-op
		/// move would swallow the next user change.
		/// </summary>
		bool _upperValueChangedInternally = false;
		bool _lowerValueChangedInternally = false;

		/// <summary>
		/// All exceptions are swallowed, so a failure partway leaves the slider state partly
		/// updated without any signal.
		/// </summary>
		private void CalculateUpperSliderTickInfo()
		{
			try
			{
				// Holds the previous slider value, not a maximum.
				double prevMax = UpperSlider.Value;

				// calculate upper CurrentTick
				var upTicks = UpperTicks;

				if( upTicks != null && upTicks.Count > 0 )
				{
					// default the currenttick to the first one if none was selected
					UpperMaximum = upTicks.Count - 1;
					// If several ticks are Selected, the earliest wins; the others keep their flag
					// until ValueChanged clears the current one.
					CurrentTickUpper = upTicks.FirstOrDefault( t => t.Selected );
					if( CurrentTickUpper == null )
						CurrentTickUpper = upTicks[0];

					var newVal = upTicks.IndexOf( CurrentTickUpper );

					// Example: the previous value is 2 and the selected tick's index is 2, so no
					// change event will come and the flag stays false.
					if( newVal != prevMax )
						_upperValueChangedInternally = true;

					// This can raise UpperSlider_ValueChanged synchronously. The slider still
					// coerces the value against the old Maximum until Maximum is assigned below.
					UpperSlider.Value = upTicks.IndexOf( CurrentTickUpper );
					UpperSlider.Visibility = Visibility.Visible;
				}
				else
				{
					// there aren't any ticks on the upper scale, collapse the slider to hide it
					CurrentTickUpper = null;
					UpperMaximum = 0;
					var newValue = 0;
					
					if(newValue != prevMax )
						_upperValueChangedInternally = true;

					UpperSlider.Value = newValue;
					// Collapsed rather than hidden, so the slider takes no layout space.
					UpperSlider.Visibility = Visibility.Collapsed;
				}

				// both sliders need this defined as they may use the same source
				UpperSlider.Minimum = 0;
				UpperSlider.Maximum = UpperMaximum;

				// The slider height depends on UpperMaximum, which just changed.
				OnPropertyChanged( "UpperSliderHeight" );

				// Clears the flag that ValueChanged may have set during recalculation, so a later
				// thumb release does not execute the command for a tick chosen here.
				_upperValueChanged = false;

				OnPropertyChanged( "ShadedBarHeight" );
				OnPropertyChanged( "ShadedBarY" );
			}
			catch
			{
			}
		}

		/// <summary>
		/// Mirrors CalculateUpperSliderTickInfo for the lower list; lower slider values are direct
		/// list indexes.
		/// </summary>
		private void CalculateLowerSliderTickInfo()
		{
			try
			{
				double prevMax = LowerSlider.Value;

				// calculate lower CurrentTick
				var lowTicks = LowerTicks;

				if( lowTicks != null && lowTicks.Count > 0 )
				{
					// default the currenttick to the first one if none was selected
					LowerMaximum = lowTicks.Count - 1;
					CurrentTickLower = lowTicks.FirstOrDefault( t => t.Selected );
					if( CurrentTickLower == null )
						CurrentTickLower = lowTicks[0];

					var newVal = lowTicks.IndexOf( CurrentTickLower );

					// The flag is set only when a change event will really fire, for the same
					// reason as on the upper side.
					if( newVal != prevMax )
						_lowerValueChangedInternally = true;

					LowerSlider.Value = lowTicks.IndexOf( CurrentTickLower );
					LowerSlider.Visibility = Visibility.Visible;
				}
				else
				{
					// there aren't any ticks on the lower scale, collapse the slider to hide it
					CurrentTickLower = null;
					LowerMaximum = 0;
					var newValue = 0;

					if( newValue != prevMax )
						_lowerValueChangedInternally = true;

					LowerSlider.Value = newValue;
					LowerSlider.Visibility = Visibility.Collapsed;
				}

				// both sliders need this defined as they may use the same source
				LowerSlider.Minimum = 0;
				LowerSlider.Maximum = LowerMaximum;

				OnPropertyChanged( "LowerSliderHeight" );

				// Keeps a recalculation-driven change from being executed on the next thumb
				// release.
				_lowerValueChanged = false;

				OnPropertyChanged( "ShadedBarHeight" );
				OnPropertyChanged( "ShadedBarY" );
			}
			catch
			{
			}
		}

		public double ThumbDiameter
		{
			get { return (double)GetValue( ThumbDiameterProperty ); }
			set { SetValue( ThumbDiameterProperty, value ); }
		}

		public double UpperHeightRatio
		{
			get { return (double)GetValue( UpperHeightRatioProperty ); }
			set { SetValue( UpperHeightRatioProperty, value ); }
		}

		public double GapBetweenTicks
		{
			get { return (double)GetValue( GapBetweenTicksProperty ); }
			set { SetValue( GapBetweenTicksProperty, value ); }
		}

		public double TickMarkWidth
		{
			get { return (double)GetValue( TickMarkWidthProperty ); }
			set { SetValue( TickMarkWidthProperty, value ); }
		}

		public double OuterBorderThickness
		{
			get { return (double)GetValue( OuterBorderThicknessProperty ); }
			set { SetValue( OuterBorderThicknessProperty, value ); }
		}

		public bool AddGapBetweenSliders
		{
			get { return (bool)GetValue( AddGapBetweenSlidersProperty ); }
			set { SetValue( AddGapBetweenSlidersProperty, value ); }
		}

		public bool UseMirrorOnUpperSide
		{
			get { return (bool)GetValue( UseMirrorOnUpperSideProperty ); }
			set { SetValue( UseMirrorOnUpperSideProperty, value ); }
		}

		public bool UseMirrorOnLowerSide
		{
			get { return (bool)GetValue( UseMirrorOnLowerSideProperty ); }
			set { SetValue( UseMirrorOnLowerSideProperty, value ); }
		}

		public GridLength UpperSection { get; private set; }
		public GridLength LowerSection { get; private set; }
		public GridLength MiddleSection { get; private set; }
		public GridLength LowerOffset { get; private set; }
		public double LowerOffsetHeight { get; private set; }
		/// <summary>
		/// The thumb diameter is added so its centre travels across all the gaps: 5 ticks give 4 ×
		/// 12 + 24 = 72 px.
		/// </summary>
		public double UpperSliderHeight { get { return UpperMaximum * GapBetweenTicks + ThumbDiameter; } }
		public double LowerSliderHeight { get { return LowerMaximum * GapBetweenTicks + ThumbDiameter; } }
		/// <summary>
		/// With the default diameter of 24 this gives 36.
		/// </summary>
		public double ThumbWidth { get { return ThumbDiameter + 12; } }

		private void CalcUIElements()
		{
			// The upper and lower rows share the free height by star weight, while the middle row
			// is fixed to the thumb diameter.
			UpperSection = new GridLength( UpperHeightRatio, GridUnitType.Star );
			OnPropertyChanged( "UpperSection" );

			LowerSection = new GridLength( 1 - UpperHeightRatio, GridUnitType.Star );
			OnPropertyChanged( "LowerSection" );

			MiddleSection = new GridLength( ThumbDiameter, GridUnitType.Pixel );
			OnPropertyChanged( "MiddleSection" );

			OnPropertyChanged( "UpperSliderHeight" );
			OnPropertyChanged( "LowerSliderHeight" );
			OnPropertyChanged( "ThumbWidth" );

			OnPropertyChanged( "ShadedBarHeight" );
			OnPropertyChanged( "ShadedBarY" );

			// With the gap option on and a gap of 12, both the offset height and the offset row
			// become 12 px.
			LowerOffsetHeight = AddGapBetweenSliders ? GapBetweenTicks : 0;
			LowerOffset = new GridLength( AddGapBetweenSliders ? GapBetweenTicks : 0, GridUnitType.Pixel );
			OnPropertyChanged( "LowerOffsetHeight" );
			OnPropertyChanged( "LowerOffset" );
		}
		public ICommand UpperValueChangedCommand
		{
			get { return (ICommand)GetValue( UpperValueChangedCommandProperty ); }
			set { SetValue( UpperValueChangedCommandProperty, value ); }
		}

		/// <summary>
		/// _upperValueChanged records that the slider moved and is consumed by DragCompleted;
		/// _upperDragStarted is true between thumb press and release.
		/// </summary>
		bool _upperValueChanged = false;
		bool _upperDragStarted = false;

		/// <summary>
		/// Uses the slider value as an index into a fresh snapshot of UpperTicks and moves the
		/// Selected flag to that tick. Unless the change was internal, it executes the command at
		/// once, except while dragging onto a tick that defers to release. It does nothing while
		/// there are no ticks or no current tick.
		/// </summary>
		private void UpperSlider_ValueChanged( object sender, RoutedPropertyChangedEventArgs<double> e )
		{
			if( UpperTicks != null && CurrentTickUpper != null )
			{
				CurrentTickUpper.Selected = false;
				_upperValueChanged = true;

				Slider slider = sender as Slider;

				// The cast truncates, so a value of 2.7 would select index 2.
				CurrentTickUpper = UpperTicks[(int)slider.Value];
				CurrentTickUpper.Selected = true;

				// if the CurrentTick requires LMU to be written to the device, only execute the command if the 
				// mouse button is released, not when simply dragging the slider around the screen
				if( !CurrentTickUpper.SelectOnDragReleaseOnly || !_upperDragStarted )
				{
					if( UpperValueChangedCommand != null )
					{
						// _upperValueChangedInternally is used to prevent changing the hearing instrument when loading a 
						// fitting session (the value is already set in the glbfile so there's no need to execute the command
						if( !_upperValueChangedInternally )
						{
							UpperValueChangedCommand.Execute( CurrentTickUpper );
						}

						OnPropertyChanged( "ShadedBarHeight" );
						OnPropertyChanged( "ShadedBarY" );
					}
				}

				OnPropertyChanged( "ShadedBarHeight" );
				OnPropertyChanged( "ShadedBarY" );
			}

			_upperValueChangedInternally = false; // always want to set this to ensure it isn't left in an invalid state
		}

		private void UpperThumb_DragStarted( object sender, DragStartedEventArgs e )
		{
			_upperDragStarted = true;
		}

		/// <summary>
		/// On release, executes the command once for the tick the thumb ended on, but only for
		/// deferring ticks. Non-deferring ticks were already executed in ValueChanged.
		/// </summary>
		private void UpperThumb_DragCompleted( object sender, DragCompletedEventArgs e )
		{
			if( _upperValueChanged )
			{
				_upperValueChanged = false;

				if( CurrentTickUpper.SelectOnDragReleaseOnly )
				{
					if( UpperValueChangedCommand != null )
					{
						UpperValueChangedCommand.Execute( CurrentTickUpper );
						_upperValueChangedInternally = false;
					}
				}
			}

			// Cleared so later non-drag changes run the command immediately.
			_upperDragStarted = false;
		}

		public ICommand LowerValueChangedCommand
		{
			get { return (ICommand)GetValue( LowerValueChangedCommandProperty ); }
			set { SetValue( LowerValueChangedCommandProperty, value ); }
		}

		bool _lowerValueChanged = false;
		bool _lowerDragStarted = false;

		/// <summary>
		/// Same flow as UpperSlider_ValueChanged, using the lower list, command and flags.
		/// </summary>
		private void LowerSlider_ValueChanged( object sender, RoutedPropertyChangedEventArgs<double> e )
		{
			if( LowerTicks != null && CurrentTickLower != null )
			{
				CurrentTickLower.Selected = false;
				_lowerValueChanged = true;

				Slider slider = sender as Slider;

				CurrentTickLower = LowerTicks[(int)slider.Value];
				CurrentTickLower.Selected = true;

				// if the CurrentTick requires LMU to be written to the device, only execute the command if the 
				// mouse button is released, not when simply dragging the slider around the screen
				if( !CurrentTickLower.SelectOnDragReleaseOnly || !_lowerDragStarted )
				{
					if( LowerValueChangedCommand != null )
					{
						// _lowerValueChangedInternally is used to prevent changing the hearing instrument when loading a 
						// fitting session (the value is already set in the glbfile so there's no need to execute the command
						if( !_lowerValueChangedInternally )
						{
							LowerValueChangedCommand.Execute( CurrentTickLower );
						}

						OnPropertyChanged( "ShadedBarHeight" );
						OnPropertyChanged( "ShadedBarY" );
					}
				}

				OnPropertyChanged( "ShadedBarHeight" );
				OnPropertyChanged( "ShadedBarY" );
			}

			_lowerValueChangedInternally = false; // always want to set this to ensure it isn't left in an invalid state
		}

		private void LowerThumb_DragStarted( object sender, DragStartedEventArgs e )
		{
			_lowerDragStarted = true;
		}

		/// <summary>
		/// Runs the deferred lower command once on release, as on the upper side.
		/// </summary>
		private void LowerThumb_DragCompleted( object sender, DragCompletedEventArgs e )
		{
			if( _lowerValueChanged )
			{
				_lowerValueChanged = false;

				if( CurrentTickLower.SelectOnDragReleaseOnly )
				{
					if( LowerValueChangedCommand != null )
					{
						LowerValueChangedCommand.Execute( CurrentTickLower );
						_lowerValueChangedInternally = false;
					}
				}
			}

			_lowerDragStarted = false;
		}

		public Color ArrowColor
		{
			get { return (Color)GetValue( ArrowColorProperty ); }
			set { SetValue( ArrowColorProperty, value ); }
		}

		/// <summary>
		/// Keeps the arrow's RGB at alpha 64 of 255, roughly a quarter opacity.
		/// </summary>
		public Color ShadedBarColor => Color.FromArgb( 64, ArrowColor.R, ArrowColor.G, ArrowColor.B );

		/// <summary>
		/// Spans both thumbs' travel plus any offset: gap 12, lower value 2, upper value 3 and no
		/// offset give 24 + 36 = 60.
		/// </summary>
		public double ShadedBarHeight
		{
			get
			{
				return GapBetweenTicks * LowerSlider.Value + GapBetweenTicks * UpperSlider.Value + LowerOffsetHeight;
			}
		}

		public double ShadedBarY
		{
			get
			{
				// Finds the split point of the upper row, moves up by the upper travel, then
				// shifts to the thumb centre. Example: height 300, thumb 24, no offset, ratio 0.5,
				// gap 12, upper value 3 give 276 × 0.5 − 36 + 12 − 1 = 113.
				return ( ActualHeight - ThumbDiameter - LowerOffsetHeight ) * UpperHeightRatio - GapBetweenTicks * UpperSlider.Value + ThumbDiameter / 2 - 1;
			}
		}
	}
}
