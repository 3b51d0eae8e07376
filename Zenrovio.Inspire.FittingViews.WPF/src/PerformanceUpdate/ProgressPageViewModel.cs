/*
 * Defines StyledText, a read-only pairing of text and font style, and the view model behind the
 * progress page. The view model is exported through MEF as non-shared, so each import gets its own
 * instance. Progress is counted in tenths of a percent; setting ProgressBarValue clamps the value,
 * mirrors it to the Windows taskbar and reformats ValueText. DisplayText shows either the status
 * Text or that percentage text, so every setter that affects it also raises a DisplayText
 * notification.
 */
using Microsoft.WindowsAPICodePack.Taskbar;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;

namespace Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate
{
    public class StyledText
    {
        public StyledText(string text, FontStyle style)
        {
            Text = text;
            FontStyle = style;
        }

        public string Text { get; private set; }
        public FontStyle FontStyle { get; private set; }
    }


    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ProgressPageViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Assigned as the TaskbarManager application ID when the taskbar is accessible at
        /// construction.
        /// </summary>
        private static string AppId = "InspireSetup-Taskbar";
        private bool _showText = true;
        private string _Text = "";

        private TaskbarManager _windowsTaskbar = null;
        private ICanAccessTaskbar _CanAccessTaskbarService;
        private bool _ShowPercentage;

        /// <summary>
        /// Maximum of 1000 steps, so a value of 1 is 0.1 percent.
        /// </summary>
        const int TENTHS_OF_PERCENT = 1000;

        #region Constructors
        [ImportingConstructor]
        public ProgressPageViewModel(ICanAccessTaskbar canAccessTaskbar)
        {
            // Set before any value is assigned, so clamping and the displayed ratio both use 1000.
            ProgressBarMaximum = TENTHS_OF_PERCENT;

            _CanAccessTaskbarService = canAccessTaskbar;

            // _windowsTaskbar stays null otherwise; the two taskbar helpers recheck the same flag
            // before touching it.
            if (_CanAccessTaskbarService.IsTaskbarAccessible)
            {
                _windowsTaskbar = TaskbarManager.Instance;
                _windowsTaskbar.ApplicationId = AppId;
            }

            // Convert.ToBoolean returns false for a missing (null) setting and throws
            // FormatException for text other than true or false.
            _ShowPercentage = Convert.ToBoolean(SDKAppSettings.GetAppSettingFromAnywhere("ShowProgressPercentageInFFU"), CultureInfo.InvariantCulture);
        }

        void SetProgressBarValue(int value)
        {
            if (_CanAccessTaskbarService.IsTaskbarAccessible)
            {
                // Passing the same maximum lets the taskbar show the same ratio as the on-page
                // bar.
                _windowsTaskbar.SetProgressValue(value, ProgressBarMaximum);
            }
        }

        void SetProgresBarState(TaskbarProgressBarState state)
        {
            if (_CanAccessTaskbarService.IsTaskbarAccessible)
            {
                _windowsTaskbar.SetProgressState(state);
            }
        }

        /// <summary>
        /// Goes through the ProgressBarValue setter so the taskbar and ValueText reset too.
        /// _showText is written directly, so no ShowText notification is raised.
        /// </summary>
        public void Reset()
        {
            ProgressBarValue = 0;
            _showText = true;
        }

        public bool ShowText
        {
            get { return _showText; }
            set
            {
                _showText = value;
                OnPropertyChanged("ShowText");
                OnPropertyChanged("DisplayText");
            }
        }

        public int ProgressBarMaximum
        {
            get
            {
                return _ProgressBarMaximum;
            }
            set
            {
                _ProgressBarMaximum = value;
                OnPropertyChanged("ProgressBarMaximum");
            }
        }

        public int ProgressBarValue
        {
            get
            {
                return _ProgressBarValue;
            }
            set
            {
                // Only the upper bound is enforced, so 1500 becomes 1000 while negative values
                // pass through unchanged.
                if (value > ProgressBarMaximum)
                {
                    value = ProgressBarMaximum;
                }

                _ProgressBarValue = value;

                if (_ProgressBarValue == 0)
                {
                    // without this step, windows will "animate" the progress bar from the prior value to 0 which doesnt look good.
                    SetProgresBarState(TaskbarProgressBarState.NoProgress);
                }
                else
                {
                    SetProgressBarValue(_ProgressBarValue);
                }

                // Passes the fraction, e.g. 250/1000 = 0.25, and the translated format string
                // decides how it is rendered.
                ValueText = string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.InspireProgressPercentFormatString),  
                    (double)_ProgressBarValue/(double)ProgressBarMaximum);

                
                OnPropertyChanged("ProgressBarValue");
            }
        }

        /// <summary>
        /// _ShowPercentage is read once in the constructor and no change notification is raised for
        /// this property.
        /// </summary>
        public Visibility PercentageVisibility
        {
            get
            {
                if (!_ShowPercentage)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public string ValueText
        {
            get
            {
                return _ValueText;
            }
            set
            {
                _ValueText = value;
                OnPropertyChanged("ValueText");
                OnPropertyChanged("DisplayText");
            }
        }

        public string DisplayText
        {
            get
            {
                // Show the status text when ShowText is true, otherwise the percentage
                if (!ShowText)
                {
                    return ValueText;
                }
                return Text;
            }
        }

        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                _Text = value;
                OnPropertyChanged("Text");
                OnPropertyChanged("DisplayText");
            }
        }
        #endregion

        #region Private Instance Fields
        private int _ProgressBarValue;
        private int _ProgressBarMaximum;
        private string _ValueText;
        #endregion

        #region INotifyPropertyChanged Implementation    
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }
}
