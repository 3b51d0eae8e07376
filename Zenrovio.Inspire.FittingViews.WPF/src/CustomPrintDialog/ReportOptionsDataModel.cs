/*
 * Supplies the data and display helpers behind the custom print dialog's report list. A converter
 * turns a Report value into a pack URI for its preview image. A template selector picks one of
 * four data templates for each option, depending on whether it is a list option and whether a
 * separator follows it. ReportViewModel holds one report with its options and tells its parent
 * PrintViewModel every time its selection is set. ReportOption records a checked state as its
 * tracking value; ListReportOption<T> replaces that with the tracking string of the selected
 * choice's key.
 */
using Zenrovio.Hia.Fitting.Reports;
using Zenrovio.Hia.Fitting.Reports.Data;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.CustomPrintDialog
{
    /// <summary>
    /// Maps a report type to the pack URI of its preview image, for one-way bindings.
    /// </summary>
    public class ReportToImagePathConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            string _folderName = @"pack://application:,,,/Zenrovio.Inspire.FittingViews.WPF;Component/PrintDialog/PreviewImages/";
            // The value is unboxed straight to Report, so any other object, or null, throws here
            // instead of reaching the default branch.
            switch ((Zenrovio.Hia.Fitting.Reports.Report)value)
            {
                case Hia.Fitting.Reports.Report.AudiogramReport: // Audiogram
                    return _folderName + @"AudiogramReport.png";
                case Hia.Fitting.Reports.Report.FittingReport: // Fitting
                    return _folderName + @"FittingReport.png";
                case Hia.Fitting.Reports.Report.HearingLossSummary: //Hearing Loss Summary
                    {
                        return _folderName + @"HearingLossSummary.png";
                    }
                case Hia.Fitting.Reports.Report.DeviceGuide: //Device Guide
                    {
                        return _folderName + @"DeviceGuide.png";
                    }
                case Hia.Fitting.Reports.Report.InSituVerification: //Verification
                    {
                        return _folderName + @"VerificationReport.png";
                    }
                case Hia.Fitting.Reports.Report.DataLogReport: //Data Log
                    {
                        return _folderName + @"DataLogReport.png";
                    }
                // Report values without a case here get an empty string rather than an image path.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only one-way use is supported, so a two-way binding would throw here.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Chooses among four templates named in XAML resources: combobox or checkbox, each with or
    /// without a trailing separator.
    /// </summary>
    public class ReportOptionDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Determine the desired data template, and return it from this method.  If this method returns 
            //  null, or this TemplateSelector is not used, the defalt data template will be used.

            // Find the parent container's data context.
            FrameworkElement parentElement = container as FrameworkElement;

            // Items that are not ReportOption, and containers that are not FrameworkElement, fall
            // through to null, which leaves the default template.
            if (parentElement != null &&
                item != null &&
                item is ReportOption)
            {
                Type type = item.GetType();
                // Matching on the open generic definition catches ListReportOption of any T; a
                // non-generic subclass of a closed ListReportOption is not generic, so it gets a
                // checkbox template.
                if (type.IsGenericType &&
                    (type.GetGenericTypeDefinition() == typeof(ListReportOption<>)))
                {
                    if ((item as ReportOption).ShouldBeFollowedByASeparator)
                    {
                        // FindResource searches up from the container and throws if the key is not
                        // found, so these four keys must exist in the resources it can reach.
                        return parentElement.FindResource("comboboxReportOptionPlusSeparatorTemplate") as DataTemplate;
                    }

                    return parentElement.FindResource("comboboxReportOptionTemplate") as DataTemplate;
                }
                else
                {
                    if ((item as ReportOption).ShouldBeFollowedByASeparator)
                    {
                        return parentElement.FindResource("checkboxReportOptionPlusSeparatorTemplate") as DataTemplate;
                    }

                    return parentElement.FindResource("checkboxReportOptionTemplate") as DataTemplate;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// View model for one report entry in the dialog, owned by a PrintViewModel.
    /// </summary>
    public class ReportViewModel : PropertyChangedViewModel
    {
        private bool _isSelected;
        private PrintViewModel _printViewModel;

        public ReportViewModel(
            string displayName,
            List<ReportOption> options,
            string imageSource,
            bool isSupported,
            bool isEnabled,
            Zenrovio.Hia.Fitting.Reports.Report reportType,
            PrintViewModel parentVM)
        {
            DisplayName = displayName;
            Options = options;
            ImageSource = imageSource;
            IsSupported = isSupported;
            IsEnabled = isEnabled;
            ReportType = reportType;
            _printViewModel = parentVM;
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            // The parent is notified after every assignment, even one that leaves the value
            // unchanged, so the parent can recompute its state from all reports; the parent must
            // not be null.
            set
            {
                base.SetProperty(ref _isSelected, value, () => this.IsSelected);

                _printViewModel.OnSelectedReportChanged();
            }
        }

        public string DisplayName { get; private set; }
        public List<ReportOption> Options { get; private set; }
        public string ImageSource { get; private set; }
        public bool IsSupported { get; private set; }
        public bool IsEnabled { get; private set; }
        public Zenrovio.Hia.Fitting.Reports.Report ReportType { get; private set; }
    }

    public class ReportOption : PropertyChangedViewModel
    {
        private bool _isChecked;

        /// <summary>
        /// Plain options default to no trailing separator.
        /// </summary>
        public ReportOption(string displayName, bool isSupported, bool isEnabled, bool initialCheckState, string dataTrackingName)
            : this(displayName, isSupported, isEnabled, initialCheckState, dataTrackingName, false)
        {
        }

        public ReportOption(string displayName, bool isSupported, bool isEnabled, bool initialCheckState, string dataTrackingName, bool shouldBeFollowedByASeparator)
        {
            DisplayName = displayName;
            IsSupported = isSupported;
            IsEnabled = isEnabled;
            // Assigning through the property rather than the field runs SetProperty once during
            // construction.
            IsChecked = initialCheckState;
            DataTrackingName = dataTrackingName;
            ShouldBeFollowedByASeparator = shouldBeFollowedByASeparator;
        }
        
        public string DisplayName { get; private set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                base.SetProperty(ref _isChecked, value, () => this.IsChecked);
            }
        }

        public bool IsSupported { get; private set; }

        public bool IsEnabled { get; private set; }

        public string DataTrackingName { get; private set; }

        /// <summary>
        /// The base form records the check state with the invariant culture: a checked option gives
        /// "True", an unchecked one "False".
        /// </summary>
        public virtual string DataTrackingValue
        {
            get
            {
                // default behavior is to save a bool
                return IsChecked.ToString(CultureInfo.InvariantCulture);
            }
        }

        public bool ShouldBeFollowedByASeparator { get; private set; }
    }

    /// <summary>
    /// Option whose value is one choice from a list of keyed display strings; T supplies the string
    /// used for tracking.
    /// </summary>
    public class ListReportOption<T> : ReportOption where T : IDataTrackingStringReporter
    {
        private KeyValuePair<T, string> _selectedChoice;

        /// <summary>
        /// The base is given false for the check state, because a list option's value comes from
        /// SelectedChoice.
        /// </summary>
        public ListReportOption(
            string displayName,
            bool isSupported,
            bool isEnabled,
            ObservableCollection<KeyValuePair<T, string>> choices,
            T initialSelectedChoice,
            string dataTrackingName)
            : base(displayName, isSupported, isEnabled, false, dataTrackingName)
        {
            Choices = choices;

            // Keys are compared with Equals. If no key equals initialSelectedChoice, the first
            // choice is selected; an empty list gives a default pair.
            if (choices.Any(x => x.Key.Equals(initialSelectedChoice)))
            {
                SelectedChoice = choices.First(x => x.Key.Equals(initialSelectedChoice));
            }
            else
            {
                SelectedChoice = choices.FirstOrDefault();
            }  
        }

        /// <summary>
        /// Assigning a new collection here does not pick a new SelectedChoice.
        /// </summary>
        public ObservableCollection<KeyValuePair<T, string>> Choices { get; set; }

        public KeyValuePair<T, string> SelectedChoice
        {
            get { return _selectedChoice; }
            set 
            { 
                base.SetProperty(ref _selectedChoice, value, "SelectedChoice"); 
            }
        }

        public override string DataTrackingValue
        {
            get
            {
                // Reports the key's own tracking string, not the display text in the pair's Value.
                return SelectedChoice.Key.DataTrackingString;
            }
        }
    }
}
