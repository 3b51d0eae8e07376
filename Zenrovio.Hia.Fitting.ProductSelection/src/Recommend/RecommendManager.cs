/*
 * Builds and holds one recommendation session for hearing instruments: product types,
 * questionnaire questions with their answers, candidate products with per-answer weights, styles
 * with color swatches, and accessories. All of it is read through a data-layer interface, and
 * display text comes from translation keys. Products, styles and accessories are kept in
 * dictionaries keyed by product-type ID, so product types must be loaded first. A dictionary key
 * exists only for a type present at that time. Selection methods score products against the
 * current answers, mark recommended items or clear everything. The series and dirty flags tell
 * screens when cached results must be reloaded. State is saved as a DataSet written to XML with
 * schema. Images are not saved, so restoring builds a fresh manager for the saved catalog and
 * takes its images by ID; Copy uses this same round trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Drawing;
using System.IO;
using System.Collections.ObjectModel;
using System.Xml;
using System.Globalization;
using System.Xml.Linq;

using Zenrovio.Framework.Xml;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Translation;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.Fitting.ProductSelection.Recommend
{
    /// <summary>
    /// One instance holds one session. It owns the images held by its styles, swatches, questions
    /// and accessories, and releases them in Dispose. Instances are created either by a
    /// constructor, which loads everything from the data layer, or by DeserializeState and Copy,
    /// which load and then overwrite that state from saved tables.
    /// </summary>
    public class RecommendManager : IXmlTextSerializable, IDisposable
    {
        /// <summary>
        /// The screens a session can show. The value lives only in CurrentViewType and is not
        /// written by PrepareToSerialize, so a restored or copied manager starts at the default
        /// member, Questionnaire.
        /// </summary>
        public enum ViewType
        {
            Questionnaire,
            ProductType,
            Products,
            Styles,
            Summary,
            Accessories
        }

        // These members do not get serialized

        private readonly int _catalogID;
        /// <summary>
        /// Kept non-null: the constructor sets it to empty, the Notes setter maps null to empty and
        /// Reset clears it, so serialization always writes a string.
        /// </summary>
        private string _notes;
        /// <summary>
        /// Set true by SetRecommended and false by SetAll. It is saved in the Recommend table and
        /// restored by DeserializeData, which is the only other place it changes.
        /// </summary>
        private bool _recommendedLastSelected;
        /// <summary>
        /// Reused for every save. PrepareToSerialize clears and rebuilds all of its tables, so its
        /// contents reflect only the latest SerializeState or WriteXml call. Dispose releases it.
        /// </summary>
        private readonly DataSet _serializableData;
        /// <summary>
        /// Data-layer source used by every Load method. CreateDataFactory must set it before any
        /// load runs, and Dispose drops the reference.
        /// </summary>
        private Zenrovio.Hia.Audiology.Data.IRecommendData _recommendData;
        /// <summary>
        /// Saved as an int in the Recommend table and restored by casting back to the enum. Reset
        /// sets it to UnKnown.
        /// </summary>
        private RecommendProductType.RecommendProductTypeID _currentProductType;
        /// <summary>
        /// The three Selected flags are saved and restored with the session. SetAll, SetRecommended
        /// and Reset all set them false.
        /// </summary>
        private bool _wiSeriesSelected;
        private bool _hydraSeriesSelected;
        private bool _tSeriesSelected;
        /// <summary>
        /// The three Dirty flags are not written by PrepareToSerialize, so a restored manager has
        /// them false. SetAll sets them true, while SetRecommended and Reset set them false.
        /// </summary>
        private bool _wiSeriesDirty;
        private bool _tSeriesDirty;
        private bool _hydraSeriesDirty;
        /// <summary>
        /// Date & time that this instance of the controller was created.  
        /// Used to determine if new features should be surfaced in Counseling Recommendations.
        /// </summary>
        private readonly DateTime _currentDateTime;
        /// <summary>
        /// Not part of the serialized tables, see ViewType.
        /// </summary>
        private RecommendManager.ViewType _currentViewType;

        // These static objects are not serialized

        private readonly List<RecommendAnswer> _answers;
        /// <summary>
        /// Weight rows linking an answer ID to a product ID. LoadProducts filters this list for
        /// each product, so it must be filled before products are loaded.
        /// </summary>
        private readonly List<RecommendProductAnswer> _productAnswers;
        /// <summary>
        /// LoadStyles attaches swatches to each style by StyleID, so this list must be loaded
        /// before styles. The swatch images are released in Dispose.
        /// </summary>
        private readonly List<RecommendStyleColorSwatchImage> _styleColorSwatchImages;

        // These serializable members represent the manager's state

        private readonly ObservableCollection<RecommendQuestion> _questions;
        /// <summary>
        /// Drives every per-type loop in the class. Only the IDs held here get keys in the three
        /// dictionaries below.
        /// </summary>
        private readonly ObservableCollection<RecommendProductType> _productTypes;
        /// <summary>
        /// Keyed by product-type ID. LoadProducts adds a key for every type in _productTypes, even
        /// when no rows come back. SetAll, SetRecommended, PrepareToSerialize and DeserializeData
        /// index it without ContainsKey and rely on this.
        /// </summary>
        private readonly Dictionary<int, ObservableCollection<RecommendProduct>> _products;
        /// <summary>
        /// Keyed by product-type ID like _products, and filled by LoadStyles with a key for every
        /// loaded type.
        /// </summary>
        private readonly Dictionary<int, ObservableCollection<RecommendStyle>> _styles;
        /// <summary>
        /// Keyed by product-type ID like _products, and filled by LoadAccessories with a key for
        /// every loaded type.
        /// </summary>
        private readonly Dictionary<int, ObservableCollection<RecommendAccessory>> _accessoryTypes;

        /// <summary>
        /// Makes Dispose run its release work once; later calls do nothing.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Written into the Recommend table. DeserializeData accepts saved values equal to or lower
        /// than this and throws on higher ones.
        /// </summary>
        private const int SERIALIZATION_VERSION = 1;
        /// <summary>
        /// Message for the SerializationException that ReadXml throws when the reader is not on the
        /// expected element.
        /// </summary>
        private const string XML_ERROR = "The RecommendManager object cannot be deserialized from the Xml provided.";


        #region Constructors


        /// <summary>
        /// Constructor to initialize the collections stored in the manager's state
        /// </summary>
        /// <param name="catalogId">The instrument catalog id for the associated infor regarding the products</param>
        public RecommendManager(int catalogID) : this(catalogID, DateTime.Now) { }
        /// <summary>
        /// Keeps wireless features shown; the single-argument form also supplies DateTime.Now.
        /// </summary>
        public RecommendManager(int catalogID, DateTime currentDateTime) : this(catalogID, currentDateTime, true) { }
        /// <summary>
        /// Read only by the feature loop in LoadProducts. The main constructor assigns it before
        /// calling the Load methods so that the loop sees the caller's value.
        /// </summary>
        private bool _showWirelessFeatures = true;
        /// <summary>
        /// Loads the complete session state from the data layer for one catalog. Any data-layer or
        /// image failure in the Load calls propagates out of the constructor.
        /// </summary>
        public RecommendManager(int catalogID, DateTime currentDateTime, bool showWirelessFeatures)
        {
            _catalogID = catalogID;
            _notes = string.Empty;
            _recommendedLastSelected = false;

            // Invariant culture keeps numbers and booleans in the written XML independent of the
            // machine's culture settings.
            _serializableData = new System.Data.DataSet("SerializableData")
            {
                Locale = System.Globalization.CultureInfo.InvariantCulture
            };
            // Must run before the Load calls, which all read through _recommendData.
            CreateDataFactory();
            _currentDateTime = currentDateTime;
            // Assigned before LoadProducts runs, because the product feature loop reads this
            // value.
            _showWirelessFeatures = showWirelessFeatures;
            // Set up the statics
            this._answers = new List<RecommendAnswer>();
            this._productAnswers = new List<RecommendProductAnswer>();
            this._styleColorSwatchImages = new List<RecommendStyleColorSwatchImage>();

            // Creat the serializable members
            this._questions = new ObservableCollection<RecommendQuestion>();
            this._productTypes = new ObservableCollection<RecommendProductType>();
            this._products = new Dictionary<int, ObservableCollection<RecommendProduct>>();
            this._styles = new Dictionary<int, ObservableCollection<RecommendStyle>>();
            this._accessoryTypes = new Dictionary<int, ObservableCollection<RecommendAccessory>>();

            // Load the manager state
            this.LoadProductTypes();
            // Order matters here. Product types come first, since LoadProducts, LoadStyles and
            // LoadAccessories do nothing when no types exist. Answers precede questions, which
            // pick their answers by QuestionID. Product answers precede products, which take their
            // weights from that list. Swatches precede styles, which take their swatches by
            // StyleID.
            this.LoadAnswers();
            this.LoadProductAnswers();
            this.LoadStyleColorSwatchImages();
            this.LoadProducts();
            this.LoadQuestions();
            this.LoadStyles();
            this.LoadAccessories();
        }

        /// <summary>
        /// Loads the full catalog, then trims it to the caller's allowed lists. Each allowed
        /// dictionary needs a key for every loaded product type, or a KeyNotFoundException is
        /// thrown.
        /// </summary>
        public RecommendManager(int catalogId, Dictionary<int, List<RecommendUserPreferenceProduct>> productsAllowed, Dictionary<int, List<int>> styleIDsAllowed, Dictionary<int, List<int>> accessoryIDsAllowed)
            : this(catalogId)
        {
            // Filtering runs after the full load, so notes and removals apply to objects that
            // already exist in the collections.
            RemoveDisallowedItems(productsAllowed, styleIDsAllowed, accessoryIDsAllowed);
        }

        /// <summary>
        /// Same filtering as the overload above, but passes the wireless-feature choice through to
        /// the loading constructor.
        /// </summary>
        public RecommendManager(int catalogId, Dictionary<int, List<RecommendUserPreferenceProduct>> productsAllowed, Dictionary<int, List<int>> styleIDsAllowed, Dictionary<int, List<int>> accessoryIDsAllowed, bool showWirelessFeatures)
            : this(catalogId, DateTime.Now, showWirelessFeatures)
        {
            RemoveDisallowedItems(productsAllowed, styleIDsAllowed, accessoryIDsAllowed);
        }

        /// <summary>
        /// For each loaded product type, removes products, styles and accessories whose IDs are not
        /// in that type's allowed list. It also copies each allowed product's notes onto the loaded
        /// product. Example: type 2 has loaded products 1, 2, 3 and 4, and the allowed entries are
        /// 3 and 4; products 1 and 2 are removed and 3 and 4 get their notes. An empty allowed list
        /// empties that type's collection.
        /// </summary>
        private void RemoveDisallowedItems(
            Dictionary<int, List<RecommendUserPreferenceProduct>> productsAllowed,
            Dictionary<int, List<int>> styleIDsAllowed,
            Dictionary<int, List<int>> accessoryIDsAllowed)
        {
            if (_products.Count > 0 && _productTypes.Count > 0)
            {
                foreach (RecommendProductType pType in _productTypes)
                {
                    int index = 0;
                    // The array gets one slot per allowed entry, and the loop fills it in order so
                    // the Contains check further down sees every allowed ID.
                    int[] productIDsAllowed = new int[productsAllowed[pType.ID].Count];
                    foreach (RecommendUserPreferenceProduct userPreferenceProduct in productsAllowed[pType.ID])
                    {
                        productIDsAllowed[index++] = userPreferenceProduct.ProductID;

                        try
                        {
                            // ToList()[0] throws when no loaded product has the ID. The empty
                            // catch swallows that, so the ID is still recorded as allowed but no
                            // notes are set.
                            RecommendProduct p = (from item in _products[pType.ID] where item.ID == userPreferenceProduct.ProductID select item).ToList()[0];
                            p.UserPreferenceNotes = userPreferenceProduct.Notes;
                        }
                        catch (Exception) { } // The preferences are internalized and should be valid IDs.  No need to handle anything but the success case
                    }

                    // The removals are collected into a list first, because removing from the
                    // ObservableCollection while the query is enumerating it would throw
                    // InvalidOperationException.
                    List<RecommendProduct> disallowedProducts = (from item in _products[pType.ID] where !productIDsAllowed.Contains(item.ID) select item).ToList();

                    foreach (RecommendProduct product in disallowedProducts)
                    {
                        _products[pType.ID].Remove(product);
                    }
                }
            }

            if (_styles.Count > 0 && _productTypes.Count > 0)
            {
                foreach (RecommendProductType pType in _productTypes)
                {
                    // Materialized before removal for the same reason as products. styleIDsAllowed
                    // must hold a key for this type.
                    List<RecommendStyle> disallowedStyles = (from item in _styles[pType.ID] where !styleIDsAllowed[pType.ID].Contains(item.ID) select item).ToList();

                    foreach (RecommendStyle style in disallowedStyles)
                    {
                        _styles[pType.ID].Remove(style);
                    }
                }
            }

            if (_accessoryTypes.Count > 0 && _productTypes.Count > 0)
            {
                foreach (RecommendProductType pType in _productTypes)
                {
                    // Same pattern for accessories; accessoryIDsAllowed must hold a key for this
                    // type.
                    List<RecommendAccessory> disallowedAccessories = (from item in _accessoryTypes[pType.ID] where !accessoryIDsAllowed[pType.ID].Contains(item.ID) select item).ToList();

                    foreach (RecommendAccessory accessory in disallowedAccessories)
                    {
                        _accessoryTypes[pType.ID].Remove(accessory);
                    }
                }
            }
        }

        #endregion

        #region Properties
        // Read only properties representing the manager's state

        /// <summary>
        /// List of products displayed on the product view
        /// </summary>
        public Dictionary<int, ObservableCollection<RecommendProduct>> Products
        {
            // Returns the live dictionary, not a copy. Changing its collections changes the
            // manager's state and what serialization writes.
            get
            {
                return _products;
            }
        }

        /// <summary>
        /// List of styles displayed on the style view
        /// </summary>
        public Dictionary<int, ObservableCollection<RecommendStyle>> Styles
        {
            get
            {
                return _styles;
            }
        }

        /// <summary>
        /// List of accessories displayed on the accessory view
        /// </summary>
        public Dictionary<int, ObservableCollection<RecommendAccessory>> AccessoryTypes
        {
            get
            {
                return _accessoryTypes;
            }
        }

        /// <summary>
        /// List of questions displayed in the questionnaire view
        /// </summary>
        public ObservableCollection<RecommendQuestion> Questions
        {
            get
            {
                return _questions;
            }
        }

        /// <summary>
        /// List of product types displayed in the product type view
        /// </summary>
        public ObservableCollection<RecommendProductType> ProductTypes
        {
            get
            {
                return _productTypes;
            }
        }

        /// <summary>
        /// Notes placed on the summary page
        /// </summary>
        public string Notes
        {
            get
            {
                return _notes;
            }
            set
            {
                // Mapping null to empty keeps _notes non-null, so the saved Notes property is
                // always a string.
                if (value == null)
                    value = string.Empty;

                _notes = value;
            }
        }
        /// <summary>
        /// Current view being displayed
        /// </summary>
        public RecommendManager.ViewType CurrentViewType
        {
            get
            {
                return _currentViewType;
            }
            set
            {
                // Only held in memory; never saved or restored.
                _currentViewType = value;
            }
        }
        /// <summary>
        /// Product type selected in the product type view
        /// </summary>
        public RecommendProductType.RecommendProductTypeID CurrentProductType
        {
            get
            {
                return _currentProductType;
            }
            set
            {
                // Saved and restored as its int value; Reset sets it to UnKnown.
                _currentProductType = value;
            }
        }

        /// <summary>
        /// Property to track whether the Wi Series has been selected on the product type screen.
        /// This allows caching of product results for better performance when moving back and forth between screens.
        /// </summary>
        public bool WiSeriesSelected
        {
            get
            {
                return _wiSeriesSelected;
            }
            set
            {
                // Reset only by SetAll, SetRecommended and Reset within this class; otherwise the
                // caller's screens control it.
                _wiSeriesSelected = value;
            }
        }
        /// <summary>
        /// Property to track whether the Hydra Series has been selected on the product type screen.
        /// This allows caching of product results for better performance when moving back and forth between screens.
        /// </summary>
        public bool HydraSeriesSelected
        {
            get
            {
                return _hydraSeriesSelected;
            }
            set
            {
                _hydraSeriesSelected = value;
            }
        }
        /// <summary>
        /// Property to indicate changes have been made to product answer choices.  Flag can then 
        /// be checked and re-loading can occur when moving back and forth between screens.
        /// </summary>
        public bool WiSeriesDirty
        {
            get
            {
                return _wiSeriesDirty;
            }
            set
            {
                // SetAll sets this true so the next visit reloads. SetRecommended and Reset set it
                // false, and it is not saved, so a restored manager starts false.
                _wiSeriesDirty = value;
            }
        }


        /// <summary>
        /// Property to track whether the T Series has been selected on the product type screen.
        /// This allows caching of product results for better performance when moving back and forth between screens.
        /// </summary>
        public bool TSeriesSelected
        {
            get
            {
                return _tSeriesSelected;
            }
            set
            {
                // Saved and restored along with the other Selected flags.
                _tSeriesSelected = value;
            }
        }

        /// <summary>
        /// Property to indicate changes have been made to product answer choices.  Flag can then 
        /// be checked and re-loading can occur when moving back and forth between screens.
        /// </summary>
        public bool TSeriesDirty
        {
            get
            {
                return _tSeriesDirty;
            }
            set
            {
                // Follows the same rules as WiSeriesDirty: true after SetAll, false after
                // SetRecommended and Reset, and not saved.
                _tSeriesDirty = value;
            }
        }

        /// <summary>
        /// Property to indicate changes have been made to product answer choices.  Flag can then 
        /// be checked and re-loading can occur when moving back and forth between screens.
        /// </summary>
        public bool HydraSeriesDirty
        {
            get
            {
                return _hydraSeriesDirty;
            }
            set
            {
                // Follows the same rules as WiSeriesDirty.
                _hydraSeriesDirty = value;
            }
        }

        /// <summary>
        /// Denotes whether the most recent selection of products was set to the recommended products
        /// rather than having the products cleared out by the user.
        /// </summary>
        public bool RecommendedLastSelected
        {
            // Has no setter; only SetAll, SetRecommended and deserialization change the field.
            get
            {
                return _recommendedLastSelected;
            }
        }

#endregion Properties

#region Other Methods

        /// <summary>
        /// Check that something has been selected
        /// </summary>
        public bool CanViewSummary()
        {
            // Returns true at the first product type with any selected product, style or
            // accessory. It returns false when no types are loaded or nothing anywhere is
            // selected.
            foreach (RecommendProductType pType in _productTypes)
            {
                if (ProductsSelected((RecommendProductType.RecommendProductTypeID)pType.ID)
                    || StylesSelected((RecommendProductType.RecommendProductTypeID)pType.ID)
                    || AccessoriesSelected((RecommendProductType.RecommendProductTypeID)pType.ID))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check that product list has products in it
        /// </summary>
        public bool ProductsExist(RecommendProductType.RecommendProductTypeID pTypeID)
        {
            // True only when the type is loaded and its product collection is non-empty. The
            // ContainsKey check lets callers pass enum values with no dictionary key, such as
            // UnKnown, without an exception.
            if (this.ProductTypeExists(pTypeID)
                && _products != null 
                && _products.ContainsKey((int)pTypeID) 
                && _products[(int)pTypeID].Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check that at least one product has been selected
        /// </summary>
        public bool ProductsSelected(RecommendProductType.RecommendProductTypeID pTypeID)
        {
            // Runs the existence checks first so that the indexer below never meets a missing key.
            if(ProductTypeExists(pTypeID) 
                && ProductsExist(pTypeID) 
                && _products != null 
                && _products.ContainsKey((int)pTypeID) 
                && _products[(int)pTypeID].Count > 0)
            {
                // One selected product is enough; the others are not looked at.
                if(_products[(int)pTypeID].Any(product => product.Selected))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check that style list has styles in it
        /// </summary>
        public bool StylesExist(RecommendProductType.RecommendProductTypeID pTypeID)
        {
            // Follows the same rule as ProductsExist, applied to the style dictionary.
            if (this.ProductTypeExists(pTypeID) && _styles != null && _styles.ContainsKey((int)pTypeID) && _styles[(int)pTypeID].Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check that at least one style has been selected
        /// </summary>
        public bool StylesSelected(RecommendProductType.RecommendProductTypeID pTypeID)
        {
            // Follows the same rule as ProductsSelected, applied to styles.
            if (ProductTypeExists(pTypeID) 
                && StylesExist(pTypeID) 
                && _styles != null 
                && _styles.ContainsKey((int)pTypeID) 
                && _styles[(int)pTypeID].Count > 0)
            {
                if (_styles[(int)pTypeID].Any(style => style.Selected))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check that accessory list has accessories in it
        /// </summary>
        public bool AccessoriesExist(RecommendProductType.RecommendProductTypeID pTypeID)
        {
            // Follows the same rule as ProductsExist, applied to the accessory dictionary.
            if (this.ProductTypeExists(pTypeID)
                && _accessoryTypes != null 
                && _accessoryTypes.ContainsKey((int)pTypeID) 
                && _accessoryTypes[(int)pTypeID].Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check that at least one accessory has been selected
        /// </summary>
        public bool AccessoriesSelected(RecommendProductType.RecommendProductTypeID pTypeID)
        {
            // Follows the same rule as ProductsSelected, applied to accessories.
            if (ProductTypeExists(pTypeID) 
                && AccessoriesExist(pTypeID) 
                && _accessoryTypes != null 
                && _accessoryTypes.ContainsKey((int)pTypeID) 
                && _accessoryTypes[(int)pTypeID].Count > 0)
            {
                if (_accessoryTypes[(int)pTypeID].Any(accessory => accessory.Selected))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check if the product type exists in the list of product types
        /// </summary>
        public bool ProductTypeExists(RecommendProductType.RecommendProductTypeID pTypeID)
        {
            // Linear scan comparing each loaded type's int ID with the enum's int value. A type
            // filtered out by LoadProductTypes, or a type restored differently, reports false
            // here.
            foreach (RecommendProductType pType in _productTypes)
            {
                if (pType.ID == (int)pTypeID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Set all product types, products, styles, and accessories to un-selected
        /// </summary>
        public void SetAll()
        {
            // Needs a key in all three dictionaries for every loaded type, which the constructor's
            // load guarantees. With no types, only the flags below change.
            if (_productTypes.Count > 0)
            {
                foreach (RecommendProductType pType in _productTypes)
                {
                    foreach (RecommendStyle style in _styles[(int)pType.ID])
                    {
                        style.Selected = false;
                    }

                    foreach (RecommendAccessory accessory in _accessoryTypes[(int)pType.ID])
                    {
                        accessory.Selected = false;
                    }

                    foreach (RecommendProduct product in _products[(int)pType.ID])
                    {
                        product.Selected = false;
                        // Memory devices are recalculated with no product selected, against the
                        // current question answers.
                        product.CalculateMemoryDevicesRecommended(this._questions);
                    }
                }
            }

            // Clearing the flags marks the selection as user-cleared rather than recommended.
            this._recommendedLastSelected = false;
            this.WiSeriesSelected = false;
            this.TSeriesSelected = false;
            this.HydraSeriesSelected = false;

            // Dirty is set true so screens that cache product results reload them on the next
            // visit.
            this.WiSeriesDirty = true;
            this.TSeriesDirty = true;
            this.HydraSeriesDirty = true;
        }

        /// <summary>
        /// Based on questionnaire responses, count up the match points associated with each product
        /// that has been loaded into the recommendation manager.  The top product(s) for each product
        /// type are marked as selected and the remaining products for each product type are marked
        /// as un-selected.
        /// </summary>
        public void SetRecommended()
        {
            // Clears the styles and accessories, scores every product, and then selects two
            // adjacent products per type. With no product types, only the flags change.
            if (_productTypes.Count > 0)
            {
                foreach (RecommendProductType pType in _productTypes)
                {
                    foreach (RecommendStyle style in _styles[(int)pType.ID])
                    {
                        style.Selected = false;
                    }

                    foreach (RecommendAccessory accessory in _accessoryTypes[(int)pType.ID])
                    {
                        accessory.Selected = false;
                    }

                    foreach (RecommendProduct product in _products[(int)pType.ID])
                    {
                        product.Selected = false;
                        // Scores are computed here, before the selection query, because that query
                        // reads MatrixScore.
                        product.CalculateMatrixScore(_questions);
                    }

                    if (_products[(int)pType.ID] != null && _products[(int)pType.ID].Count > 0)
                    {
                        // Keeps the products whose MatrixScore equals the type's maximum, ordered
                        // by Value descending. Example: four products in load order with Values
                        // 40, 30, 20, 10 and scores 1, 3, 3, 2. The maximum score is 3, so the
                        // list holds the products valued 30 and 20, in that order. The list is
                        // never empty here because the collection has at least one product.
                        List<RecommendProduct> products =
                                (from item1 in _products[(int)pType.ID] where item1.MatrixScore == (from item2 in _products[(int)pType.ID] select item2.MatrixScore).Max() orderby item1.Value descending select item1).ToList();

                        // Highest Value among the best-scoring products (30 in the example). It is
                        // compared with the Value of the first product in load order.
                        int topProductValue = products[0].Value;
                        int assumedProductValue = _products[(int)pType.ID][0].Value;

                        // When the best-scoring top Value matches the first product, the first two
                        // products in load order are selected. A type with one product gets just
                        // that one.
                        if (topProductValue == assumedProductValue)
                        {
                            if (_products[(int)pType.ID].Count > 0)
                            {
                                _products[(int)pType.ID][0].Selected = true;
                            }
                            if (_products[(int)pType.ID].Count > 1)
                            {
                                _products[(int)pType.ID][1].Selected = true;
                            }
                        }
                        else
                        {
                            // Scans from the end to find the last product in load order with the
                            // top Value, then selects it and the product just before it. In the
                            // example, index 1 has Value 30, so indexes 1 and 0 are selected.
                            for (int i = _products[(int)pType.ID].Count - 1; i >= 0; i--)
                            {
                                if (_products[(int)pType.ID][i].Value == topProductValue)
                                {
                                    _products[(int)pType.ID][i].Selected = true;
                                    _products[(int)pType.ID][i - 1].Selected = true;
                                    break;
                                }
                            }
                        }

                        // Update Maximum number of memory devices based on selected product and answers
                        foreach (RecommendProduct product in _products[(int)pType.ID])
                        {
                            // Runs after selection so that each product's recommended
                            // memory-device count reflects the new Selected state and the current
                            // answers.
                            product.CalculateMemoryDevicesRecommended(this._questions);
                        }
                    }
                }
            }

            // After this, products show recommended results and need no reload, so the Dirty flags
            // are set false.
            this._recommendedLastSelected = true;
            this.WiSeriesSelected = false;
            this.TSeriesSelected = false;
            this.HydraSeriesSelected = false;

            this.WiSeriesDirty = false;
            this.TSeriesDirty = false;
            this.HydraSeriesDirty = false;
        }

        /// <summary>
        /// Reset all products, styles, and accessories to un-selected
        /// Reset all questions to their defaults
        /// Reset the current product type to Unknown
        /// Reset the notes to an empty string
        /// </summary>
        public void Reset()
        {
            // Answers go back to their defaults before SetAll, because SetAll recalculates memory
            // devices from the questions' selected answers.
            foreach (RecommendQuestion question in _questions)
            {
                question.SelectedAnswer = question.DefaultAnswer;
            }
            // SetAll clears every selection and sets the Dirty flags true; the lines below then
            // override those flags.
            SetAll();

            this.WiSeriesSelected = false;
            this.TSeriesSelected = false;
            this.HydraSeriesSelected = false;

            // Overrides the true values that SetAll just set, leaving a freshly reset session
            // marked clean.
            this.WiSeriesDirty = false;
            this.TSeriesDirty = false;
            this.HydraSeriesDirty = false;

            this.CurrentProductType = RecommendProductType.RecommendProductTypeID.UnKnown;
            // Assigned directly; the Notes setter would give the same result.
            _notes = string.Empty;
        }

#endregion Other Methods

#region Load Methods

        /// <summary>
        /// Create the data factory
        /// </summary>
        private void CreateDataFactory()
        {
            // The factory creates the implementation from an interface name string. The cast
            // throws if the returned object does not implement IRecommendData.
            Zenrovio.Hia.Audiology.Data.AudiologyDataFactory vdf = new AudiologyDataFactory();
            this._recommendData = (Zenrovio.Hia.Audiology.Data.IRecommendData)vdf.Create("IRecommendData");
        }

        /// <summary>
        /// Create a new image from a byte array
        /// </summary>
        private Image CreateImage(byte[] bytes)
        {
            // Turns stored image bytes into a Bitmap. Any failure, including null bytes, is
            // rethrown as a general Exception that keeps the original as its inner exception. The
            // stream is closed in finally on both the success and the failure path.
            MemoryStream ms = null;

            try
            {
                ms = new MemoryStream();
                // The whole byte array is written before the Bitmap is built from the stream.
                ms.Write(bytes, 0, bytes.Length);
                return new Bitmap(ms);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to create image", ex);
            }
            finally
            {
                if (ms != null)
                    ms.Close();
            }
        }

        /// <summary>
        /// Load answers from the data layer
        /// </summary>
        private void LoadAnswers()
        {
            // Clearing first makes a repeated load replace the list rather than append duplicates.
            _answers.Clear();
            using (IDataReader idr = _recommendData.GetAnswers())//data storage methodology for answers
            {
                while (idr.Read())
                {
                    // The display name is looked up by the answer's VALUE, not its ID. Example:
                    // VALUE 3 uses key PC_RECOMMENDANSWER_NAME_3.
                    int value = idr.GetInt32(idr.GetOrdinal("VALUE"));
                    RecommendAnswer answer = new RecommendAnswer(
                        idr.GetInt32(idr.GetOrdinal("ID")),
                        PCTranslator.GetString("PC_RECOMMENDANSWER_NAME_" + value.ToString(CultureInfo.InvariantCulture)),
                        value,
                        (idr.GetString(idr.GetOrdinal("DEFAULT")).ToUpper(CultureInfo.InvariantCulture) == "Y"),
                        idr.GetInt32(idr.GetOrdinal("RECOMMENDQUESTION"))
                        );
                    _answers.Add(answer);
                }
            }
        }

        /// <summary>
        /// Load product answers from the data layer
        /// </summary>
        private void LoadProductAnswers()
        {
            // These weights are used only through LoadProducts, which gives each product the rows
            // whose ProductID matches it.
            _productAnswers.Clear();
            using (IDataReader idr = _recommendData.GetProductAnswers())
            {
                while (idr.Read())
                {
                    RecommendProductAnswer productAnswer = new RecommendProductAnswer(
                        idr.GetInt32(idr.GetOrdinal("ID")),
                        idr.GetDouble(idr.GetOrdinal("ANSWERWEIGHT")),
                        idr.GetInt32(idr.GetOrdinal("RECOMMENDANSWER")),
                        idr.GetInt32(idr.GetOrdinal("RECOMMENDPRODUCT"))
                        );
                    _productAnswers.Add(productAnswer);
                }
            }
        }
        
        /// <summary>
        /// Load the style color swatches around each product's instrument image
        /// </summary>
        private void LoadStyleColorSwatchImages()
        {
            // Each swatch's name key uses its ID, and both of its images pass through CreateImage.
            // One bad image throws and aborts construction.
            _styleColorSwatchImages.Clear();
            using(IDataReader idr = _recommendData.GetStyleColorSwatchImages())
            {
                while(idr.Read())
                {
                    int id = idr.GetInt32(idr.GetOrdinal("ID"));
                    RecommendStyleColorSwatchImage swatch = new RecommendStyleColorSwatchImage(
                        id,
                        PCTranslator.GetString("PC_RECOMMENDSTYLECOLORSWATCHIMAGE_NAME_" + id.ToString(CultureInfo.InvariantCulture)),
                        idr.GetInt32(idr.GetOrdinal("RECOMMENDSTYLE")),
                        CreateImage((byte[])idr[idr.GetOrdinal("IMAGE")]),
                        CreateImage((byte[])idr[idr.GetOrdinal("SMALLIMAGE")]),
                        idr.GetInt32(idr.GetOrdinal("SORTORDER")));
                    _styleColorSwatchImages.Add(swatch);
                }
            }
        }

        /// <summary>
        /// Load all products from the data layer.
        /// </summary>
        private void LoadProducts()
        {
            // Does nothing when no product types are loaded. Otherwise it rebuilds the product
            // dictionary from scratch for the current catalog.
            if (_productTypes.Count > 0)
            {
                _products.Clear();

                foreach (RecommendProductType pType in _productTypes)
                {
                    // The key is added before reading, so a type with no rows still gets an empty
                    // collection that later indexers can use.
                    _products.Add(pType.ID, new ObservableCollection<RecommendProduct>());

                    // Rows are requested for this catalog and this product type, so each type's
                    // collection holds only its own products.
                    using (IDataReader idr = _recommendData.GetProducts(_catalogID, pType.ID))
                    {
                        // Mapping of products stored in RECOMMENDPRODUCT to the appropriate string key for features and environments
                        IDictionary<int, string> productToPfsPGIMapping = new Dictionary<int, string>
                        {
                            { 1, "90" },
                            { 2, "91" },
                            { 3, "92" },
                            { 4, "93" },
                            { 5, "71" },
                            { 6, "72" },
                            { 7, "73" },
                            { 8, "110" },
                            { 9, "109" },
                            { 10, "108" }
                        };
                        
                        while (idr.Read())
                        {
                            // FeatureProductMembership will only pull products related to catalogID
                            int productID = idr.GetInt32(idr.GetOrdinal("ID"));
                            int productTypeID = idr.GetInt32(idr.GetOrdinal("RECOMMENDPRODUCTTYPE"));
                            // Rows of product type 1 are skipped for one specific target audience,
                            // so no product object is built for them.
                            if(productTypeID == 1 && TranslationManager.TargetAudience == "SyleDor Korea")
                            {
                                continue;
                            }
                            
                            // An unmapped product ID stops the whole load with an exception rather
                            // than producing a product without features.
                            if(!productToPfsPGIMapping.ContainsKey(productID))
                            {
                                throw new Exception("The logic in RecommendManager.LoadProducts() needs to be adjusted to properly map products in RECOMMENDPRODUCT with string keys in PFSPRODUCTSELECTIONGROUPITEM.  ID " + productID + " could not be mapped.");
                            }

                            // A deferred query over _productAnswers that runs at ToDictionary
                            // below. Two weight rows with the same AnswerID for one product would
                            // make ToDictionary throw.
                            IEnumerable<RecommendProductAnswer> productAnswersForCurrentProduct = from item in this._productAnswers where item.ProductID == productID select item;
                            // Example: product ID 1 maps to the string 90, which becomes the group
                            // item ID 90.
                            int groupItemId = int.Parse(productToPfsPGIMapping[productID], CultureInfo.InvariantCulture);

                            // Load all the features for this product.  Removes features that are not part of the current guidance requirements for Counseling Recommendations
                            string groupItemIdBaseKey = "PC_PFSPRODUCTSELECTIONGROUPITEM_" + groupItemId;
                            List<string> featuresList = new List<string>();
                            int featureIndex = 1;
                            string productFeature = null;
                            string keyForFeatures;
                            // Reads features in order until the first missing or empty
                            // translation. Example: group item 90, index 1 builds key
                            // PC_PFSPRODUCTSELECTIONGROUPITEM_90_FEATURE_01, then _02, and so on.
                            while (true)
                            {
                                keyForFeatures = groupItemIdBaseKey + "_FEATURE_" + featureIndex.ToString("00", CultureInfo.InvariantCulture);
                                productFeature = PCTranslator.GetString(keyForFeatures);
                                // When wireless features are hidden, an index reported as a
                                // wireless-accessories description is skipped without the empty
                                // check, so it neither ends the loop nor adds text. The loop then
                                // goes on to the next index.
                                if (!this._showWirelessFeatures && ProductSelectionManager.FeatureIsAWirelessAccessoriesDescription(groupItemId, featureIndex))
                                {
                                    // Temporarily skip loading this feature
                                }
                                else
                                {
                                    if (String.IsNullOrEmpty(productFeature))
                                        break;
                                    featuresList.Add(productFeature);
                                }
                                featureIndex++;
                            }

                            // Load all the environments for this product
                            string keyEnvironments = "PC_RECOMMENDPRODUCT_" + productID.ToString(CultureInfo.InvariantCulture);
                            List<string> environmentsList = new List<string>();
                            int environmentIndex = 1;
                            // Reads environments the same way, with keys such as
                            // PC_RECOMMENDPRODUCT_1_ENVIRONMENT_01. It stops at the first missing
                            // or empty translation.
                            while (true)
                            {
                                string key = keyEnvironments + "_ENVIRONMENT_" + environmentIndex.ToString("00", CultureInfo.InvariantCulture);
                                string localized = PCTranslator.GetString(key);
                                if (String.IsNullOrEmpty(localized))
                                    break;

                                environmentsList.Add(localized);
                                environmentIndex++;
                            }
                            
                            // The product's type comes from the row's RECOMMENDPRODUCTTYPE column,
                            // not from pType, although the product is stored under pType.ID.
                            RecommendProduct product = new RecommendProduct(
                                productID, 
                                PCTranslator.GetString("PC_RECOMMENDPRODUCT_TITLE_" + productID.ToString(CultureInfo.InvariantCulture)), 
                                PCTranslator.GetString("PC_RECOMMENDPRODUCT_DESCRIPTION_" + productID.ToString(CultureInfo.InvariantCulture)),
                                CreateImage((byte[])idr[idr.GetOrdinal("INSTRUMENTIMAGE")]), 
                                idr.GetInt32(idr.GetOrdinal("VALUE")), 
                                featuresList.ToArray(), 
                                environmentsList.ToArray(), 
                                productAnswersForCurrentProduct.ToDictionary(pa => pa.AnswerID), 
                                (RecommendProductType.RecommendProductTypeID)productTypeID);

                            // Add the product to the current product type
                            _products[pType.ID].Add(product);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Load all the questions that can be answered in the recommendations
        /// </summary>
        private void LoadQuestions()
        {
            // Each question gets the answers whose QuestionID matches its ID, so _answers must
            // already be loaded. Its image comes from the IMAGE column.
            _questions.Clear();
            using (IDataReader idr = _recommendData.GetQuestions())
            {
                while (idr.Read())
                {
                    int id = idr.GetInt32(idr.GetOrdinal("ID"));
                    // Deferred query; ToList in the constructor call below captures the matching
                    // answers at that point.
                    IEnumerable<RecommendAnswer> itemsToAdd = from item in this._answers where item.QuestionID == id select item;

                    RecommendQuestion question = new RecommendQuestion(
                        id,
                        PCTranslator.GetString("PC_RECOMMENDQUESTION_NAME_" + id.ToString(CultureInfo.InvariantCulture)),
                        PCTranslator.GetString("PC_RECOMMENDQUESTION_DESCRIPTION_" + id.ToString(CultureInfo.InvariantCulture)),
                        CreateImage((byte[])idr[idr.GetOrdinal("IMAGE")]), 
                        itemsToAdd.ToList());
                    _questions.Add(question);
                }
            }
        }
        
        /// <summary>
        /// Load all the styles that can be selected by the user for each product type
        /// </summary>
        private void LoadStyles()
        {
            // Does nothing without product types. Each loaded type gets its own style collection
            // from the catalog.
            if (_productTypes.Count > 0)
            {
                _styles.Clear();
                foreach (RecommendProductType pType in _productTypes)
                {
                    _styles.Add(pType.ID, new ObservableCollection<RecommendStyle>());
                    using (IDataReader idr = _recommendData.GetStyles(_catalogID, pType.ID))
                    {
                        // Only product type 1 consults the wireless setting; for every other type
                        // all styles are kept.
                        bool showCustomStyle = (pType.ID == 1) ? ProductSelectionManager.ShowCustomWirelessDevices() : true;
                        while (idr.Read())
                        {
                            int id = idr.GetInt32(idr.GetOrdinal("ID"));
                            IEnumerable<RecommendStyleColorSwatchImage> itemsToAdd = from item in this._styleColorSwatchImages where item.StyleID == id select item;

                            // When custom styles are hidden, only IDs of 1 or less, or of 6 or
                            // more, are kept, and 9 is excluded too. Example: ID 3 is dropped,
                            // while IDs 1 and 7 are kept.
                            if (showCustomStyle || ((id <= 1 || id >= 6) && id != 9))
                            {
                                // Remove the Custom styles from the list when the DLL is not configured to show wireless-specific options.
                                RecommendStyle style = new RecommendStyle(
                                    id,
                                    PCTranslator.GetString("PC_RECOMMENDSTYLE_NAME_" + id.ToString(CultureInfo.InvariantCulture)),
                                    PCTranslator.GetString("PC_RECOMMENDSTYLE_DESCRIPTION_" + id.ToString(CultureInfo.InvariantCulture)),
                                    CreateImage((byte[])idr[idr.GetOrdinal("DEFAULTIMAGE")]),
                                    CreateImage((byte[])idr[idr.GetOrdinal("INTHEEARIMAGE")]), 
                                    itemsToAdd.ToList());
                                _styles[pType.ID].Add(style);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Load all the product types that are displayed in the first screen of the recommendations
        /// </summary>
        private void LoadProductTypes()
        {
            // Clearing first lets a reload replace the list. Each type's name and description come
            // from translation keys built from its ID.
            _productTypes.Clear();

            using (IDataReader idr = _recommendData.GetProductTypes())
            {
                while (idr.Read())
                {
                    int id = idr.GetInt32(idr.GetOrdinal("ID"));
                    IEnumerable<RecommendStyleColorSwatchImage> itemsToAdd = from item in this._styleColorSwatchImages where item.StyleID == id select item;

                    RecommendProductType pType = new RecommendProductType(
                        id, 
                        PCTranslator.GetString("PC_RECOMMENDPRODUCTTYPE_NAME_" + id.ToString(CultureInfo.InvariantCulture)), 
                        PCTranslator.GetString("PC_RECOMMENDPRODUCTTYPE_DESCRIPTION_" + id.ToString(CultureInfo.InvariantCulture)));

                    // Remove the Custom type from the list
                    if (pType.ID != 5)
                    {
                        // A type with ID 5 never enters _productTypes, so no dictionary keys are
                        // created for it and nothing is loaded, selected or saved for it.
                        _productTypes.Add(pType);
                    }
                }
            }
        }

        /// <summary>
        /// Load all the accessories that can be ordered with a hearing instrument
        /// </summary>
        private void LoadAccessories()
        {
            // Does nothing without product types. Accessories are read per type only, with no
            // catalog filter, unlike products and styles.
            if (_productTypes.Count > 0)
            {
                _accessoryTypes.Clear();
                foreach (RecommendProductType pType in _productTypes)
                {
                    _accessoryTypes.Add(pType.ID, new ObservableCollection<RecommendAccessory>());
                    using (IDataReader idr = _recommendData.GetProductAccessories(pType.ID))
                    {
                        while (idr.Read())
                        {
                            int id = idr.GetInt32(idr.GetOrdinal("ID"));
                            // Accessory 6 is skipped unless CPEDSupported returns true for it.
                            if (id == 6
                                && !AudienceLocaleSupportedFeature.CPEDSupported(id, null))
                                continue;
                            
                            RecommendAccessory accessory = new RecommendAccessory(
                                id,
                                PCTranslator.GetString("PC_RECOMMENDACCESSORY_NAME_" + id.ToString(CultureInfo.InvariantCulture)),
                                PCTranslator.GetString("PC_RECOMMENDACCESSORY_CONSUMER_NAME_" + id.ToString(CultureInfo.InvariantCulture)),
                                PCTranslator.GetString("PC_RECOMMENDACCESSORY_DESCRIPTION_" + id.ToString(CultureInfo.InvariantCulture)),
                                CreateImage((byte[])idr[idr.GetOrdinal("THUMBNAILIMAGE")]),
                                CreateImage((byte[])idr[idr.GetOrdinal("FULLIMAGE")]),
                                idr.GetInt32(idr.GetOrdinal("SORTORDER")));
                            // The accessory is stored under the type ID used to read it.
                            _accessoryTypes[pType.ID].Add(accessory);//pass current pType
                        }
                    }
                }
            }
        }

#endregion Load Methods

#region Serialization Methods

        /// <summary>
        /// Serialize the data to a file or stream
        /// </summary>
        /// <param name="ioStream"></param>
        /// <returns></returns>
        public Stream SerializeState(Stream ioStream)
        {
            // Rebuilds the tables, then writes data and schema to the caller's stream. The same
            // stream is returned positioned after the written XML, so a reader must rewind it
            // first, as Copy does.
            this.PrepareToSerialize();
            _serializableData.WriteXml(ioStream, XmlWriteMode.WriteSchema);
            return ioStream;
        }
        /// <summary>
        /// Serialize the data to a file or stream
        /// </summary>
        /// <param name="fileName"></param>
        public void SerializeState(string fileName)
        {
            this.PrepareToSerialize();
            // Same as the stream overload, but writes to the named file.
            _serializableData.WriteXml(fileName, XmlWriteMode.WriteSchema);
        }

        /// <summary>
        /// Rebuilds _serializableData from the current state. The Recommend table carries the
        /// manager's scalar settings as extended properties, and the other tables carry one row per
        /// item. Per-type tables get the type ID as a suffix, for example Products2 or Styles2. No
        /// images are written. Any failure during the build surfaces as one general exception.
        /// </summary>
        private void PrepareToSerialize()
        {
            try
            {
                // Clear any previous data
                _serializableData.Tables.Clear();

                // Create a table for storing the manager's settings
                DataTable table = new DataTable("Recommend");
                table.Locale = System.Globalization.CultureInfo.InvariantCulture;
                // These extended properties are kept through WriteSchema mode. DeserializeData
                // reads them back by these names.
                table.ExtendedProperties.Add("SerializationVersion", SERIALIZATION_VERSION);
                table.ExtendedProperties.Add("CatalogID", _catalogID);
                table.ExtendedProperties.Add("Notes", _notes);
                table.ExtendedProperties.Add("RecommendedLastSelected", _recommendedLastSelected);
                table.ExtendedProperties.Add("TSeriesSelected", _tSeriesSelected);
                table.ExtendedProperties.Add("WiSeriesSelected", _wiSeriesSelected);
                table.ExtendedProperties.Add("HydraSeriesSelected", _hydraSeriesSelected);
                table.ExtendedProperties.Add("CurrentProductType", (int)_currentProductType);
                _serializableData.Tables.Add(table);

                // Store the answers
                table = new DataTable("Answers");
                table.Locale = System.Globalization.CultureInfo.InvariantCulture;
                table.Columns.Add("ID", typeof(int));
                table.Columns.Add("Name", typeof(string));
                table.Columns.Add("Value", typeof(int));
                table.Columns.Add("Default", typeof(bool));
                table.Columns.Add("QuestionID", typeof(int));
                // Answer names are saved as already translated, and restoring uses this saved
                // text.
                foreach (RecommendAnswer ra in _answers)
                {
                    DataRow record = table.NewRow();
                    record["ID"] = ra.ID;
                    record["Name"] = ra.Name;
                    record["Value"] = ra.Value;
                    record["Default"] = ra.Default;
                    record["QuestionID"] = ra.QuestionID;
                    table.Rows.Add(record);
                }
                _serializableData.Tables.Add(table);

                // Store the product answers
                table = new DataTable("ProductAnswers");
                table.Locale = System.Globalization.CultureInfo.InvariantCulture;
                table.Columns.Add("ID", typeof(int));
                table.Columns.Add("AnswerWeight", typeof(double));
                table.Columns.Add("AnswerID", typeof(int));
                table.Columns.Add("ProductID", typeof(int));
                foreach (RecommendProductAnswer pa in _productAnswers)
                {
                    DataRow record = table.NewRow();
                    record["ID"] = pa.ID;
                    record["AnswerWeight"] = pa.AnswerWeight;
                    record["AnswerID"] = pa.AnswerID;
                    record["ProductID"] = pa.ProductID;
                    table.Rows.Add(record);
                }
                _serializableData.Tables.Add(table);

                // Each loaded type writes five tables. DeserializeData reads the same five names
                // for each restored type.
                if (_productTypes.Count > 0)
                {
                    foreach (RecommendProductType pType in _productTypes)
                    {
                        // Product features
                        string strType = "ProductFeatures" + pType.ID.ToString(CultureInfo.InvariantCulture);
                        table = new DataTable(strType);
                        table.Locale = System.Globalization.CultureInfo.InvariantCulture;
                        table.Columns.Add("ProductID", typeof(int));
                        table.Columns.Add("Feature", typeof(string));
                        // One row is written per feature, keyed by product ID; restoring collects
                        // each product's rows back into its list.
                        foreach (RecommendProduct product in _products[pType.ID])
                        {
                            foreach (string feature in product.Features)
                            {
                                DataRow record = table.NewRow();
                                record["ProductID"] = product.ID;
                                record["Feature"] = feature;
                                table.Rows.Add(record);
                            }
                        }
                        _serializableData.Tables.Add(table);

                        // Product environments
                        strType = "ProductEnvironments" + pType.ID.ToString(CultureInfo.InvariantCulture);
                        table = new DataTable(strType);
                        table.Locale = System.Globalization.CultureInfo.InvariantCulture;
                        table.Columns.Add("ProductID", typeof(int));
                        table.Columns.Add("Environment", typeof(string));
                        foreach (RecommendProduct product in _products[pType.ID])
                        {
                            foreach (string env in product.Environments)
                            {
                                DataRow record = table.NewRow();
                                record["ProductID"] = product.ID;
                                record["Environment"] = env;
                                table.Rows.Add(record);
                            }
                        }
                        _serializableData.Tables.Add(table);

                        // Products
                        strType = "Products" + pType.ID.ToString(CultureInfo.InvariantCulture);
                        table = new DataTable(strType);
                        table.Locale = System.Globalization.CultureInfo.InvariantCulture;
                        table.Columns.Add("ID", typeof(int));
                        table.Columns.Add("Name", typeof(string));
                        table.Columns.Add("Description", typeof(string));
                        table.Columns.Add("Value", typeof(int));
                        table.Columns.Add("Selected", typeof(bool));
                        table.Columns.Add("RecommendProductType", typeof(int));
                        table.Columns.Add("MatrixScore", typeof(double));
                        table.Columns.Add("MemoryDevicesRecommended", typeof(int));
                        table.Columns.Add("UserPreferenceNotes", typeof(string));
                        // Selection, score, memory-device count and notes are saved, but the
                        // instrument image is not. Restored products therefore have a null image.
                        foreach (RecommendProduct product in _products[pType.ID])
                        {
                            DataRow record = table.NewRow();
                            record["ID"] = product.ID;
                            record["Name"] = product.Name;
                            record["Description"] = product.Description;
                            record["Value"] = product.Value;
                            record["Selected"] = product.Selected;
                            record["RecommendProductType"] = product.ProductType;
                            record["MatrixScore"] = product.MatrixScore;
                            record["MemoryDevicesRecommended"] = product.MemoryDevicesRecommended;
                            record["UserPreferenceNotes"] = product.UserPreferenceNotes;
                            table.Rows.Add(record);
                        }
                        _serializableData.Tables.Add(table);

                        // Styles
                        strType = "Styles" + pType.ID.ToString(CultureInfo.InvariantCulture);
                        table = new DataTable(strType);
                        table.Locale = System.Globalization.CultureInfo.InvariantCulture;
                        table.Columns.Add("ID", typeof(int));
                        table.Columns.Add("Name", typeof(string));
                        table.Columns.Add("Description", typeof(string));
                        table.Columns.Add("Selected", typeof(bool));
                        // Only text and the selection flag are saved. Restoring takes the style
                        // images from a freshly loaded manager, matching by style ID.
                        foreach (RecommendStyle style in _styles[pType.ID])
                        {
                            DataRow record = table.NewRow();
                            record["ID"] = style.ID;
                            record["Name"] = style.Name;
                            record["Description"] = style.Description;
                            record["Selected"] = style.Selected;
                            table.Rows.Add(record);
                        }
                        _serializableData.Tables.Add(table);

                        // Accessories
                        strType = "ProductAccessories" + pType.ID.ToString(CultureInfo.InvariantCulture);
                        table = new DataTable(strType);
                        table.Locale = System.Globalization.CultureInfo.InvariantCulture;
                        table.Columns.Add("ID", typeof(int));
                        table.Columns.Add("Name", typeof(string));
                        table.Columns.Add("ConsumerName", typeof(string));
                        table.Columns.Add("Description", typeof(string));
                        table.Columns.Add("SortOrder", typeof(int));
                        table.Columns.Add("Selected", typeof(bool));
                        foreach (RecommendAccessory accessory in _accessoryTypes[pType.ID])
                        {
                            DataRow record = table.NewRow();
                            record["ID"] = accessory.ID;
                            record["Name"] = accessory.Name;
                            record["ConsumerName"] = accessory.ConsumerName;
                            record["Description"] = accessory.Description;
                            record["SortOrder"] = accessory.SortOrder;
                            record["Selected"] = accessory.Selected;
                            table.Rows.Add(record);
                        }
                        _serializableData.Tables.Add(table);
                    }
                }

                // Store the Style Color Swatch Images
                table = new DataTable("StyleColorSwatchImages");
                table.Locale = System.Globalization.CultureInfo.InvariantCulture;
                table.Columns.Add("ID", typeof(int));
                table.Columns.Add("Name", typeof(string));
                table.Columns.Add("StyleID", typeof(int));
                table.Columns.Add("SortOrder", typeof(int));
                // Swatch images are not saved either; restoring clones them from freshly loaded
                // swatches with the same ID.
                foreach (RecommendStyleColorSwatchImage sci in _styleColorSwatchImages)
                {
                    DataRow record = table.NewRow();
                    record["ID"] = sci.ID;
                    record["Name"] = sci.Name;
                    record["StyleID"] = sci.StyleID;
                    record["SortOrder"] = sci.SortOrder;
                    table.Rows.Add(record);
                }
                _serializableData.Tables.Add(table);

                // Questions
                table = new DataTable("Questions");
                table.Locale = System.Globalization.CultureInfo.InvariantCulture;
                table.Columns.Add("ID", typeof(int));
                table.Columns.Add("Name", typeof(string));
                table.Columns.Add("Description", typeof(string));
                table.Columns.Add("SelectedAnswerID", typeof(int));
                // Only the selected answer's ID is saved for each question. Restoring finds that
                // answer by ID among the restored answers.
                foreach (RecommendQuestion q in _questions)
                {
                    DataRow record = table.NewRow();
                    record["ID"] = q.ID;
                    record["Name"] = q.Name;
                    record["Description"] = q.Description;
                    record["SelectedAnswerID"] = q.SelectedAnswer.ID;
                    table.Rows.Add(record);
                }
                _serializableData.Tables.Add(table);

                // Product Types
                table = new DataTable("ProductTypes");
                table.Locale = System.Globalization.CultureInfo.InvariantCulture;
                table.Columns.Add("ID", typeof(int));
                table.Columns.Add("Name", typeof(string));
                table.Columns.Add("Description", typeof(string));
                table.Columns.Add("Selected", typeof(bool));
                // The Selected flag saved here is restored through the product-type constructor.
                foreach (RecommendProductType pType in _productTypes)
                {
                    DataRow record = table.NewRow();
                    record["ID"] = pType.ID;
                    record["Name"] = pType.Name;
                    record["Description"] = pType.Description;
                    record["Selected"] = pType.Selected;
                    table.Rows.Add(record);
                }
                _serializableData.Tables.Add(table);
            }
            catch
            {
                // Whatever exception occurred is replaced by this general one, without an inner
                // exception.
                throw new Exception("Error preparing for Serialization.");
            }
        }

        /// <summary>
        /// Deserialize the data from a stream
        /// </summary>
        public static RecommendManager DeserializeState(Stream ioStream)
        {
            // Reads data and schema from the stream's current position into a temporary DataSet,
            // then builds a new manager from it.
            using (DataSet ds = new DataSet())
            {
                ds.Locale = System.Globalization.CultureInfo.InvariantCulture;
                ds.ReadXml(ioStream, XmlReadMode.ReadSchema);
                return RecommendManager.DeserializeData(ds);
            }
        }

        /// <summary>
        /// Deserialize the data from a file
        /// </summary>
        /// <param name="fileName"></param>
        public static RecommendManager DeserializeState(string fileName)
        {
            // Same as the stream overload, but reads from the named file.
            using (DataSet ds = new DataSet())
            {
                ds.Locale = System.Globalization.CultureInfo.InvariantCulture;
                ds.ReadXml(fileName, XmlReadMode.ReadSchema);
                return DeserializeData(ds);
            }
        }

        /// <summary>
        /// Deserialize the data from a dataset
        /// </summary>
        /// <param name="ds"></param>
        private static RecommendManager DeserializeData(DataSet dsSerializedData)
        {
            // With no existing manager, DeserializeData creates one for the saved catalog.
            RecommendManager recommendManager = null;
            return RecommendManager.DeserializeData(recommendManager, dsSerializedData);
        }

        /// <summary>
        /// Builds or refills a manager from saved tables. A manager for the catalog is first loaded
        /// from the data layer, then its lists and collections are replaced with saved rows. Images
        /// are taken from that loaded state by ID, so every saved ID must still exist in the data
        /// layer, or ToList()[0] throws. Without a Recommend table, the passed manager, possibly
        /// null, is returned unchanged.
        /// </summary>
        private static RecommendManager DeserializeData(RecommendManager recommendManager, DataSet dsSerializedData)
        {
            if (dsSerializedData.Tables.Contains("Recommend"))
            {
                // The stored version is compared with SERIALIZATION_VERSION. This throws when the
                // saved value is higher than the current one.
                if (Convert.ToInt32(dsSerializedData.Tables["Recommend"].ExtendedProperties["SerializationVersion"], CultureInfo.InvariantCulture) > SERIALIZATION_VERSION)
                {
                    // The message includes the current SERIALIZATION_VERSION value.
                    throw new Exception("This session of Counseling Recommendations was saved using a newer version of code than what you have installed.  You must upgrade your software to load this session. " + SERIALIZATION_VERSION);
                }

                // Read before any manager is created, because the constructor needs it to load the
                // matching products and styles.
                int catalogId = Convert.ToInt32(dsSerializedData.Tables["Recommend"].ExtendedProperties["CatalogID"], CultureInfo.InvariantCulture); // The instrument catalog id shouldn't change during this session

                if (recommendManager == null)
                {
                    // This constructor loads everything from the data layer. That loaded state
                    // supplies the images and dictionary keys the restore below depends on.
                    recommendManager = new RecommendManager(catalogId);
                }
                else if (catalogId != recommendManager._catalogID)
                {
                    // When it is considered appropriate to have some user preferences knocking
                    // products out of our collections, this is bad form and we should just throw an exception.
                    recommendManager = new RecommendManager(recommendManager._catalogID);
                }

                // Recommendation Manager stuff
                recommendManager.Notes = Convert.ToString(dsSerializedData.Tables["Recommend"].ExtendedProperties["Notes"], CultureInfo.InvariantCulture);
                // The Selected flags and the saved product type are restored. The Dirty flags and
                // view type are not, so they keep the values of the manager being filled.
                recommendManager._recommendedLastSelected = Convert.ToBoolean(dsSerializedData.Tables["Recommend"].ExtendedProperties["RecommendedLastSelected"], CultureInfo.InvariantCulture);
                recommendManager._tSeriesSelected = Convert.ToBoolean(dsSerializedData.Tables["Recommend"].ExtendedProperties["TSeriesSelected"], CultureInfo.InvariantCulture);
                recommendManager._wiSeriesSelected = Convert.ToBoolean(dsSerializedData.Tables["Recommend"].ExtendedProperties["WiSeriesSelected"], CultureInfo.InvariantCulture);
                recommendManager._hydraSeriesSelected = Convert.ToBoolean(dsSerializedData.Tables["Recommend"].ExtendedProperties["HydraSeriesSelected"], CultureInfo.InvariantCulture);
                recommendManager._currentProductType = (RecommendProductType.RecommendProductTypeID)Convert.ToInt32(dsSerializedData.Tables["Recommend"].ExtendedProperties["CurrentProductType"], CultureInfo.InvariantCulture);

                // Answers
                recommendManager._answers.Clear();
                // Answers are replaced wholesale with the saved rows. Questions below select their
                // answers from this restored list.
                foreach (DataRow record in dsSerializedData.Tables["Answers"].Rows)
                {
                    RecommendAnswer answer = new RecommendAnswer(
                        Convert.ToInt32(record["ID"], CultureInfo.InvariantCulture),
                        Convert.ToString(record["Name"], CultureInfo.InvariantCulture),
                        Convert.ToInt32(record["Value"], CultureInfo.InvariantCulture),
                        Convert.ToBoolean(record["Default"], CultureInfo.InvariantCulture),
                        Convert.ToInt32(record["QuestionID"], CultureInfo.InvariantCulture));
                    recommendManager._answers.Add(answer);
                }

                // Product Answers
                recommendManager._productAnswers.Clear();
                // Product weights are replaced too; each restored product builds its weight
                // dictionary from this list.
                foreach (DataRow record in dsSerializedData.Tables["ProductAnswers"].Rows)
                {
                    RecommendProductAnswer productAnswer = new RecommendProductAnswer(
                        Convert.ToInt32(record["ID"], CultureInfo.InvariantCulture),
                        Convert.ToDouble(record["AnswerWeight"], CultureInfo.InvariantCulture),
                        Convert.ToInt32(record["AnswerID"], CultureInfo.InvariantCulture),
                        Convert.ToInt32(record["ProductID"], CultureInfo.InvariantCulture));
                    recommendManager._productAnswers.Add(productAnswer);
                }

                // Style Color Swatch
                List<RecommendStyleColorSwatchImage> listStyleColorSwatch = recommendManager._styleColorSwatchImages.ToList();
                // The snapshot taken above keeps the loaded swatches, and their images, reachable
                // after the list is cleared.
                recommendManager._styleColorSwatchImages.Clear();
                foreach (DataRow record in dsSerializedData.Tables["StyleColorSwatchImages"].Rows)
                {
                    int id = Convert.ToInt32(record["ID"], CultureInfo.InvariantCulture);

                    // Clones each image so the restored swatch does not share an Image with the
                    // loaded one. A saved ID missing from the loaded list throws
                    // ArgumentOutOfRangeException.
                    Image image = listStyleColorSwatch.Where(item => item.ID == id).ToList()[0].Image.Clone() as Image;
                    Image smallImage = listStyleColorSwatch.Where(item => item.ID == id).ToList()[0].SmallImage.Clone() as Image;

                    RecommendStyleColorSwatchImage swatch = new RecommendStyleColorSwatchImage(
                        id,
                        Convert.ToString(record["Name"], CultureInfo.InvariantCulture),
                        Convert.ToInt32(record["StyleID"], CultureInfo.InvariantCulture),
                        image,
                        smallImage,
                        Convert.ToInt32(record["SortOrder"], CultureInfo.InvariantCulture));
                    recommendManager._styleColorSwatchImages.Add(swatch);
                }

                // Questions
                List<RecommendQuestion> listQuestions = recommendManager.Questions.ToList();
                // The snapshot taken above keeps the loaded questions and their images reachable
                // after the collection is cleared.
                recommendManager.Questions.Clear();
                foreach (DataRow record in dsSerializedData.Tables["Questions"].Rows)
                {
                    int id = Convert.ToInt32(record["ID"], CultureInfo.InvariantCulture);

                    // The loaded question's image is reused as is, not cloned as the swatch, style
                    // and accessory images are.
                    Image image = listQuestions.Where(item => item.ID == id).ToList()[0].Image;

                    // The saved SelectedAnswerID must match one of the restored answers, or
                    // ToList()[0] throws.
                    RecommendAnswer listAnswer = recommendManager._answers.Where(item => item.ID == Convert.ToInt32(record["SelectedAnswerID"], CultureInfo.InvariantCulture)).ToList()[0];

                    IEnumerable<RecommendAnswer> itemsToAdd = recommendManager._answers.Where(item => item.QuestionID == id);
                    RecommendQuestion question = new RecommendQuestion(
                        id,
                        Convert.ToString(record["Name"], CultureInfo.InvariantCulture),
                        Convert.ToString(record["Description"], CultureInfo.InvariantCulture),
                        image,
                        listAnswer,
                        itemsToAdd.ToList());
                    recommendManager.Questions.Add(question);
                }

                // Product Types
                List<RecommendProductType> listProductType = recommendManager.ProductTypes.ToList();
                // Types are restored from the saved rows, including their Selected flags. The
                // dictionary keys created by the constructor stay in place.
                recommendManager.ProductTypes.Clear();
                foreach (DataRow record in dsSerializedData.Tables["ProductTypes"].Rows)
                {
                    int id = Convert.ToInt32(record["ID"], CultureInfo.InvariantCulture);
                    RecommendProductType pType = new RecommendProductType(
                        id,
                        Convert.ToString(record["Name"], CultureInfo.InvariantCulture),
                        Convert.ToString(record["Description"], CultureInfo.InvariantCulture),
                        Convert.ToBoolean(record["Selected"], CultureInfo.InvariantCulture));
                    recommendManager.ProductTypes.Add(pType);
                }

                // With no saved types, the products, styles and accessories from the constructor's
                // load are kept as loaded.
                if (recommendManager.ProductTypes.Count > 0)
                {
                    Dictionary<int, List<RecommendStyle>> dictStylesBackup = new Dictionary<int,List<RecommendStyle>>();
                    Dictionary<int, List<RecommendAccessory>> dictAccessoriesBackup = new Dictionary<int, List<RecommendAccessory>>();
                    foreach (RecommendProductType pType in recommendManager.ProductTypes)
                    {
                        // Needs a key created during the constructor's load, so every saved type
                        // ID must be among the types the data layer returned.
                        recommendManager.Products[pType.ID].Clear();
                        string strType = "Products" + pType.ID.ToString(CultureInfo.InvariantCulture);
                        // Each saved product row becomes a new product; the products loaded by the
                        // constructor were cleared just above.
                        foreach (DataRow record in dsSerializedData.Tables[strType].Rows)
                        {
                            int id = Convert.ToInt32(record["ID"], CultureInfo.InvariantCulture);
                            int productTypeID = Convert.ToInt32(record["RecommendProductType"], CultureInfo.InvariantCulture);
                            // Deferred query evaluated by ToDictionary below; each AnswerID must
                            // occur once per product.
                            IEnumerable<RecommendProductAnswer> itemsToAdd = recommendManager._productAnswers.Where(item => item.ProductID == id);

                            // Load the features
                            strType = "ProductFeatures" + pType.ID.ToString(CultureInfo.InvariantCulture);
                            List<string> features = new List<string>();
                            // The type's whole feature table is scanned once per product, keeping
                            // rows whose ProductID matches and preserving their saved order.
                            foreach (DataRow subRecord in dsSerializedData.Tables[strType].Rows)  
                            {
                                if (Convert.ToInt32(subRecord["ProductID"], CultureInfo.InvariantCulture) == id)
                                    features.Add(Convert.ToString(subRecord["Feature"], CultureInfo.InvariantCulture));
                            }

                            // Load the environments
                            strType = "ProductEnvironments" + pType.ID.ToString(CultureInfo.InvariantCulture);
                            List<string> environments = new List<string>();
                            foreach (DataRow subRecord in dsSerializedData.Tables[strType].Rows)
                            {
                                if (Convert.ToInt32(subRecord["ProductID"], CultureInfo.InvariantCulture) == id)
                                    environments.Add(Convert.ToString(subRecord["Environment"], CultureInfo.InvariantCulture));
                            }

                            // Passes a null image and restores Selected, MatrixScore, the
                            // memory-device count and the notes from the saved row.
                            RecommendProduct product = new RecommendProduct(
                                id,
                                Convert.ToString(record["Name"], CultureInfo.InvariantCulture),
                                Convert.ToString(record["Description"], CultureInfo.InvariantCulture),
                                null,
                                Convert.ToInt32(record["Value"], CultureInfo.InvariantCulture),
                                features.ToArray(),
                                environments.ToArray(),
                                itemsToAdd.ToDictionary(pa => pa.AnswerID),
                                Convert.ToBoolean(record["Selected"], CultureInfo.InvariantCulture),
                                Convert.ToDouble(record["MatrixScore"], CultureInfo.InvariantCulture),
                                Convert.ToInt32(record["MemoryDevicesRecommended"], CultureInfo.InvariantCulture),
                                Convert.ToString(record["UserPreferenceNotes"], CultureInfo.InvariantCulture),
                                (RecommendProductType.RecommendProductTypeID)productTypeID);

                            recommendManager.Products[pType.ID].Add(product);
                        }
                        // The loaded styles are kept in a backup before clearing, because their
                        // images are the only source for the restored styles' images.
                        dictStylesBackup.Add(pType.ID, recommendManager.Styles[pType.ID].ToList());
                        recommendManager.Styles[pType.ID].Clear();
                        strType = "Styles" + pType.ID.ToString(CultureInfo.InvariantCulture);
                        foreach (DataRow record in dsSerializedData.Tables[strType].Rows)
                        {
                            int id = Convert.ToInt32(record["ID"], CultureInfo.InvariantCulture);
                            // Clones images from the loaded style with the same ID; that ID must
                            // exist in the backup or the lookup throws.
                            Image defaultImage = dictStylesBackup[pType.ID].Where(item => item.ID == id).ToList()[0].DefaultImage.Clone() as Image;
                            Image inTheEarImage = dictStylesBackup[pType.ID].Where(item => item.ID == id).ToList()[0].InTheEarImage.Clone() as Image;
                            // Each style gets copies of the restored swatches for its ID rather
                            // than the manager's own swatch objects.
                            IEnumerable<RecommendStyleColorSwatchImage> itemsToAdd = recommendManager._styleColorSwatchImages.Where(item => item.StyleID == id).Select(item => item.Copy());
                        
                            RecommendStyle style = new RecommendStyle(
                                id,
                                Convert.ToString(record["Name"], CultureInfo.InvariantCulture),
                                Convert.ToString(record["Description"], CultureInfo.InvariantCulture),
                                Convert.ToBoolean(record["Selected"], CultureInfo.InvariantCulture),
                                defaultImage,
                                inTheEarImage,
                                itemsToAdd.ToList());
                            recommendManager.Styles[pType.ID].Add(style);
                        }
                        // The loaded accessories are backed up for their images, the same way as
                        // the styles.
                        dictAccessoriesBackup.Add(pType.ID, recommendManager.AccessoryTypes[pType.ID].ToList());
                        recommendManager.AccessoryTypes[pType.ID].Clear();
                        strType = "ProductAccessories" + pType.ID.ToString(CultureInfo.InvariantCulture);
                        foreach (DataRow record in dsSerializedData.Tables[strType].Rows)
                        {
                            int id = Convert.ToInt32(record["ID"], CultureInfo.InvariantCulture);

                            // Clones both images from the loaded accessory with the same ID, which
                            // must exist in the backup.
                            Image thumbnailImage = dictAccessoriesBackup[pType.ID].Where(item => item.ID == id).ToList()[0].ThumbnailImage.Clone() as Image;
                            Image fullImage = dictAccessoriesBackup[pType.ID].Where(item => item.ID == id).ToList()[0].FullImage.Clone() as Image;
                            RecommendAccessory accessory = new RecommendAccessory(
                                id,
                                Convert.ToString(record["Name"], CultureInfo.InvariantCulture),
                                Convert.ToString(record["ConsumerName"], CultureInfo.InvariantCulture),
                                Convert.ToString(record["Description"], CultureInfo.InvariantCulture),
                                thumbnailImage,
                                fullImage,
                                Convert.ToInt32(record["SortOrder"], CultureInfo.InvariantCulture),
                                Convert.ToBoolean(record["Selected"], CultureInfo.InvariantCulture));
                            recommendManager.AccessoryTypes[pType.ID].Add(accessory);
                        }
                    }
                }
            }

            // Returns the manager that was filled; this can be a newly created one rather than the
            // argument.
            return recommendManager;
        }

        /// <summary>
        /// Create a new recommendation manager equal to this one.
        /// </summary>
        /// <returns></returns>
        public RecommendManager Copy()// this is used for caching
        {
            // Copies the session by writing it to a memory stream and reading it back. The copy is
            // therefore a new manager that reloads from the data layer and then takes the saved
            // state. Like every restore, it loses product images and the Dirty flags.
            using (MemoryStream stream = new MemoryStream())
            {
                this.SerializeState(stream);
                // SerializeState leaves the stream at its end, so it is rewound before reading.
                stream.Seek(0, SeekOrigin.Begin);
                return RecommendManager.DeserializeState(stream);
            }
        }

        /// <summary>
        /// IDisposable interface implmentation
        /// </summary>
        public void Dispose()
        {
            // Releases the DataSet and the images owned by styles, swatches, questions and
            // accessories. The _disposed flag keeps a second call from running this again.
            if (!this._disposed)
            {
                if (_serializableData != null)
                    _serializableData.Dispose();
                if (_recommendData != null)
                    _recommendData = null;

                // Goes through _productTypes to reach each style collection, relying on every
                // loaded type having a key.
                if (_styles != null && _productTypes.Count > 0)
                {
                    foreach (RecommendProductType pType in _productTypes)
                    {
                        foreach (RecommendStyle style in _styles[(int)pType.ID])
                        {
                            style.Dispose();
                        }
                    }
                }

                if (_styleColorSwatchImages != null)
                {
                    foreach (RecommendStyleColorSwatchImage sci in _styleColorSwatchImages)
                    {
                        sci.Dispose();
                    }
                }

                if (_questions != null)
                {
                    foreach (RecommendQuestion q in _questions)
                    {
                        q.Dispose();
                    }
                }

                if (_accessoryTypes != null && _productTypes.Count > 0)
                {
                    foreach (RecommendProductType pType in _productTypes)
                    {
                        foreach (RecommendAccessory accessory in _accessoryTypes[(int)pType.ID])
                        {
                            accessory.Dispose();
                        }
                    }
                }

                this._disposed = true;
            }
        }

#endregion Serialization Methods

#region IXmlSerializable Members

        public void ReadXml(XmlReader reader)
        {
            // The reader must be on an element named with this class's full type name; any other
            // position throws.
            if (reader.Name != this.GetType().FullName)
            {
                throw new SerializationException(RecommendManager.XML_ERROR);
            }

            // Moves past the wrapping element, so the DataSet reads the schema and data inside it.
            reader.Read();

            using (DataSet ds = new DataSet())
            {
                ds.Locale = System.Globalization.CultureInfo.InvariantCulture;
                // Reads inline schema and data into a temporary DataSet that is disposed after the
                // restore.
                ds.ReadXml(reader, XmlReadMode.ReadSchema);
                // Fills this instance when the saved catalog matches its own catalog ID.
                RecommendManager.DeserializeData(this, ds);
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // Rebuilds the tables and writes them, with schema, to the writer; ReadXml expects
            // that content inside the type-named element.
            this.PrepareToSerialize();
            _serializableData.WriteXml(writer, XmlWriteMode.WriteSchema);
        }
#endregion
    }
}
