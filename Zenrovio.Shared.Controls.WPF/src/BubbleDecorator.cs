/*
 * Draws a speech-bubble shape behind a single child: a rounded rectangle with a pointer on one
 * side. GetBubbleRect and GetPointerRect split the available size into the body and the pointer
 * area, using the dependency properties. Measure and arrange give the child the body rect, shrunk
 * by BorderThickness. OnRender asks GetGeometry to union the body and pointer outlines into one
 * shape, which is then filled and stroked in a single call. Layout reserves PointerLength along
 * the pointer side even when PointerVisible is false, because only GetGeometry checks that flag.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace Zenrovio.Shared.Controls.WPF
{
	public class BubbleDecorator : Decorator
	{
		public Brush Background
		{
			get { return (Brush) GetValue(BackgroundProperty); }
			set { SetValue(BackgroundProperty, value); }
		}

		public Brush BorderBrush
		{
			get { return (Brush) GetValue(BorderBrushProperty); }
			set { SetValue(BorderBrushProperty, value); }
		}

		public double BorderThickness
		{
			get { return (double) GetValue(BorderThicknessProperty); }
			set { SetValue(BorderThicknessProperty, value); }
		}

		/// <summary>
		/// Rounds the body's corners and also keeps the pointer at least this far from the ends of
		/// the body edge.
		/// </summary>
		public double CornerRadius
		{
			get { return (double) GetValue(CornerRadiusProperty); }
			set { SetValue(CornerRadiusProperty, value); }
		}

		public BubblePointerDirection PointerDirection
		{
			get { return (BubblePointerDirection) GetValue(PointerDirectionProperty); }
			set { SetValue(PointerDirectionProperty, value); }
		}

		public BubblePointerLocation PointerLocation
		{
			get { return (BubblePointerLocation) GetValue(PointerLocationProperty); }
			set { SetValue(PointerLocationProperty, value); }
		}

		/// <summary>
		/// Added to the pointer's distance from its chosen end. It is clamped so the pointer stays
		/// clear of the far corner, and it is ignored when PointerLocation is Center.
		/// </summary>
		public double PointerOffset
		{
			get { return (double) GetValue(PointerOffsetProperty); }
			set { SetValue(PointerOffsetProperty, value); }
		}

		public bool PointerVisible
		{
			get { return (bool) GetValue(PointerVisibleProperty); }
			set { SetValue(PointerVisibleProperty, value); }
		}

		/// <summary>
		/// How far the pointer reaches out from the body. With the default Left direction and a
		/// value of 10, a 100-wide control leaves the body 90 wide.
		/// </summary>
		public double PointerLength
		{
			get { return (double) GetValue(PointerLengthProperty); }
			set { SetValue(PointerLengthProperty, value); }
		}

		/// <summary>
		/// Size of the pointer base along the body edge, cut down to whatever fits between the two
		/// corner radii.
		/// </summary>
		public double PointerWidth
		{
			get { return (double) GetValue(PointerWidthProperty); }
			set { SetValue(PointerWidthProperty, value); }
		}

		/// <summary>
		/// When true, OnRender snaps the body and pointer edges collected in GetGeometry to device
		/// pixels.
		/// </summary>
		public bool UseGuidelines
		{
			get { return (bool) GetValue(UseGuidelinesProperty); }
			set { SetValue(UseGuidelinesProperty, value); }
		}

		/// <summary>
		/// Removes PointerLength from the side the pointer faces and returns the rest as the body.
		/// For 100x50 and PointerLength 10, Left gives (10,0,90,50), Up gives (0,10,100,40), Right
		/// gives (0,0,90,50), and Down or any other value gives (0,0,100,40). Math.Min and Math.Max
		/// keep the rect inside the size with no negative side when PointerLength is larger.
		/// </summary>
		public Rect GetBubbleRect(Size size, BubblePointerDirection pointerDirection)
		{
			switch(pointerDirection)
			{
				case BubblePointerDirection.Left:
					return new Rect(Math.Min(size.Width, PointerLength), 0, Math.Max(0, size.Width - PointerLength), size.Height);

				case BubblePointerDirection.Up:
					return new Rect(0, Math.Min(size.Height, PointerLength), size.Width, Math.Max(0, size.Height - PointerLength));

				case BubblePointerDirection.Right:
					return new Rect(0, 0, Math.Max(0, size.Width - PointerLength), size.Height);

				case BubblePointerDirection.Down:
				default:
					return new Rect(0, 0, size.Width, Math.Max(0, size.Height - PointerLength));
			}
		}

		/// <summary>
		/// Returns the pointer's bounding box. Along the pointer axis it sits flush with the outer
		/// edge; across that axis pointerLocation places it between the corner radii. The first
		/// switch works out the size and clamped offset, and the second sets the position.
		/// </summary>
		public Rect GetPointerRect(Size size, BubblePointerDirection pointerDirection, BubblePointerLocation pointerLocation)
		{
			// Base size along the body edge; for Up and Down it becomes the rect's width.
			double height;
			double length;
			Size pointerRectSize;
			double offset = 0;

			// Up has no case here, so it falls to the default with Down and uses the
			// horizontal-edge sizes.
			switch(pointerDirection)
			{
				case BubblePointerDirection.Left:
				case BubblePointerDirection.Right:
					// Example: height 50, CornerRadius 5 and PointerWidth 5 give 5. With
					// CornerRadius 30, 50 - 60 is negative and clamps to 0, so the base collapses.
					height = Math.Min(PointerWidth, Math.Max(0, size.Height - 2 * CornerRadius));
					length = Math.Min(PointerLength, size.Width);
					pointerRectSize = new Size(length, height);

					// The offset stays between 0 and the space left after the base and both corner
					// radii. For example, height 50, CornerRadius 5, base 5 and PointerOffset 100
					// give min(100, 35) = 35, so TopOrLeft puts the pointer at y 40, ending at 45,
					// just before the lower corner.
					if(pointerLocation != BubblePointerLocation.Center)
						offset = Math.Max(0, Math.Min(PointerOffset, size.Height - height - 2 * CornerRadius));

					break;

				case BubblePointerDirection.Down:
				default:
					height = Math.Min(PointerWidth, Math.Max(0, size.Width - 2 * CornerRadius));
					length = Math.Min(PointerLength, size.Height);
					pointerRectSize = new Size(height, length);

					if(pointerLocation != BubblePointerLocation.Center)
						offset = Math.Max(0, Math.Min(PointerOffset, size.Width - height - 2 * CornerRadius));

					break;
			}

			// The offset is measured inward from the chosen end: TopOrLeft adds it after the first
			// corner, and BottomOrRight subtracts it before the last corner. Center, where the
			// offset is 0, centers the base, for example 50/2 - 5/2 = 22.5. Unknown locations take
			// the Center case.
			switch(pointerDirection)
			{
				case BubblePointerDirection.Left:

					switch(pointerLocation)
					{
						case BubblePointerLocation.TopOrLeft:
							return new Rect(new Point(0, CornerRadius + offset), pointerRectSize);

						case BubblePointerLocation.Center:
						default:
							return new Rect(new Point(0, size.Height / 2.0 - height / 2.0 + offset), pointerRectSize);

						case BubblePointerLocation.BottomOrRight:
							return new Rect(new Point(0, size.Height - CornerRadius - height - offset), pointerRectSize);
					}

				case BubblePointerDirection.Up:

					switch(pointerLocation)
					{
						case BubblePointerLocation.TopOrLeft:
							return new Rect(new Point(CornerRadius + offset, 0), pointerRectSize);

						case BubblePointerLocation.Center:
						default:
							return new Rect(new Point(size.Width / 2.0 - height / 2.0 + offset, 0), pointerRectSize);

						case BubblePointerLocation.BottomOrRight:
							return new Rect(new Point(size.Width - CornerRadius - height - offset, 0), pointerRectSize);
					}

				case BubblePointerDirection.Right:

					switch(pointerLocation)
					{
						case BubblePointerLocation.TopOrLeft:
							// Right and Down pointers start one length back from the far edge, so
							// their tip touches that edge.
							return new Rect(new Point(size.Width - length, CornerRadius + offset), pointerRectSize);

						case BubblePointerLocation.Center:
						default:
							return new Rect(new Point(size.Width - length, size.Height / 2.0 - height / 2.0 + offset), pointerRectSize);

						case BubblePointerLocation.BottomOrRight:
							return new Rect(new Point(size.Width - length, size.Height - CornerRadius - height - offset), pointerRectSize);
					}

				case BubblePointerDirection.Down:
				default:
					switch(pointerLocation)
					{
						case BubblePointerLocation.TopOrLeft:
							return new Rect(new Point(CornerRadius + offset, size.Height - length), pointerRectSize);

						case BubblePointerLocation.Center:
						default:
							return new Rect(new Point(size.Width / 2.0 - height / 2.0 + offset, size.Height - length), pointerRectSize);

						case BubblePointerLocation.BottomOrRight:
							return new Rect(new Point(size.Width - CornerRadius - height - offset, size.Height - length), pointerRectSize);
					}
			}
		}

		public Rect GetBubbleRect(Size size)
		{
			return GetBubbleRect(size, PointerDirection);
		}

		public Rect GetPointerRect(Size size)
		{
			return GetPointerRect(size, PointerDirection, PointerLocation);
		}

		/// <summary>
		/// Gives the child the body rect shrunk by BorderThickness on every side; the pointer area
		/// holds no child content. The whole arrangeSize is returned, so the pointer stays within
		/// the render bounds.
		/// </summary>
		protected override Size ArrangeOverride(Size arrangeSize)
		{
			if(Child != null)
			{
				Rect rect = GetBubbleRect(arrangeSize);

				rect.Inflate(-BorderThickness, -BorderThickness);

				// Rect.Inflate makes the rect Empty when shrinking would make a side negative, so
				// a zero-sized rect is passed in place of the Empty value.
				if(rect.IsEmpty)
					Child.Arrange(new Rect(0, 0, 0, 0));
				else
					Child.Arrange(rect);
			}

			return arrangeSize;
		}

		/// <summary>
		/// The desired size is the child's desired size plus the border on both sides plus the
		/// pointer's extent on its axis. For example, a child of 80x30 with BorderThickness 1 and a
		/// Left pointer of length 10 gives 92x32. The child is measured against the same bordered
		/// body rect that ArrangeOverride uses later.
		/// </summary>
		protected override Size MeasureOverride(Size constraint)
		{
			Size desiredSize = new Size();
			Rect rect = GetBubbleRect(constraint);
			Rect rectPointer = GetPointerRect(constraint);

			if(Child != null)
			{
				rect.Inflate(-BorderThickness, -BorderThickness);

				if(rect.IsEmpty)
					Child.Measure(new Size(0, 0));
				else
					Child.Measure(rect.Size);

				desiredSize = Child.DesiredSize;
			}

			// Add border and border thickness
			desiredSize.Width += 2.0 * BorderThickness;
			desiredSize.Height += 2.0 * BorderThickness;

			// The pointer extent comes from GetPointerRect, which caps it at the constraint along
			// that axis.
			if(PointerDirection == BubblePointerDirection.Up || PointerDirection == BubblePointerDirection.Down)
				desiredSize.Height += rectPointer.Height;
			else
				desiredSize.Width += rectPointer.Width;

			return desiredSize;
		}

		/// <summary>
		/// Clipping to the render bounds cuts off any stroke that falls outside the control. The
		/// two Pop calls undo the pushes in reverse order, and the guideline pop happens only when
		/// a guideline set was pushed.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext)
		{
			Rect boundingRect = new Rect(0, 0, RenderSize.Width, RenderSize.Height);

			drawingContext.PushClip(new RectangleGeometry(boundingRect));

			GuidelineSet guidelineSet;
			CombinedGeometry combinedGeometry = GetGeometry(RenderSize, out guidelineSet);

			if(UseGuidelines)
				drawingContext.PushGuidelineSet(guidelineSet);

			// One pen of BorderThickness strokes the unioned outline, so no border line is drawn
			// where the pointer joins the body.
			drawingContext.DrawGeometry(Background, new Pen(BorderBrush, BorderThickness), combinedGeometry);

			if(UseGuidelines)
				drawingContext.Pop();

			drawingContext.Pop();
		}

		/// <summary>
		/// Builds the outline in render coordinates and returns the guidelines through the out
		/// parameter. A pen is centered on the path, so the body rect is inset by half the border
		/// to keep the stroke inside the layout rect. The inset is skipped on any axis narrower
		/// than the border.
		/// </summary>
		private CombinedGeometry GetGeometry(Size size, out GuidelineSet guidelineSet)
		{

			double borderThicknessDiv2 = (BorderThickness / 2.0);
			StreamGeometry geometry = new StreamGeometry();

			Rect boundingRect = GetBubbleRect(size);

			// These guidelines sit at the body edges as they were before the half-border inset.
			guidelineSet = new GuidelineSet();
			guidelineSet.GuidelinesX.Add(boundingRect.Left);
			guidelineSet.GuidelinesX.Add(boundingRect.Right);
			guidelineSet.GuidelinesY.Add(boundingRect.Top);
			guidelineSet.GuidelinesY.Add(boundingRect.Bottom);

			boundingRect.Inflate((boundingRect.Width >= BorderThickness) ? -borderThicknessDiv2 : 0, (boundingRect.Height >= BorderThickness) ? -borderThicknessDiv2 : 0);

			RectangleGeometry bubbleGeometry = new RectangleGeometry(boundingRect, CornerRadius, CornerRadius);

			// Without a pointer, the combined geometry holds only the rounded body.
			if(!PointerVisible)
				return new CombinedGeometry(GeometryCombineMode.Union, bubbleGeometry, null);

			Rect pointer = GetPointerRect(size);

			// Each pointer figure runs from the tip to the two base corners, then extends half the
			// body's size into the body and back. The union therefore overlaps the body and
			// removes the body edge under the base.
			using(StreamGeometryContext ctx = geometry.Open())
			{
				switch(PointerDirection)
				{
					case BubblePointerDirection.Left:
						guidelineSet.GuidelinesY.Add(pointer.Y + pointer.Height / 2.0 - borderThicknessDiv2);
						guidelineSet.GuidelinesY.Add(pointer.Top);
						guidelineSet.GuidelinesY.Add(pointer.Bottom);

						// For Left, the base is narrowed by half the border on each side and the
						// tip moves half a border right, away from x 0, where the clip would cut
						// the stroke.
						pointer.Inflate(0, (pointer.Height >= BorderThickness) ? -borderThicknessDiv2 : 0);
						pointer.X += borderThicknessDiv2;
						guidelineSet.GuidelinesX.Add(pointer.Left - borderThicknessDiv2);

						Point leftMiddle = new Point(pointer.Left, pointer.Y + pointer.Height / 2.0);
						ctx.BeginFigure(leftMiddle, true, true);
						ctx.LineTo(pointer.TopRight, true, true);
						ctx.LineTo(new Point(pointer.TopRight.X + boundingRect.Width / 2.0, pointer.TopRight.Y), true, true);
						ctx.LineTo(new Point(pointer.BottomRight.X + boundingRect.Width / 2.0, pointer.BottomRight.Y), true, true);
						ctx.LineTo(pointer.BottomRight, true, true);
						ctx.LineTo(leftMiddle, true, true);
						break;

					case BubblePointerDirection.Up:
						guidelineSet.GuidelinesX.Add(pointer.Left + pointer.Width / 2.0 - borderThicknessDiv2);
						guidelineSet.GuidelinesX.Add(pointer.Left);
						guidelineSet.GuidelinesX.Add(pointer.Right);

						// Up mirrors Left on the other axis: the base is narrowed and the tip
						// moves half a border down.
						pointer.Inflate((pointer.Width >= BorderThickness) ? -borderThicknessDiv2 : 0, 0);
						pointer.Y += borderThicknessDiv2;
						guidelineSet.GuidelinesY.Add(pointer.Y - borderThicknessDiv2);

						Point topCenter = new Point(pointer.Left + pointer.Width / 2.0, pointer.Y);
						ctx.BeginFigure(topCenter, true, true);
						ctx.LineTo(pointer.BottomRight, true, true);
						ctx.LineTo(new Point(pointer.BottomRight.X, pointer.BottomRight.Y + boundingRect.Height / 2.0), true, true);
						ctx.LineTo(new Point(pointer.BottomLeft.X, pointer.BottomLeft.Y + boundingRect.Height / 2.0), true, true);
						ctx.LineTo(pointer.BottomLeft, true, true);
						ctx.LineTo(topCenter, true, true);
						break;

					case BubblePointerDirection.Right:
						guidelineSet.GuidelinesY.Add(pointer.Y + pointer.Height / 2.0 - borderThicknessDiv2);
						guidelineSet.GuidelinesY.Add(pointer.Top);
						guidelineSet.GuidelinesY.Add(pointer.Bottom);

						// Right narrows the base the same way but leaves the tip where
						// GetPointerRect put it, at the right edge.
						pointer.Inflate(0, (pointer.Height >= BorderThickness) ? -borderThicknessDiv2 : 0);
						guidelineSet.GuidelinesX.Add(pointer.Right - borderThicknessDiv2);

						Point rightMiddle = new Point(pointer.Right, pointer.Y + pointer.Height / 2.0);

						ctx.BeginFigure(rightMiddle, true, true);
						ctx.LineTo(pointer.TopLeft, true, true);
						ctx.LineTo(new Point(pointer.TopLeft.X - boundingRect.Width / 2.0, pointer.TopLeft.Y), true, true);
						ctx.LineTo(new Point(pointer.BottomLeft.X - boundingRect.Width / 2.0, pointer.BottomLeft.Y), true, true);
						ctx.LineTo(pointer.BottomLeft, true, true);
						ctx.LineTo(rightMiddle, true, true);
						break;

					case BubblePointerDirection.Down:
					default:
						guidelineSet.GuidelinesX.Add(pointer.Left + pointer.Width / 2.0 - borderThicknessDiv2);
						guidelineSet.GuidelinesX.Add(pointer.Left);
						guidelineSet.GuidelinesX.Add(pointer.Right);

						// Down moves the pointer up by half a border, lifting the tip off the
						// bottom edge.
						pointer.Inflate((pointer.Width >= BorderThickness) ? -borderThicknessDiv2 : 0, 0);
						pointer.Y -= borderThicknessDiv2;
						guidelineSet.GuidelinesY.Add(pointer.Bottom - borderThicknessDiv2);

						Point bottomCenter = new Point(pointer.Left + pointer.Width / 2.0, pointer.Bottom);
						ctx.BeginFigure(bottomCenter, true, true);
						ctx.LineTo(pointer.TopLeft, true, true);
						ctx.LineTo(new Point(pointer.TopLeft.X, pointer.TopLeft.Y - boundingRect.Height / 2.0), true, true);
						ctx.LineTo(new Point(pointer.TopRight.X, pointer.TopRight.Y - boundingRect.Height / 2.0), true, true);
						ctx.LineTo(pointer.TopRight, true, true);
						ctx.LineTo(bottomCenter, true, true);
						break;
				}
			}

			return new CombinedGeometry(GeometryCombineMode.Union, bubbleGeometry, geometry);
		}

		/// <summary>
		/// Brush properties only request a redraw. SubPropertiesDoNotAffectRender means a change
		/// inside the brush object does not request one through this property.
		/// </summary>
		public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register(
			"Background",
			typeof(Brush),
			typeof(BubbleDecorator),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register(
			"BorderBrush",
			typeof(Brush),
			typeof(BubbleDecorator),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		/// <summary>
		/// AffectsMeasure reruns MeasureOverride when these properties change, because they alter
		/// the body rect or the pointer extent added to the desired size.
		/// </summary>
		public static readonly DependencyProperty BorderThicknessProperty = DependencyProperty.Register(
			"BorderThickness",
			typeof(double),
			typeof(BubbleDecorator),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

		public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
			"CornerRadius",
			typeof(double),
			typeof(BubbleDecorator),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

		public static readonly DependencyProperty PointerDirectionProperty = DependencyProperty.Register(
			"PointerDirection",
			typeof(BubblePointerDirection),
			typeof(BubbleDecorator),
			new FrameworkPropertyMetadata(BubblePointerDirection.Left, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

		/// <summary>
		/// Location, offset and visibility only move or hide the pointer within space already
		/// reserved, so they request a redraw but no new layout.
		/// </summary>
		public static readonly DependencyProperty PointerLocationProperty = DependencyProperty.Register(
			"PointerLocation",
			typeof(BubblePointerLocation),
			typeof(BubbleDecorator),
			new FrameworkPropertyMetadata(BubblePointerLocation.Center, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty PointerOffsetProperty = DependencyProperty.Register(
			"PointerOffset",
			typeof(double),
			typeof(BubbleDecorator),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty PointerVisibleProperty = DependencyProperty.Register(
			"PointerVisible",
			typeof(bool),
			typeof(BubbleDecorator),
			new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty PointerLengthProperty = DependencyProperty.Register(
			"PointerLength",
			typeof(double),
			typeof(BubbleDecorator),
			new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

		public static readonly DependencyProperty PointerWidthProperty = DependencyProperty.Register(
			"PointerWidth",
			typeof(double),
			typeof(BubbleDecorator),
			new FrameworkPropertyMetadata(5.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

		public static readonly DependencyProperty UseGuidelinesProperty = DependencyProperty.Register(
			"UseGuidelines",
			typeof(bool),
			typeof(BubbleDecorator),
			new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
	}
}
