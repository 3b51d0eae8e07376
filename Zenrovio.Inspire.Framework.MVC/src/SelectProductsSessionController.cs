/*
 * Runs a product-selection session. It creates a SelectionController on first use, which owns the
 * fitting controller, and a ProductServicesController built on that selection controller. It also
 * keeps pediatric and wireless accessory options for the session. Navigation methods first check
 * for a live fitting and, if there is one, leave the session and hand the request to the
 * AppController. Otherwise they go through the selection or product-services controller and
 * remember the last successful route, which NavigateToDefaultSelection replays. Moving to product
 * services first offers to add parentless selections to the current order, and saving synchronizes
 * selection and fittings before anything is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.OrderSchema;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.Framework.MVC
{
    public class SelectProductsSessionController : SessionControllerBase
    {
        private IOfficeSystemSelection _CurrentSelection = null;
        private SelectionController _selectionController = null;
        private ProductServicesController _productServicesController = null;
        /// <summary>
        /// Holds the route that NavigateToDefaultSelection replays. It is null until the first
        /// default navigation and afterwards always points at a parameterless navigation method of
        /// this class.
        /// </summary>
        private Controller.Navigation _LastSelectProductsNavigationPerformed = null;

        private PediatricOptions _PediatricOptions = null;
        private WirelessOptions _WirelessOptions = null;
        /// <summary>
        /// Starts as an empty string rather than null, so readers can use it without a null check.
        /// </summary>
        private String _SpecialInstructionsForPediatricOptionsAndWirelessOptions = string.Empty;

        #region Ctor
        public SelectProductsSessionController(AppController parent)
            : base(parent)
        {
            // Drops the fitting each time the parent leaves a fitting. Dispose unsubscribes the
            // same handler; delegate equality lets the new EventHandler there match this one.
            parent.FittingExited += new EventHandler(parent_FittingExited);
        }
        #endregion


        #region Current Selection

        public IOfficeSystemSelection CurrentSelection
        {
            get
            {
                return _CurrentSelection;
            }
            set
            {
                // A ProductFamily of -1 marks a selection that is not a product; a null value also
                // counts as not a product.
                var isProduct = value != null && value.ProductFamily != -1;
                // Checks the raw int against every value defined in the ProductFamily enum. For
                // example, a family of 999 that no enum member has gives false.
                var definedValue = isProduct && Enum.GetValues(typeof(Zenrovio.Hia.Audiology.Definition.ProductFamily)).Cast<int>().Any(s => s == value.ProductFamily);
                // An undefined family makes the setter return silently, so the previous selection
                // and the selection controller stay unchanged.
                if (isProduct && !definedValue) return;
                _CurrentSelection = value;
                // Loads the associated items before the selection controller is told about the new
                // value.
                OfficeSystemUtil.FetchAllAssociatedItems(value);

                // Only hearing aids and null reach the selection controller. Any other selection
                // type updates the field here but leaves the selection controller's selection as
                // it was.
                IOfficeSystemHearingAid ha = value as IOfficeSystemHearingAid;
                if (ha != null)
                {
                    SelectionController.SetCurrentSelection(ha);
                }
                else if (value == null)
                {
                    SelectionController.SetCurrentSelection(null);
                }
            }
        }

        #endregion

        #region Accessors

        /// <summary>
        /// Helper for inner and cross app similar selection
        /// </summary>
        public OrderItem GetCurrentOrderItem()
        {
            // Builds a new order item from the current selection on every call; nothing is cached.
            return OfficeSystemRoot.Instance.OrderSchemaBuilder.CreateOrderItem(CurrentSelection);
        }

        #endregion

        #region Dispose
        public override void Dispose()
        {
            // Unhooks first so that a FittingExited raised during teardown does not reach a
            // half-disposed session.
            Parent.FittingExited -= new EventHandler(parent_FittingExited);

            // The fitting goes first because it is reached through the selection controller, which
            // is disposed and nulled on the next line.
            DisposeFitting();
            DisposeSelectionController();
            DisposeProductServicesController();

            // Also releases the AppController's own product services controller, which is separate
            // from the session field released just above.
            AppController.Instance.DisposeProductServicesController();

            base.Dispose();
        }

        #endregion


        #region Session Events

        void parent_FittingExited(object sender, EventArgs e)
        {
            // Disposes the fitting controller and resets SimulationStarted, so IsModelInitialized
            // reports false until the next fitting navigation.
            DisposeFitting();
        }

        #endregion


        #region Properties

        public override bool IsSelectProductsSession
        {
            get { return true; }
        }

        /// <summary>
        /// if no simulation was done then there is no need to save
        /// </summary>
        public override bool IsModelInitialized
        {
            // Set by NavigateToFitting and cleared by DisposeFitting.
            get { return SimulationStarted; }
        }

        public override FittingController FittingController
        {
            get
            {
                // Goes through the selection controller, which creates the fitting controller on
                // first access.
                return SelectionController.FittingController;
            }
        }

        #endregion


        #region Fitting Controller

        private void DisposeFitting()
        {
            // The selection controller synchronizes its fittings into the model before disposing
            // its fitting controller.
            SelectionController.DisposeFittingController();

            SimulationStarted = false;
        }

        #endregion 


        #region SelectionController

        public SelectionController SelectionController
        {
            get
            {
                if (_selectionController == null)
                {
                    // Created on first access from any member, including the Dispose path through
                    // DisposeFitting.
                    _selectionController = new SelectionController(this);
                }
                return _selectionController;
            }
        }

        private void DisposeSelectionController()
        {
            if (_selectionController != null)
            {
                _selectionController.Dispose();
                // Nulling the field lets a later access build a fresh controller instead of
                // reusing a disposed one.
                _selectionController = null;
            }
        }

        #endregion

        #region ProductServicesController

        public ProductServicesController ProductServices
        {
            get
            {
                if (_productServicesController == null)
                {
                    // Built on the selection controller, so the first access here also creates the
                    // selection controller.
                    _productServicesController = new ProductServicesController(SelectionController);
                }
                return _productServicesController;
            }
        }

        private void DisposeProductServicesController()
        {
            if (_productServicesController != null)
            {
                _productServicesController.Dispose();
                // Nulled so that the ProductServices getter creates a new instance on its next
                // use.
                _productServicesController = null;
            }
        }
        #endregion

        #region Navigation

        internal override bool NavigateToDefaultSelection()
        {
            // Reads the live-fitting state through the app's current session controller.
            if (AppController.Instance.SessionController.FittingController.Model.IsThereALiveFitting)
            {
                // The user may refuse to exit the session; navigation then fails. On success the
                // AppController, now outside this session, does the default navigation.
                if (this.Parent.AttemptExitSession() == false)
                    return false;
                else
                    return AppController.Instance.NavigateToDefaultSelection();
            }

            if (_LastSelectProductsNavigationPerformed == null)
            {
                // The first default navigation, with no route remembered yet, falls back to the
                // selection view.
                _LastSelectProductsNavigationPerformed = new Controller.Navigation(NavigateToSelection);
            }

            // Replays whichever route last succeeded, either the selection view or product
            // services.
            return _LastSelectProductsNavigationPerformed();
        }


        private bool NavigateToSelection()
        {
            // Asks the base navigation to show the selection controller's current view.
            bool result = NavigateToView(SelectionController.CurrentView);
            if (result == true)
            {
                // Remembered only on success, so a failed attempt leaves the earlier route in
                // place.
                _LastSelectProductsNavigationPerformed = new Controller.Navigation(NavigateToSelection);
            }

            return result;
        }


        internal override bool NavigateToSelection(SelectionViewType viewType)
        {
            if (AppController.Instance.SessionController.FittingController.Model.IsThereALiveFitting)
            {
                // Unlike NavigateToDefaultSelection, this exits the session without checking
                // whether the exit was accepted.
                Parent.ExitSession();
                return AppController.Instance.NavigateToSelection(viewType);
            }

            // With no live fitting, the requested view type is handled by the selection
            // controller.
            bool result = SelectionController.NavigateToView(viewType);

            if (result == true)
            {
                // Stores the parameterless NavigateToSelection, so a later replay shows the
                // selection controller's current view, not necessarily viewType.
                _LastSelectProductsNavigationPerformed = new Controller.Navigation(NavigateToSelection);
            }

            return result;
        }

        internal override bool NavigateToFitting(FittingViewType viewType)
        {
            // Side.None means no hearing aid is selected for either ear, so there is nothing to
            // fit.
            if (SelectionController.Model.SupportedSide == Side.None)
            {
                // The alert is shown only in full mode, but the CancelException is thrown in every
                // mode.
                if (AppController.Instance.InspireIsInFullMode)
                {
                    CurrentView.AlertToCannotStartFittingWithoutSelection();
                }
                throw new CancelException();
            }

            // Set before the base call, so IsModelInitialized reports true even if the base
            // navigation then returns false.
            SimulationStarted = true;

            return base.NavigateToFitting(viewType);
        }

        internal override bool NavigateToProductServices(ProductServicesViewType viewType)
        {
            bool result = ProductServices.NavigateToView(viewType);
            if (result == true)
            {
                // The method group resolves to the parameterless overload, so a replay returns to
                // the product services controller's current view rather than this viewType.
                _LastSelectProductsNavigationPerformed = new Controller.Navigation(NavigateToProductServices);
            }

            return result;
        }

        internal override bool NavigateToProductServices()
        {
            bool navigationSuccess = false;
            // CheckForOrphanSelections always returns true, so this branch always runs; the prompt
            // answer decides whether the orphans join the order or are cleared below.
            if (CheckForOrphanSelections())
            {
                // Navigates to the product services controller's current view.
                navigationSuccess = ProductServices.NavigateToView(ProductServices.CurrentView);
                if (navigationSuccess == true)
                {
                    _LastSelectProductsNavigationPerformed = new Controller.Navigation(NavigateToProductServices);
                    // Runs only after a successful navigation, so a failed attempt keeps any
                    // orphan selections in place.
                    ClearOrphanSelections();
                }
            }

            return navigationSuccess;
        }

        #endregion

        #region Simulation Validation

        public bool SimulationStarted { get; set; }

        /// <summary>
        /// Orphans are current selections with no Parent. If any exist, the user is prompted; a yes
        /// adds each orphan to the current order, and a no adds nothing.
        /// </summary>
        internal bool CheckForOrphanSelections()
        {
            bool result = true;

            if (SelectionController.Model.OrphanSelectionsExist == true)
            {
                BasicLogManager.GetLogger(GetType()).Info("Orphan selections detected.");
                // The prompt result is compared with true, so any other answer skips the add.
                var shouldAdd = CurrentView.PromptToAddCurrentSelectionToOrder();
                if (shouldAdd == true)
                {
                    BasicLogManager.GetLogger(GetType()).Info("Adding orphan selections to the order.");
                    foreach (IOfficeSystemSelection selection in GetOrphanSelections())
                    {
                        // Each orphan is added on its own; GetOrphanSelections builds a new list
                        // on every call.
                        OfficeSystemRoot.Instance.CurrentOrder.AddOrderItem(selection);
                    }
                }
            }

            return result;
        }

        private void ClearOrphanSelections()
        {
            if (SelectionController.Model.OrphanSelectionsExist == true)
            {
                // If the model still reports orphans, the selection controller's current selection
                // is reset to null.
                SelectionController.SetCurrentSelection(null);
            }
        }


        private List<IOfficeSystemSelection> GetOrphanSelections()
        {
            List<IOfficeSystemSelection> result = new List<IOfficeSystemSelection>();

            IEnumerable<IOfficeSystemSelection> currentSelections
                = GetCurrentSelections();

            foreach (IOfficeSystemSelection selection in currentSelections)
            {
                // A null Parent is the rule for an orphan selection.
                if (selection.Parent == null)
                {
                    result.Add(selection);
                }
            }

            return result;
        }

        private IEnumerable<IOfficeSystemSelection> GetCurrentSelections()
        {
            return SelectionController.GetCurrentSelections();
        }

        #endregion

        #region ISaveableHost Members

        internal override ISaveable GetSaveableObject()
        {
            // Selection is synchronized before fittings, so the saved data reflects the latest
            // state of both.
            SelectionController.SynchronizeSelection();
            SelectionController.SynchronizeFittings();

            if (SelectionController.HasItemsToSave == true)
            {
                // The selection controller itself is the saveable object and carries the order.
                return SelectionController; //order only
            }

            // Null tells the caller there is nothing to save for this session.
            return null;
        }

        #endregion

        #region Session Specific Information

        public override DateTime? SessionDate
        {
            get
            {
                // Prefers the right-side fitting and falls back to the left; the date is the same
                // for both sides, but other side-specific data is not.
                IOfficeSystemFitting fitting = SelectionController.EitherAssociatedFitting;
                if (fitting != null)
                {
                    return fitting.LastModifiedDate;
                }

                // Null when neither side has an associated fitting.
                return null;
            }
        }


        public PediatricOptions PediatricOptions
        {
            get
            {
                if (_PediatricOptions == null)
                {
                    // Created on first access with default values; ClearPediatricOptions sets it
                    // back to null so the next read builds a fresh instance.
                    _PediatricOptions = new PediatricOptions();
                }

                return _PediatricOptions;
            }
        }

        public WirelessOptions WirelessOptions
        {
            get
            {
                if (_WirelessOptions == null)
                {
                    // Bound to the selection manager current at creation. ClearWirelessOptions
                    // lets the next read rebind to the manager current at that time.
                    _WirelessOptions = new WirelessOptions(SelectionController.Model.SelectionManager);
                }

                return _WirelessOptions;
            }
        }

        public void ClearPediatricOptions()
        {
            _PediatricOptions = null;
        }

        public void ClearWirelessOptions()
        {
            _WirelessOptions = null;
        }

        public string SpecialInstructionsForPediatricOptionsAndWirelessOptions
        {
            get { return _SpecialInstructionsForPediatricOptionsAndWirelessOptions; }
            set { _SpecialInstructionsForPediatricOptionsAndWirelessOptions = value; }
        }

        #endregion
    }

    /// <summary>
    /// Pediatric Options HotFix B155264 (86316).
    /// </summary>
    public class PediatricOptions
    {
        /// <summary>
        /// These catalog IDs are compared with the target audience's catalog ID in the constructor
        /// to choose the manufacturer label.
        /// </summary>
        private const int CATALOG_ID__ZENROVIO_USA = 1;

        private const int CATALOG_ID__ZENROVIO_CANADA = 11;

        private const int CATALOG_ID__ZENROVIO_VA = 102;

        private const int CATALOG_ID__AUDIO_SYNCH_GENERAL_USA = 667;

        /// <summary>
        /// Translated once per instance at construction, so these strings use the UI language in
        /// effect when the options object was created.
        /// </summary>
        public readonly String GROUP_NAME = UITranslator.GetString(InspireStringKeys.SelectProductsSessionController_PediatricOptionsGroupName);
        public readonly String PEDIATRIC_CARE_KIT_NAME = UITranslator.GetString(InspireStringKeys.SelectProductsSessionController_PediatricOptionsPediatricCareKit);
        public readonly String PEDIATRIC_CARE_KIT_TYPE_NONE = UITranslator.GetString(InspireStringKeys.SelectProductsSessionController_PediatricOptionsPediatricCareKitTypeNone);

        public PediatricOptions()
        {
            // Set explicitly because the enum starts at 1, so its default value of 0 matches no
            // named member.
            this.SelectedPediatricCareKit = PediatricCareKit.None;

            PediatricGroup pedGroup = BirthDateManager.OfficeSystemPediatricGroup;
            // Any pediatric group other than the default value marks the patient as pediatric.
            Pediatric = (pedGroup != default(PediatricGroup));

            int catalogId = UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetCatalogID(Zenrovio.Translation.TranslationManager.TargetAudience);
            // The three catalogs in the first group share one manufacturer label, and the fourth
            // uses another. Any other catalog leaves ManufacturerName null, so ToString returns
            // empty even when a manufacturer kit is chosen.
            switch (catalogId)
            {
                case CATALOG_ID__ZENROVIO_USA:
                case CATALOG_ID__ZENROVIO_CANADA:
                case CATALOG_ID__ZENROVIO_VA:
                    this.ManufacturerName = UITranslator.GetString(InspireStringKeys.SelectProductsSessionController_ManufacturerName);
                    break;
                case CATALOG_ID__AUDIO_SYNCH_GENERAL_USA:
                    this.ManufacturerName = UITranslator.GetString(InspireStringKeys.SelectProductsSessionController_ManufacturerName1);
                    break;
                default:
                    break;
            }
        }

        public static bool SupportsPediatricCareKit()
        {
            var manufacturer = OfficeSystem.ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer;
            var targetAudience = new GeneralAccessUserPreferencesFacade().TargetAudience;
            var locale = new GeneralAccessUserPreferencesFacade().Locale;

            // Returns true only for this manufacturer combined with one of three target-audience
            // names, compared case-insensitively; every other combination gives false.
            if (manufacturer == Manufacturer.Zenrovio && targetAudience.Equals("Default", StringComparison.InvariantCultureIgnoreCase)) return true;
            if (manufacturer == Manufacturer.Zenrovio && targetAudience.Equals("Zenrovio Canada", StringComparison.InvariantCultureIgnoreCase)) return true;
            if (manufacturer == Manufacturer.Zenrovio && targetAudience.Equals("VA", StringComparison.InvariantCultureIgnoreCase)) return true;
            return false;
        }

        public PediatricCareKit SelectedPediatricCareKit { get; set; }

        public bool Pediatric { get; set; }

        public String ManufacturerName { get; private set; }

        public override string ToString()
        {
            // Non-pediatric sessions always produce an empty string.
            if (Pediatric == true)
            {
                String pedCareKit = String.Empty;
                // Only the Manufacturer kit produces text; None leaves the label empty.
                if (SelectedPediatricCareKit == PediatricCareKit.Manufacturer)
                {
                    pedCareKit = ManufacturerName;
                }

                if (!String.IsNullOrEmpty(pedCareKit))
                {
                    // For example, this gives "<kit name> - <manufacturer label>".
                    return String.Format(System.Globalization.CultureInfo.CurrentCulture, 
                        "{0} - {1}", PEDIATRIC_CARE_KIT_NAME, pedCareKit);
                }
            }

            return String.Empty;
        }

        #region Enumeration
        public enum PediatricCareKit
        {
            None = 1,
            Manufacturer,
        }

        #endregion
    }

    /// <summary>
    /// Wireless Options HotFix B155781 (87019).
    /// </summary>
    public class WirelessOptions
    {
        public readonly String GROUP_NAME = UITranslator.GetString(InspireStringKeys.SelectProductsSessionController_WirelessOptionsGroupName);
        public readonly String REMOTE_CONTROL_NAME = UITranslator.GetString(InspireStringKeys.SelectProductsSessionController_WirelessOptionsRemoteControl);
        public readonly String REMOTE_CONTROL_TYPE_NONE = UITranslator.GetString(InspireStringKeys.SelectProductsSessionController_WirelessOptionsRemoteControlTypeNone);
        public readonly String REMOTE_CONTROL_TYPE_BASIC = UITranslator.GetString(InspireStringKeys.SelectProductsSessionController_WirelessOptionsRemoteControlTypeBasic);
        public readonly String REMOTE_CONTROL_TYPE_INTERMEDIATE = UITranslator.GetString(InspireStringKeys.SelectProductsSessionController_WirelessOptionsRemoteControlTypeIntermediate);
        public readonly String REMOTE_CONTROL_TYPE_ADVANCED = UITranslator.GetString(InspireStringKeys.SelectProductsSessionController_WirelessOptionsRemoteControlTypeAdvanced);
        public readonly String AUDIO_STREAMER_NAME = UITranslator.GetString(InspireStringKeys.SelectProductsSessionController_WirelessOptionsAudioStreamer);

        /// <summary>
        /// May be null; IsVisible then reports false.
        /// </summary>
        private Zenrovio.Hia.Fitting.ProductSelection.ProductSelectionManager _ProductSelectionManager = null;

        public WirelessOptions(Zenrovio.Hia.Fitting.ProductSelection.ProductSelectionManager productSelectionManager)
        {
            // None is set explicitly because the enum starts at 1, so its default value of 0
            // matches no named member.
            SelectedRemoteControl = RemoteControl.None;
            AudioStreamer = false;
            _ProductSelectionManager = productSelectionManager;
        }

        public RemoteControl SelectedRemoteControl { get; set; }

        public bool AudioStreamer { get; set; }

        public bool IsVisible
        {
            get
            {
                // Per ticket 00090696, the Remote Control and Audio Streamer options should not be available if the FP2 Bridge is *not* in the Settings.
                if (RFProfileConfig.Default.AccessoriesEnabled
                    && _ProductSelectionManager != null)
                {
                    Zenrovio.Hia.Fitting.ProductSelection.ProductSelectionSideBase productSelectionSideLeft
                        = _ProductSelectionManager.GetSide(Side.Left);
                    Zenrovio.Hia.Fitting.ProductSelection.ProductSelectionSideBase productSelectionSideRight
                        = _ProductSelectionManager.GetSide(Side.Right);

                    // The options are visible if either ear's selected instrument belongs to
                    // product family group V.
                    return IsSideValid(productSelectionSideLeft) || IsSideValid(productSelectionSideRight);
                }

                // Also returned when accessories are disabled in the RF profile configuration.
                return false;
            }
        }

        private bool IsSideValid(Zenrovio.Hia.Fitting.ProductSelection.ProductSelectionSideBase productSelectionSide)
        {
            // A missing side counts as not valid and does not block the other side.
            if (productSelectionSide != null)
            {
                if (productSelectionSide.SelectedInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.V)
                {
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            // When the options are not visible, any stored choices are left out and the result is
            // empty.
            if (IsVisible)
            {
                String remoteControl = String.Empty;
                // Maps the chosen remote to its translated label; None leaves the label empty.
                if (SelectedRemoteControl == RemoteControl.Basic)
                {
                    remoteControl = REMOTE_CONTROL_TYPE_BASIC;
                }
                else if (SelectedRemoteControl == RemoteControl.Intermediate)
                {
                    remoteControl = REMOTE_CONTROL_TYPE_INTERMEDIATE;
                }
                else if (SelectedRemoteControl == RemoteControl.Advanced)
                {
                    remoteControl = REMOTE_CONTROL_TYPE_ADVANCED;
                }

                // If selection was made on both the Audio Streamer and the Remote Control
                if (!String.IsNullOrEmpty(remoteControl) && AudioStreamer == true)
                {
                    // For example, Basic together with a streamer gives "<streamer>, <remote> -
                    // <basic>".
                    return String.Format(System.Globalization.CultureInfo.CurrentCulture, 
                        "{0}, {1} - {2}", AUDIO_STREAMER_NAME, REMOTE_CONTROL_NAME, remoteControl);
                }

                // If selection was made only on the Remote Control
                if (!String.IsNullOrEmpty(remoteControl) && AudioStreamer == false)
                {
                    return String.Format(System.Globalization.CultureInfo.CurrentCulture, 
                        "{0} - {1}", REMOTE_CONTROL_NAME, remoteControl);
                }

                // If selection was made only on the Audio Streamer
                if (String.IsNullOrEmpty(remoteControl) && AudioStreamer == true)
                {
                    return String.Format(System.Globalization.CultureInfo.CurrentCulture, 
                        "{0}", AUDIO_STREAMER_NAME);
                }

            }

            // Also returned when neither a remote nor a streamer is chosen.
            return String.Empty;
        }

        #region Enumeration
        public enum RemoteControl
        {
            /// <summary>
            /// Starts at 1, so Basic through Advanced are 2 to 4.
            /// </summary>
            None = 1,
            Basic,
            Intermediate,
            Advanced,
        }

        #endregion
    }    
}
