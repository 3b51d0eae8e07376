using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System.Windows.Media.Effects;

namespace Zenrovio.Inspire.Controls.General.WPF
{
	/// <summary>
	/// This code was built off the TickBar that Microsoft® has released for its WPF toolkit. That TickBar is linked to a slider, so the
	/// ticks are drawn based on the slider min and max values and the number of ticks that need to be drawn. This TickBar instead draws
	/// one tick mark for every entry in TickMarks. We are still extending the class and using the TickBarPlacement to help with the 
	/// alignment of the tick marks as well as any margins that are associated with them.
	/// 
	/// Original version from WPF v3.5 -> https://wpftoolkit.codeplex.com/SourceControl/changeset/view/66306#1287224
	/// 
	/// This version looks up the parent tree to find the parent of type Slider, since with the custom mirroring functionality of the 
	/// slider control there are a couple layers between the tick bar and the slider. It uses Type, rather than FindAncestor indexes, 
	/// to make this control easier to reuse with other controls.
	/// </summary>
	public class DualSliderTickBar : TickBar
	{

		#region Constructors

		public DualSliderTickBar()
		{
		}

		#endregion

		#region Properties
		public Func<double, bool> UseAlternateTickMark { get; set; }

		public List<DualSliderTickData> TickMarks
		{
			get { return (List<DualSliderTickData>)GetValue( TickMarksProperty ); }
			set { SetValue( TickMarksProperty, value ); }
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Called when DrawingContext needs to be rendered.
		/// </summary>
		/// <param name="dc">DrawingContext to render.</param>
		//
		// Here we use the speed way of rendering ticks which is the OnRender (in compare to TickBar which creates DrawingVisuals as well).
		//
		protected override void OnRender( DrawingContext dc )
		{
			// get parent slider (if any)
			Slider slider = GetParent<Slider>( this );
			// Supplies TickMarkWidth; the tick bar must sit inside a DualSliderControl, or this is
			// null and the width read fails.
			DualSliderControl dslider = GetParent<DualSliderControl>( this );

			// =====================================================================
			// NOTE: This case could throw an exception because this class is not 
			//       generic, and we need to access custom properties such as 
			//       TickMarks that don't exist in TickBar
			if( TickMarks == null ) return;

			double x;
			double y;

			double fWidth			= dslider.TickMarkWidth;

			// Only Right placement shifts ticks to the slider's far edge; the templates use Left,
			// so drawing starts at 0.
			double edgeX = Placement == TickBarPlacement.Right ? slider.ActualWidth - fWidth : 0;

			int tickMarks		= TickMarks.Count;

			// Spreads the ticks over the height left after the reserved thumb space. A height of
			// 72 with 24 reserved and 5 ticks gives 48/4 = 12 per tick. With a single tick the
			// division has no finite result, but only the first-tick branch then runs.
			double segSize = ( this.ActualHeight - this.ReservedSpace ) / ( tickMarks - 1 );

			if( IsUpperTickBar )
			{
				// Upper ticks step upward from the bottom, so the step is negated.
				segSize *= -1;
			}

			// upper ticks start at the bottom edge, lower ticks at the top edge
			x = edgeX;
			// The first tick sits half a thumb in from the edge, level with the thumb centre at
			// value 0.
			y = IsUpperTickBar ? this.ActualHeight - this.ReservedSpace / 2 : this.ReservedSpace / 2;

			// NOTES:	1. segSize will be positive for the lowerticks and negative for upperticks depending on whether
			//				 the current ticks is the upper or the lower ticks.
			//			2. We don't want line drawn for the first tick in the list hence the "first" Boolean variable.
			double cy;
			bool first = true;
			foreach( var item in TickMarks )
			{
				if( first )
				{
					// If the drawing context is drawing the upper ticks, we need to draw the initial line at the end
					// of the upper signal and at a height of the middle of the Thumb from the Thumb on the UpperTicks
					if( IsUpperTickBar )
					{
						Pen p = new Pen( Brushes.Black, 2 );
						// The upper scale's zero tick is a full-width 2-pixel outline. All later
						// ticks, on both scales, are inset by 3 on each side.
						dc.DrawRectangle( null, p, new Rect( x, y - 0.5, fWidth, 1 ) ); // needs to be offset by 1/2 pixel to appear crisp
						x += 3;
						fWidth -= 6;
					}
					else
					{
						// The lower zero tick is inset before drawing, so it matches the later
						// lower ticks rather than the heavier upper zero tick.
						x += 3;
						fWidth -= 6;

						Pen p = new Pen( Brushes.Black, 1 );
						dc.DrawLine( p, new Point( x, y - 0.5 ), new Point( x + fWidth, y - 0.5 ) ); // needs to be offset by 1/2 pixel to appear crisp
					}

					first = false;
				}
				else // every tick after the first gets a line one segment further along
				{
					// Advances y cumulatively, so tick n sits n segments from the first.
					cy = y += segSize; // cy = Current Y, y = Adding y += segSize to have a function variable values.

					Pen p = new Pen( Brushes.Black, 1 );
					dc.DrawLine( p, new Point( x, cy - 0.5 ), new Point( x + fWidth, cy - 0.5 ) ); // needs to be offset by 1/2 pixel to appear crisp
				}
			}
		}

		private Geometry GetAlternateTickMarkGeometry( double startX, double startY, double width )
		{
			return new PathGeometry()
			{
				Figures = new PathFigureCollection()
				        {
					        new PathFigure()
					        {
						        StartPoint = new Point(startX, startY - 1),

						        IsClosed = false,

						        Segments = new PathSegmentCollection()
						        {
							        new BezierSegment()
							        {
								        // An open Bezier wave from startX to startX+width,
								        // swinging 4 above and below startY.
								        Point1 = new Point(startX + width / 3, startY + 4),
								        Point2 = new Point(startX + width * 2 / 3, startY - 4),
								        Point3 = new Point(startX + width, startY + 1)
											}
						        }
									}
				        }
			};
		}
		#endregion

		public bool IsUpperTickBar
		{
			get { return (bool)GetValue( IsUpperTickBarProperty ); }
			set { SetValue( IsUpperTickBarProperty, value ); }
		}

		/// <summary>
		/// Walks the parent in the tree looking for a Parent of type T passed in. 
		/// This method will go through the parent tree until it find the first Parent
		/// matching the correct type.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="child"></param>
		/// <returns></returns>
		public static T GetParent<T>( FrameworkElement child ) where T : FrameworkElement
		{
			FrameworkElement current = child;

			// NOTE: Only working with FrameworkElements restricts this approach to visual elements,
			//       while this is visual only it shouldn't be a problem, but in a future case where
			//       it's not only visual, we need to remove the FrameworkElement limitation.
			while( true )
			{
				// Walks the visual tree only, so it finds nothing until the element is connected
				// to it.
				DependencyObject parent = VisualTreeHelper.GetParent( current );
				if( parent is T )
				{
					return (T)parent;
				}
				else if( parent != null && parent is FrameworkElement )
				{
					current = (FrameworkElement)parent;
				}
				else
				{
					// no more elements to search, the Parent isn't found 
					break;
				}
			}

			// Returns null when no ancestor of type T exists.
			return default( T );
		}


		/// <summary>
		/// Dependency property for TickMarks.
		/// </summary>
		public static readonly DependencyProperty TickMarksProperty =
			DependencyProperty.Register( "TickMarks", typeof( List<DualSliderTickData> ), typeof( DualSliderTickBar ), new FrameworkPropertyMetadata( null, FrameworkPropertyMetadataOptions.AffectsRender ) );

		/// <summary>
		/// Dependency property for IsUpperTickBar. Identifies which tickbar it is so that 
		/// there's no conflict when drawing the tics and the placement of the ticks.
		/// </summary>
		public static readonly DependencyProperty IsUpperTickBarProperty =
			DependencyProperty.Register( "IsUpperTickBar", typeof( bool ), typeof( DualSliderControl ) );
	}
}
