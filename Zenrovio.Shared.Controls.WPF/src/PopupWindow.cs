using System;
using System.Windows;
using System.Windows.Media;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Borderless window that shows beside a placement target, like a popup that may leave the
    /// main window. A derived window calls InitalizePopupWindow after InitializeComponent;
    /// RepositionWindow moves it to the target's top-left corner plus the offsets.
    /// </summary>
    public class PopupWindow : Window
    {
        /// <summary>
        /// Whether popup windows may show at all; while false (e.g. during a modal dialog) a
        /// popup window that becomes visible hides itself again.
        /// </summary>
        public static bool IsUtilizableAsPopup { get; set; }

        /// <summary>
        /// Called by InitalizePopupWindow so the program can set the owner of every popup window.
        /// </summary>
        public static Action<PopupWindow> SetMasterOwner { get; set; }

        public FrameworkElement PlacementTarget { get; set; }

        public double HorizontalOffset { get; set; }

        public double VerticalOffset { get; set; }

        public bool SetOwner(IPopupWindowOwner owner)
        {
            return owner != null && owner.SetAsOwner(this);
        }

        /// <summary>
        /// Puts the window at the placement target's top-left corner on screen, moved by the
        /// offsets; nothing happens while the target is not shown.
        /// </summary>
        public void RepositionWindow()
        {
            if (PlacementTarget == null || PresentationSource.FromVisual(PlacementTarget) == null)
            {
                return;
            }

            // PointToScreen gives device pixels; the window position is in device-independent units.
            Point topLeft = PlacementTarget.PointToScreen(new Point(0.0, 0.0));
            Matrix fromDevice = PresentationSource.FromVisual(PlacementTarget).CompositionTarget.TransformFromDevice;
            topLeft = fromDevice.Transform(topLeft);

            Left = topLeft.X + HorizontalOffset;
            Top = topLeft.Y + VerticalOffset;
        }

        protected void InitalizePopupWindow()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            ShowActivated = false;
            SizeToContent = SizeToContent.WidthAndHeight;

            SetMasterOwner?.Invoke(this);

            IsVisibleChanged += PopupWindow_IsVisibleChanged;
        }

        private void PopupWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue && !IsUtilizableAsPopup)
            {
                Hide();
            }
        }
    }
}
