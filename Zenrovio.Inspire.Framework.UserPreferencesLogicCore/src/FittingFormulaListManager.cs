using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    /// <summary>
    /// Builds and holds the full, default and available fitting formula lists, and rebuilds the
    /// last two whenever the fitting formula preference changes.
    /// </summary>
    public class FittingFormulaListManager
    {
        private static FittingFormulaListManager _FittingFormulaListManager;
        /// <summary>
        /// Created lazily on first access, and the same instance is returned afterwards.
        /// </summary>
        public static FittingFormulaListManager Instance
        {
            get
            {
                if (_FittingFormulaListManager == null)
                {
                    _FittingFormulaListManager = new FittingFormulaListManager();
                }

                return _FittingFormulaListManager;
            }
        }

        /// <summary>
        /// Subscribers are held weakly, so this long-lived singleton does not keep them alive.
        /// </summary>
        [WeakEvent("_DefaultFittingFormulaListChanged")]
        public event EventHandler DefaultFittingFormulaListChanged
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add(ref _DefaultFittingFormulaListChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove(ref _DefaultFittingFormulaListChanged, value);
            }
        }

        /// <summary>
        /// A SortedList keeps its keys ordered by FittingFormulaComparer, so enumeration follows
        /// the comparer, not the order of the Add calls.
        /// </summary>
        private SortedList _allFittingFormulas = new SortedList(new FittingFormulaComparer());
        private SortedList _defaultFittingFormulas = new SortedList(new FittingFormulaComparer());
        private SortedList _availableFittingFormulas = new SortedList(new FittingFormulaComparer());

        private FittingFormulaUserPreferenceFacade _FittingFormulaFacade;
        private WeakMulticastDelegate<EventHandler> _DefaultFittingFormulaListChanged;

        private FittingFormulaListManager()
        {
            // Create the FormulasList once
            var firmwareListFull = Enum.GetValues(typeof(Firmware)).Cast<Firmware>();
            // Firmware.None is left out, so MildInv carries every real firmware value.
            List<Firmware> firmwareList = new List<Firmware>();
            foreach (Firmware value in firmwareListFull)
            {
                if (value != Firmware.None)
                {
                    firmwareList.Add(value);
                }
            }

            // A SortedList will maintain an order when items are added so the below methods is the order the items will be added
            if (GlobalResources.UITranslator.Context.targetAudience == "Pelvitix")
            {
                _allFittingFormulas.Add(FittingFormula.Pelvitix, new FittingFormulaItem(UserPreference.FittingFormula_Pelvitix, FittingFormula.Pelvitix, InspireStringEnums.InspireStringKeys.FITTING_FORMULAS_PELVITIX, false, null));
            }
            else
            {
                _allFittingFormulas.Add(FittingFormula.Mild, new FittingFormulaItem(UserPreference.FittingFormula_Mild, FittingFormula.Mild, InspireStringEnums.InspireStringKeys.FITTING_FORMULAS_DSL50, true, null)); // Mild is renamed DSL
                _allFittingFormulas.Add(FittingFormula.ModBTE, new FittingFormulaItem(UserPreference.FittingFormula_ModBTE, FittingFormula.ModBTE, InspireStringEnums.InspireStringKeys.FITTING_FORMULAS_DSL80_BTE, false, null));
                _allFittingFormulas.Add(FittingFormula.ModIte, new FittingFormulaItem(UserPreference.FittingFormula_Subclass80, FittingFormula.ModIte, InspireStringEnums.InspireStringKeys.FITTING_FORMULAS_DSL80_ITE, false, null));
                _allFittingFormulas.Add(FittingFormula.MildInv, new FittingFormulaItem(UserPreference.FittingFormula_MildINV, FittingFormula.MildInv, InspireStringEnums.InspireStringKeys.FITTING_FORMULAS_DSL50_INV, false, firmwareList));
                _allFittingFormulas.Add(FittingFormula.Milano, new FittingFormulaItem(UserPreference.FittingFormula_Milano, FittingFormula.Milano, InspireStringEnums.InspireStringKeys.FITTING_FORMULAS_MILANO, false, null));
                _allFittingFormulas.Add(FittingFormula.ModBTEBETA1, new FittingFormulaItem(UserPreference.FittingFormula_Occlusion, FittingFormula.ModBTEBETA1, InspireStringEnums.InspireStringKeys.FITTING_FORMULAS_ADVANCED, true, null)); // ModBTEBETA1 is renamed Advanced
                _allFittingFormulas.Add(FittingFormula.Custom, new FittingFormulaItem(UserPreference.FittingFormula_Custom, FittingFormula.Custom, InspireStringEnums.InspireStringKeys.FITTING_FORMULAS_CUSTOM, false, null));
                _allFittingFormulas.Add(FittingFormula.Kids, new FittingFormulaItem(UserPreference.FittingFormula_Pediatric, FittingFormula.Kids, InspireStringEnums.InspireStringKeys.FITTING_FORMULAS_DSL60, true, null)); // Kids is renamed DSL60 
                _allFittingFormulas.Add(FittingFormula.Moderate, new FittingFormulaItem(UserPreference.FittingFormula_Moderate, FittingFormula.Moderate, InspireStringEnums.InspireStringKeys.FITTING_FORMULAS_DSL80, true, null)); // Moderate is renamed DSL80
                _allFittingFormulas.Add(FittingFormula.NALV1, new FittingFormulaItem(UserPreference.FittingFormula_Subclass50, FittingFormula.NALV1, InspireStringEnums.InspireStringKeys.FITTING_FORMULAS_NAL_RP, false, null));
                _allFittingFormulas.Add(FittingFormula.NALV2, new FittingFormulaItem(UserPreference.FittingFormula_Subclass60, FittingFormula.NALV2, InspireStringEnums.InspireStringKeys.FITTING_FORMULAS_NAL_RP_V2, false, null));
                _allFittingFormulas.Add(FittingFormula.Adult, new FittingFormulaItem(UserPreference.FittingFormula_Adult, FittingFormula.Adult, InspireStringEnums.InspireStringKeys.FITTING_FORMULAS_DSL50_NAL, true, null)); // Adult is renamed DSL (NAL)
            }

            // The lists are built before the facade subscription, so they are filled before any
            // change event can arrive.
            CreateDefaultFittingFormulaList();

            // Add the Facade after the class has been constructed
            _FittingFormulaFacade = new FittingFormulaUserPreferenceFacade();
            _FittingFormulaFacade.FittingFormulaChanged += new FittingFormulaUserPreferenceFacade.FittingFormulaChangedEventHandler(fittingFormulaFacade_FittingFormulaChanged);
        }

        private void fittingFormulaFacade_FittingFormulaChanged()
        {
            CreateDefaultFittingFormulaList();
        }

        /// <summary>
        /// Creates the default fitting formula list and available fitting formula list. The method will
        /// check to see which fitting formula would be added to the default fitting formula list which is 
        /// all the fitting formula for the selected TA then it will determine accessible fitting formula
        /// which is the default fitting formula list plus all all other fitting formula for the same TA.
        /// </summary>
        private void CreateDefaultFittingFormulaList()
        {
            TargetTabUserPreferencesFacade upf = new TargetTabUserPreferencesFacade();

            // The Pelvitix audience gets a single fixed entry in both lists, and user preferences
            // and Target tab options are ignored.
            if (GlobalResources.UITranslator.Context.targetAudience == "Pelvitix")
            {
                _defaultFittingFormulas = new SortedList(new FittingFormulaComparer());
                _defaultFittingFormulas.Add(FittingFormula.Pelvitix, new FittingFormulaItem(UserPreference.FittingFormula_Pelvitix, FittingFormula.Pelvitix, InspireStringEnums.InspireStringKeys.FITTING_FORMULAS_PELVITIX, false, null));

                _availableFittingFormulas = new SortedList(new FittingFormulaComparer());
                _availableFittingFormulas.Add(FittingFormula.Pelvitix, new FittingFormulaItem(UserPreference.FittingFormula_Pelvitix, FittingFormula.Pelvitix, InspireStringEnums.InspireStringKeys.FITTING_FORMULAS_PELVITIX, false, null));

                // Listeners are notified on this path as well, since it returns early.
                if (_DefaultFittingFormulaListChanged != null)
                    _DefaultFittingFormulaListChanged.Invoke(this, EventArgs.Empty);
                return;
            }
            if (upf.DefaultFittingFormulaOptions != null)
            {
                // Row count is only the starting capacity. Rows can be skipped, so fewer items may
                // end up in the list.
                _defaultFittingFormulas = new SortedList(new FittingFormulaComparer(), upf.DefaultFittingFormulaOptions.Rows.Count);
                _availableFittingFormulas = new SortedList(new FittingFormulaComparer(), upf.DefaultFittingFormulaOptions.Rows.Count);
                 
                for (int i = 0; i < upf.DefaultFittingFormulaOptions.Rows.Count; i++)
                {
                    var so = upf.DefaultFittingFormulaOptions.Rows[i];
                    // Each row's "value" column holds the FittingFormula as an integer, read in
                    // the invariant culture.
                    FittingFormula fittingFormula = (FittingFormula)Convert.ToInt32(so["value"], System.Globalization.CultureInfo.InvariantCulture);
                    FittingFormulaItem item = this.GetFittingFormulaItem(fittingFormula);
                    // A row is kept only if its formula is in the full list, its user preference
                    // is enabled and it is not already present. Duplicate rows are dropped.
                    if (item != null && UserPreferencesManagerProxy.Manager.GetBoolPreference(item.UserPreference) && !_defaultFittingFormulas.ContainsKey(fittingFormula))
                    {
                        // A SortedList will maintain an order when items are added so the below methods is the order the items will be added
                        _defaultFittingFormulas.Add(fittingFormula, item);
                        _availableFittingFormulas.Add(fittingFormula, item);
                    }
                }
            }
            else
            {
                // With no default options both lists start empty, though non-default options and
                // Custom can still fill the available list.
                _defaultFittingFormulas = new SortedList(new FittingFormulaComparer());
                _availableFittingFormulas = new SortedList(new FittingFormulaComparer());
            }

            if (upf.NonDefaultFittingFormulaOptions != null)
            {
                for (int i = 0; i < upf.NonDefaultFittingFormulaOptions.Rows.Count; i++)
                {
                    var so = upf.NonDefaultFittingFormulaOptions.Rows[i];
                    FittingFormula fittingFormula = (FittingFormula)Convert.ToInt32(so["value"], System.Globalization.CultureInfo.InvariantCulture);
                    FittingFormulaItem item = this.GetFittingFormulaItem(fittingFormula);
                    // Non-default options go only to the available list. The duplicate check stops
                    // a formula that is already a default from being added twice.
                    if (item != null && UserPreferencesManagerProxy.Manager.GetBoolPreference(item.UserPreference) && !_availableFittingFormulas.ContainsKey(fittingFormula))
                    {
                        // A SortedList will maintain an order when items are added so the below methods is the order the items will be added
                        _availableFittingFormulas.Add(fittingFormula, item);
                    }
                }
            }
            
            // Custom is a fitting formula that is always available and is not on the Target tab
            FittingFormulaItem cusFittingFormulaItem = this.GetFittingFormulaItem(FittingFormula.Custom);
            // Custom is added only when its own preference is on and it is in the full list, which
            // it never is under the Pelvitix audience.
            if (cusFittingFormulaItem != null && UserPreferencesManagerProxy.Manager.GetBoolPreference(UserPreference.FittingFormula_Custom) && !_availableFittingFormulas.ContainsKey(FittingFormula.Custom))
            {
                _availableFittingFormulas.Add(FittingFormula.Custom, cusFittingFormulaItem);
            }

            // Raised after every rebuild, whether or not the contents changed.
            if (_DefaultFittingFormulaListChanged != null)
                _DefaultFittingFormulaListChanged.Invoke(this, EventArgs.Empty);
        }

        public SortedList AllFittingFormulas
        {
            get
            {
                return this._allFittingFormulas;
            }
        }

        public SortedList DefaultFittingFormulas
        {
            get
            {
                return this._defaultFittingFormulas;
            }
        }

        public SortedList AvailableFittingFormulas
        {
            get
            {
                return this._availableFittingFormulas;
            }
        }

        /// <summary>
        /// Linear search over the full list. Returns the first item whose preference matches, or
        /// null.
        /// </summary>
        public FittingFormulaItem GetFittingFormulaItem(UserPreference userPreference)
        {
            foreach (FittingFormulaItem item in AllFittingFormulas.Values)
            {
                if (item.UserPreference == userPreference)
                {
                    return item;
                }
            }
            return null;
        }

        public FittingFormulaItem GetFittingFormulaItem(FittingFormula fittingFormula)
        {
            // Returns null for formulas outside the full list, e.g. any formula other than
            // Pelvitix when the audience is Pelvitix.
            if (AllFittingFormulas.Contains(fittingFormula))
            {
                return (FittingFormulaItem)AllFittingFormulas[fittingFormula];
            }
            return null;
        }
    }
}
