/*
 * Top-level style guide model. It loads the manufacturer and common skin XAML files from Skins
 * under the config path and merges both into a private FrameworkElement's resources. It builds
 * Colors and Brushes sections that share those same dictionary instances. Apply pushes section
 * edits into the dictionaries, saves both files and reloads the skin. Changing
 * SelectedManufacturer loads the other manufacturer's file, rebuilds the merged list, reloads the
 * sections and the skin.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.Main.Dialogs.LiveStyleGuide
{
    using ICommand = System.Windows.Input.ICommand;
    public class StyleGuideViewModel : ViewModelBase
    {
        private DelegateCommand _applyCommand;
        private StyleGuideSections _styleGuideSections = new StyleGuideSections();

        /// <summary>
        /// These are the names offered for selection. Each one is loaded as
        /// Skins\&lt;name&gt;.xaml, so a name without a matching file fails with a file-not-found
        /// error when selected.
        /// </summary>
        private string[] _manufacturers = new string[]
        {
            "Zenrovio", "Brarilio", "Britevo", "LanraVel Brazil", "LanraVel Pro Akustik", "Torlavia", "KIND", "Melbeto", "Pelvitix", "SyleDor", "TaldaVan", "Mivenix", "Telriria", "SyleVo", "Dravenia", "Torrefen"
        };
        /// <summary>
        /// Field initializers run before the constructor, so the first load uses the current skin
        /// name.
        /// </summary>
        private string _selectedManufacturer = SkinResources.CurrentSkinName;

        /// <summary>
        /// In WPF, later merged dictionaries take precedence, so for a key present in both, the
        /// common entry added second wins.
        /// </summary>
        private FrameworkElement _frameworkElement = new FrameworkElement();

        public StyleGuideViewModel()
        {
            _manufacturerResources = LoadResourceDictionary(SelectedManufacturer);
            _commonResources = LoadResourceDictionary("Common");

            _frameworkElement.Resources.MergedDictionaries.Add(_manufacturerResources);
            _frameworkElement.Resources.MergedDictionaries.Add(_commonResources);

            // Both sections receive the same dictionary instances, so their Apply writes into the
            // objects that are saved afterwards.
            StyleGuideSections.Add(new StyleGuideSectionViewModel { Name = "Colors", ViewModel = new ColorsViewModel(_commonResources, _manufacturerResources, SelectedManufacturer) });
            StyleGuideSections.Add(new StyleGuideSectionViewModel { Name = "Brushes", ViewModel = new BrushesViewModel(_commonResources, _manufacturerResources, SelectedManufacturer) });
        }

        public StyleGuideSections StyleGuideSections { get { return _styleGuideSections; } }

        public ICommand ApplyCommand
        {
            get
            {
                if (_applyCommand == null)
                {
                    _applyCommand = new DelegateCommand(ExecuteApplyCommand, CanExecuteApplyCommand);
                }
                return _applyCommand;
            }
        }

        /// <summary>
        /// Sections apply first so the dictionaries hold the edited values before they are written
        /// to disk; the skin is then reloaded by name.
        /// </summary>
        protected void ExecuteApplyCommand(object parameter)
        {
            StyleGuideSections.Apply();
            // For example, with SelectedManufacturer "Britevo" the manufacturer dictionary is
            // written to Skins\Britevo.xaml.
            SaveResourceDictionary(_commonResources, "Common");
            SaveResourceDictionary(_manufacturerResources, SelectedManufacturer);
            SkinResources.LoadSkin(SelectedManufacturer);
        }

        protected bool CanExecuteApplyCommand(object parameter)
        {
            // Apply is always enabled.
            return true;
        }

        public string[] Manufacturers
        {
            get
            {
                return _manufacturers;
            }
        }

        public string SelectedManufacturer
        {
            get
            {
                return _selectedManufacturer;
            }
            set
            {
                // The manufacturer dictionary is replaced by a fresh load from file, so
                // manufacturer edits not yet saved by Apply are not written. The merged list is
                // cleared and rebuilt in the same order as the constructor, and the sections
                // receive the new dictionary.
                if (_selectedManufacturer != value)
                {
                    _selectedManufacturer = value;
                    _manufacturerResources = LoadResourceDictionary(_selectedManufacturer);
                    _frameworkElement.Resources.MergedDictionaries.Clear();
                    _frameworkElement.Resources.MergedDictionaries.Add(_manufacturerResources);
                    _frameworkElement.Resources.MergedDictionaries.Add(_commonResources);
                    StyleGuideSections.Reload(_manufacturerResources, _selectedManufacturer);
                    SkinResources.LoadSkin(_selectedManufacturer);
                    RaisePropertyChanged("SelectedManufacturer");
                }
            }
        }

        private ResourceDictionary _commonResources { get; set; }
        private ResourceDictionary _manufacturerResources { get; set; }

        private static ResourceDictionary LoadResourceDictionary(string name)
        {
            // For example, "Common" becomes ConfigPath\Skins\Common.xaml. FileMode.Open throws if
            // the file is absent, and the as cast yields null if the root element is not a
            // ResourceDictionary.
            String filename = Path.Combine(AppSettings.ConfigPath, String.Format(CultureInfo.InvariantCulture, @"Skins\{0}.xaml", name));
            using (Stream stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return XamlReader.Load(stream) as ResourceDictionary;
            }
        }

        private static void SaveResourceDictionary(ResourceDictionary resourceDictionary, string name)
        {
            String filename = Path.Combine(AppSettings.ConfigPath, String.Format(CultureInfo.InvariantCulture, @"Skins\{0}.xaml", name));
            // FileMode.Create replaces any existing file, so the saved XAML is the whole
            // dictionary as serialized by XamlWriter.
            using (Stream stream = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                System.Windows.Markup.XamlWriter.Save(resourceDictionary, stream);
            }
        }
    }
}
