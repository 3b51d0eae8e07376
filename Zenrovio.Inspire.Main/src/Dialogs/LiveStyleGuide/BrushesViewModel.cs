/*
 * Builds two key-sorted lists of brush entries for a style-guide editor, one from a common
 * resource dictionary and one from a manufacturer dictionary, and writes the edited brushes back
 * on Apply. The constructor stores both dictionaries and sets Manufacturer, whose setter loads the
 * manufacturer list; it then fills the common list. Reload swaps in a new manufacturer dictionary
 * before setting Manufacturer, so the setter reads the new dictionary. If the manufacturer name is
 * unchanged, the setter does nothing and the manufacturer list is not reloaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Zenrovio.Inspire.Main.Dialogs.LiveStyleGuide
{
    public class BrushesViewModel : LiveStyleGuideViewModelBase
    {
        public BrushesViewModel(ResourceDictionary commonResources, ResourceDictionary manufacturerResources, string manufacturer)
        {
            _commonResources = commonResources;
            _manufacturerResources = manufacturerResources;
            // This must come after _manufacturerResources is assigned, because the setter loads
            // the manufacturer list from that field.
            Manufacturer = manufacturer;
            LoadCommonBrushes();
        }

        public string Manufacturer
        {
            get
            {
                return _manufacturer;
            }
            set
            {
                if (_manufacturer != value)
                {
                    _manufacturer = value;
                    // The list is reloaded before the change notification is raised, so listeners
                    // see the new list.
                    LoadManufacturerBrushes();
                    RaisePropertyChanged("Manufacturer");
                }
            }
        }

        private ResourceDictionary _commonResources { get; set; }

        private ResourceDictionary _manufacturerResources { get; set; }

        public ObservableCollection<BrushViewModel> CommonBrushes
        {
            get
            {
                // The collection is created lazily, so Clear and Add work on first use and
                // bindings always get a non-null instance.
                if (_commonBrushes == null)
                {
                    _commonBrushes = new ObservableCollection<BrushViewModel>();
                }
                return _commonBrushes;
            }
        }

        public ObservableCollection<BrushViewModel> ManufacturerBrushes
        {
            get
            {
                if (_manufacturerColors == null)
                {
                    _manufacturerColors = new ObservableCollection<BrushViewModel>();
                }
                return _manufacturerColors;
            }
        }

        private void LoadCommonBrushes()
        {
            CommonBrushes.Clear();
            ExtractBrushesFromResources(_commonResources, CommonBrushes);
        }

        private void LoadManufacturerBrushes()
        {
            ManufacturerBrushes.Clear();
            ExtractBrushesFromResources(_manufacturerResources, ManufacturerBrushes);
        }

        private void ExtractBrushesFromResources(ResourceDictionary resources, ObservableCollection<BrushViewModel> brushes)
        {
            List<BrushViewModel> brushViewModels = new List<BrushViewModel>();
            // Entries whose key is not a string, or whose value is not a Brush, throw an
            // InvalidCastException and are skipped. A null value casts without error and is added
            // with a null Brush.
            foreach (object key in resources.Keys)
            {
                try
                {
                    string brushKey = (string)key;
                    Brush brush = (Brush)resources[key];
                    brushViewModels.Add(new BrushViewModel() { Key = brushKey, Brush = brush });
                }
                catch (InvalidCastException)
                {
                }
            }
            // The entries are sorted with the default string comparer rather than kept in
            // dictionary order. For example, the keys "Blue" and "Accent" are listed as Accent,
            // then Blue.
            IOrderedEnumerable<BrushViewModel> orderedBrushes = brushViewModels.OrderBy(bvm => { return bvm.Key; });
            foreach(var orderedBrush in orderedBrushes)
            {
                // Items are added to the existing collection rather than replacing it, because the
                // property has no setter and bindings keep the same instance.
                brushes.Add(orderedBrush);
            }
        }

        private void UpdateResourcesFromBrushes(ResourceDictionary resources, ObservableCollection<BrushViewModel> brushes)
        {
            foreach (BrushViewModel brushViewModel in brushes)
            {
                // The indexer adds the key or replaces its value. Dictionary entries that are not
                // in the list are left untouched.
                resources[brushViewModel.Key] = brushViewModel.Brush;
            }
        }

        #region LiveStyleGuideViewModelBase Functions (Overridden)

        public override void Apply()
        {
            UpdateResourcesFromBrushes(_commonResources, CommonBrushes);
            UpdateResourcesFromBrushes(_manufacturerResources, ManufacturerBrushes);
        }

        public override void Reload(ResourceDictionary manufacturerResources, string manufacturer)
        {
            // This is assigned before Manufacturer, because that setter reloads from this field.
            _manufacturerResources = manufacturerResources;
            Manufacturer = manufacturer;
        }

        #endregion

        #region Members

        private string _manufacturer;
        private ObservableCollection<BrushViewModel> _commonBrushes;
        private ObservableCollection<BrushViewModel> _manufacturerColors;

        #endregion
    }
}
