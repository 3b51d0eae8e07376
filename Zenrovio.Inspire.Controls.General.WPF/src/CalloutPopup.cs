using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;


/// <summary>
/// A class to control a CalloutPopup.
/// </summary>
namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// A class to control a CalloutPopup.
    /// </summary>
    public class CalloutPopup : TopMostNoActivatePopup
    {
        /// <summary>
        /// A DependencyProperty that represents the placement of a CalloutPopup.
        /// </summary>
        public static readonly DependencyProperty LivePlacementProperty =
            DependencyProperty.Register("LivePlacement", typeof(PlacementMode), typeof(CalloutPopup),
                                    new FrameworkPropertyMetadata(PlacementMode.Bottom));

        /// <summary>
        /// A DependencyProperty used when determining placement.
        /// </summary>
        public static readonly DependencyProperty IsMousePositionUsedInDeterminingPlacementProperty =
            DependencyProperty.Register("IsMousePositionUsedInDeterminingPlacement", typeof(bool), typeof(CalloutPopup),
                                    new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Constructor.
        /// </summary>
        public CalloutPopup()
        {
        }

        /// <summary>
        /// The aligmnent of the Popup. 
        /// </summary>
        public PlacementMode LivePlacement
        {
            get { return (PlacementMode)GetValue(LivePlacementProperty); }
            set { SetValue(LivePlacementProperty, value); }
        }

        /// <summary>
        /// A bool representing a view.
        /// </summary>
        public bool IsMousePositionUsedInDeterminingPlacement
        {
            get { return (bool)GetValue(IsMousePositionUsedInDeterminingPlacementProperty); }
            set { SetValue(IsMousePositionUsedInDeterminingPlacementProperty, value); }
        }

        /// <summary>
        /// An event to call when the CalloutPopup is opened. This method 
        /// will determine where to place the CalloutPop, which can not 
        /// be done in Xaml.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnOpened(EventArgs e)
        {
            Point mouse;
            if (IsMousePositionUsedInDeterminingPlacement == true)
            {
                // Converted to screen coordinates so it compares with the child's position.
                mouse = this.PointToScreen(Mouse.GetPosition(this));
            }
            else if (PlacementTarget != null)
            {
                mouse = PlacementTarget.PointToScreen(new Point(0, 0));
            }
            else
            {
                // Without a reference point LivePlacement is left unchanged.
                base.OnOpened(e);
                return;
            }

            // Child's top-left corner in screen coordinates, compared with the reference point to
            // find which side the popup actually opened on. This can differ from Placement when
            // WPF moves the popup to keep it on screen. Child must be set here.
            Point popUpChildPoint = Child.PointToScreen(new Point(0, 0));


            switch (Placement)
            {
                case PlacementMode.Right:
                case PlacementMode.Left:
                    // A tie counts as Right: with the pointer at X 300, a child at X 300 gives
                    // Right and one at X 100 gives Left.
                    if (popUpChildPoint.X < mouse.X)
                    {
                        LivePlacement = PlacementMode.Left;
                    }
                    else if (popUpChildPoint.X >= mouse.X)
                    {
                        LivePlacement = PlacementMode.Right;
                    }
                    break;
                case PlacementMode.Bottom:
                case PlacementMode.Top:
                    // A tie counts as Top: with the pointer at Y 400, a child at Y 400 gives Top
                    // and one at Y 500 gives Bottom.
                    if (popUpChildPoint.Y <= mouse.Y)
                    {
                        LivePlacement = PlacementMode.Top;
                    }
                    else if (popUpChildPoint.Y > mouse.Y)
                    {
                        LivePlacement = PlacementMode.Bottom;
                    }
                    break;
                // Other modes leave LivePlacement at its last value, Bottom by default.
                default:
                    break;
            }
            // Called last so Opened handlers already see the updated LivePlacement.
            base.OnOpened(e);
        }
    }
}
