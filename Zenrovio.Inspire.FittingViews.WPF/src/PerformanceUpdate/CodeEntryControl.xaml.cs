/*
 * Splits one code across four text boxes, box1 to box4, linked in order by each box's Tag pointing
 * to the next box. A value set on Text from outside is cut into four-character chunks and spread
 * along that chain. Typing or pasting into a box does the same from that box onward, moves focus
 * forward once a box holds four characters, and writes the joined box text back to Text.
 * _WithinTextChangedEvent keeps that write-back from being split again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate
{
    public partial class CodeEntryControl : UserControl
    {
        public static readonly DependencyProperty TextProperty =
          DependencyProperty.Register("Text", typeof(string), typeof(CodeEntryControl),
          new FrameworkPropertyMetadata(string.Empty, CodeEntryControl.OnTextChanged));

        /// <summary>
        /// Set while a box's change is being handled, so the SetText in UpdateText does not
        /// redistribute text the handler has just placed.
        /// </summary>
        bool _WithinTextChangedEvent = false;

        public CodeEntryControl()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return (string)GetValue(CodeEntryControl.TextProperty); }
            set { SetValue(CodeEntryControl.TextProperty, value); }
        }
        
        public static void SetText(UserControl control, string value)
        {
            control.SetValue(CodeEntryControl.TextProperty, value);
        }

        public static string GetText(UserControl control, string value)
        {
            return (string)control.GetValue(CodeEntryControl.TextProperty);
        }

        static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as CodeEntryControl).OnTextChanged(e);
        }

        /// <summary>
        /// Example: "ABCD-EFGH" is sanitized to "ABCDEFGH"; box1 gets "ABCD", then the loop drops
        /// those four characters and gives box2 "EFGH".
        /// </summary>
        protected virtual void OnTextChanged(DependencyPropertyChangedEventArgs e)
        {
            if (_WithinTextChangedEvent == false)
            {
                if (e.NewValue is string)
                {
                    TextBox cur = box1;

                    string sanitized = (e.NewValue as string).Replace("-", "");

                    cur.Text = (e.NewValue as string).Substring(0, Math.Min(4, sanitized.Length));
                    TextBox next = cur.Tag as TextBox;
                    while (next != null && sanitized.Length > 4)
                    {
                        sanitized = sanitized.Substring(4);

                        next.Text = sanitized.Substring(0, Math.Min(4, sanitized.Length));

                        next = next.Tag as TextBox;
                    }
                }
            }
        }

        void UpdateText()
        {
            SetText(this, box1.Text + box2.Text + box3.Text + box4.Text);
        }
        
        /// <summary>
        /// Each pass of the loop drops the four characters already placed and fills the next box in
        /// the Tag chain.
        /// </summary>
        void textChanged(object sender, TextChangedEventArgs e)
        {
            _WithinTextChangedEvent = true;

            TextBox cur = sender as TextBox;
            TextBox next = cur.Tag as TextBox;

            string sanitized = cur.Text.Replace("-", "");

            // A box that has exactly four characters hands focus to the next box; the last box has
            // no next box, so focus stays there.
            if (sanitized.Length == 4 &&
                next != null)
            {
                next.Focus();
            }

            // Example: pasting "ABCDEFGHIJ" into box1 leaves "ABCD" there, puts "EFGH" in box2 and
            // "IJ" in box3.
            if (sanitized.Length > 4)
            {
                cur.Text = sanitized.Substring(0, 4);

                while (next != null && sanitized.Length > 4)
                {
                    sanitized = sanitized.Substring(4);

                    next.Text = sanitized.Substring(0, Math.Min(sanitized.Length, 4));

                    next = next.Tag as TextBox;
                }
            }
            else
            {
                cur.Text = sanitized.Replace("-", "");
            }

            // Text receives the dash-free concatenation of all four boxes while the guard is set.
            UpdateText();

            _WithinTextChangedEvent = false;
        }
    }
}
