/*
 * Turns each default installer resource file in the translation directory into an entry named in
 * its culture's own language, then preselects the entry that best matches the given culture name.
 * A selection change rebuilds the shared UITranslator context from the first manufacturer's
 * audience and the chosen locale before raising the event, so listeners already read the new
 * strings.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using Inspire.Setup.Model;
using Inspire.Setup.Translation;
using Inspire.Setup.ViewModel;
using Zenrovio.Translation;

namespace Inspire.Setup
{
    /// <summary>
    /// Language choice: one entry per locale that has installer translations
    /// ("InspireInstaller_Default.{locale}.resx" beside the translation assembly). Choosing one
    /// sets the translation context for the manufacturer's audience and raises
    /// SelectedLanguageChanged.
    /// </summary>
    public partial class LanguagePage : Page
    {
        private readonly LanguagePageViewModel _viewModel = new LanguagePageViewModel();

        public event EventHandler SelectedLanguageChanged;

        public LanguagePage(string cultureName)
        {
            InitializeComponent();
            DataContext = _viewModel;

            var languages = new Languages();
            var directory = new TranslationManager(UITranslator.Software).ResourceDLLDirectory;
            var prefix = UITranslator.Software + "_Default.";
            foreach (var file in Directory.GetFiles(directory, prefix + "*.resx"))
            {
                // Strips the extension and the prefix, so a file named prefix + "de-AT.resx"
                // yields the locale "de-AT".
                var local = Path.GetFileNameWithoutExtension(file).Substring(prefix.Length);
                // new CultureInfo throws CultureNotFoundException when the suffix is not a culture
                // name, which aborts the constructor.
                languages.Add(new Language { Local = local, Name = new CultureInfo(local).NativeName });
            }

            LanguageList.ItemsSource = languages;
            // The culture itself, else its language, else English, else the first entry.
            var neutral = cultureName.Split('-')[0];
            LanguageList.SelectedItem = languages.FirstOrDefault(l => string.Equals(l.Local, cultureName, StringComparison.OrdinalIgnoreCase))
                ?? languages.FirstOrDefault(l => string.Equals(l.Local, neutral, StringComparison.OrdinalIgnoreCase))
                ?? languages.FirstOrDefault(l => l.Local == "en")
                ?? languages.FirstOrDefault();
        }

        public string GetLocal()
        {
            var language = LanguageList.SelectedItem as Language;
            // With nothing selected, for instance when no resource file was found, the translation
            // manager's current locale stands in.
            return language == null ? TranslationManager.Locale : language.Local;
        }

        private void LanguageList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first manufacturer counts; with none, the translation manager's default
            // audience is used.
            var manufacturer = _viewModel.ManufacturersData.Manufacturers.FirstOrDefault();
            UITranslator.Context = new ResourceContext(manufacturer == null ? TranslationManager.TargetAudience : manufacturer.TargetAudience, GetLocal());
            SelectedLanguageChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
