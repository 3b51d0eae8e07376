/*
 * Holds the wizard panel's next, close and speech-mapping buttons and re-raises their clicks
 * through public delegate fields. It also exposes each button's enabled state, caption and, for
 * speech mapping, visibility. InvertCloseAndNext swaps which delegate the next and close buttons
 * raise. SetDefaultButton makes exactly one of close and next the default button.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Main.Autofit
{
    //===========================================================
    // Contains the close and next buttons used within the wizard panel.
    public partial class AutofitWizardPanelButtons : UserControl
    {
        /// <summary>
        /// These are plain delegate fields, not events, so any holder can replace or invoke them.
        /// Subscribers add to them with +=.
        /// </summary>
        public EventHandler NextButtonClick;
        public EventHandler CloseButtonClick;
        public EventHandler SpeechMappingButtonClick;

        //-------------------------------
        public AutofitWizardPanelButtons()
        {
            InitializeComponent();
        }

        //-------------------------------
        private void OnNextButtonClick(object sender, EventArgs e)
        {
            // When inverted, clicking the on-screen next button raises CloseButtonClick. An
            // unassigned delegate is skipped.
            if (InvertCloseAndNext)
            {
                if (CloseButtonClick != null)
                {
                    CloseButtonClick(sender, e);
                }
            }
            else
            {
                if (NextButtonClick != null)
                {
                    NextButtonClick(sender, e);
                }
            }
        }

        //-------------------------------
        private void OnCloseButtonClick(object sender, EventArgs e)
        {
            // This mirrors OnNextButtonClick: when inverted, the on-screen close button raises
            // NextButtonClick.
            if (InvertCloseAndNext)
            {
                if (NextButtonClick != null)
                {
                    NextButtonClick(sender, e);
                }
            }
            else
            {
                if (CloseButtonClick != null)
                {
                    CloseButtonClick(sender, e);
                }
            }
        }

        /// <summary>
        /// The RoutedEventArgs from WPF is passed through unchanged as the EventArgs.
        /// </summary>
        private void OnSpeechMappingButton_Click(object sender, RoutedEventArgs e)
        {
            if (SpeechMappingButtonClick != null)
            {
                SpeechMappingButtonClick(sender, e);
            }
        }

        public bool NextButtonEnabled
        {
            get
            {
                return NextButton.IsEnabled;
            }
            set
            {
                NextButton.IsEnabled = value;
            }
        }

        public bool CloseButtonEnabled
        {
            get
            {
                return CloseButton.IsEnabled;
            }
            set
            {
                CloseButton.IsEnabled = value;
            }
        }

        public bool SpeechMappingButtonEnabled
        {
            get
            {
                return SpeechMappingButton.IsEnabled;
            }
            set
            {
                SpeechMappingButton.IsEnabled = value;
            }
        }

        public bool SpeechMappingButtonVisible
        {
            get
            {
                // Both Hidden and Collapsed report false.
                if (SpeechMappingButton.Visibility != Visibility.Visible)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                // Hiding uses Collapsed, so the button gives up its layout space.
                SpeechMappingButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        //-------------------------------
        public string NextButtonText
        {
            get
            {
                // When the content was set through this property it is a string, so ToString
                // returns the same text. Null content would throw NullReferenceException.
                return NextButton.Content.ToString();
            }
            set
            {
                NextButton.Content = value;
            }
        }

        //-------------------------------
        public string CloseButtonText
        {
            get
            {
                return CloseButton.Content.ToString();
            }
            set
            {
                CloseButton.Content = value;
            }
        }

        public string SpeechMappingButtonText
        {
            get
            {
                return SpeechMappingButton.Content.ToString();
            }
            set
            {
                SpeechMappingButton.Content = value;
            }
        }

        /// <summary>
        /// Exactly one of the two buttons becomes the default.
        /// </summary>
        internal void SetDefaultButton(bool setCloseToDefault)
        {
            CloseButton.IsDefault = setCloseToDefault;
            NextButton.IsDefault  = !setCloseToDefault;
        }

        /// <summary>
        /// Only click routing is swapped. The caption and enabled properties still address the
        /// physical buttons.
        /// </summary>
        internal bool InvertCloseAndNext { get; set; }
    }
}
