/*
 * Builds and runs the navigation bar as an accordion of sections (pre-fitting, get started,
 * fitting and advanced tools), keeps its selection in step with the screen being shown, and lets
 * the user reorder and hide fitting and advanced items. The constructor builds the sections used
 * outside a fitting. SyncNavBarWithEnterFitting then loads the saved order, binds the model and
 * fills the fitting and advanced sections from navBarOrder, a flat list in which marker types
 * bracket each section's items. Selecting a section or item navigates, while SyncNavBarWithView
 * and OnItemSelectionChanged copy navigation back into the selection flags. Reordering is a mode:
 * it backs up the order, the hidden set and the visited flags, MoveItem edits navBarOrder and the
 * visible collections together, Save writes user preferences and Cancel restores the backups.
 */
using Zenrovio.Hia.Audiology;
namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin
{
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.Framework.CustomMessageCore;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.MVC;
    using Zenrovio.Inspire.Framework.UserPreferences;
    using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
    using Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin.Extensions;
    using Zenrovio.Inspire.GlobalViews.WPF.Toast;
    using Zenrovio.Hia.Fitting.ProductSelection;
    using Zenrovio.Shared.Controls.WPF;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Panel = System.Windows.Controls.Panel;

    public partial class NavBarMediator : PropertyChangedViewModel
    {
        /// <summary>
        /// Fitting proxy handed to every section view model built by CreateSectionViewModel.
        /// </summary>
        private Toast.ICommuncationsFittingProxy _fittingProxy;

        /// <summary>
        /// Performs the actual switch to a fitting screen in NavigateToFitting; the other sections
        /// navigate by re-selecting one of their items instead.
        /// </summary>
        internal readonly INavigateToServices NavigateToServices;

        /// <summary>
        /// Backing field for IsReorderingSupported; set true on entering a fitting and false on
        /// exit, and copied onto the fitting and advanced sections when they are built.
        /// </summary>
        private bool isReorderingSupported;

        /// <summary>
        /// Backing field for IsReorderingActive; assign through the property so that
        /// StartReordering and StopReordering run.
        /// </summary>
        private bool isReorderingActive;

        /// <summary>
        /// Command backing fields; each is built on the first read of its property and reused
        /// afterwards.
        /// </summary>
        private ICommand saveNavBarCommand;

        private ICommand resetNavBarCommand;

        private ICommand cancelNavBarReorderingCommand;

        private ICommand editNavBarCommand;

        /// <summary>
        /// Manager whose left and right product-change events clear fitting selections; replaced
        /// through SetProductSelectionManager.
        /// </summary>
        private ProductSelectionManager _productSelectionManager;

        private bool showReorderingInstructions;

        /// <summary>
        /// Flat order of every nav bar entry, including the FittingSection, AdvancedSection and
        /// placeholder marker types that bracket each section; the fitting and advanced sections
        /// are sliced out of this list when built, and this list is what gets persisted.
        /// </summary>
        private IList<NavBarItemType> navBarOrder = new List<NavBarItemType>();

        /// <summary>
        /// Types the user has hidden; NavBarItemIsHiddenChanged keeps it free of duplicates, and it
        /// is applied to each item as the item is created.
        /// </summary>
        private IList<NavBarItemType> navBarHiddenItems = new List<NavBarItemType>();

        /// <summary>
        /// Copies taken when reordering starts; Cancel restores from them and Save compares against
        /// them to decide whether the preferences changed.
        /// </summary>
        private IList<NavBarItemType> navBarOrderBackup = new List<NavBarItemType>();

        private IList<NavBarItemType> navBarHiddenItemsBackup = new List<NavBarItemType>();

        /// <summary>
        /// ShowAsVisited flags keyed by item type, captured when reordering starts and reapplied
        /// when it stops, so they carry over to the new item instances made when the sections are
        /// rebuilt.
        /// </summary>
        private IDictionary<NavBarItemType, bool> visitedBackup = new Dictionary<NavBarItemType, bool>();

        /// <summary>
        /// Only the sections used outside a fitting are built here; the fitting and advanced
        /// sections stay empty stubs until SyncNavBarWithEnterFitting fills them from the saved
        /// order.
        /// </summary>
        public NavBarMediator(INavigateToServices navigateToServices, ICommuncationsFittingProxy fittingProxy, Panel mainPanelContent, Thickness navBarMargin)
        {
            _fittingProxy = fittingProxy;
            MainPanelContent = mainPanelContent;
            NavBarMargin = navBarMargin;

            NavigateToServices = navigateToServices;

            ViewModel = new AccordionViewModel();

            RefreshNavBarOutsideOfFitting();
        }

        /// <summary>
        /// Fitting-time service that supplies warnings, feature checks and instrument memories;
        /// null until the first SyncNavBarWithEnterFitting, and on exit it is only unbound, not
        /// cleared.
        /// </summary>
        internal INavBarMediatorService Model { get; set; }

        public AccordionViewModel ViewModel { get; private set; }

        /// <summary>
        /// Loads the saved order for the current mode, reconciles it with the default, then loads
        /// the hidden set. With no usable saved order the default is used as is. Otherwise types
        /// added to the default are inserted and types no longer in it are dropped, each step
        /// saving the corrected list back to preferences. The SequenceEqual checks skip that work
        /// when the saved order already equals the default.
        /// </summary>
        private void InitializeNavBarOrder()
        {
            var preference = GetNavBarOrderPreference();
            var preferenceString = UserPreferencesManagerProxy.Manager.GetStringPreference(preference);
            var orderFromPreference = GetNavBarItemTypesFromPreference(preferenceString);
            if (!orderFromPreference.Any())
            {
                orderFromPreference = GetNavBarOrderDefault().ToList();
            }
            else
            {
                var defaultOrder = GetNavBarOrderDefault();
                if (!defaultOrder.SequenceEqual(orderFromPreference))
                {
                    AddNewItemTypes(ref orderFromPreference, defaultOrder);
                }
                if (!defaultOrder.SequenceEqual(orderFromPreference))
                {
                    RemoveOldItemTypes(ref orderFromPreference, defaultOrder);
                }
            }
            navBarOrder = orderFromPreference;

            var hiddenItemsFromPreference = UserPreferencesManagerProxy.Manager.GetStringPreference(UserPreference.NavBarHiddenItems);
            navBarHiddenItems = GetNavBarItemTypesFromPreference(hiddenItemsFromPreference);

            FireResetCommandCanExecuteChanged(); // In case hidden items changed

            InitializeNavBarItemFactories();
        }

        /// <summary>
        /// Drops from the saved order every type the current default no longer contains, keeping
        /// the rest in their relative order. When something was dropped, the trimmed list is
        /// written to preferences and committed, and the ref argument is replaced so the caller
        /// continues with it. Example: a saved [FittingSection, X, QuickFit,
        /// FittingSectionPlaceholder], where X is absent from the default, becomes [FittingSection,
        /// QuickFit, FittingSectionPlaceholder].
        /// </summary>
        private static void RemoveOldItemTypes(ref IList<NavBarItemType> orderFromPreference, IList<NavBarItemType> defaultOrder)
        {
            // Works on a copy so that orderFromPreference still holds the original list for the
            // change check in UpdateNavBarPreference.
            var order = orderFromPreference.ToList();
            var newTypes = order
                .Where(item => !defaultOrder.Contains(item))
                .AsList();
            if (!newTypes.Any())
            {
                return;
            }
            foreach (var type in newTypes)
            {
                order.Remove(type);
            }
            var preference = GetNavBarOrderPreference();
            UpdateNavBarPreference(orderFromPreference, order, defaultOrder, preference);
            orderFromPreference = order;
        }

        /// <summary>
        /// Inserts the default types missing from the saved order, placing each near the end of
        /// whichever section holds it in the default, then saves the result. Types that the default
        /// places outside both section brackets are not inserted. Section bounds are read from the
        /// default and shifted as items are added, so later insertions land after earlier ones.
        /// </summary>
        private static void AddNewItemTypes(ref IList<NavBarItemType> orderFromPreference, IList<NavBarItemType> defaultOrder)
        {
            var newOrder = orderFromPreference.ToList();
            var newTypes = defaultOrder
                .Where(item => !newOrder.Contains(item))
                .AsList();
            if (!newTypes.Any())
            {
                return;
            }
            // The lite default has no AdvancedSection, so both advanced indices are -1 there and
            // the second branch can never match.
            var fittingSectionStart = defaultOrder.IndexOf(NavBarItemType.FittingSection);
            var fittingSectionEnd = defaultOrder.IndexOf(NavBarItemType.FittingSectionPlaceholder);
            var advancedSectionStart = defaultOrder.IndexOf(NavBarItemType.AdvancedSection);
            var advancedSectionEnd = defaultOrder.IndexOf(NavBarItemType.AdvancedSectionPlaceholder);
            foreach (var type in newTypes)
            {
                // Example with the lite default: FittingSection is at 0 and
                // FittingSectionPlaceholder at 10, so a missing type found at default index 5 is
                // inserted at index 9 of the new order and fittingSectionEnd becomes 11; a second
                // missing fitting type then goes in at 10, after the first.
                var insertionPoint = defaultOrder.IndexOf(type);
                if (fittingSectionStart < insertionPoint && insertionPoint < fittingSectionEnd)
                {
                    newOrder.Insert(fittingSectionEnd - 1, type);
                    // An insertion into the fitting section pushes everything after it, so the
                    // advanced bounds move too; an advanced insertion moves only its own end.
                    fittingSectionEnd++;
                    advancedSectionStart++;
                    advancedSectionEnd++;
                }
                else if (advancedSectionStart < insertionPoint && insertionPoint < advancedSectionEnd)
                {
                    newOrder.Insert(advancedSectionEnd - 1, type);
                    advancedSectionEnd++;
                }
            }
            var preference = GetNavBarOrderPreference();
            UpdateNavBarPreference(orderFromPreference, newOrder, defaultOrder, preference);
            orderFromPreference = newOrder;
        }

        /// <summary>
        /// Full and lite modes keep separate saved orders, chosen by InspireIsInFullMode.
        /// </summary>
        private static UserPreference GetNavBarOrderPreference()
        {
            return AppController.Instance.InspireIsInFullMode
                ? UserPreference.NavBarOrder
                : UserPreference.NavBarInspireLiteOrder;
        }

        /// <summary>
        /// Returns the default order for the current mode after applying the UI configuration
        /// moves. The moves edit the shared static list in place, but each one is a remove followed
        /// by an insert at a fixed spot, so repeated calls give the same order. The read-only
        /// wrapper stops callers from changing the list further.
        /// </summary>
        private static ReadOnlyCollection<NavBarItemType> GetNavBarOrderDefault()
        {
            var navBarOrder = AppController.Instance.InspireIsInFullMode
                ? DefaultNavBarOrder
                : DefaultNavBarInspireLiteOrder;
            if (UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.AlwaysShowAudiometerInLeftNav))
            {
                // Moves Audiometer to index 1, directly after the FittingSection marker at index
                // 0, so it heads the fitting section.
                navBarOrder.Remove(NavBarItemType.Audiometer);
                navBarOrder.Insert(1, NavBarItemType.Audiometer);
            }
            if (UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.ShowExperienceManagerAsAdvancedFeature))
            {
                // Moves Acclimatization out of the fitting section to the first slot after the
                // AdvancedSection marker.
                navBarOrder.Remove(NavBarItemType.Acclimatization);
                var insertLocation = navBarOrder.IndexOf(NavBarItemType.AdvancedSection);
                navBarOrder.Insert(insertLocation + 1, NavBarItemType.Acclimatization);
            }
            return navBarOrder.AsReadOnly();
        }

        /// <summary>
        /// Parses a comma-separated list of integers into item types. Entries that do not parse,
        /// and values that are not defined members of NavBarItemType, are skipped, so a stale
        /// preference yields fewer items instead of an error. NumberStyles.Any with the invariant
        /// culture accepts surrounding spaces and signs whatever the user's locale. The string must
        /// not be null, since Split is called on it. Example: "3,x,7" gives the types with values 3
        /// and 7, in that order, if both are defined.
        /// </summary>
        private static IList<NavBarItemType> GetNavBarItemTypesFromPreference(string preference)
        {
            var stringNumbers = preference.Split(',');
            var numbers = new List<int>();
            foreach (var s in stringNumbers)
            {
                if (int.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out var number))
                {
                    numbers.Add(number);
                }
            }

            return numbers
                .Where(x => Enum.IsDefined(typeof(NavBarItemType), x))
                .Select(x => (NavBarItemType)x)
                .ToList();
        }

        /// <summary>
        /// Inverse of GetNavBarItemTypesFromPreference: appends each type's integer value followed
        /// by a comma, then trims the trailing comma. Example: types with values 3 and 7 give
        /// "3,7".
        /// </summary>
        private static string GetPreferenceFromNavBarItemTypes(IEnumerable<NavBarItemType> types)
        {
            var preferenceStringBuilder = new System.Text.StringBuilder();
            foreach (var type in types)
            {
                preferenceStringBuilder.Append((int)type + ",");
            }
            return preferenceStringBuilder.ToString().Trim(',');
        }

        /// <summary>
        /// Built only in full mode; both the section and its first item start out selected.
        /// </summary>
        private void ConstructPreFittingSection()
        {
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return;
            }

            // The second argument is the automation id, which stays fixed while the label is
            // localized.
            var vm = CreateSectionViewModel(
                UITranslator.GetString(InspireStringKeys._NavBar_PreFitting),
                "Pre-Fitting",
                supportsBackToSimulate: true);

            // Selecting the section re-selects whichever of its items is selected and, on success,
            // hides the advanced section.
            vm.OnSelectedAction = () => NavigateOutsideOfFitting(vm);

            this.AddSimulateProducts(vm);
            this.AddOrderAndService(vm);
            this.AddHearingLossSimulator(vm);

            ViewModel.Items.Add(vm);
            // The Add calls above must have added at least one item, as First throws on an empty
            // collection.
            vm.Items.First().IsSelected = true;

            if (AppController.Instance.InspireIsInFullMode)
            {
                vm.IsSelected = true;
            }
        }

        /// <summary>
        /// Get Started is built in both modes; it starts selected only in lite mode, when the
        /// office system has no starting item.
        /// </summary>
        private void ConstructGetStartedSection()
        {
            var vm = CreateSectionViewModel(
                UITranslator.GetString(InspireStringKeys._NavBar_GetStarted),
                "Get Started");

            vm.OnSelectedAction = () => NavigateToGetStarted(vm);

            this.AddConnectDevices(vm);

            ViewModel.Items.Add(vm);

            if (!AppController.Instance.InspireIsInFullMode && !Zenrovio.Inspire.OfficeSystem.OfficeSystemRoot.Instance.HasStartingItem)
            {
                vm.IsSelected = true;
            }

            this.AddTeleHear(vm);
        }

        /// <summary>
        /// Adds the fitting section with no items; ConstructFittingSection fills it once a fitting
        /// is entered. It is the only section created with showWarnings and alwaysVisible set.
        /// </summary>
        private void StubOutFittingSection()
        {
            var vm = CreateSectionViewModel(
                UITranslator.GetString(InspireStringKeys._NavBar_Fitting),
                "Fitting",
                showWarnings: true,
                alwaysVisible: true);

            vm.OnSelectedAction = () => NavigateToFitting(vm);

            ViewModel.Items.Add(vm);
        }

        /// <summary>
        /// The advanced tools section exists only in full mode; ConstructPostFittingSection fills
        /// its items later.
        /// </summary>
        private void StubOutPostFittingSection()
        {
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return;
            }

            var vm = CreateSectionViewModel(
                UITranslator.GetString(InspireStringKeys._NavBar_PostFitting),
                "Advanced Tools");

            vm.OnSelectedAction = () => NavigateToPostFitting(vm);

            ViewModel.Items.Add(vm);
        }

        /// <summary>
        /// Rebuilds the fitting section's items from the slice of navBarOrder between the
        /// FittingSection and AdvancedSection markers, in saved order. Existing items are detached
        /// first so that their hidden-change handlers do not stay subscribed. It also wires the
        /// model's warning provider and lock-code watch, so Model must already be set. It returns
        /// quietly when there is no fitting section.
        /// </summary>
        private void ConstructFittingSection()
        {
            var fittingSection = GetFittingSectionViewModel();
            if (fittingSection == null)
            {
                return;
            }

            ClearSectionItems(fittingSection);

            fittingSection.IsReorderingSupported = IsReorderingSupported;

            foreach (var item in GetNavBarItemsInsideFittingSection())
            {
                AddNavBarItemToSection(item, fittingSection);
            }

            fittingSection.WarningProvider = Model.WarningProvider;
            fittingSection.InstrumentHALockCodeWatch = Model.GetInstrumentHALockCodeWatch();
        }

        /// <summary>
        /// Same rebuild for the advanced section, in full mode only. After filling, the section is
        /// hidden when every real item in it is hidden; the placeholder is left out of that test so
        /// it cannot keep the section visible. With only the placeholder present, All over an empty
        /// sequence returns true and the section is hidden.
        /// </summary>
        private void ConstructPostFittingSection()
        {
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return;
            }

            if (!TryGetAdvancedSectionViewModel(out var advancedSection))
            {
                return;
            }

            ClearSectionItems(advancedSection);

            advancedSection.IsReorderingSupported = IsReorderingSupported;

            foreach (var item in GetNavBarItemsInsideAdvancedSection())
            {
                AddNavBarItemToSection(item, advancedSection);
            }

            advancedSection.IsHidden =
                advancedSection.Items
                    .Where(item => item.Type != NavBarItemType.AdvancedSectionPlaceholder)
                    .All(item => item.IsHidden);
        }

        private bool TryGetLatestNewsSectionViewModel(out NavBarSectionViewModel viewModel)
        {
            viewModel = GetSectionViewModel(IsNavBarSectionViewModelLatestNews);
            return viewModel != null;
        }

        private bool TryGetPreFittingSectionViewModel(out NavBarSectionViewModel viewModel)
        {
            viewModel = GetSectionViewModel(IsNavBarSectionViewModelPreFitting);
            return viewModel != null;
        }

        private NavBarSectionViewModel GetGetStartedSectionViewModel()
        {
            return GetSectionViewModel(IsNavBarSectionViewModelGetStarted);
        }

        public NavBarSectionViewModel GetFittingSectionViewModel()
        {
            return GetSectionViewModel(IsNavBarSectionViewModelFitting);
        }

        private NavBarSectionViewModel GetAdvancedSectionViewModel()
        {
            return GetSectionViewModel(IsNavBarSectionViewModelAdvanced);
        }

        private bool TryGetAdvancedSectionViewModel(out NavBarSectionViewModel viewModel)
        {
            viewModel = GetSectionViewModel(IsNavBarSectionViewModelAdvanced);
            return viewModel != null;
        }

        /// <summary>
        /// Returns the first entry of ViewModel.Items that is a NavBarSectionViewModel and
        /// satisfies condition, or null; with no condition it returns the first section of that
        /// type.
        /// </summary>
        private NavBarSectionViewModel GetSectionViewModel(Func<NavBarSectionViewModel, bool> condition = null)
        {
            var section = ViewModel.Items.FirstOrDefault(item =>
            {
                if (!(item is NavBarSectionViewModel vm))
                {
                    return false;
                }
                if (condition != null && !condition.Invoke(vm))
                {
                    return false;
                }
                return true;
            });
            return section as NavBarSectionViewModel;
        }

        /// <summary>
        /// Sections are recognised by their label, compared culture-sensitively against the
        /// translation current at call time; these are the same strings set as labels when the
        /// sections are created.
        /// </summary>
        private static bool IsNavBarSectionViewModelLatestNews(NavBarSectionViewModel sectionViewModel)
        {
            return string.Equals(sectionViewModel.SectionLabel, UITranslator.GetString(InspireStringKeys._NavBar_LatestNews), StringComparison.CurrentCulture);
        }

        private static bool IsNavBarSectionViewModelPreFitting(NavBarSectionViewModel sectionViewModel)
        {
            return string.Equals(sectionViewModel.SectionLabel, UITranslator.GetString(InspireStringKeys._NavBar_PreFitting), StringComparison.CurrentCulture);
        }

        private static bool IsNavBarSectionViewModelGetStarted(NavBarSectionViewModel sectionViewModel)
        {
            return string.Equals(sectionViewModel.SectionLabel, UITranslator.GetString(InspireStringKeys._NavBar_GetStarted), StringComparison.CurrentCulture);
        }

        private static bool IsNavBarSectionViewModelFitting(NavBarSectionViewModel sectionViewModel)
        {
            return string.Equals(sectionViewModel.SectionLabel, UITranslator.GetString(InspireStringKeys._NavBar_Fitting), StringComparison.CurrentCulture);
        }

        private static bool IsNavBarSectionViewModelAdvanced(NavBarSectionViewModel sectionViewModel)
        {
            return string.Equals(sectionViewModel.SectionLabel, UITranslator.GetString(InspireStringKeys._NavBar_AdvancedTools), StringComparison.CurrentCulture);
        }

        /// <summary>
        /// Example with the unmodified full default: FittingSection is at 0 and AdvancedSection at
        /// 29, so Skip(1).Take(28) returns indices 1 to 28, ending with FittingSectionPlaceholder.
        /// The lite order has no AdvancedSection, so there the slice runs to the end of the list.
        /// ToList returns a snapshot that later edits to navBarOrder do not affect.
        /// </summary>
        private IEnumerable<NavBarItemType> GetNavBarItemsInsideFittingSection()
        {
            var fittingSectionStart = navBarOrder.IndexOf(NavBarItemType.FittingSection);
            if (fittingSectionStart < 0)
            {
                return Enumerable.Empty<NavBarItemType>();
            }

            var fittingSectionEnd = navBarOrder.IndexOf(NavBarItemType.AdvancedSection);
            if (fittingSectionEnd < 0)
            {
                fittingSectionEnd = navBarOrder.Count;
            }
            return navBarOrder
                .Skip(fittingSectionStart + 1)
                .Take(fittingSectionEnd - fittingSectionStart - 1)
                .ToList();
        }

        /// <summary>
        /// Everything after the AdvancedSection marker to the end of the list, including
        /// AdvancedSectionPlaceholder; empty when the marker is absent, as in lite mode.
        /// </summary>
        private IEnumerable<NavBarItemType> GetNavBarItemsInsideAdvancedSection()
        {
            var advancedSectionStart = navBarOrder.IndexOf(NavBarItemType.AdvancedSection);
            return advancedSectionStart < 0
                ? Enumerable.Empty<NavBarItemType>()
                : navBarOrder
                    .Skip(advancedSectionStart + 1)
                    .ToList();
        }

        /// <summary>
        /// Unsubscribes before clearing, so discarded items no longer update navBarHiddenItems
        /// through NavBarItemIsHiddenChanged.
        /// </summary>
        private void ClearSectionItems(NavBarSectionViewModel sectionVm)
        {
            foreach (var item in sectionVm.Items)
            {
                item.IsHiddenChanged -= NavBarItemIsHiddenChanged;
            }
            sectionVm.Items.Clear();
        }

        /// <summary>
        /// Creates the item for a type through its registered factory and adds it to the section. A
        /// type with no factory, or whose factory returns null, is skipped, so a type can sit in
        /// navBarOrder without producing an item. The handler is attached before any saved hidden
        /// state is applied.
        /// </summary>
        private void AddNavBarItemToSection(NavBarItemType navBarItemType, NavBarSectionViewModel sectionVm)
        {
            if (!navBarItemFactories.TryGetValue(navBarItemType, out var factory))
            {
                return;
            }

            var item = factory(sectionVm);
            if (item == null)
            {
                return;
            }

            item.IsHiddenChanged += NavBarItemIsHiddenChanged;
            if (navBarHiddenItems.Contains(navBarItemType))
            {
                item.IsHidden = true;
            }

            sectionVm.Items.Add(item);

            // Hidden items affect whether Reset is available, so its command state is refreshed
            // after each add.
            FireResetCommandCanExecuteChanged();
        }

        /// <summary>
        /// Per-type item builders; each takes the section the item will belong to and may return
        /// null to leave the item out.
        /// </summary>
        private readonly Dictionary<NavBarItemType, Func<NavBarSectionViewModel, NavBarItem>> navBarItemFactories = new Dictionary<NavBarItemType, Func<NavBarSectionViewModel, NavBarItem>>();

        /// <summary>
        /// Copies an item's hidden state into navBarHiddenItems, reading item.IsHidden rather than
        /// the event argument. AddIfNotPresent keeps the list free of duplicates, and removing a
        /// type that is not listed does nothing.
        /// </summary>
        private void NavBarItemIsHiddenChanged(NavBarItem item, bool newValue)
        {
            if (item == null)
            {
                return;
            }

            if (item.IsHidden)
            {
                navBarHiddenItems.AddIfNotPresent(item.Type);
            }
            else
            {
                navBarHiddenItems.Remove(item.Type);
            }

            FireResetCommandCanExecuteChanged();
        }

        /// <summary>
        /// Changed only through BlockNavigation and UnblockNavigation.
        /// </summary>
        internal bool NavigationIsBlocked { get; private set; }

        public void BlockNavigation()
        {
            NavigationIsBlocked = true;
        }

        public void UnblockNavigation()
        {
            NavigationIsBlocked = false;
        }

        /// <summary>
        /// Builds the sections in their fixed display order; GetOppositeSectionViewModel relies on
        /// this order placing the fitting and advanced sections at positions 2 and 3 in full mode.
        /// </summary>
        private void RefreshNavBarOutsideOfFitting()
        {
            ConstructPreFittingSection();
            ConstructGetStartedSection();
            StubOutFittingSection();
            StubOutPostFittingSection();
        }

        /// <summary>
        /// IsInFitting is set at ApplicationIdle priority, so it becomes true only after the
        /// dispatcher has handled higher-priority work; until then NavigateToFitting still requests
        /// the IsNotSimulated view type.
        /// </summary>
        private void RefreshNavBarInsideFitting()
        {
            ConstructFittingSection();
            ConstructPostFittingSection();
            var advancedSection = GetAdvancedSectionViewModel();
            if (advancedSection != null)
            {
                advancedSection.ForceHidden = false;
            }

            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
                new Action(() => { ViewModel.IsInFitting = true; }));
        }

        /// <summary>
        /// Navigation for the advanced section. It tries, in order: a visible selected item, a
        /// visible item with a selected child, the first child of the first visible item, then the
        /// first visible item itself. Each branch sets IsSelected to true and reports success as
        /// the inverse of LatestActionWasCancelled on that same item. It returns false when no item
        /// is visible.
        /// </summary>
        private bool NavigateToPostFitting(NavBarSectionViewModel vm)
        {
            var advancedSection = GetAdvancedSectionViewModel();
            if (advancedSection != null)
            {
                advancedSection.ForceHidden = false;
            }
            foreach (var item in vm.Items)
            {
                if (!item.IsHidden && item.IsSelected)
                {
                    item.IsSelected = true;
                    return !item.LatestActionWasCancelled;
                }
            }

            foreach (var item in vm.Items)
            {
                if (!item.IsHidden && item.ChildItems != null && item.ChildItems.Any(i => i.IsSelected))
                {
                    item.ChildItems.First(i => i.IsSelected).IsSelected = true;
                    return !item.ChildItems.First(i => i.IsSelected).LatestActionWasCancelled;
                }
            }

            var firstNotHiddenItem = vm.Items.FirstOrDefault(i => !i.IsHidden);
            if (firstNotHiddenItem == null)
            {
                return false;
            }

            if (firstNotHiddenItem.ChildItems != null && firstNotHiddenItem.ChildItems.Any())
            {
                firstNotHiddenItem.ChildItems.First().IsSelected = true;
                return !firstNotHiddenItem.ChildItems.First().LatestActionWasCancelled;
            }

            firstNotHiddenItem.IsSelected = true;
            return !firstNotHiddenItem.LatestActionWasCancelled;
        }

        /// <summary>
        /// True when any item in the fitting section is selected; otherwise whether any item in the
        /// advanced section is. Every entry of ViewModel.Items is cast to NavBarSectionViewModel,
        /// and both sections must exist because their Items are read without a null check.
        /// </summary>
        private bool IsAnyFittingScreenSelected()
        {
            var fittingScreens = ViewModel.Items.FirstOrDefault(item => ((NavBarSectionViewModel)item).SectionLabel == UITranslator.GetString(InspireStringKeys._NavBar_Fitting)) as NavBarSectionViewModel;
            var postFittingScreens = ViewModel.Items.FirstOrDefault(item => ((NavBarSectionViewModel)item).SectionLabel == UITranslator.GetString(InspireStringKeys._NavBar_AdvancedTools)) as NavBarSectionViewModel;

            if (!fittingScreens.Items.Any(fi => fi.IsSelected))
            {
                return postFittingScreens.Items.Any(pfi => pfi.IsSelected);
            }

            return true;
        }

        /// <summary>
        /// Clears selection in the fitting and advanced sections without navigating;
        /// OnItemSelectionChanged calls it when HASelection is chosen. Top-level items are changed
        /// only if selected, while every child is cleared.
        /// </summary>
        private void ClearFittingNavBarSelections()
        {
            var fittingSection = ViewModel.Items.FirstOrDefault(item => ((NavBarSectionViewModel)item).SectionLabel == UITranslator.GetString(InspireStringKeys._NavBar_Fitting)) as NavBarSectionViewModel;

            if (fittingSection != null)
            {
                foreach (var item in fittingSection.Items)
                {
                    if (item.IsSelected)
                    {
                        item.SetSelectedWithoutNavigationOrNotification(false, false);
                    }
                    if (item.ChildItems != null)
                    {
                        foreach (var subItem in item.ChildItems)
                        {
                            subItem.SetSelectedWithoutNavigationOrNotification(false, false);
                        }
                    }
                }
            }

            var postFittingSection = ViewModel.Items.FirstOrDefault(item => ((NavBarSectionViewModel)item).SectionLabel == UITranslator.GetString(InspireStringKeys._NavBar_AdvancedTools)) as NavBarSectionViewModel;

            if (postFittingSection != null)
            {
                foreach (var item in postFittingSection.Items)
                {
                    if (item.IsSelected)
                    {
                        item.SetSelectedWithoutNavigationOrNotification(false, false);
                    }
                    if (item.ChildItems != null)
                    {
                        foreach (var subItem in item.ChildItems)
                        {
                            subItem.SetSelectedWithoutNavigationOrNotification(false, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps one selection per section after an item is selected. Choosing HASelection also
        /// clears all fitting selections and force-hides the advanced section. Every other item in
        /// the section is deselected silently, and the parent of the chosen child is passed
        /// forceVisible so that it stays shown. A parent left with more than one selected child
        /// keeps only the new item.
        /// </summary>
        internal void OnItemSelectionChanged(NavBarItem item)
        {
            if (item.Type == NavBarItemType.HASelection)
            {
                ClearFittingNavBarSelections();

                //hide the post fitting section
                var advancedSection = GetAdvancedSectionViewModel();
                if (advancedSection != null)
                {
                    advancedSection.ForceHidden = true;
                }
            }

            // If the item is not found in the section it points to, the whole section is
            // deselected before the per-item pass.
            var section = item.SectionViewModel;
            if (!SectionContainsItem(section, item))
            {
                section.Deselect();
            }

            foreach (var i in section.Items)
            {
                if (i.Id != item.Id)
                {
                    var forceVisible = false;

                    if (i.ChildItems != null)
                    {
                        if (i.ChildItems.Any(c => c.Id == item.Id))
                        {
                            forceVisible = true;
                        }
                    }

                    i.SetSelectedWithoutNavigationOrNotification(false, forceVisible);
                }

                if (i.ChildItems != null)
                {
                    // Example: a parent whose children B and C are both selected after C is chosen
                    // ends up with only C selected; with a single selected child nothing changes.
                    if (i.ChildItems.Where(c => c.IsSelected).Count() > 1)
                    {
                        foreach (var subItem in i.ChildItems)
                        {
                            //when a child currentView changes, update the new childItem and everything else but the selected one to be false
                            if (subItem.Id != item.Id)
                            {
                                subItem.SetSelectedWithoutNavigationOrNotification(false, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wired up as DeselectOtherSections for every section, so selecting one section deselects
        /// all the others. Every entry must be a NavBarSectionViewModel, as each one is cast.
        /// </summary>
        public void OnSectionChanged(AccordionSectionViewModel vm)
        {
            var items = ViewModel.Items.Where(i => i != vm);
            foreach (var item in items)
            {
                ((NavBarSectionViewModel)item).Deselect();
            }
        }

        /// <summary>
        /// Re-selects a section's current selection. All items are scanned and the last match wins,
        /// and a selected child overrides its parent. Returns false for an empty section, when
        /// nothing is selected, or when the re-selection was cancelled.
        /// </summary>
        private bool NavigateToSelectedItem(NavBarSectionViewModel vm)
        {
            if (vm.Items.Count == 0)
            {
                return false;
            }

            NavBarItem selectedItem = null;
            foreach (var item in vm.Items)
            {
                if (item.IsSelected)
                {
                    selectedItem = item;
                }

                if (item.ChildItems != null)
                {
                    if (item.ChildItems.Any(c => c.IsSelected))
                    {
                        selectedItem = item.ChildItems.First(d => d.IsSelected);
                    }
                }
            }

            if (selectedItem != null)
            {
                selectedItem.IsSelected = true;
                return !selectedItem.LatestActionWasCancelled;
            }
            return false;
        }

        /// <summary>
        /// Navigation for the fitting section. An existing visible selection, or a visible parent's
        /// selected child, is re-selected through SetSelected and that result is returned.
        /// Otherwise the service navigates to the view type of the first visible fitting item while
        /// in a fitting, or to IsNotSimulated before that. On success it unhides the advanced
        /// section and marks the first visible item as selected without navigating.
        /// </summary>
        private bool NavigateToFitting(NavBarSectionViewModel vm)
        {
            foreach (var item in vm.Items)
            {
                if (!item.IsHidden && item.IsSelected)
                {
                    return item.SetSelected(true);
                }
            }

            foreach (var item in vm.Items)
            {
                if (!item.IsHidden && item.ChildItems != null && item.ChildItems.Any(i => i.IsSelected))
                {
                    return item.ChildItems.First(i => i.IsSelected).SetSelected(true);
                }
            }

            // Example: once IsInFitting is true and the first visible item with a FittingViewType
            // has type V, V is requested instead of IsNotSimulated.
            var viewType = FittingViewType.IsNotSimulated;
            if (ViewModel.IsInFitting)
            {
                var displayedItem = vm.Items.FirstOrDefault(item => item != null && !item.IsHidden && item.ViewType is FittingViewType);
                if (displayedItem != null)
                {
                    viewType = (FittingViewType)displayedItem.ViewType;
                }
            }

            var didNavigateToFitting = NavigateToServices.NavigateToFitting(viewType);
            if (didNavigateToFitting)
            {
                var advancedSection = GetAdvancedSectionViewModel();
                if (advancedSection != null)
                {
                    advancedSection.ForceHidden = false;
                }

                if (!vm.Items.Any(i => i.IsSelected))
                {
                    // Uses the first visible item; its first child, if any, is marked selected as
                    // well. Both are set without navigation or notification, since the service has
                    // already navigated.
                    var firstNotHiddenSelection = vm.Items.First(i => !i.IsHidden);
                    if (firstNotHiddenSelection.ChildItems != null && firstNotHiddenSelection.ChildItems.Any())
                    {
                        firstNotHiddenSelection.ChildItems.First().SetSelectedWithoutNavigationOrNotification(true, true);
                    }

                    firstNotHiddenSelection.SetSelectedWithoutNavigationOrNotification(true, true);

                    if (advancedSection != null && advancedSection.Items.Any(i => i.IsSelected))
                    {
                        advancedSection.Select();
                        return !NavigateToPostFitting(advancedSection);
                    }
                }
            }

            return didNavigateToFitting;
        }

        /// <summary>
        /// Used by the pre-fitting section: re-selects the section's current item and hides the
        /// advanced section only on success, so a cancelled or empty navigation leaves it as it
        /// was.
        /// </summary>
        private bool NavigateOutsideOfFitting(NavBarSectionViewModel vm)
        {
            var success = NavigateToSelectedItem(vm);

            if (!success)
            {
                return false;
            }

            NavigatedOutsideFitting();

            return true;
        }

        private void NavigatedOutsideFitting()
        {
            var advanced = GetAdvancedSectionViewModel();
            if (advanced != null)
            {
                advanced.ForceHidden = true;
            }
        }

        /// <summary>
        /// Same pattern as NavigateOutsideOfFitting, but the inner step falls back to the first
        /// item when nothing is selected.
        /// </summary>
        private bool NavigateToGetStarted(NavBarSectionViewModel vm)
        {
            var success = NavigateToGetStartedInternal(vm);

            if (!success)
            {
                return false;
            }

            NavigatedOutsideFitting();

            return true;
        }

        /// <summary>
        /// Returns on the first item that is selected or has a selected child, checked in item
        /// order. With no selection it selects the first item and reports whether that action went
        /// through; the section needs at least one item for First to succeed.
        /// </summary>
        private static bool NavigateToGetStartedInternal(NavBarSectionViewModel vm)
        {
            foreach (var item in vm.Items)
            {
                if (item.IsSelected)
                {
                    return item.SetSelected(true);
                }
                if (item.ChildItems != null && item.ChildItems.Any(i => i.IsSelected))
                {
                    return item.ChildItems.First(i => i.IsSelected).SetSelected(true);
                }
            }

            var firstItem = vm.Items.First();
            firstItem.IsSelected = true;
            return !firstItem.LatestActionWasCancelled;
        }

        /// <summary>
        /// Brings the nav bar in line with a view that is already shown. The matching item is found
        /// by view type. If the user had hidden it, it is unhidden and the hidden list is saved and
        /// committed at once. The item is then selected without navigating again and its section
        /// selected, while other sections are deselected unless multiple selections are allowed, as
        /// they are while reordering.
        /// </summary>
        public void SyncNavBarWithView(IView view)
        {
            var navBarItem = GetByViewType(ViewModel.Items, view);
            if (navBarItem != null)
            {
                // The copy is taken before the removal so UpdateNavBarPreference can see that the
                // list changed. Passing an empty default means a hidden list that becomes empty is
                // stored as an empty preference.
                var copyOfHiddenItems = navBarHiddenItems.ToList();
                if (navBarHiddenItems.Remove(navBarItem.Type))
                {
                    UpdateNavBarPreference(copyOfHiddenItems, navBarHiddenItems, new List<NavBarItemType>(), UserPreference.NavBarHiddenItems);
                    navBarItem.IsHidden = false;
                }
                navBarItem.SetSelectedWithoutNavigation(true);
                foreach (var section in ViewModel.Items)
                {
                    if (SectionContainsItem((NavBarSectionViewModel)section, navBarItem))
                    {
                        ((NavBarSectionViewModel)section).Select();
                    }
                    else if (!ViewModel.AllowMultipleSelections)
                    {
                        ((NavBarSectionViewModel)section).Deselect();
                    }
                }
            }

            // Any fitting view, whether or not an item matched, brings back the advanced section.
            if (view is IFittingView)
            {
                var section = GetAdvancedSectionViewModel();
                if (section != null)
                {
                    section.ForceHidden = false;
                }
            }
        }

        /// <summary>
        /// Order matters here. The saved order is loaded before the sections are rebuilt from it.
        /// Model is assigned before RefreshNavBarInsideFitting because ConstructFittingSection
        /// reads it. IsReorderingSupported is set true first because both section builders copy it
        /// onto their sections.
        /// </summary>
        public void SyncNavBarWithEnterFitting(INavBarMediatorService newModel)
        {
            InitializeNavBarOrder();

            Model = newModel;

            BindToModel();
            IsReorderingSupported = true;
            RefreshNavBarInsideFitting();
        }

        /// <summary>
        /// Reverses the entry steps: reordering is disallowed, IsInFitting is cleared and the
        /// model's handlers are detached. Model itself stays assigned, so feature checks keep using
        /// the last fitting's model.
        /// </summary>
        public void SyncNavBarWithExitFitting()
        {
            IsReorderingSupported = false;
            ViewModel.IsInFitting = false;

            UnbindFromModel();
        }

        /// <summary>
        /// Subscribed to both the left and right product-change events; either one clears every
        /// selection from the fitting section onwards.
        /// </summary>
        private void _productSelectionManager_SelectedProductChanged(object sender, EventArgs e)
        {
            ClearFittingSelections();
        }

        /// <summary>
        /// Marks the model inactive and detaches the side-change handler; does nothing when no
        /// model is set.
        /// </summary>
        private void UnbindFromModel()
        {
            if (Model != null)
            {
                Model.IsActive = false;
                Model.SideChanged -= Model_SideChanged;
            }
        }

        /// <summary>
        /// Activates the model and follows its side changes so that the noise control item's label
        /// stays current.
        /// </summary>
        private void BindToModel()
        {
            if (Model != null)
            {
                Model.IsActive = true;
                Model.SideChanged += Model_SideChanged;
            }
        }

        private void Model_SideChanged(object sender, EventArgs e)
        {
            UpdateNoiseControlNavBarText();
        }

        /// <summary>
        /// Relabels the first Features or NoiseControl item found across sections. It applies only
        /// when the model is set, AudiologyNR is supported and ExpanderNoiseControlNav is not. The
        /// label becomes Features when the model supports the music program or the fragment
        /// strategies under it, and Noise Control otherwise.
        /// </summary>
        private void UpdateNoiseControlNavBarText()
        {
            var noiseControlNavBarItem = ViewModel
                .Items
                .OfType<NavBarSectionViewModel>()
                .SelectMany(item => item.Items)
                .FirstOrDefault(item => item.Type == NavBarItemType.Features || item.Type == NavBarItemType.NoiseControl);
            if (noiseControlNavBarItem != null && Model != null &&
                this.IsFeatureSupported(FittingFeatures.AudiologyNR) &&
                !this.IsFeatureSupported(FittingFeatures.ExpanderNoiseControlNav))
            {
                if (Model.SupportsFeature(FittingFeatures.MusicProgram) || Model.SupportsFeature(FittingFeatures.FragmentFittingStrategesUnderMP))
                {
                    noiseControlNavBarItem.Name = UITranslator.GetString(InspireStringKeys._NavBar_Features);
                }
                else
                {
                    noiseControlNavBarItem.Name = UITranslator.GetString(InspireStringKeys._NavBar_NoiseControl);
                }
            }
        }

        /// <summary>
        /// Detaches the handlers from any previous manager before attaching them to the new one, so
        /// each event reaches this mediator at most once even if the same manager is passed again.
        /// The new manager must not be null, since its events are subscribed directly.
        /// </summary>
        public void SetProductSelectionManager(ProductSelectionManager manager)
        {
            if (_productSelectionManager != null)
            {
                _productSelectionManager.SelectedProductLeftChanged -= _productSelectionManager_SelectedProductChanged;
                _productSelectionManager.SelectedProductRightChanged -= _productSelectionManager_SelectedProductChanged;
            }

            _productSelectionManager = manager;

            _productSelectionManager.SelectedProductLeftChanged += _productSelectionManager_SelectedProductChanged;
            _productSelectionManager.SelectedProductRightChanged += _productSelectionManager_SelectedProductChanged;
        }

        /// <summary>
        /// This starts at the fitting section and clears every section from there to the end, so
        /// it works whether or not a pre-fitting section comes first.
        /// </summary>
        private void ClearFittingSelections()
        {
            for (var i = ViewModel.Items.IndexOf(GetFittingSectionViewModel()); i < ViewModel.Items.Count; i++)
            {
                // Every item and child is cleared without navigation, whether or not it was
                // selected.
                foreach (var item in ((NavBarSectionViewModel)ViewModel.Items[i]).Items)
                {
                    item.SetSelectedWithoutNavigationOrNotification(false, false);
                    if (item.ChildItems != null)
                    {
                        foreach (var subItem in item.ChildItems)
                        {
                            subItem.SetSelectedWithoutNavigationOrNotification(false, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every section gets this mediator and the fitting proxy, and its DeselectOtherSections is
        /// wired to OnSectionChanged so that selecting it deselects the other sections.
        /// </summary>
        private NavBarSectionViewModel CreateSectionViewModel(string label, string automationId, bool showWarnings = false, bool supportsBackToSimulate = false, bool alwaysVisible = false)
        {
            return new NavBarSectionViewModel(label, automationId, this, _fittingProxy, showWarnings, supportsBackToSimulate)
            {
                DeselectOtherSections = OnSectionChanged,
                ForceVisible = alwaysVisible,
            };
        }

        /// <summary>
        /// Binds an argument into a parameterless callback; the call runs only when the returned
        /// function is invoked. Example: CreateNavigationCallback(NavigateToFitting, vm) gives a
        /// function that calls NavigateToFitting(vm) each time it is invoked.
        /// </summary>
        internal static Func<bool> CreateNavigationCallback<T>(Func<T, bool> navigateWithArg, T arg)
        {
            return () => navigateWithArg(arg);
        }

        #region local util functions

        /// <summary>
        /// Matches by reference, checking top-level items and one level of children; deeper
        /// descendants are not searched.
        /// </summary>
        private bool SectionContainsItem(NavBarSectionViewModel section, NavBarItem itemToMatch)
        {
            if (section.Items.Any(i => i == itemToMatch))
            {
                return true;
            }

            foreach (var item in section.Items)
            {
                if (item.ChildItems != null)
                {
                    if (item.ChildItems.Any(c => c == itemToMatch))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Searches sections in order and returns the first item that matches the view. Items with
        /// a FittingViewType match through ViewContainsViewType and its aliases, and any item with
        /// a SelectionViewType matches when the view is either of the simulate product views.
        /// Children are searched through the NavBarItem overload, which uses a plain IsViewType
        /// check without aliases.
        /// </summary>
        private NavBarItem GetByViewType(ObservableCollection<AccordionSectionViewModel> items, IView view)
        {
            foreach (var i in items)
            {
                foreach (var inner in ((NavBarSectionViewModel)i).Items)
                {
                    // A top-level item is tested before its children, so a parent that matches the
                    // view wins over a child that also matches.
                    if (inner.ViewType is FittingViewType && ViewContainsViewType(view, (FittingViewType)inner.ViewType))
                    {
                        return inner;
                    }
                    if (inner.ViewType is SelectionViewType &&
                        (view.IsViewType(SelectionViewType.SimulateProductsView) || view.IsViewType(SelectionViewType.SimulateProductDetailsView)))
                    {
                        return inner;
                    }
                    if (inner.ChildItems != null)
                    {
                        var recursiveSearch = GetByViewType(inner.ChildItems, view);
                        if (recursiveSearch != null)
                        {
                            return recursiveSearch;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Lets one nav item stand for several related views. Example: an item of type
        /// MusicStrategy_Dynamic matches while AdaptiveMusicManager is shown, and the guided
        /// listening summary item matches any of its three compare views. Every other type falls
        /// back to an exact IsViewType check.
        /// </summary>
        private bool ViewContainsViewType(IView view, FittingViewType viewType)
        {
            if (viewType == FittingViewType.MusicStrategy_Dynamic && view.IsViewType(FittingViewType.AdaptiveMusicManager))
            {
                return true;
            }

            if (viewType == FittingViewType.IsGuidedListeningTextMode &&
                view.IsViewType(FittingViewType.IsGuidedListeningVideophoneMode))
            {
                return true;
            }

            if (viewType == FittingViewType.IsGuidedListeningSummaryScreen &&
                (
                view.IsViewType(FittingViewType.IsGuidedListeningCompareOnly) ||
                view.IsViewType(FittingViewType.IsGuidedListeningCompareTextMode) ||
                view.IsViewType(FittingViewType.IsGuidedListeningCompareVideophoneMode))
                )
            {
                return true;
            }

            // Both the development mode nav item and ControlBars match the EnableDevelopmentMode
            // view; when that view is not showing, they still fall through to their own exact
            // check below.
            if (viewType == FittingViewType.TFEnableDevelopmentModeNav ||
                viewType == FittingViewType.ControlBars)
            {
                if (view.IsViewType(FittingViewType.EnableDevelopmentMode))
                {
                    return true;
                }
            }

            return view.IsViewType(viewType);
        }

        /// <summary>
        /// Depth-first search over child items: each item is checked before its own children, and
        /// the first match ends the search.
        /// </summary>
        private NavBarItem GetByViewType(ObservableCollection<NavBarItem> items, IView view)
        {
            foreach (var item in items)
            {
                if (view.IsViewType(item.ViewType))
                {
                    return item;
                }

                if (item.ChildItems != null)
                {
                    var i = GetByViewType(item.ChildItems, view);
                    if (i != null)
                    {
                        return i;
                    }
                }
            }

            return null;
        }

        internal bool IsFeatureSupported(FittingFeatures feature)
        {
            //Model is null when we haven't entered a fitting, this is only a concern with WTCS / Direct USB because of how we load assets
            return Model != null && Model.SupportsFeature(feature);
        }

        /// <summary>
        /// Passes straight through to the music rules check; Model must be set, as that check
        /// dereferences it.
        /// </summary>
        internal bool IsFittingViewTypeEnabledCallback(FittingViewType viewType)
        {
            return DoesViewTypeSatisfyMusicRules(viewType);
        }

        /// <summary>
        /// Returns false in exactly one case: either instrument supports the music program, the
        /// view type is CustomHiLo, and the left or right current memory uses the CONFERENCE
        /// environment. Every other combination returns true. Example: music program supported,
        /// CustomHiLo, left memory CONFERENCE and right memory null gives false; the same state
        /// with a type other than CustomHiLo gives true.
        /// </summary>
        internal bool DoesViewTypeSatisfyMusicRules(FittingViewType viewType)
        {
            if (Model.EitherInstrumentSupportsAudiologyFeature(AudiologyFeature.MusicProgram))
            {
                if (viewType == FittingViewType.CustomHiLo)
                {
                    if (
                        (Model.LeftInstrumentCurrentMemory != null &&
                         Model.LeftInstrumentCurrentMemory.MemoryEnvironment == MemoryEnvironment.CONFERENCE) ||
                        (Model.RightInstrumentCurrentMemory != null &&
                         Model.RightInstrumentCurrentMemory.MemoryEnvironment == MemoryEnvironment.CONFERENCE)
                    )
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }

            return true;
        }

        /// <summary>
        /// True when the ServiceRequest UI configuration feature is off.
        /// </summary>
        internal bool SuppressRepairOrder => !UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.ServiceRequest);

        internal bool LocaleSupportsOnlineOrdering => UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.OnlineOrdering);

        /// <summary>
        /// False when no fitting model is set.
        /// </summary>
        internal bool InstrumentSupportsDualCompressionRatios
        {
            get
            {
                return (Model != null) && Model.SupportsFeature(FittingFeatures.DualCompressionRatios);
            }
        }

        /// <summary>
        /// Reads Model directly, so it may be used only after a fitting has set the model.
        /// </summary>
        internal bool InstrumentSupportsSingleExpertAssistantScreen
        {
            get
            {
                return Model.SupportsFeature(FittingFeatures.FragmentExpertAssistant_RC);
            }
        }

        /// <summary>
        /// True if the model supports any of the four patient tools features; every check is
        /// null-guarded, so the result is false before a fitting.
        /// </summary>
        internal bool InstrumentSupportsPatientTools => (Model?.SupportsFeature(FittingFeatures.PatientTools_RC) ?? false)
            || (Model?.SupportsFeature(FittingFeatures.PatientTools) ?? false) || (Model?.SupportsFeature(FittingFeatures.PatientToolsMET) ?? false) || (Model?.SupportsFeature(FittingFeatures.PatientToolsSMET) ?? false);

        #endregion

        #region Drag Drop (Column Re-ordering Only)

        /// <summary>
        /// Values received in the constructor and exposed read-only for the drag-and-drop UI.
        /// </summary>
        public Panel MainPanelContent { get; private set; }
        public Thickness NavBarMargin { get; private set; }

        /// <summary>
        /// Pairs the two sections at positions 2 and 3 of ViewModel.Items, which in full mode are
        /// Fitting and Advanced Tools as added by RefreshNavBarOutsideOfFitting; any other section
        /// throws NotSupportedException.
        /// </summary>
        private NavBarSectionViewModel GetOppositeSectionViewModel(NavBarSectionViewModel section)
        {
            var view = section.Mediator.ViewModel;
            if (view.Items[2] == section)
            {
                return view.Items[3] as NavBarSectionViewModel;
            }
            if (view.Items[3] == section)
            {
                return view.Items[2] as NavBarSectionViewModel;
            }
            throw new NotSupportedException("Unexpected NavBar Section");
        }

        /// <summary>
        /// Moves a dragged item in front of the drop target and updates two things: navBarOrder,
        /// which Save persists, and the section collections the user sees, where a placeholder
        /// animates the gap. Null arguments, or a drop onto an item of the same type, do nothing.
        /// </summary>
        internal void MoveItem(NavBarItem sourceItem, NavBarItem destinationItem, bool final)
        {
            if (sourceItem == null || destinationItem == null)
            {
                return;
            }

            if (sourceItem.Type == destinationItem.Type)
            {
                return;
            }

            // Example: with the order [FittingSection, A, B, C, FittingSectionPlaceholder], moving
            // A onto C removes A, finds C at index 2 of [FittingSection, B, C,
            // FittingSectionPlaceholder] and inserts there, giving [FittingSection, B, A, C,
            // FittingSectionPlaceholder]; the source lands just before the target.
            var sourceIndex = navBarOrder.IndexOf(sourceItem.Type);
            navBarOrder.RemoveAt(sourceIndex);
            // A target of type Undefined names no specific item; the source is then inserted
            // before the last entry of the order, which in both default orders is the closing
            // placeholder of the last section.
            var destinationIndex = navBarOrder.Count - 1;
            if (destinationItem.Type != NavBarItemType.Undefined)
            {
                destinationIndex = navBarOrder.IndexOf(destinationItem.Type);
            }
            navBarOrder.Insert(destinationIndex, sourceItem.Type);

            FireResetCommandCanExecuteChanged();

            // From here on, indices refer to the visible section collections, not to navBarOrder;
            // section positions are compared to tell same-section moves from moves across
            // sections.
            int selectedIndex = sourceItem.SectionViewModel.Items.IndexOf(sourceItem);
            int selectedSectionViewModel =
                sourceItem.SectionViewModel.Mediator.ViewModel.Items.IndexOf(sourceItem.SectionViewModel);
            int destinationSectionViewModel =
                destinationItem.SectionViewModel.Mediator.ViewModel.Items.IndexOf(destinationItem.SectionViewModel);
            int destinationItemIndex = destinationItem.SectionViewModel.Items.IndexOf(destinationItem);
            if (selectedSectionViewModel == destinationSectionViewModel && selectedIndex < destinationItemIndex)
            {
                destinationItemIndex--; // the remove happens after the insert; so the indices are off by one
            }

            // Stops when the source is no longer in its section, or when a same-section move would
            // leave it where it already is.
            if (selectedIndex < 0 ||
                (selectedIndex == destinationItemIndex && sourceItem.SectionViewModel == destinationItem.SectionViewModel))
            {
                return;
            }

            if (sourceItem.SectionViewModel == destinationItem.SectionViewModel)
            {
                sourceItem.SectionViewModel.Items.Move(selectedIndex, destinationItemIndex);
            }
            else
            {
                // The fitting view currently shown decides what gets deselected, so CurrentView
                // must be an IFittingView here.
                var activeScreenType = (AppController.Instance.SessionController.FittingController.CurrentView as IFittingView).ViewType;

                // If the moved item, or one of its children, is the screen being shown, the
                // destination section's items are deselected so that the moved item keeps its
                // selection; otherwise the moved item itself is deselected.
                if (sourceItem.ViewType != null && (FittingViewType)sourceItem.ViewType == activeScreenType || //This is a very fragile way to decide the view is active!
                    sourceItem.ChildItems != null &&
                    sourceItem.ChildItems.Any(child => child.ViewType != null && (FittingViewType)child.ViewType == activeScreenType))
                {
                    destinationItem.SectionViewModel.Items.ForEach(i => i.SetSelectedWithoutNavigationOrNotification(false, false));
                }
                else
                {
                    sourceItem.SetSelectedWithoutNavigationOrNotification(false, false);
                }

                // The item is inserted into the destination before it is removed from the source,
                // so it is in one of the two collections at every point.
                destinationItem.SectionViewModel.Items.Insert(destinationItemIndex, sourceItem);
                sourceItem.SectionViewModel.Items.Remove(sourceItem);
            }

            // Assigning false first makes the following true a real change even if Adding was
            // already true.
            sourceItem.Adding = false;
            sourceItem.Adding = true;

            // A placeholder of the same type takes the vacated slot so the gap can close with an
            // animation. Example within one section: moving from index 2 to 5 leaves the item
            // formerly at 3 at index 2, so the placeholder goes in at 2. Moving from 5 to 2 shifts
            // the items between them up by one, so it goes in at 6, right after the item that used
            // to precede the source.
            var placeholderItem = new NavBarItem("placeholder", sourceItem.Type, null, sourceItem.SectionViewModel);
            if (selectedIndex < destinationItemIndex)
            {
                sourceItem.SectionViewModel.Items.Insert(selectedIndex, placeholderItem);
            }
            else
            {
                sourceItem.SectionViewModel.Items.Insert(selectedIndex + 1, placeholderItem);
            }
            placeholderItem.HideContent = true;
            placeholderItem.Removing = true;
            // After half a second the placeholder is dropped and the item is reassigned to its new
            // section. SectionViewModel still points at the old section until then, which this
            // callback relies on to find and remove the placeholder.
            Application.Current.Dispatcher.DelayInvoke(TimeSpan.FromSeconds(0.5), () =>
            {
                sourceItem.SectionViewModel.Items.Remove(placeholderItem);
                sourceItem.Adding = false;
                sourceItem.SectionViewModel = destinationItem.SectionViewModel;
            }, DispatcherPriority.Normal);
        }

        #endregion

        /// <summary>
        /// Set true when entering a fitting and false on exit; SetProperty raises the change
        /// notification.
        /// </summary>
        public bool IsReorderingSupported
        {
            get { return isReorderingSupported; }
            set { SetProperty(ref isReorderingSupported, value, () => IsReorderingSupported); }
        }

        /// <summary>
        /// Raises a change on every assignment, even when the value is unchanged.
        /// </summary>
        public bool ShowReorderingInstructions
        {
            get
            {
                return showReorderingInstructions;
            }
            set
            {
                showReorderingInstructions = value;
                RaisePropertyChanged(() => ShowReorderingInstructions);
            }
        }

        /// <summary>
        /// Entering or leaving reordering runs StartReordering or StopReordering; assigning the
        /// current value does nothing, so neither one runs twice in a row.
        /// </summary>
        public bool IsReorderingActive
        {
            get { return isReorderingActive; }
            set
            {
                if (isReorderingActive == value)
                {
                    return;
                }

                isReorderingActive = value;
                if (isReorderingActive)
                {
                    StartReordering();
                }
                else
                {
                    StopReordering();
                }

                RaisePropertyChanged(() => IsReorderingActive);
            }
        }

        /// <summary>
        /// Switches the nav bar into editing. It allows several sections to be open at once and
        /// backs up the order, the hidden set and the visited flags so that Cancel can restore
        /// them. It also hides the sections that cannot be edited and opens the fitting and
        /// advanced sections. Get Started is hidden without a null check, so that section must
        /// exist.
        /// </summary>
        private void StartReordering()
        {
            ViewModel.AllowMultipleSelections = true;

            navBarOrderBackup = navBarOrder.ToList();
            navBarHiddenItemsBackup = navBarHiddenItems.ToList();

            NavBarSectionViewModel preFittingSectionViewModel;
            if (TryGetLatestNewsSectionViewModel(out var latestNewsSectionViewModel))
            {
                latestNewsSectionViewModel.IsHidden = true;
            }
            if (TryGetPreFittingSectionViewModel(out preFittingSectionViewModel))
            {
                preFittingSectionViewModel.IsHidden = true;
            }
            GetGetStartedSectionViewModel().IsHidden = true;

            // A fresh dictionary each time, because BackupVisitedItems uses Add and would reject a
            // type already present.
            visitedBackup = new Dictionary<NavBarItemType, bool>();
            BackupVisitedItems(GetFittingSectionViewModel(), visitedBackup);
            BackupVisitedItems(GetAdvancedSectionViewModel(), visitedBackup);

            foreach (var sectionViewModel in GetFittingAndAdvancedSectionViewModels())
            {
                sectionViewModel.Select();
                sectionViewModel.IsHidden = false;
            }
        }

        /// <summary>
        /// Reverses the visibility and selection-mode changes and reapplies the saved visited
        /// flags. It does not touch navBarOrder: Save and Cancel settle the order and rebuild the
        /// sections before setting IsReorderingActive to false, so the flags are reapplied by type
        /// onto the new items.
        /// </summary>
        private void StopReordering()
        {
            ViewModel.AllowMultipleSelections = false;

            NavBarSectionViewModel preFittingSectionViewModel;
            if (TryGetLatestNewsSectionViewModel(out var latestNewsSectionViewModel))
            {
                latestNewsSectionViewModel.IsHidden = false;
            }
            if (TryGetPreFittingSectionViewModel(out preFittingSectionViewModel))
            {
                preFittingSectionViewModel.IsHidden = false;
            }
            GetGetStartedSectionViewModel().IsHidden = false;

            RestoreVisitedItems(GetFittingSectionViewModel(), visitedBackup);
            RestoreVisitedItems(GetAdvancedSectionViewModel(), visitedBackup);
        }

        /// <summary>
        /// Records ShowAsVisited for each item type, skipping Undefined. A type may appear only
        /// once across the sections backed up into one dictionary, as Add throws on a duplicate
        /// key.
        /// </summary>
        private static void BackupVisitedItems(NavBarSectionViewModel sectionViewModel, IDictionary<NavBarItemType, bool> visited)
        {
            if (sectionViewModel == null || visited == null)
            {
                return;
            }
            foreach (var item in sectionViewModel.Items)
            {
                if (item.Type != NavBarItemType.Undefined)
                {
                    visited.Add(item.Type, item.ShowAsVisited);
                }
            }
        }

        /// <summary>
        /// Only items whose type was recorded are updated; a null or empty backup changes nothing.
        /// </summary>
        private static void RestoreVisitedItems(NavBarSectionViewModel sectionViewModel, IDictionary<NavBarItemType, bool> visitedBackup)
        {
            if (sectionViewModel == null || visitedBackup == null || !visitedBackup.Any())
            {
                return;
            }
            foreach (var item in sectionViewModel.Items)
            {
                if (visitedBackup.TryGetValue(item.Type, out var visited))
                {
                    item.ShowAsVisited = visited;
                }
            }
        }

        /// <summary>
        /// Commands are created on first access and cached; Reset's CanExecute is re-evaluated
        /// through FireResetCommandCanExecuteChanged whenever the order or the hidden set changes.
        /// </summary>
        public ICommand SaveNavBarCommand => saveNavBarCommand ?? (saveNavBarCommand = new DelegateCommand(obj => SaveNavBarItems()));
        public ICommand ResetNavBarCommand => resetNavBarCommand ?? (resetNavBarCommand = new DelegateCommand(obj => ResetNavBarItems(), obj => CanResetNavBarItems()));
        public ICommand CancelNavBarReorderingCommand => cancelNavBarReorderingCommand ?? (cancelNavBarReorderingCommand = new DelegateCommand(obj => CancelNavBarReordering()));
        public ICommand EditNavBarCommand => editNavBarCommand ?? (editNavBarCommand = new DelegateCommand(obj => EditNavBarItems()));

        /// <summary>
        /// Clears the left pane override, restores the order and hidden set captured at
        /// StartReordering, rebuilds the sections from them and leaves reordering mode; no
        /// preference is written. The backups are cleared after they are copied.
        /// </summary>
        private void CancelNavBarReordering()
        {
            if (Model != null)
            {
                Model.LeftPaneHideOverride = false;
            }
            navBarOrder = navBarOrderBackup.ToList();
            navBarHiddenItems = navBarHiddenItemsBackup.ToList();
            navBarOrderBackup.Clear();
            navBarHiddenItemsBackup.Clear();
            RebuildNavBar();
            IsReorderingActive = false;
            ShowReorderingInstructions = false;
            FireResetCommandCanExecuteChanged();
        }

        /// <summary>
        /// Applies the default order and unhides everything in memory only. Nothing is saved until
        /// SaveNavBarItems, and the backups are left intact so that Cancel still returns to the
        /// state before editing began.
        /// </summary>
        private void ResetNavBarItems()
        {
            navBarOrder = GetNavBarOrderDefault().ToList();
            navBarHiddenItems.Clear();
            RebuildNavBar();
            foreach (var sectionViewModel in GetFittingAndAdvancedSectionViewModels())
            {
                sectionViewModel.Select();
            }
        }

        private void FireResetCommandCanExecuteChanged()
        {
            ((DelegateCommandBase)ResetNavBarCommand).FireCanExecuteChanged();
        }

        /// <summary>
        /// Reset is available when the order differs from the current default or when any item is
        /// hidden. Example: the default order with one hidden item enables it; the default order
        /// with nothing hidden disables it.
        /// </summary>
        private bool CanResetNavBarItems()
        {
            return !IsCurrentOrderEqualToDefaultOrder() || navBarHiddenItems.Count > 0;
        }

        /// <summary>
        /// Compares element by element against the default for the current mode, which includes any
        /// UI configuration moves.
        /// </summary>
        private bool IsCurrentOrderEqualToDefaultOrder()
        {
            var defaultOrder = GetNavBarOrderDefault();
            if (navBarOrder.Count != defaultOrder.Count)
            {
                return false;
            }

            for (var i = 0; i < navBarOrder.Count; i++)
            {
                if (navBarOrder[i] != defaultOrder[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Rebuilds both editable sections and reselects the item for the screen being shown. If no
        /// visible item has that screen's type, IsGlobalAdjustment is selected instead. CurrentView
        /// must be an IFittingView.
        /// </summary>
        private void RebuildNavBar()
        {
            ConstructFittingSection();
            ConstructPostFittingSection();

            var currentViewType = (AppController.Instance.SessionController.FittingController.CurrentView as IFittingView).ViewType;
            if (!ReNavigateToType(currentViewType))
            {
                ReNavigateToType(FittingViewType.IsGlobalAdjustment);
            }
        }

        /// <summary>
        /// Selects, together with its section, every visible item whose view type equals type, and
        /// every child of a visible parent whose view type does; it does not stop at the first
        /// match. Child view types are cast to FittingViewType directly, so each child must have
        /// one.
        /// </summary>
        private bool ReNavigateToType(FittingViewType type)
        {
            var sectionsToConsider = GetFittingAndAdvancedSectionViewModels();
            var foundMatch = false;

            foreach (var section in sectionsToConsider)
            {
                foreach (var item in section.Items)
                {
                    if (item.ViewType != null && !item.IsHidden && (FittingViewType)item.ViewType == type)
                    {
                        section.IsSelected = true;
                        item.SetSelected(true);
                        foundMatch = true;
                    }
                    if (!item.IsHidden && item.ChildItems != null)
                    {
                        foreach (var subItem in item.ChildItems)
                        {
                            if ((FittingViewType)subItem.ViewType == type)
                            {
                                section.IsSelected = true;
                                subItem.SetSelected(true);
                                foundMatch = true;
                            }
                        }
                    }
                }
            }
            return foundMatch;
        }

        /// <summary>
        /// The fitting section comes first, then the advanced section when it exists; in lite mode
        /// it does not.
        /// </summary>
        private List<NavBarSectionViewModel> GetFittingAndAdvancedSectionViewModels()
        {
            var result = new List<NavBarSectionViewModel>
            {
                GetFittingSectionViewModel()
            };
            if (TryGetAdvancedSectionViewModel(out var advanced))
            {
                result.Add(advanced);
            }
            return result;
        }

        /// <summary>
        /// Entering edit mode sets the left pane hide override. With no incompatible windows open,
        /// reordering starts and the instructions are shown. Otherwise the user sees a numbered
        /// list, and reordering starts only on OK, without the instructions flag being set.
        /// </summary>
        private void EditNavBarItems()
        {
            if (Model != null)
            {
                Model.LeftPaneHideOverride = true;
            }

            if (CustomWindowModalStateManager.Instance.GetIncompatibleWindowCount() == 0)
            {
                IsReorderingActive = true;
                ShowReorderingInstructions = true;
            }
            else
            {
                var message = UITranslator.GetString(InspireStringKeys._NavBar_EnterReorderingModeMessage) + Environment.NewLine + Environment.NewLine;
                var bulletCount = 0;
                message += ++bulletCount + ".  " + UITranslator.GetString(InspireStringKeys._NavBar_Msg_QuickFit) + Environment.NewLine;
                message += ++bulletCount + ".  " + UITranslator.GetString(InspireStringKeys._NavBar_Msg_Simulate) + Environment.NewLine;
                message += ++bulletCount + ".  " + UITranslator.GetString(InspireStringKeys._NavBar_Msg_HASelection) + Environment.NewLine;
                message += ++bulletCount + ".  " + UITranslator.GetString(InspireStringKeys._NavBar_Msg_GlobalAdjustments) + Environment.NewLine;
                message += ++bulletCount + ".  " + UITranslator.GetString(InspireStringKeys._NavBar_Msg_FinalAdjustments) + Environment.NewLine;

                if (SimpleCustomWpfMessageBox.Show(message, UITranslator.GetString(InspireStringKeys._NavBar_EnterReorderingModeTitle), System.Windows.Forms.MessageBoxButtons.OKCancel, CustomMessageBoxIcon.None, automationID: "MessageBox_ReorderNavBar") == CustomMessageBoxResult.OK)
                {
                    IsReorderingActive = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds from the edited order and leaves reordering mode, then writes the order and the
        /// hidden set only where they differ from the backups taken when editing began. Both writes
        /// are queued without committing, and the single commit at the end saves them together.
        /// </summary>
        private void SaveNavBarItems()
        {
            if (Model != null)
            {
                Model.LeftPaneHideOverride = false;
            }
            RebuildNavBar();
            IsReorderingActive = false;
            ShowReorderingInstructions = false;

            var defaultOrder = GetNavBarOrderDefault();
            var defaultOrderPreference = GetNavBarOrderPreference();
            UpdateNavBarPreference(navBarOrderBackup, navBarOrder, defaultOrder, defaultOrderPreference, false);
            // The hidden set's default is empty, so showing every item again stores an empty
            // preference.
            var defaultHiddenOrder = new List<NavBarItemType>();
            UpdateNavBarPreference(navBarHiddenItemsBackup, navBarHiddenItems, defaultHiddenOrder, UserPreference.NavBarHiddenItems, false);
            UserPreferencesManagerProxy.Manager.CommitPendingUpdates(true);
        }

        /// <summary>
        /// Writes newTypes to a preference only if they differ from originalTypes. An order equal
        /// to defaultTypes is stored as an empty string, which GetNavBarItemTypesFromPreference
        /// reads back as an empty list and InitializeNavBarOrder then replaces with the current
        /// default. The change is committed at once unless commitChanges is false.
        /// </summary>
        private static void UpdateNavBarPreference(IList<NavBarItemType> originalTypes, IList<NavBarItemType> newTypes, IList<NavBarItemType> defaultTypes, UserPreference preference, bool commitChanges = true)
        {
            if (newTypes.SequenceEqual(originalTypes))
            {
                return;
            }

            var newPreference = string.Empty;
            if (!newTypes.SequenceEqual(defaultTypes))
            {
                newPreference = GetPreferenceFromNavBarItemTypes(newTypes);
            }
            UserPreferencesManagerProxy.Manager.SetPendingStringPreference(preference, newPreference);
            if (commitChanges)
            {
                UserPreferencesManagerProxy.Manager.CommitPendingUpdates(true);
            }
        }

        /// <summary>
        /// Full-mode default order. Marker types bracket the sections: the entries after
        /// FittingSection up to AdvancedSection form the fitting section, and those after
        /// AdvancedSection form the advanced one. GetNavBarOrderDefault rearranges this shared list
        /// in place for some UI configurations.
        /// </summary>
        private static List<NavBarItemType> DefaultNavBarOrder = new List<NavBarItemType>
        {
            NavBarItemType.FittingSection,
                NavBarItemType.QuickFit,
                NavBarItemType.FineTuning,
                NavBarItemType.FineTuningTablesView,
                NavBarItemType.UserControls,
                NavBarItemType.CrosBiCros,
                NavBarItemType.Band,
                NavBarItemType.Channel,
                NavBarItemType.Channel1,
                NavBarItemType.Channel2,
                NavBarItemType.Acclimatization,
                NavBarItemType.FeedbackCanceller,
                NavBarItemType.PatientTools,
                NavBarItemType.Compression,
                NavBarItemType.MaxOutput,
                NavBarItemType.FrequencyTranslation,
                NavBarItemType.EnvironmentManager,
                NavBarItemType.NoiseControl,
                NavBarItemType.Features,
                NavBarItemType.FeatureValidation,
                NavBarItemType.VolumeControl,
                NavBarItemType.Gain,
                NavBarItemType.Tinnitus,
                NavBarItemType.Memories,
                NavBarItemType.Accessories,
                NavBarItemType.Indicators,
                NavBarItemType.FittingSummary,
                NavBarItemType.DataLogging,
                NavBarItemType.FittingSectionPlaceholder,
            NavBarItemType.AdvancedSection,
                NavBarItemType.Audiometer,
                NavBarItemType.ExpertAssistant,
                NavBarItemType.HearingAidTest,
                NavBarItemType.SoundPoint,
                NavBarItemType.SpeechMapping,
                NavBarItemType.VerifyComfort,
                NavBarItemType.AdvancedSectionPlaceholder,
        };

        /// <summary>
        /// Lite-mode default order, with only the fitting section; since there is no
        /// AdvancedSection marker, the fitting slice runs to the end of the list.
        /// </summary>
        private static List<NavBarItemType> DefaultNavBarInspireLiteOrder = new List<NavBarItemType>
        {
            NavBarItemType.FittingSection,
                NavBarItemType.Audiometer,
                NavBarItemType.QuickFit,
                NavBarItemType.UserControls,
                NavBarItemType.CrosBiCros,
                NavBarItemType.FeedbackCanceller,
                NavBarItemType.PatientTools,
                NavBarItemType.Tinnitus,
                NavBarItemType.Accessories,
                NavBarItemType.Indicators,
                NavBarItemType.FittingSectionPlaceholder,
        };
    }
}
