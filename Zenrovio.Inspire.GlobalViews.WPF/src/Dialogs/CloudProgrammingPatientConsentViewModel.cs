using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.GlobalViews.WPF.Properties;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Translation;
using System;
using System.Globalization;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    /// <summary>
    /// Cloud programming patient consent view model
    /// </summary>
    public class CloudProgrammingPatientConsentViewModel
    {
        private readonly IWPFDialog _dialog;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CloudProgrammingPatientConsentViewModel(IWPFDialog dialog, bool patientMustAcceptAgreement)
        {
            _dialog = dialog;
            PatientMustAcceptAgreement = patientMustAcceptAgreement;

            AcceptCommand = new DelegateCommand(ExecuteAccept);
            DeclineCommand = new DelegateCommand(ExecuteDecline);
            CloseCommand = new DelegateCommand(ExecuteClose);
            PrintCommand = new DelegateCommand(ExecutePrint);
            // The agreement text is loaded in the translation locale, not the thread UI culture;
            // an invalid locale name makes CultureInfo throw.
            CultureInfo culture = new CultureInfo(TranslationManager.Locale);
            // GetString falls back to neutral resources if the culture lacks this entry, and
            // returns null if none exists.
            LicenseText = Resources.ResourceManager.GetString(@"CloudProgrammingAgreement", culture);
        }

        /// <summary>
        /// Gets the cloud programming license agreement
        /// </summary>
        public string LicenseText { get; }

        /// <summary>
        /// Whether the patient must accept the agreement
        /// </summary>
        public bool PatientMustAcceptAgreement { get; }

        /// <summary>
        /// Whether the patient agreed
        /// </summary>
        public bool AgreementResult { get; private set; }

        /// <summary>
        /// Command when the patient agrees
        /// </summary>
        public System.Windows.Input.ICommand AcceptCommand { get; }

        private void ExecuteAccept(object obj)
        {
            // The result must be set before closing, because the caller reads it after the dialog
            // closes.
            AgreementResult = true;
            _dialog.PerformClose();
        }

        /// <summary>
        /// Command when the patient declines
        /// </summary>
        public System.Windows.Input.ICommand DeclineCommand { get; }

        private void ExecuteDecline(object obj)
        {
            AgreementResult = false;
            _dialog.PerformClose();
        }

        /// <summary>
        /// Command when the patient closed the dialog without acceptance or decline.
        /// </summary>
        public System.Windows.Input.ICommand CloseCommand { get; }

        private void ExecuteClose(object obj)
        {
            // AgreementResult is left unchanged, so callers see false unless Accept ran earlier.
            _dialog.PerformClose();
        }

        /// <summary>
        /// Command when the patient wants to print the document.
        /// </summary>
        public System.Windows.Input.ICommand PrintCommand { get; }
        private void ExecutePrint(object obj)
        {
            // The header holds today's date followed by a blank line, and the agreement text is
            // printed below it.
            RichTextPrinter.PrintWithPlaintextHeader
                (DateTime.Now.ToShortDateString()
                + Environment.NewLine + Environment.NewLine,
                LicenseText);
        }
    }
}
