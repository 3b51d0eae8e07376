namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Zenrovio.Inspire.FittingViews.WPF.Reports.Header;
    using Zenrovio.Inspire.Framework.CustomMessageCore;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
    using Zenrovio.Inspire.Framework.UserPreferencesLogicCore.ReportHeaderImageProvider;
    using Forms = System.Windows.Forms;

    using System.Windows.Controls;
    using Zenrovio.Shared.Controls.WPF;
    using System.ComponentModel;
    using System.Windows.Data;

    /// <summary>
    /// Used to render a tip for success.
    /// </summary>
    public class ReportsTabTipForSuccessViewModel : PropertyChangedViewModel
    {
        /// <summary>
        /// Fallback text used when the tip is created empty or its text is later cleared.
        /// </summary>
        private readonly string _defaultText;

        private string _text;

        private bool _include;

        private Action _onValueChangedAction;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportsTabTipForSuccessViewModel"/> class.
        /// </summary>
        /// <param name="text">
        /// The current text of this tip.
        /// </param>
        /// <param name="include">
        /// True if this tip should be included.
        /// </param>
        /// <param name="defaultText">
        /// The default text.
        /// </param>
        public ReportsTabTipForSuccessViewModel(string text, bool include, string defaultText)
        {
            // A null or empty incoming text is replaced by the default, so Text never starts out
            // empty.
            _text = text;
            _include = include;
            _defaultText = defaultText;
            if (string.IsNullOrEmpty(text))
            {
                _text = _defaultText;
            }
        }

        /// <summary>
        /// Shared no-op so the OnValueChangedAction getter never returns null and the setters can
        /// invoke it without a null check.
        /// </summary>
        private static readonly Action NullAction = () => { };

        /// <summary>
        /// Respond to value changed events.
        /// </summary>
        public Action OnValueChangedAction
        {
            get { return _onValueChangedAction ?? NullAction; }

            set { _onValueChangedAction = value; }
        }

        /// <summary>
        /// Gets or sets the tip text.
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }

            set
            {
                // SetProperty returns false when the value is unchanged; returning here keeps an
                // unchanged assignment from marking the tab dirty.
                if (!SetProperty(ref _text, value, () => Text))
                {
                    return;
                }

                // Clearing the text restores the default and excludes the tip. The nested Text
                // assignment runs this setter again, so the change action fires once there and
                // once more below.
                if (string.IsNullOrEmpty(_text))
                {
                    Text = _defaultText;
                    Include = false;
                }

                OnValueChangedAction();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to include this tip.
        /// </summary>
        public bool Include
        {
            get
            {
                return _include;
            }

            set
            {
                // Same rule as Text: only a real change reaches the change action.
                if (!SetProperty(ref _include, value, () => Include))
                {
                    return;
                }

                OnValueChangedAction();
            }
        }
    }

    /// <summary>
    /// Interaction logic for ReportsTabView.xaml.
    /// </summary>
    public partial class ReportsTabView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportsTabView" /> class.
        /// </summary>
        public ReportsTabView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the Click event of the ToggleButton control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="RoutedEventArgs"/> instance containing the event data.
        /// </param>
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // Forces the button back to checked, so clicking an already checked toggle leaves it
            // selected instead of clearing it.
            var button = sender as System.Windows.Controls.Primitives.ToggleButton;
            button.IsChecked = true;
        }

        /// <summary>
        /// Every keystroke in a tip box marks the tab dirty. This requires the DataContext to be a
        /// ReportsTabViewModel.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((ReportsTabViewModel)DataContext).OnTipTextChanged();
        }
    }

    /// <summary>
    /// Convert from ReportHeaderOption enum to boolean.
    /// </summary>
    public class ReportHeaderOptionToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Set in Window Resources to pass the 'true' value to the converter.
        /// </summary>
        public bool OnManufacturerLogo { get; set; }

        /// <summary>
        /// Set in Window Resources to pass the 'true' value to the converter.
        /// </summary>
        public bool OnPersonalLogo { get; set; }

        /// <summary>
        /// Set in Window Resources to pass the 'true' value to the converter.
        /// </summary>
        public bool OnTextLogo { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportHeaderOptionToBoolConverter" /> class.
        /// </summary>
        public ReportHeaderOptionToBoolConverter()
        {
            // The defaults match the manufacturer-logo radio button. The XAML declares one
            // instance per button with exactly one flag set to true.
            OnManufacturerLogo = true;
            OnPersonalLogo = false;
            OnTextLogo = false;
        }

        /// <summary>
        /// implement IValueConverter interface to map as follows: UseManufacturerLogo => 0, UsePersonalLogo => 1, UseTextLogo => 2.
        /// </summary>
        /// <param name="value">
        /// The value to convert to a bool.
        /// </param>
        /// <param name="targetType">
        /// Irrelevant in this implementation.
        /// </param>
        /// <param name="parameter">
        /// Irrelevant in this implementation.
        /// </param>
        /// <param name="culture">
        /// Irrelevant in this implementation.
        /// </param>
        /// <returns>
        /// bool - Returns the convert value. Returns UnsetValue if the passed in value is out of range.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This unboxing throws if the bound value is not a ReportHeaderOptions.
            var headerOption = (ReportHeaderOptions)value;
            if (headerOption == ReportHeaderOptions.UseManufacturerLogo)
            {
                return OnManufacturerLogo;
            }

            if (headerOption == ReportHeaderOptions.UsePersonalLogo)
            {
                return OnPersonalLogo;
            }

            if (headerOption == ReportHeaderOptions.UseText)
            {
                return OnTextLogo;
            }

            // An option outside the three known values leaves the radio button's IsChecked unset.
            return DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// implement IValueConverter interface: Only set the selected member to true but ignore the false members.
        /// </summary>
        /// <param name="value">
        /// The value to convert.
        /// </param>
        /// <param name="targetType">
        /// Irrelevant in this implementation.
        /// </param>
        /// <param name="parameter">
        /// Irrelevant in this implementation.
        /// </param>
        /// <param name="culture">
        /// Irrelevant in this implementation.
        /// </param>
        /// <returns>
        /// ReportHeaderOptions - Returns the selected member. Returns DoNothing if none of the members were selected.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the button being checked writes back. Its flags pick the option in order:
            // manufacturer, then personal, then text. An unchecked button returns DoNothing, so
            // the button losing its check does not overwrite the choice made by the other button.
            if ((bool)value)
            {
                return OnManufacturerLogo ? ReportHeaderOptions.UseManufacturerLogo :
                       OnPersonalLogo ? ReportHeaderOptions.UsePersonalLogo :
                       ReportHeaderOptions.UseText;
            }

            return System.Windows.Data.Binding.DoNothing;
        }
    }

    /// <summary>
    /// Logic for the Reports tab.
    /// </summary>
    public class ReportsTabViewModel : TabViewModelBase, IReportHeaderLogoDataProvider
    {
        private readonly ReportTabUserPreferencesFacade _preferencesFacade;

        private IEnumerable<ReportsTabTipForSuccessViewModel> _tipsForSuccess;

        private ReportHeaderOptions _reportHeaderSelectedOption;

        private string _reportHeaderPersonalImageFilePath;

        private string _reportHeaderTextLine1;

        private string _reportHeaderTextLine2;

        private string _reportHeaderTextLine3;

        private string _reportHeaderTextLine4;

        private bool _reportHeaderIncludePatientName;

        private bool _reportHeaderIncludePatientDateOfBirth;

        private bool _reportHeaderIncludeSessionDate;

        /// <summary>
        /// Gets a command to execute for browse.
        /// </summary>
        public ICommand BrowseCommand { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref = "ReportsTabViewModel" /> class.
        /// </summary>
        /// <param name="parent">
        /// The user preferences view model passed in from the parent dialog.
        /// </param>
        public ReportsTabViewModel(UserPreferencesViewModel parent)
            : base(parent)
        {
            // The facade must exist before Initialize, which reads every value from it.
            _preferencesFacade = new ReportTabUserPreferencesFacade();

            BrowseCommand = new DelegateCommand(ExecuteBrowse);

            // The logo view model gets this instance as its data provider before Initialize raises
            // LogoDataChanged.
            LogoViewModel = new ReportHeaderLogoViewModel(this);

            // Apply the values in the user preferences
            Initialize();
        }

        /// <summary>
        /// Get the user preference type.
        /// </summary>
        public override UserPreferenceTab UserPreferenceType
        {
            get
            {
                return UserPreferenceTab.Reports;
            }
        }

        /// <summary>
        /// Gets the display name for the tab name.
        /// </summary>
        public override string DisplayName
        {
            get { return UITranslator.GetString(InspireStringEnums.InspireStringKeys.reports); }
        }

        /// <summary>
        /// Apply the changes to the persistence cache.
        /// </summary>
        /// <returns>
        /// True if the 'OK' button was pressed.
        /// </returns>
        public override bool ApplyChanges()
        {
            // Validation runs first, so nothing is written to the facade when an entry is invalid.
            if (!CheckEntries())
            {
                return false;
            }

            _preferencesFacade.ReportHeaderSelectedOption = ReportHeaderSelectedOption;
            _preferencesFacade.ReportHeaderPersonalImageFilePath = ReportHeaderPersonalImageFilePath;
            _preferencesFacade.ReportHeaderTextLine1 = ReportHeaderTextLine1;
            _preferencesFacade.ReportHeaderTextLine2 = ReportHeaderTextLine2;
            _preferencesFacade.ReportHeaderTextLine3 = ReportHeaderTextLine3;
            _preferencesFacade.ReportHeaderTextLine4 = ReportHeaderTextLine4;
            _preferencesFacade.ReportHeaderIncludePatientName = ReportHeaderIncludePatientName;
            _preferencesFacade.ReportHeaderIncludePatientDateOfBirth = ReportHeaderIncludePatientDateOfBirth;
            _preferencesFacade.ReportHeaderIncludeSessionDate = ReportHeaderIncludeSessionDate;

            // Tips are copied back by position. This relies on TipsForSuccess keeping the order in
            // which Initialize built it from the facade.
            var tips = TipsForSuccess.ToList();
            for (var i = 0; i < tips.Count; i++)
            {
                _preferencesFacade.TipsForSuccess.ElementAt(i).Text = tips[i].Text;
                _preferencesFacade.TipsForSuccess.ElementAt(i).Include = tips[i].Include;
            }

            UserPreferencesManagerProxy.Manager.CommitPendingUpdates(false);

            return true;
        }

        /// <summary>
        /// Initializes the values in this tab.
        /// </summary>
        public void Initialize()
        {
            // Each of these setters also sets IsDirty.
            ReportHeaderSelectedOption = _preferencesFacade.ReportHeaderSelectedOption;
            ReportHeaderPersonalImageFilePath = _preferencesFacade.ReportHeaderPersonalImageFilePath;
            ReportHeaderTextLine1 = _preferencesFacade.ReportHeaderTextLine1;
            ReportHeaderTextLine2 = _preferencesFacade.ReportHeaderTextLine2;
            ReportHeaderTextLine3 = _preferencesFacade.ReportHeaderTextLine3;
            ReportHeaderTextLine4 = _preferencesFacade.ReportHeaderTextLine4;
            ReportHeaderIncludePatientName = _preferencesFacade.ReportHeaderIncludePatientName;
            ReportHeaderIncludePatientDateOfBirth = _preferencesFacade.ReportHeaderIncludePatientDateOfBirth;
            ReportHeaderIncludeSessionDate = _preferencesFacade.ReportHeaderIncludeSessionDate;

            // ToList fixes the tip view models, so the bindings and ApplyChanges see the same
            // edited instances on every enumeration. Any tip change marks the tab dirty.
            TipsForSuccess = _preferencesFacade.TipsForSuccess.Select(tip => new ReportsTabTipForSuccessViewModel(
                    tip.Text,
                    tip.Include,
                    tip.DefaultText)
            {
                OnValueChangedAction = () => IsDirty = true
            }).ToList();
        }

        /// <summary>
        /// Restore the values to their default.
        /// </summary>
        public override void RestoreToDefaults()
        {
            // The facade's tips are rebuilt first so that Initialize reloads the rebuilt tips.
            _preferencesFacade.RebuildTipsForSuccess();
            Initialize();
        }

        internal void OnTipTextChanged()
        {
            IsDirty = true;
        }

        /// <summary>
        /// Picks the header option to use.
        /// </summary>
        public ReportHeaderOptions ReportHeaderSelectedOption
        {
            get { return _reportHeaderSelectedOption; }
            set
            {
                // The preview, dirty flag and logo event are updated even when the option is
                // unchanged.
                SetProperty(ref _reportHeaderSelectedOption, value, () => ReportHeaderSelectedOption);
                RaisePropertyChanged(() => HeaderImageSource);

                IsDirty = true;
                OnLogoDataChanged();
            }
        }

        /// <summary>
        /// Custom logo 
        /// </summary>
        public ReportHeaderLogoViewModel LogoViewModel { get; private set; }

        /// <summary>
        /// Location of the personal image
        /// </summary>
        public string ReportHeaderPersonalImageFilePath
        {
            get { return _reportHeaderPersonalImageFilePath; }
            set
            {
                SetProperty(ref _reportHeaderPersonalImageFilePath, value, () => ReportHeaderPersonalImageFilePath);
                OnLogoDataChanged();
                IsDirty = true;
                OnLogoDataChanged();
            }
        }

        /// <summary>
        /// Gets or sets the tips for success list.
        /// </summary>
        public IEnumerable<ReportsTabTipForSuccessViewModel> TipsForSuccess
        {
            get
            {
                return _tipsForSuccess;
            }

            set
            {
                SetProperty(ref _tipsForSuccess, value, () => TipsForSuccess);
            }
        }

        /// <summary>
        /// Overide text line1
        /// </summary>
        public string ReportHeaderTextLine1
        {
            get { return _reportHeaderTextLine1; }
            set
            {
                // Each header text change refreshes the preview and notifies logo listeners,
                // because the text option renders these lines.
                SetProperty(ref _reportHeaderTextLine1, value, () => ReportHeaderTextLine1);
                IsDirty = true;
                RaisePropertyChanged(() => HeaderImageSource);
                OnLogoDataChanged();
            }
        }

        /// <summary>
        /// Overide text line2
        /// </summary>
        public string ReportHeaderTextLine2
        {
            get { return _reportHeaderTextLine2; }
            set
            {
                SetProperty(ref _reportHeaderTextLine2, value, () => ReportHeaderTextLine2);
                IsDirty = true;
                RaisePropertyChanged(() => HeaderImageSource);
                OnLogoDataChanged();
            }
        }

        /// <summary>
        /// Overide text line3
        /// </summary>
        public string ReportHeaderTextLine3
        {
            get { return _reportHeaderTextLine3; }
            set
            {
                SetProperty(ref _reportHeaderTextLine3, value, () => ReportHeaderTextLine3);
                IsDirty = true;
                RaisePropertyChanged(() => HeaderImageSource);
                OnLogoDataChanged();
            }
        }

        /// <summary>
        /// Overide text line4
        /// </summary>
        public string ReportHeaderTextLine4
        {
            get { return _reportHeaderTextLine4; }
            set
            {
                SetProperty(ref _reportHeaderTextLine4, value, () => ReportHeaderTextLine4);
                IsDirty = true;
                RaisePropertyChanged(() => HeaderImageSource);
                OnLogoDataChanged();
            }
        }

        /// <summary>
        /// A preview image based on user current settings. if null, then don't display any header.
        /// </summary>
        public ImageSource HeaderImageSource
        {
            get
            {
                // A new header image is rendered on every read. A null result means no header is
                // shown.
                var headerImageProvider = new ReportHeaderWpfImageProvider();
                var image = headerImageProvider.GetReportHeaderImage(this);
                if (image == null)
                {
                    return null;
                }

                // The image is encoded to PNG in memory so a WPF BitmapDecoder can read it. OnLoad
                // caching reads the pixels before the streams are disposed.
                using (var ms = new MemoryStream())
                {
                    image.Save(ms, ImageFormat.Png);
                    var data = ms.ToArray();
                    using (var pngStream = new MemoryStream(data))
                    {
                        var decoder = BitmapDecoder.Create(
                            pngStream,
                            BitmapCreateOptions.PreservePixelFormat,
                            BitmapCacheOption.OnLoad);
                        return decoder.Frames[0];
                    }
                }
            }
        }

        /// <summary>
        /// True if we should include the patient name in the report.
        /// </summary>
        public bool ReportHeaderIncludePatientName
        {
            get { return _reportHeaderIncludePatientName; }
            set
            {
                SetProperty(ref _reportHeaderIncludePatientName, value, () => ReportHeaderIncludePatientName);
                IsDirty = true;
            }
        }

        /// <summary>
        /// True if we should include the patient date of birth in the report.
        /// </summary>
        public bool ReportHeaderIncludePatientDateOfBirth
        {
            get { return _reportHeaderIncludePatientDateOfBirth; }
            set
            {
                SetProperty(ref _reportHeaderIncludePatientDateOfBirth, value, () => ReportHeaderIncludePatientDateOfBirth);
                IsDirty = true;
            }
        }

        /// <summary>
        /// True if we should include the session date in the report.
        /// </summary>
        public bool ReportHeaderIncludeSessionDate
        {
            get { return _reportHeaderIncludeSessionDate; }
            set
            {
                SetProperty(ref _reportHeaderIncludeSessionDate, value, () => ReportHeaderIncludeSessionDate);
                IsDirty = true;
            }
        }

        /// <summary>
        /// This shows the browser to locate the personal image.
        /// </summary>
        /// <param name="parameter">
        /// Ignored.
        /// </param>
        private void ExecuteBrowse(object parameter)
        {
            var openFileDialog = new Forms.OpenFileDialog();
            openFileDialog.Multiselect = false;
            // The filter uses the "description|patterns" form: a translated label followed by the
            // allowed extensions.
            openFileDialog.Filter = UITranslator.GetString(InspireStringEnums.InspireStringKeys.reports_tab_header_image_files) + "|*.bmp;*.jpg;*.gif;*.png;*.ico;";
            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            if (openFileDialog.ShowDialog() == Forms.DialogResult.OK)
            {
                ReportHeaderPersonalImageFilePath = openFileDialog.FileName;
                // A null property name tells WPF to refresh every binding, including the preview.
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// Validate the data entry before applying it to the persistence cache.
        /// </summary>
        /// <returns>
        /// True if the data entry is valid.
        /// </returns>
        private bool CheckEntries()
        {
            var isValid = true;
            // The message is a format string with one placeholder. It is filled with a field label
            // or with the missing file path.
            var message = UITranslator.GetString(InspireStringEnums.InspireStringKeys.report_data_entry_error_message);
            if (ReportHeaderSelectedOption == ReportHeaderOptions.UsePersonalLogo)
            {
                // The personal option needs a path that is set and names an existing file.
                if (string.IsNullOrWhiteSpace(ReportHeaderPersonalImageFilePath))
                {
                    message = string.Format(CultureInfo.CurrentCulture, message, UITranslator.GetString(InspireStringEnums.InspireStringKeys.reports_tab_header_personal_file));
                    isValid = false;
                }
                else if (!File.Exists(ReportHeaderPersonalImageFilePath))
                {
                    message = string.Format(CultureInfo.CurrentCulture, message, ReportHeaderPersonalImageFilePath);
                    isValid = false;
                }
            }
            else if (ReportHeaderSelectedOption == ReportHeaderOptions.UseText)
            {
                // Lines are trimmed before joining, so whitespace-only lines count as empty. For
                // example, "  " and three empty lines join to a length of 0 and fail.
                var textLogo = string.Format(
                        CultureInfo.InvariantCulture,
                        "{0}{1}{2}{3}",
                        ReportHeaderTextLine1.Trim(),
                        ReportHeaderTextLine2.Trim(),
                        ReportHeaderTextLine3.Trim(),
                        ReportHeaderTextLine4.Trim());

                if (textLogo.Length == 0)
                {
                    message = string.Format(CultureInfo.CurrentCulture, message, UITranslator.GetString(InspireStringEnums.InspireStringKeys.reports_tab_header_text_help_label));
                    isValid = false;
                }
            }

            if (!isValid)
            {
                // On failure the header falls back to the manufacturer logo before the message box
                // is shown.
                ReportHeaderSelectedOption = ReportHeaderOptions.UseManufacturerLogo;
                SimpleCustomWpfMessageBox.Show(message, UITranslator.GetString(InspireStringEnums.InspireStringKeys.report_data_entry_error_message_caption));
            }

            return isValid;
        }

        /// <summary>
        /// Raises the <see cref="LogoDataChanged" /> event.
        /// </summary>
        private void OnLogoDataChanged()
        {
            // Copying the delegate to a local means a handler removed after the check cannot leave
            // a null to invoke.
            EventHandler handler = LogoDataChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fires when the logo data event is changed.
        /// </summary>
        public event EventHandler LogoDataChanged;
    }
}
