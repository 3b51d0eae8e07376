/*
 * Positions a bubble popup window beside a target element so that the bubble stays on screen. The
 * constructor stores the target and the bubble and hooks LayoutUpdated. The first layout pass
 * unhooks the handler, lists the monitors through the MonitorEnum callback, and picks the monitor
 * that shows most of the target. It then tries placements in preference order (pointer direction,
 * then pointer location) and keeps the first one that fits fully on that monitor, or else the most
 * visible one. Finally it resizes the window to cover that placement and moves the bubble to it
 * inside the window's canvas.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

namespace Zenrovio.Shared.Controls.WPF
{
    public class BubbleTipPopupWindow : Window
    {
        /// <summary>
        /// Filled by MonitorEnum during EnumDisplayMonitors and read right after by the layout
        /// handler; it is cleared before each enumeration so entries from an earlier pass never
        /// remain.
        /// </summary>
        private List<MONITORINFO> _monitors = new List<MONITORINFO>();

        public BubbleTipPopupWindow(BubbleTipTarget target, BubbleDecorator bubble)
        {
            BubbleTipTarget = target;
            BubbleDecorator = bubble;

            LayoutUpdated += BubbleTipPopupWindow_LayoutUpdated;
        }

        public BubbleTipTarget BubbleTipTarget { get; }
        public BubbleDecorator BubbleDecorator { get; }

        /// <summary>
        /// Win32 monitor enumeration callback: records each monitor's info in order. Returning true
        /// tells the enumeration to continue to the next monitor.
        /// </summary>
        private bool MonitorEnum(IntPtr hMonitor, IntPtr hdcMonitor, ref RECT lprcMonitor, IntPtr dwData)
        {
            // get the monitor info
            MONITORINFO mi = NativeMethods.GetMonitorInfo(hMonitor);
            _monitors.Add(mi);

            return true;
        }

        /// <summary>
        /// Runs the whole placement once. It needs the window's first layout pass, so the bubble's
        /// ActualWidth and ActualHeight are known before its size is measured.
        /// </summary>
        private void BubbleTipPopupWindow_LayoutUpdated(object? sender, EventArgs e)
        {
            // clean-up
            LayoutUpdated -= BubbleTipPopupWindow_LayoutUpdated;
            // The handler is already unhooked at this point, so returning here (or on the next
            // check) means this window is never positioned later.
            if (Content == null)
                return;

            // make sure the target is still valid
            if (PresentationSource.FromVisual(BubbleTipTarget) == null)
                return;

            // get the location of the target on the screen
            Rect targetBounds = new Rect(new Point(0, 0), new Point(BubbleTipTarget.ActualWidth, BubbleTipTarget.ActualHeight));
            // Screen coordinates from PointToScreen are device pixels, as are the monitor and
            // window rectangles used below, so every comparison stays in one unit until the final
            // conversion.
            Rect targetBoundsOnScreen = new Rect(BubbleTipTarget.PointToScreen(targetBounds.TopLeft), BubbleTipTarget.PointToScreen(targetBounds.BottomRight));

            // enumerate monitors
            _monitors.Clear();
            // Null device context and clip rectangle enumerate every display monitor, and each one
            // reaches MonitorEnum.
            NativeMethods.EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, MonitorEnum, IntPtr.Zero);

            // find the best monitor with respect to the target
            MONITORINFO? bestMonitor = null;
            double bestVisibility = 0.0;
            // Grows to cover every monitor's work area. It is used later only to limit the window
            // size.
            Rect monitorUnion = new Rect();
            foreach (MONITORINFO monitor in _monitors)
            {
                // rcWork is the monitor's work area, which leaves out areas such as the taskbar.
                Rect monitorArea = new Rect(monitor.rcWork.Left, monitor.rcWork.Top, monitor.rcWork.Width, monitor.rcWork.Height);
                monitorUnion.Union(monitorArea);
                Rect visibleArea = Rect.Intersect(monitorArea, targetBoundsOnScreen);
                if (visibleArea == Rect.Empty)
                    continue;
                // Fraction of the target's area on this monitor. For example, a 100×40 target with
                // 80×40 of it on the monitor gives 3200/4000 = 0.8.
                double visibility = (visibleArea.Width * visibleArea.Height) / (targetBoundsOnScreen.Width * targetBoundsOnScreen.Height);
                // A monitor qualifies only if it shows more than 75% of the target. If none does,
                // bestMonitor stays null and the fully-visible shortcut below never fires, so pure
                // visibility decides.
                if (visibility > 0.75 && visibility > bestVisibility)
                {
                    bestVisibility = visibility;
                    bestMonitor = monitor;
                }
            }

            // calculate the bubble size
            Rect bubbleSize = BubbleDecorator.GetBubbleRect(new Size(BubbleDecorator.ActualWidth, BubbleDecorator.ActualHeight));

            // find the best placement
            List<Placement> placementList = GetPlacements();
            Placement? bestPlacement = null;
            Rect? bestPlacementRect = null;
            bool immediateAccept = false;
            // Reused for the placement search; zero means no placement has been taken yet.
            bestVisibility = 0.0;
            foreach (Placement placement in placementList)
            {
                // calculate the placement rect
                Rect tipBounds = GetPlacementRect(placement, bubbleSize.Size);
                // Placement rects come back in target-local coordinates and are mapped to
                // device-pixel screen coordinates here.
                Rect tipBoundsOnScreen = new Rect(BubbleTipTarget.PointToScreen(tipBounds.TopLeft), BubbleTipTarget.PointToScreen(tipBounds.BottomRight));
                foreach (MONITORINFO monitor in _monitors)
                {
                    Rect monitorArea = new Rect(monitor.rcWork.Left, monitor.rcWork.Top, monitor.rcWork.Width, monitor.rcWork.Height);
                    Rect visibleArea = Rect.Intersect(tipBoundsOnScreen, monitorArea);
                    if (visibleArea == Rect.Empty)
                        continue;
                    double visibility = (visibleArea.Width * visibleArea.Height) / (tipBoundsOnScreen.Width * tipBoundsOnScreen.Height);
                    // Fully visible means the intersection with the chosen monitor equals the
                    // whole tip rect, so nothing of the bubble is clipped.
                    bool fullyVisibleOnBestMonitor = monitor == bestMonitor && visibleArea == tipBoundsOnScreen;
                    // Strict greater-than means a later placement with equal visibility never
                    // replaces an earlier one, so list order decides ties. The zero test also lets
                    // an edge-touching, zero-area intersection be taken when nothing has been
                    // taken yet.
                    if (fullyVisibleOnBestMonitor || visibility > bestVisibility || bestVisibility == 0.0)
                    {
                        bestVisibility = visibility;
                        bestPlacementRect = new Rect(tipBoundsOnScreen.Left, tipBoundsOnScreen.Top, tipBoundsOnScreen.Width, tipBoundsOnScreen.Height);
                        bestPlacement = placement;
                        if (fullyVisibleOnBestMonitor)
                        {
                            immediateAccept = true;
                            // Leaves the monitor loop; the check after the loop then ends the
                            // placement loop as well.
                            break;
                        }
                    }
                }
                if (immediateAccept)
                    break;
            }

            // apply the best placement
            if (bestPlacementRect != null)
            {
                // Assumes the target lives inside a Window; GetWindowRect then gives that window's
                // bounds in device pixels.
                Window window = Window.GetWindow(BubbleTipTarget)!;
                RECT windowBounds = NativeMethods.GetWindowRect(new WindowInteropHelper(window).Handle);
                Rect windowBoundsRect = new Rect(windowBounds.Left, windowBounds.Top, windowBounds.Width, windowBounds.Height);

                // calculate a locating rectangle as a union of the target rectangle and the window rect
                Rect locatingRect = Rect.Union(Rect.Inflate(bestPlacementRect.Value, Math.Ceiling(bestPlacementRect.Value.Width * 0.25), Math.Ceiling(bestPlacementRect.Value.Height * 0.25)), windowBoundsRect);

                // inflate the window bounds to match the locating rect
                double horzInflate = locatingRect.Width - windowBoundsRect.Width;
                double vertInflate = locatingRect.Height - windowBoundsRect.Height;
                // Inflating each side by the full difference keeps the window centred on the owner
                // window and still covers the locating rect on whichever side it extends. For
                // example, an 800-wide window and a 1000-wide locating rect give 200 per side, so
                // the new width is 1200.
                Rect newWindowBounds = Rect.Inflate(windowBoundsRect, horzInflate, vertInflate);

                // the locating rect may be larger than the monitor, try to ensure we stay in the monitor
                newWindowBounds.Inflate(Math.Min(monitorUnion.Width - newWindowBounds.Width, 0) / 2.0, Math.Min(monitorUnion.Height - newWindowBounds.Height, 0) / 2.0);

                // the bounds are in device units and are converted to WPF units for the window position and extents
                CompositionTarget? presenter = PresentationSource.FromVisual(window)?.CompositionTarget;
                // Only the scale terms of the device-to-DIP transform are used. At 150% scaling
                // M11 is about 0.667, so 300 device pixels become 200 units.
                double uniformScaleX = presenter!.TransformFromDevice.M11;
                double uniformScaleY = presenter!.TransformFromDevice.M22;
                Point windowPosition = new Point(uniformScaleX * newWindowBounds.Left, uniformScaleY * newWindowBounds.Top);
                Point windowExtents = new Point(uniformScaleX * newWindowBounds.Right, uniformScaleY * newWindowBounds.Bottom);
                // Top-left of the chosen placement in WPF units, later made relative to the
                // window.
                Point region = new Point(uniformScaleX * bestPlacementRect.Value.Left, uniformScaleY * bestPlacementRect.Value.Top);
                Left = windowPosition.X;
                Top = windowPosition.Y;
                Width = windowExtents.X - windowPosition.X;
                // Width and height come from the converted far corner minus the converted near
                // corner, so each axis uses its own scale.
                Height = windowExtents.Y - windowPosition.Y;

                // set the Canvas attached properties
                BubbleDecorator.SetValue(Canvas.TopProperty, region.Y - Top);
                BubbleDecorator.SetValue(Canvas.LeftProperty, region.X - Left);

                // set the pointer direction and location
                BubbleDecorator.PointerDirection = bestPlacement!.Direction;
                BubbleDecorator.PointerLocation = bestPlacement.Location;
            }
        }

        /// <summary>
        /// Returns the bubble-plus-pointer rect in target-local coordinates, shifted so the pointer
        /// tip lands on the anchor point. The pointer length is added along the axis it sticks out
        /// on, and the decorator lays out the bubble and pointer rects for that direction and
        /// location.
        /// </summary>
        private Rect GetPlacementRect(Placement placement, Size bubbleSize)
        {
            // modify the bubble size
            if (placement.Direction == BubblePointerDirection.Left || placement.Direction == BubblePointerDirection.Right)
                bubbleSize.Width += BubbleDecorator.PointerLength;
            else
                bubbleSize.Height += BubbleDecorator.PointerLength;

            // calculate the rect of the bubble alone
            Rect bubbleRect = BubbleDecorator.GetBubbleRect(bubbleSize, placement.Direction);

            // calculate the rect of the pointer alone
            Rect pointerRect = BubbleDecorator.GetPointerRect(bubbleSize, placement.Direction, placement.Location);

            // place the anchored side of the bubble at the appropriate point
            Point anchor = placement.AnchorPosition switch
            {
                BubbleAnchorPosition.Center => new Point(BubbleTipTarget.ActualWidth / 2.0, BubbleTipTarget.ActualHeight / 2.0),
                BubbleAnchorPosition.Top => new Point(BubbleTipTarget.ActualWidth / 2.0, 0),
                BubbleAnchorPosition.Bottom => new Point(BubbleTipTarget.ActualWidth / 2.0, BubbleTipTarget.ActualHeight),
                BubbleAnchorPosition.Left => new Point(0, BubbleTipTarget.ActualHeight / 2.0),
                _ => new Point(BubbleTipTarget.ActualWidth, BubbleTipTarget.ActualHeight / 2.0)
            };

            // match the bubble and pointer with the anchored point
            Point measure;
            // The overlap moves the anchor in the pointer's direction, into the target. Measure is
            // the pointer tip: the midpoint of the pointer rect's edge that faces the target.
            switch (placement.Direction)
            {
                case BubblePointerDirection.Left:
                    anchor.Offset(-BubbleTipTarget.BubbleAnchorOverlap, 0);
                    measure = new Point(pointerRect.X, pointerRect.Y + pointerRect.Height / 2.0);
                    break;
                case BubblePointerDirection.Up:
                    anchor.Offset(0, -BubbleTipTarget.BubbleAnchorOverlap);
                    measure = new Point(pointerRect.X + pointerRect.Width / 2.0, pointerRect.Y);
                    break;
                case BubblePointerDirection.Down:
                    anchor.Offset(0, BubbleTipTarget.BubbleAnchorOverlap);
                    measure = new Point(pointerRect.X + pointerRect.Width / 2.0, pointerRect.Bottom);
                    break;
                case BubblePointerDirection.Right:
                default:
                    anchor.Offset(BubbleTipTarget.BubbleAnchorOverlap, 0);
                    measure = new Point(pointerRect.Right, pointerRect.Y + pointerRect.Height / 2.0);
                    break;
            }

            // return the placement rect
            Rect placementRect = Rect.Union(bubbleRect, pointerRect);
            placementRect.Offset(anchor.X, anchor.Y);
            // Moves the tip onto the anchor. For example, with anchor (96,15) after a 4 overlap
            // from (100,15) and tip (0,28), a union at the origin moves to (96,-13).
            placementRect.Offset(-measure.X, -measure.Y);
            return placementRect;
        }

        /// <summary>
        /// Builds the ordered candidates: four directions times three pointer locations, giving 12
        /// placements in the order they are tried.
        /// </summary>
        private List<Placement> GetPlacements()
        {
            // create the list of placements
            List<Placement> placementList = new List<Placement>();

            // get the pointer direction
            BubblePointerDirection pointerDirection = BubbleTipTarget.BubbleAnchorPosition == BubbleAnchorPosition.Center ? BubbleDecorator.PointerDirection : GetPointerDirectionForAnchorPosition(BubbleTipTarget.BubbleAnchorPosition);
            bool directionClockwise = BubbleTipTarget.BubbleAnchorFallbackDirection == BubbleAnchorFallbackDirection.Clockwise;

            // enumerate each direction type
            foreach (BubblePointerDirection tryDirection in GetDirections(pointerDirection, directionClockwise))
            {
                foreach (BubblePointerLocation tryPointerLocation in GetLocations(BubbleDecorator.PointerLocation, tryDirection, directionClockwise))
                {
                    // With a centred anchor every candidate stays centred; otherwise each
                    // direction gets the target side the pointer faces.
                    BubbleAnchorPosition tryAnchorPosition = BubbleTipTarget.BubbleAnchorPosition == BubbleAnchorPosition.Center ? BubbleAnchorPosition.Center : GetAnchorPositionForPointerDirection(tryDirection);
                    placementList.Add(new Placement(tryAnchorPosition, tryDirection, tryPointerLocation));
                }
            }

            return placementList;
        }

        /// <summary>
        /// Maps a target side to the pointer direction facing back at it. Right, and any value not
        /// listed, maps to Left.
        /// </summary>
        private BubblePointerDirection GetPointerDirectionForAnchorPosition(BubbleAnchorPosition anchorPosition)
        {
            // get the opposite pointer direction for the given anchor position
            BubblePointerDirection pointerDirection;
            switch (anchorPosition)
            {
                case BubbleAnchorPosition.Left:
                    pointerDirection = BubblePointerDirection.Right;
                    break;
                case BubbleAnchorPosition.Top:
                    pointerDirection = BubblePointerDirection.Down;
                    break;
                case BubbleAnchorPosition.Bottom:
                    pointerDirection = BubblePointerDirection.Up;
                    break;
                default:
                    pointerDirection = BubblePointerDirection.Left;
                    break;
            }
            return pointerDirection;
        }

        /// <summary>
        /// Inverse of GetPointerDirectionForAnchorPosition; Left and any value not listed map to
        /// the Right side.
        /// </summary>
        private BubbleAnchorPosition GetAnchorPositionForPointerDirection(BubblePointerDirection pointerDirection)
        {
            // get the appropriate anchor position for the given pointer direction
            BubbleAnchorPosition anchorPosition;
            switch (pointerDirection)
            {
                case BubblePointerDirection.Right:
                    anchorPosition = BubbleAnchorPosition.Left;
                    break;
                case BubblePointerDirection.Down:
                    anchorPosition = BubbleAnchorPosition.Top;
                    break;
                case BubblePointerDirection.Up:
                    anchorPosition = BubbleAnchorPosition.Bottom;
                    break;
                default:
                    anchorPosition = BubbleAnchorPosition.Right;
                    break;
            }
            return anchorPosition;
        }

        /// <summary>
        /// Tries the start direction first, then its opposite, then the two perpendicular
        /// directions. A new array is built on each call, so the swap below affects only this
        /// result. Down and any value not listed use the last order.
        /// </summary>
        private BubblePointerDirection[] GetDirections(BubblePointerDirection startDirection, bool useClockwiseFallback)
        {
            // get the list of directions to try for placement
            BubblePointerDirection[] directions = startDirection switch
            {
                BubblePointerDirection.Right => new[]
                {
                    BubblePointerDirection.Right,
                    BubblePointerDirection.Left,
                    BubblePointerDirection.Down,
                    BubblePointerDirection.Up
                },
                BubblePointerDirection.Left => new[]
                {
                    BubblePointerDirection.Left,
                    BubblePointerDirection.Right,
                    BubblePointerDirection.Up,
                    BubblePointerDirection.Down
                },
                BubblePointerDirection.Up => new[]
                {
                    BubblePointerDirection.Up,
                    BubblePointerDirection.Down,
                    BubblePointerDirection.Right,
                    BubblePointerDirection.Left
                },
                _ => new[]
                {
                    BubblePointerDirection.Down,
                    BubblePointerDirection.Up,
                    BubblePointerDirection.Left,
                    BubblePointerDirection.Right
                },
            };

            // modify the list depending on the required fallback rotation
            if (!useClockwiseFallback)
            {
                // Counter-clockwise fallback reverses the order of the two perpendicular
                // directions.
                BubblePointerDirection hold = directions[2];
                directions[2] = directions[3];
                directions[3] = hold;
            }

            return directions;
        }

        private BubblePointerLocation[] GetLocations(BubblePointerLocation startLocation, BubblePointerDirection pointerDirection, bool useClockwiseFallback)
        {
            // get the list of locations to try for placement
            BubblePointerLocation[] locations;
            // Right and Up use one location order and Left and Down the mirrored one, so the same
            // fallback flag turns the same way for every direction.
            if (pointerDirection == BubblePointerDirection.Right || pointerDirection == BubblePointerDirection.Up)
            {
                locations = startLocation switch
                {
                    BubblePointerLocation.Center => new[]
                    {
                        BubblePointerLocation.Center,
                        BubblePointerLocation.BottomOrRight,
                        BubblePointerLocation.TopOrLeft
                    },
                    BubblePointerLocation.BottomOrRight => new[]
                    {
                        BubblePointerLocation.BottomOrRight,
                        BubblePointerLocation.TopOrLeft,
                        BubblePointerLocation.Center
                    },
                    _ => new[]
                    {
                        BubblePointerLocation.TopOrLeft,
                        BubblePointerLocation.Center,
                        BubblePointerLocation.BottomOrRight
                    },
                };
            }
            else
            {
                locations = startLocation switch
                {
                    BubblePointerLocation.Center => new[]
                    {
                        BubblePointerLocation.Center,
                        BubblePointerLocation.TopOrLeft,
                        BubblePointerLocation.BottomOrRight,
                    },
                    BubblePointerLocation.TopOrLeft => new[]
                    {
                        BubblePointerLocation.TopOrLeft,
                        BubblePointerLocation.BottomOrRight,
                        BubblePointerLocation.Center,
                    },
                    _ => new[]
                    {
                        BubblePointerLocation.BottomOrRight,
                        BubblePointerLocation.Center,
                        BubblePointerLocation.TopOrLeft
                    },
                };
            }

            // modify the list depending on the required fallback rotation
            if (!useClockwiseFallback)
            {
                // Only the two fallback locations swap. For example, Right from Center gives
                // Center, BottomOrRight, TopOrLeft, which becomes Center, TopOrLeft,
                // BottomOrRight.
                BubblePointerLocation hold = locations[1];
                locations[1] = locations[2];
                locations[2] = hold;
            }

            return locations;
        }

        /// <summary>
        /// One candidate: the target side to anchor on, the pointer direction and the pointer
        /// location. The properties are only read after construction.
        /// </summary>
        private class Placement
        {
            public Placement(BubbleAnchorPosition anchorPosition, BubblePointerDirection direction, BubblePointerLocation location)
            {
                AnchorPosition = anchorPosition;
                Direction = direction;
                Location = location;
            }

            public BubbleAnchorPosition AnchorPosition { get; set; }
            public BubblePointerDirection Direction { get; set; }
            public BubblePointerLocation Location { get; set; }
        }
    }
}
