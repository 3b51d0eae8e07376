/*
 * Shows text that is too wide for its box by fading its trailing edge and, while the mouse is over
 * it, sliding it left so the hidden end comes into view. Mouse enter builds a forward storyboard
 * on PART_Text's Canvas.Left and starts it after a short delay; mouse leave cancels that and runs
 * a faster eased storyboard back to zero. The enter storyboard, the leave storyboard and the delay
 * timer are shared fields, so each handler stops or replaces what the other started. The opacity
 * mask is rebuilt whenever the text, the size or the layout changes.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Interaction logic for MarqueeTextBlock.xaml
    /// </summary>
    public partial class MarqueeTextBlock : AutomationTextBlock
    {

        /// <summary>
        /// Defaults to an empty string; every change rebuilds the opacity mask for the new text.
        /// </summary>
        public static readonly DependencyProperty MarqueeTextProperty = DependencyProperty.Register("MarqueeText",
            typeof(string),
            typeof(MarqueeTextBlock),
            new FrameworkPropertyMetadata(string.Empty, OnMarqueeTextChanged));
        /// <summary>
        /// Forward and backward scroll speeds and the fade width, in device-independent pixels.
        /// </summary>
        static readonly double _scrollForwardRateInPixelsPerSecond = 75;
        static readonly double _scrollBackwardRateInPixelsPerSecond = 350;
        static readonly double _widthOfTrailingFadeGradientInPixels = 20;

        Storyboard _mouseEnterStoryboard;
        Storyboard _mouseLeaveStoryboard;
        DispatcherTimer _storyboardBeginTimer;
        DispatcherTimer _createOpacityMaskTimer;

        public MarqueeTextBlock()
        {
            InitializeComponent();
        }

        public string MarqueeText
        {
            get { return (string)GetValue(MarqueeTextProperty); }
            set { SetValue(MarqueeTextProperty, value); }
        }

        static void OnMarqueeTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MarqueeTextBlock)d).OnMarqueeTextChanged(e);
        }

        protected virtual void OnMarqueeTextChanged(DependencyPropertyChangedEventArgs e)
        {
            CreateOpacityMask();
        }

        void AutomationTextBlock_MouseEnter(object sender, MouseEventArgs e)
        {
            var textBlock = sender as TextBlock;
            // Text that fits within one pixel needs no scrolling, so any running or pending
            // animation is cleared instead.
            if (textBlock.ActualWidth >= CalculateTextBlockWidth(PART_Text) - 1)
            {
                ClearAnimations();

                return;
            }

            var from = Canvas.GetLeft(PART_Text);
            // Negative target that puts the text's end just before the fade; e.g. box 200, text
            // 300, left 0 gives to = 200 - 20 - 300 = -120 and a duration of 120 / 75 = 1.6 s.
            var to = textBlock.ActualWidth - _widthOfTrailingFadeGradientInPixels - PART_Text.ActualWidth;
            var duration = TimeSpan.FromSeconds(Math.Abs(to - from) / _scrollForwardRateInPixelsPerSecond);

            var animation = new DoubleAnimation
            {
                From = from,
                To = to,
                Duration = duration
            };

            _mouseEnterStoryboard = new Storyboard();
            _mouseEnterStoryboard.Children.Add(animation);

            Storyboard.SetTarget(animation, PART_Text);
            Storyboard.SetTargetProperty(animation, new PropertyPath("(Canvas.Left)"));

            // The return animation is only paused here, so if the mouse leaves within the delay
            // the next leave starts from where the text currently is.
            _mouseLeaveStoryboard?.Pause();

            _storyboardBeginTimer =
                Application.Current.Dispatcher.DelayInvoke(TimeSpan.FromSeconds(0.375),
                    () =>
                    {
                        _mouseLeaveStoryboard?.Stop();
                        _mouseLeaveStoryboard = null;

                        _mouseEnterStoryboard?.Begin();
                    });
        }

        void AutomationTextBlock_MouseLeave(object sender, MouseEventArgs e)
        {
            // Uses the same one-pixel tolerance as mouse enter, so text that needs no scrolling
            // never animates.
            if ((sender as TextBlock).ActualWidth >= CalculateTextBlockWidth(PART_Text) - 1d)
            {
                ClearAnimations();

                return;
            }

            var from = Canvas.GetLeft(PART_Text);
            var to = 0;
            // The faster rate plus ease-out makes the return quick; from -120 it takes 120 / 350,
            // about 0.34 s.
            var duration = TimeSpan.FromSeconds(Math.Abs(to - from) / _scrollBackwardRateInPixelsPerSecond);

            var easingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut };

            var animation = new DoubleAnimation
            {
                From = from,
                To = to,
                Duration = duration,
                EasingFunction = easingFunction
            };

            _mouseLeaveStoryboard = new Storyboard();
            _mouseLeaveStoryboard.Children.Add(animation);

            Storyboard.SetTarget(animation, PART_Text);
            Storyboard.SetTargetProperty(animation, new PropertyPath("(Canvas.Left)"));

            // Stopping the pending timer keeps a delayed forward scroll from starting after the
            // mouse has already left.
            _storyboardBeginTimer?.Stop();
            _mouseEnterStoryboard?.Stop();
            _mouseEnterStoryboard = null;

             _mouseLeaveStoryboard?.Begin();
        }

        void AutomationTextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Each size change restarts the 0.25 s wait, so the mask is rebuilt only once resizing
            // pauses.
            _createOpacityMaskTimer?.Stop();

            _createOpacityMaskTimer =
                Application.Current.Dispatcher.DelayInvoke(TimeSpan.FromSeconds(0.25),
                    () =>
                    {
                        CreateOpacityMask();
                    });
        }

        void AutomationTextBlock_LayoutUpdated(object sender, EventArgs e)
        {
            var textWrapping = TextWrapping;
            CreateOpacityMask();
        }


        void ClearAnimations()
        {
            _storyboardBeginTimer?.Stop();
            _storyboardBeginTimer = null;

            // Remove takes the storyboards' effect off Canvas.Left, unlike Stop, which leaves the
            // instances in place until they are dropped.
            _mouseEnterStoryboard?.Remove();
            _mouseEnterStoryboard = null;

            _mouseLeaveStoryboard?.Remove();
            _mouseLeaveStoryboard = null;
        }

        void CreateOpacityMask()
        {
            // When the control is at least as wide as the text, less one pixel, there is nothing
            // to hide, so the mask is removed.
            if (ActualWidth >= PART_Text.ActualWidth - 1d)
            {
                OpacityMask = null;
                return;
            }

            // Where the opaque part ends along the gradient; e.g. width 200 gives 1 - 20 / 200 =
            // 0.9, so the last tenth fades to transparent.
            var fadeInRatio = 1 - _widthOfTrailingFadeGradientInPixels / ActualWidth;

            var lgb = new LinearGradientBrush();
            lgb.GradientStops.Add(new GradientStop( Color.FromArgb(255, 0, 0, 0), 0.0));
            lgb.GradientStops.Add(new GradientStop( Color.FromArgb(255, 0, 0, 0), fadeInRatio));
            lgb.GradientStops.Add(new GradientStop(Color.FromArgb(0, 0, 0, 0), 1.0));

            OpacityMask = lgb;
        }

        double CalculateTextBlockWidth(TextBlock textBlock)
        {
            // Measures the text as it would lay out without a width limit, using the block's
            // style, size, flow direction, formatting mode, the current culture and this control's
            // DPI; the font family comes from PART_Text.
            var typeface = new Typeface(PART_Text.FontFamily, textBlock.FontStyle, textBlock.FontWeight,
                textBlock.FontStretch);

            var formattedText = new FormattedText(textBlock.Text, Thread.CurrentThread.CurrentCulture, textBlock.FlowDirection, typeface, textBlock.FontSize, textBlock.Foreground,
                new NumberSubstitution(), (TextFormattingMode)textBlock.GetValue(TextOptions.TextFormattingModeProperty), VisualTreeHelper.GetDpi(this).PixelsPerDip);

            return formattedText.Width;
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Automation is given the inner PART_Text, and its peer reports that block's Text as
            // the name.
            return new MarqueeTextBlockAutomationPeer(PART_Text);
        }
    }

    public class MarqueeTextBlockAutomationPeer : TextBlockAutomationPeer
    {
        public MarqueeTextBlockAutomationPeer(TextBlock owner) : base(owner)
        {
        }

        protected override string GetNameCore()
        {
            var textblock = Owner as TextBlock;

            return textblock?.Text;
        }
    }
}
