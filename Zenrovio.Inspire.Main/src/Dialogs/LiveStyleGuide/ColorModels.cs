/*
 * Backs the colors section of the style guide. It reads every Color entry from a common and a
 * manufacturer ResourceDictionary into two key-sorted observable lists, edits are made on the
 * ColorViewModel items, and Apply writes them back into the same dictionaries. Setting
 * Manufacturer rebuilds the manufacturer list, and Reload swaps the dictionary before setting the
 * name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.Main.Dialogs.LiveStyleGuide
{
    public class ColorsViewModel : LiveStyleGuideViewModelBase
    {
        public ColorsViewModel(ResourceDictionary commonResources, ResourceDictionary manufacturerResources, string manufacturer)
        {
            _commonResources = commonResources;
            _manufacturerResources = manufacturerResources;
            // _manufacturerResources must be assigned before this line because the setter loads
            // from it. A null manufacturer equals the initial null field, so in that case no
            // manufacturer colors are loaded.
            Manufacturer = manufacturer;

            LoadCommonColors();
        }

        private string _manufacturer;

        public string Manufacturer
        {
            get
            {
                return _manufacturer;
            }
            set
            {
                // The list is rebuilt only when the name differs, so setting the same name again
                // changes nothing.
                if (_manufacturer != value)
                {
                    _manufacturer = value;
                    LoadManufacturerColors();
                    RaisePropertyChanged("Manufacturer");
                }
            }
        }

        /// <summary>
        /// These private auto-properties hold the dictionaries that Apply writes back into.
        /// </summary>
        private ResourceDictionary _commonResources { get; set; }
        private ResourceDictionary _manufacturerResources { get; set; }

        private ObservableCollection<ColorViewModel> _commonColors;

        public ObservableCollection<ColorViewModel> CommonColors
        {
            get
            {
                if (_commonColors == null)
                {
                    _commonColors = new ObservableCollection<ColorViewModel>();
                }
                return _commonColors;
            }
        }

        private ObservableCollection<ColorViewModel> _manufacturerColors;

        public ObservableCollection<ColorViewModel> ManufacturerColors
        {
            get
            {
                if (_manufacturerColors == null)
                {
                    _manufacturerColors = new ObservableCollection<ColorViewModel>();
                }
                return _manufacturerColors;
            }
        }

        private void LoadCommonColors()
        {
            CommonColors.Clear();
            ExtractColorsFromResources(_commonResources, CommonColors);
        }

        private void LoadManufacturerColors()
        {
            ManufacturerColors.Clear();
            ExtractColorsFromResources(_manufacturerResources, ManufacturerColors);
        }

        private void ExtractColorsFromResources(ResourceDictionary resources, ObservableCollection<ColorViewModel> colors)
        {
            var colorBindingViewModels = new List<ColorViewModel>();
            // Entries whose key is not a string or whose value is not a Color, such as a brush,
            // throw InvalidCastException and are skipped. A null value would raise
            // NullReferenceException when unboxed, and that is not caught.
            foreach (var key in resources.Keys)
            {
                try
                {
                    string keyAsString = (string)key;
                    Color color = (Color)resources[key];
                    colorBindingViewModels.Add(new ColorViewModel
                    {
                        Key = keyAsString,
                        Color = color
                    });
                }
                catch (System.InvalidCastException)
                {
                }
            }

            // Entries are sorted by key with the default string comparer before being added. For
            // example, keys "B" then "A" are added as "A", "B". Each Add raises its own change
            // notification.
            var sortedColors = colorBindingViewModels.OrderBy(bvm => bvm.Key);

            foreach (var color in sortedColors)
            {
                colors.Add(color);
            }
        }

        private void UpdateResourcesFromColors(ResourceDictionary resources, ObservableCollection<ColorViewModel> colors)
        {
            // The indexer replaces the value under an existing key, or adds the key if it is
            // absent.
            foreach (ColorViewModel color in colors)
            {
                resources[color.Key] = color.Color;
            }
        }

        /// <summary>
        /// The common dictionary is written first, then the manufacturer one; nothing is saved to
        /// disk here.
        /// </summary>
        public override void Apply()
        {
            UpdateResourcesFromColors(_commonResources, CommonColors);
            UpdateResourcesFromColors(_manufacturerResources, ManufacturerColors);
        }

        /// <summary>
        /// The list is refreshed from the new dictionary only when the manufacturer name differs
        /// from the current one.
        /// </summary>
        public override void Reload(ResourceDictionary manufacturerResources, string manufacturer)
        {
            _manufacturerResources = manufacturerResources;
            Manufacturer = manufacturer;
        }
        
    }

    /// <summary>
    /// Holds one editable color under its resource key. A change notification is raised only when
    /// the value differs.
    /// </summary>
    public class ColorViewModel : ViewModelBase
    {
        private Color _color;

        public string Key { get; set; }

        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                if (_color != value)
                {
                    _color = value;
                    RaisePropertyChanged("Color");
                }
            }
        }
    }
}
