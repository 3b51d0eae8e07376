/*
 * Supplies the licence view's text plus close and print commands. The text is looked up once, in
 * the constructor, from resources for the translation locale. Print sends that same text to
 * RichTextPrinter, and close asks the injected dialog to close.
 */
using System.Globalization;
using System.Windows.Input;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.GlobalViews.WPF.Properties;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    public sealed class EndUserLicenseAgreementViewModel : PropertyChangedViewModel
    {
        private readonly IWPFDialog _dialog;

        public EndUserLicenseAgreementViewModel(IWPFDialog dialog)
        {
            _dialog = dialog;
            CloseCommand = new DelegateCommand(ExecuteClose);
            PrintCommand = new DelegateCommand(ExecutePrint);
            // The locale is read only here, so a later locale change leaves LicenseText as it was.
            var culture = new CultureInfo(TranslationManager.Locale);
            if (TranslationManager.TargetAudience == "SyleVo")
            {
                // Only the SyleVo audience has its own licence text; every other audience shares
                // the general one.
                LicenseText = Resources.ResourceManager.GetString(nameof(Resources.EULA_SyleVo), culture);
            }
            else
            {
                LicenseText = Resources.ResourceManager.GetString(nameof(Resources.EULA), culture);
            }
        }

        public ICommand CloseCommand { get; }
        public ICommand PrintCommand { get; }
        public string LicenseText { get; }

        private void ExecuteClose(object obj)
        {
            _dialog.PerformClose();
        }

        private void ExecutePrint(object obj)
        {
            RichTextPrinter.Print(LicenseText);
        }
    }
}
