/*
 * Gathers what a report header shows: the logo image, patient name, date of birth, print and
 * session dates, application version, translated labels and the user's choices of which items to
 * show. Everything except Title and the four labels is fixed in the constructor from the data
 * provider, image provider, birth date manager and report tab preferences. Each translated label
 * is a format string that the matching Full property fills with its value.
 */
using System;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Globalization;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore.ReportHeaderImageProvider;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.Header
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ReportHeaderViewModel : PropertyChangedViewModel
    {
        #region Data Members

        /// <summary>
        /// Read through Title, which returns a fixed fallback text when this is null, empty or
        /// whitespace.
        /// </summary>
        private string _title;

        public string _patientNameHeader;
        public string _dateOfBirthHeader;
        public string _dateOfSessionHeader;
        public string _dateOfTestHeader;

        #endregion

        [ImportingConstructor]
        public ReportHeaderViewModel(IReportHeaderDataProvider dataProvider, IReportHeaderImageProvider imageProvider)
        {
            // The birth date is shown only when it is not the default and it came from the office
            // system. Otherwise DateOfBirth stays null, and FullDateOfBirth fills its label with
            // an empty string.
            if (!BirthDateManager.IsUsingDefaultBirthdate && BirthDateManager.BirthDateCameFromOfficeSystem)
            {
                // Get the date without time and in short format.
                DateOfBirth = BirthDateManager.GetBirthDate(false).ToShortDateString();
            }

            // The print date is today's local date in the current culture's short format, while
            // labels are filled using the invariant culture.
            DatePrinted = DateTime.Today.ToShortDateString();
            ReportHeaderImage = imageProvider.GetReportHeaderImage();
            InspireVersion = dataProvider.ApplicationVersion;
            // First and last name are joined by one space, so if both are empty the name is a
            // single space.
            PatientName = dataProvider.PatientFirstName + " " + dataProvider.PatientLastName;
            DateSaved = dataProvider.SessionDate.ToShortDateString();

            var userPreferences = new ReportTabUserPreferencesFacade();
            IncludePatientName = userPreferences.ReportHeaderIncludePatientName;
            IncludePatientDateOfBirth = userPreferences.ReportHeaderIncludePatientDateOfBirth;
            // Session date and date of test share one preference and never both show. With the
            // preference on, UseDateOfTest false shows only the session date and true shows only
            // the date of test; with it off, neither shows.
            IncludeSessionDate = userPreferences.ReportHeaderIncludeSessionDate && !dataProvider.UseDateOfTest;
            IncludeDateOfTest = userPreferences.ReportHeaderIncludeSessionDate && dataProvider.UseDateOfTest;
            LogoViewModel = new ReportHeaderLogoViewModel(userPreferences);

            this.PatientNameHeader = UITranslator.GetString(InspireStringEnums.InspireStringKeys.PatientNameHeader);
            this.DateOfBirthHeader = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DateOfBirthHeader);
            // Both the session and test labels are later filled with DateSaved, so only the label
            // text differs between the two dates.
            this.DateOfTestHeader = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DateOfTestDisplayHeader);
            this.DateOfSessionHeader = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DateOfSessionHeader);
        }

        #region Properties

        public string Title
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(_title)) return _title;
                // "If we are here, then something is wrong. It should have a value. This is fallback."
                return "Fallback report title.";
            }

            set { SetProperty(ref _title, value, () => Title); }
        }

        public Image ReportHeaderImage { get; }
        public string PatientName { get; }
        public string DateOfBirth { get; }
        public string DatePrinted { get; }
        public string InspireVersion { get; }
        public string DateSaved { get; }
        public ReportHeaderLogoViewModel LogoViewModel { get; }
        public bool IncludePatientName { get; }
        public bool IncludePatientDateOfBirth { get; }
        public bool IncludeSessionDate { get; }
        public bool IncludeDateOfTest { get; }

        /// <summary>
        /// The Full properties recompute their text from these labels on every read, placing the
        /// value at {0}. A label without {0} shows no value, and a null label makes string.Format
        /// throw.
        /// </summary>
        public string PatientNameHeader
        {
            get => _patientNameHeader;
            set => SetProperty(ref _patientNameHeader, value, nameof(PatientNameHeader));
        }

        public string DateOfBirthHeader
        {
            get => _dateOfBirthHeader;
            set => SetProperty(ref _dateOfBirthHeader, value, nameof(DateOfBirthHeader));
        }

        public string DateOfSessionHeader
        {
            get => _dateOfSessionHeader;
            set => SetProperty(ref _dateOfSessionHeader, value, nameof(DateOfSessionHeader));
        }

        public string DateOfTestHeader
        {
            get => _dateOfTestHeader;
            set => SetProperty(ref _dateOfTestHeader, value, nameof(DateOfTestHeader));
        }

        // For binding purpose, show this text instead of PatientNameHeader
        public string FullPatientName => string.Format(CultureInfo.InvariantCulture, PatientNameHeader, PatientName);

        // For binding purpose, show this text instead of DateOfBirthHeader
        public string FullDateOfBirth => string.Format(CultureInfo.InvariantCulture, DateOfBirthHeader, DateOfBirth);

        // For binding purpose, show this text instead of DateOfSessionHeader
        public string FullDateOfSession => string.Format(CultureInfo.InvariantCulture, DateOfSessionHeader, DateSaved);

        // For binding purpose, show this text instead of DateOfTestHeader
        public string FullDateOfTest => string.Format(CultureInfo.InvariantCulture, DateOfTestHeader, DateSaved);
        
        #endregion
    }
}
