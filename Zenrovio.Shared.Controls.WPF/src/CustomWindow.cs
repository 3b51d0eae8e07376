using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Window base of the program's own windows. It fades in when first shown (unless
    /// SupportsFadeAnimation is turned off), records whether it is used as a modal dialog, and
    /// offers Resizable as a switch between no resizing and resizing.
    /// </summary>
    public class CustomWindow : Window
    {
        public static readonly DependencyProperty ResizableProperty =
            DependencyProperty.Register("Resizable", typeof(bool), typeof(CustomWindow),
                new PropertyMetadata(false, OnResizableChanged));

        private static readonly TimeSpan FadeInDuration = TimeSpan.FromMilliseconds(200);

        public CustomWindow()
        {
            SupportsFadeAnimation = true;
        }

        /// <summary>
        /// True while the window is used as a modal dialog.
        /// </summary>
        public bool IsModal { get; set; }

        /// <summary>
        /// Whether the window fades in when first shown; set it before showing the window.
        /// </summary>
        public bool SupportsFadeAnimation { get; set; }

        /// <summary>
        /// False gives ResizeMode.NoResize, true ResizeMode.CanResize; ResizeMode may still be
        /// set afterwards, e.g. to CanResizeWithGrip.
        /// </summary>
        public bool Resizable
        {
            get { return (bool)GetValue(ResizableProperty); }
            set { SetValue(ResizableProperty, value); }
        }

        private static void OnResizableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CustomWindow)d).ResizeMode = (bool)e.NewValue ? ResizeMode.CanResize : ResizeMode.NoResize;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            if (SupportsFadeAnimation)
            {
                // Stop hands the opacity back to its own value once the fade has run.
                BeginAnimation(OpacityProperty, new DoubleAnimation(0.0, 1.0, new Duration(FadeInDuration)) { FillBehavior = FillBehavior.Stop });
            }
        }
    }
}
