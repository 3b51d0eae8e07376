/*
 * Builds the main page of a device guide report for an audiology fitting. It works from the fitted
 * instruments, the user control gestures held by a selection manager taken from the configuration
 * panel, and the wireless and slot-based accessory view models. On each activation SetActive
 * recomputes feature flags, level sections, the memory and manual alert texts and tables, and the
 * flags that decide what moves to a second page. Every level section follows the same path: a
 * Supports check, a Build method that filters right and left gestures,
 * BuildListOfGestureDescriptors to merge matching sides, and a strings method that picks one-side
 * or both-sides wording per gesture, with T2 and accessory text as fallbacks for some features.
 * The order of steps in SetActive matters because later flags read earlier results, and one static
 * remote flag is shared by every instance.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.Indicators;
using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable;
using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable.ColumnFactories;
using Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection;
using Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration;
using InspireStringEnums;
using Zenrovio.Inspire.Controls.General.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Text;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// NonShared gives every import its own instance. The static remote flag below is still shared
    /// by all of them.
    /// </summary>
    [Export, PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceGuideMainPageViewModel : DeviceGuidePageViewModel, IDeviceGuideMainPageViewModel
    {
        /// <summary>
        /// The configuration panel is the source of the user control functions that
        /// SelectionManager reads gestures from. Its IsActive flag is switched on in SetActive and
        /// off in SetInactive, so it follows this page's activation.
        /// </summary>
        private readonly ConfigurationPanelViewModel _configurationPanelViewModel;

        /// <summary>
        /// Backing field for the main indicator model. BuildIndicatorsControlViewModels fills it
        /// with one of several scheme-specific types, always through the property setter so that
        /// CanShowIndicators follows.
        /// </summary>
        private IndicatorSoundsControlViewModel _indicatorSoundsControlViewModel;
        /// <summary>
        /// Backing field for the separate volume-only indicator model. It is assigned only in the
        /// split case of BuildIndicatorsControlViewModels.
        /// </summary>
        private IndicatorSoundsControlViewModel _volumeIndicatorSoundsControlViewModel;

        /// <summary>
        /// Built once in the constructor and handed by reference to every section and text block,
        /// so they all bold the same memory and levels header strings.
        /// </summary>
        private IList<string> _textToBold;
        /// <summary>
        /// Supplies the CPED flag, the remote-enabled flag and Bluetooth accessory support. These
        /// feed the accessory support checks, the accessory texts and the remote control name.
        /// </summary>
        private readonly WirelessConfigurationAccessoriesViewModel _wirelessConfigurationAccessoriesViewModel;

        /// <summary>
        /// A paired slot-based remote counts as an enabled remote and is always treated as
        /// Advanced. It also selects its own remote control name.
        /// </summary>
        private readonly SlotBasedAccessoriesViewModel _slotBasedAccessoriesViewModel;
        /// <summary>
        /// Source of the composite indicators. BuildManualAlertSection searches them for a manual
        /// alert fall management indicator when it builds its table.
        /// </summary>
        private readonly IndicatorsViewModel _indicatorsViewModel;

        /// <summary>
        /// Backing field for the level sections. BuildLevelsSectionText clears and refills this
        /// same collection in place on each activation instead of replacing it.
        /// </summary>
        private ObservableCollection<DeviceGuideSubSectionViewModel> _levelSections;

        /// <summary>
        /// MEF calls this constructor and resolves each view model from the container. The
        /// constructor only stores them and computes the custom-style flag and bold list. Nothing
        /// based on gestures is built until SetActive.
        /// </summary>
        [ImportingConstructor]
        public DeviceGuideMainPageViewModel(
            IFittingViewModelContext context,
            ConfigurationPanelViewModel configurationPanelViewModel,
            WirelessConfigurationAccessoriesViewModel wirelessConfigurationAccessoriesViewModel,
            SlotBasedAccessoriesViewModel slotBasedAccessoriesViewModel,
            IndicatorsViewModel indicatorsViewModel) : base(context)
        {
            // Stored for the lifetime of this instance. Every later reference to the panel, the
            // accessories and the indicators goes through these fields.
            _configurationPanelViewModel = configurationPanelViewModel;
            _wirelessConfigurationAccessoriesViewModel = wirelessConfigurationAccessoriesViewModel;
            _slotBasedAccessoriesViewModel = slotBasedAccessoriesViewModel;
            _indicatorsViewModel = indicatorsViewModel;
            // Computed once at construction. Later changes to the instruments do not update it.
            IsCustomStyle = Instruments?.Any(i => i.Instrument?.Definition?.AudiologyInstrumentConfig.ProductType == ProductType.CustomDevice) ?? false;
            // Memory and levels headers are bold in every section text that shares this list.
            _textToBold = new List<string>
            {
                DeviceGuideTranslator.GetString(InspireStringKeys.SECTIONHEADER_VALIDATION_MEMORY_TEXT),
                DeviceGuideTranslator.GetString(InspireStringKeys.SECTIONHEADER_VALIDATION_LEVELS_TEXT)
            };
            // Starts as an empty collection, so LevelSectionAvailable, HasContentToDisplay and the
            // count checks in SetActive never see null, even before the first activation.
            LevelSections = new ObservableCollection<DeviceGuideSubSectionViewModel>();
        }

        /// <summary>
        /// Bound by the view to list the level sections in the order BuildLevelsSectionText adds
        /// them. Assigning a new collection raises a change notification. Clear and Add on the
        /// existing collection rely on the collection's own change events.
        /// </summary>
        public ObservableCollection<DeviceGuideSubSectionViewModel> LevelSections
        {
            get { return _levelSections; }
            set
            {
                _levelSections = value;
                RaisePropertyChanged(() => LevelSections);
            }
        }

        /// <summary>
        /// The remote-initiated flag shows the level block even when no sections were built.
        /// </summary>
        public bool LevelSectionAvailable => LevelSections.Any() || _showIndicatorsInitiatedFromRemote;

        /// <summary>
        /// Static, so setting it affects every instance and persists across activations.
        /// </summary>
        protected static bool _showIndicatorsInitiatedFromRemote;

        /// <summary>
        /// Called without an instance. The new value is read the next time SupportsVolume,
        /// SupportsAccessoryVolume or LevelSectionAvailable is evaluated. Flags that SetActive has
        /// already computed are not recalculated until the next activation.
        /// </summary>
        public static void SetShowIndicatorsInitiatedFromRemote(bool showIndicatorsInitiatedFromRemote)
        {
            _showIndicatorsInitiatedFromRemote = showIndicatorsInitiatedFromRemote;
        }

        /// <summary>
        /// Recomputes every flag, section and table of the page from the current instruments and
        /// gestures each time the page becomes active. Later steps read results of earlier ones, so
        /// reordering the calls changes the results, as the comments inside explain. base.SetActive
        /// runs last, once every property has its new value.
        /// </summary>
        protected override void SetActive()
        {
            // The configuration panel is activated together with this page and deactivated again
            // in SetInactive.
            _configurationPanelViewModel.IsActive = true;
            // Reset before the indicator view models are rebuilt. Only the
            // IndicatorSoundsControlViewModel setter turns it back on, and only when a non-null
            // model is assigned.
            CanShowIndicators = false;
            // Audiences whose name contains "Telriria" or "SyleVo" never get the TruLink
            // section. Otherwise one instrument with a TruLinkEnabled adjustment is enough, unless
            // its product family is Livio Lite.
            SupportsTruLink = !DeviceGuideTranslator.TargetAudience.Contains("Telriria") &&
                        !DeviceGuideTranslator.TargetAudience.Contains("SyleVo") &&
                        Instruments.Either((fi, side) => fi.Instrument != null
                            && fi.Instrument.Adjustments["TruLinkEnabled"] != null
                            && !fi.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsLivioLiteProductFamily());

            // _supportsThrive must be set before BuildNewLinkSectionStrings runs, because that
            // method picks its title and message keys from this flag. It can only be true when
            // SupportsTruLink is already true.
            _supportsThrive = SupportsTruLink &&
                              Instruments.Either((fi, side) => fi.Instrument != null && fi.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer2_4GHz());

            // When SupportsTruLink is false, neither TruLinkText, TruLinkHeaderText nor
            // RemoteProgrammingTokenAvailable is assigned in this activation, so each keeps the
            // value it last received.
            if (SupportsTruLink)
                TruLinkText = BuildNewLinkSectionStrings();

            // A missing CapSwitchSleepModeEnabled adjustment gives a null position, which compares
            // unequal to 1, so that side counts as having no sleep mode.
            HasSleepMode = Instruments.Either((fi, side) => ((IPositionAdjustment)fi.GetAdjustment("CapSwitchSleepModeEnabled"))?.Position == 1);

            // BuildLevelsSectionText and BuildIndicatorsControlViewModels call SupportsBalance,
            // which returns false unless IsCrosFitting is true, so this assignment has to come first.
            IsCrosFitting = Instruments.Either((fi, side) => fi.Instrument != null && fi.Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Off);
            // Clears and refills LevelSections. Its Supports checks read IsCrosFitting, set just
            // above, and the static remote flag.
            BuildLevelsSectionText();
            // Sets HasMemoriesAndCanChangeThem, MemoryText and MemoryTableViewModel. The memory
            // page-split rule below reads HasMemoriesAndCanChangeThem.
            BuildMemorySection();

            // Runs after CanShowIndicators was reset to false at the top of this method. Only an
            // assignment made here can turn it back on.
            BuildIndicatorsControlViewModels();

            // Every instrument seen from SupportedSide must have position 1. A null instrument or
            // a missing adjustment makes the whole result false.
            PhoneCallContextualUIEnabled = Instruments.ViewFrom(SupportedSide).All(fi => fi?.Instrument?.Adjustments["PhoneCallContextualUIEnabled"]?.Position == 1);
            // Sets IsManualAlertSupported and, when it is true, the manual alert text and table.
            // HasContentForSecondPage reads IsManualAlertSupported.
            BuildManualAlertSection();
            // Position 1 of LightningAdapterEnabled on either side sets the flag. A missing
            // adjustment gives a null position, which counts as false.
            IsLightningAdapterSupported = Instruments.Either((fi, side) => ((IPositionAdjustment)fi.GetAdjustment("LightningAdapterEnabled"))?.Position == 1);

            // Fall management counts as present when either a remote programming token was found
            // or automatic fall detection is on. RemoteProgrammingTokenAvailable is assigned only
            // inside BuildNewLinkSectionStrings, which runs only when SupportsTruLink is true.
            bool supportsFallManagement = RemoteProgrammingTokenAvailable || IsAutomaticFallDetectionEnabled;
            // This reads LevelSections, so BuildLevelsSectionText must run earlier in this method.
            // Moving that call below this line would size the page split on the previous
            // activation's sections.
            var moreThanTwoSections = LevelSections.Count > 2;
            // Phone call management moves to the second page only when all three conditions hold,
            // which is stricter than the memory section's two of three. For example, phone call
            // UI, fall management and three level sections move it, and removing any one of them
            // keeps it on the first page.
            ShouldPutManagePhoneCallsOnSecondPage = PhoneCallContextualUIEnabled && supportsFallManagement && moreThanTwoSections;

            // The memory section moves to the second page when at least two of three conditions
            // hold: fall management, more than two level sections, and contextual phone call UI.
            // For example, three level sections plus phone call UI moves it, while phone call UI
            // alone does not.
            ShouldPutMemorySectionOnSecondPage = HasMemoriesAndCanChangeThem &&
                                (supportsFallManagement && moreThanTwoSections ||
                                 supportsFallManagement && PhoneCallContextualUIEnabled ||
                                 moreThanTwoSections && PhoneCallContextualUIEnabled);
            // More than four level sections push the indicator and level block to the second page,
            // whatever the other flags are. Four sections stay on the first page.
            ShouldPutIndicatorLevelSectionOnSecondPage = LevelSections.Count > 4;
            // The base activation runs only after every property on this page has been recomputed.
            base.SetActive();
        }

        /// <summary>
        /// Deactivates the configuration panel. The flags, sections and tables computed in
        /// SetActive are left as they are until the next activation.
        /// </summary>
        protected override void SetInactive()
        {
            _configurationPanelViewModel.IsActive = false;
            base.SetInactive();
        }

        /// <summary>
        /// Returns the manager's gesture list for one side unchanged. Each caller filters it by
        /// function category itself.
        /// </summary>
        private IEnumerable<IGestureViewModel> GetGestures(Side side)
        {
            // Side.Both and Side.None fall through to the left gestures. A missing manager or
            // list becomes an empty sequence, so callers never see null.
            var gestures = side == Side.Right ? SelectionManager?.RightGestures : SelectionManager?.LeftGestures;
            return gestures ?? Enumerable.Empty<IGestureViewModel>();
        }

        /// <summary>
        /// Bound by the view. Assigning through this property instead of the field is what updates
        /// CanShowIndicators.
        /// </summary>
        public IndicatorSoundsControlViewModel IndicatorSoundsControlViewModel
        {
            get { return _indicatorSoundsControlViewModel; }
            set
            {
                SetProperty(ref _indicatorSoundsControlViewModel, value, () => IndicatorSoundsControlViewModel);
                // Tracks whether a model was assigned. Setting null hides the indicators.
                CanShowIndicators = value != null;
            }
        }

        /// <summary>
        /// Only BuildIndicatorsControlViewModels assigns this, and only when SplitIndicators is
        /// true, so that the volume indicators can be shown in their own block.
        /// </summary>
        public IndicatorSoundsControlViewModel VolumeOnlyIndicatorSoundsControlViewModel
        {
            get { return _volumeIndicatorSoundsControlViewModel; }
            set
            {
                SetProperty(ref _volumeIndicatorSoundsControlViewModel, value, () => VolumeOnlyIndicatorSoundsControlViewModel);
            }
        }

        /// <summary>
        /// Backing field for CanShowIndicators. It is written by SetActive and by the
        /// IndicatorSoundsControlViewModel setter.
        /// </summary>
        private bool _canShowIndicators;
        /// <summary>
        /// Reset to false at the start of SetActive and set to true when a non-null indicator model
        /// is assigned. HasContentToDisplay reads it.
        /// </summary>
        public bool CanShowIndicators
        {
            get { return _canShowIndicators; }
            set { SetProperty(ref _canShowIndicators, value, () => CanShowIndicators); }
        }

        /// <summary>
        /// Assigned only inside the ACC_Split branch of BuildIndicatorsControlViewModels. The other
        /// branches leave whatever value it already had.
        /// </summary>
        private bool _SplitIndicators;
        public bool SplitIndicators
        {
            get
            {
                return _SplitIndicators;
            }
            set
            {
                SetProperty(ref _SplitIndicators, value, () => SplitIndicators);
            }
        }

        /// <summary>
        /// Backing field for IsCustomStyle. Only the constructor sets it.
        /// </summary>
        private bool _isCustomOrInTheEar;
        /// <summary>
        /// Picks the custom hold wording in the accessory stream, voice assistant and tuning
        /// assistant texts. The setter is protected, so only this class or a subclass can change
        /// it.
        /// </summary>
        public bool IsCustomStyle
        {
            get { return _isCustomOrInTheEar; }
            protected set { _isCustomOrInTheEar = value; OnPropertyChanged("IsCustomStyle"); }
        }

        /// <summary>
        /// Cache for SelectionManager. Once a manager is found, this instance keeps using it and
        /// never looks it up again.
        /// </summary>
        private UserControlSelectionManager _selectionManager;

        /// <summary>
        /// Taken lazily from the first user control function and cached. While no function exists
        /// it stays null and the lookup is retried on every access.
        /// </summary>
        private UserControlSelectionManager SelectionManager
        {
            get
            {
                if (_selectionManager == null)
                {
                    // Only the first function's manager is used. An empty list gives null from
                    // FirstOrDefault and leaves the cache unset.
                    var func = _configurationPanelViewModel.UserControlFunctions.FirstOrDefault();
                    if (func != null)
                        _selectionManager = func.SelectionManager;
                }
                return _selectionManager;
            }
        }

        /// <summary>
        /// Returns true on the first of four reasons that applies, in the order below. For example,
        /// with no T2 and no accessories, a volume function offered and a right swipe assigned to
        /// volume control give true through the last check.
        /// </summary>
        private bool SupportsVolume()
        {
            // Any instrument with DTMF (T2) volume control enables the section, even without a
            // volume gesture.
            if (Instruments.Enumerate().Any(x => IsT2Enabled(x.Instrument)))
                return true;

            // CPED, or any enabled remote, counts for volume, as
            // DoEnabledAccessoriesSupportUserControlFunction decides.
            if (DoEnabledAccessoriesSupportUserControlFunction(UserControlCategory.Volume))
                return true;

            // A remote-initiated indicator display forces the volume section on regardless of
            // gestures.
            if (_showIndicatorsInitiatedFromRemote)
                return true;

            // Needs both a volume function offered by the selection manager and a volume gesture
            // actually assigned on at least one side. A null selection manager gives false.
            return SelectionManager?.Functions.Any(x => x.Category == UserControlCategory.Volume) == true &&
                   (GetGestures(Side.Right).Any(x => x.SelectedFunction.IsVolumeControl()) ||
                    GetGestures(Side.Left).Any(x => x.SelectedFunction.IsVolumeControl()));
        }

        /// <summary>
        /// Unlike SupportsVolume, this check has no accessory or remote flag path. Only T2 or
        /// gestures can enable tinnitus once a tinnitus memory exists.
        /// </summary>
        private bool SupportsTinnitus()
        {
            // Tinnitus text needs at least one memory set to tinnitus. T2 alone is not enough.
            if (!IsTinnitusEnabled(_LeftFI) && !IsTinnitusEnabled(_RightFI))
                return false;

            // Once some side has a tinnitus memory, T2 on any instrument is enough, even when no
            // tinnitus gesture is assigned.
            if (Instruments.Enumerate().Any(x => IsT2Enabled(x.Instrument)))
                return true;

            // Otherwise it needs a tinnitus function offered by the selection manager and a
            // tinnitus level gesture on some side. A null selection manager makes the result
            // false.
            return SelectionManager?.Functions.Any(x => x.Category == UserControlCategory.Tinnitus ) == true &&
                (GetGestures(Side.Right).Any(x => x.SelectedFunction.IsTinnitusLevelControl()) ||
                 GetGestures(Side.Left).Any(x => x.SelectedFunction.IsTinnitusLevelControl()));
        }

        /// <summary>
        /// Balance has no T2, accessory or remote path, so only gestures in a CROS or BiCROS
        /// fitting can enable it.
        /// </summary>
        private bool SupportsBalance()
        {
            // Balance is only described for CROS or BiCROS fittings.
            if (!IsCrosFitting)
                return false;

            // Even in a CROS fitting, both a balance function and an assigned balance gesture are
            // needed. A null selection manager gives false.
            return SelectionManager?.Functions.Any(x => x.Category == UserControlCategory.Balance) == true &&
                   (GetGestures(Side.Right).Any(x => x.SelectedFunction.IsBalanceControl()) ||
                    GetGestures(Side.Left).Any(x => x.SelectedFunction.IsBalanceControl()));
        }

        /// <summary>
        /// Same order as SupportsVolume but without the remote flag shortcut: T2 first, then
        /// accessory support for mute, then gestures.
        /// </summary>
        private bool SupportsMute()
        {
            if (Instruments.Enumerate().Any(x => IsT2Enabled(x.Instrument)))
                return true;
            // For mute, an enabled remote counts only when it is Advanced. CPED alone is enough.
            if (DoEnabledAccessoriesSupportUserControlFunction(UserControlCategory.Mute))
                return true;

            // The gesture test here is IsMuteToggle, applied to the gestures of both sides.
            return SelectionManager?.Functions.Any(x => x.Category == UserControlCategory.Mute) == true &&
                   (GetGestures(Side.Right).Any(x => x.SelectedFunction.IsMuteToggle()) ||
                    GetGestures(Side.Left).Any(x => x.SelectedFunction.IsMuteToggle()));
        }

        /// <summary>
        /// Decides which indicator model type to create, based on instrument features. Each
        /// indicator kind counts only when it is both supported as a control and enabled on the
        /// device for Side.Both. For example, an instrument with ACC_Split, bonk volume indicators
        /// and tinnitus indicators gets a scheme 1 main model plus a scheme 2 volume-only model.
        /// </summary>
        private void BuildIndicatorsControlViewModels()
        {
            var volumeIndicatorsEnabled = SupportsVolume() &&
                                          IndicatorSoundsControlViewModel.DeviceHasVolumeIndicatorsEnabled(Instruments, Side.Both);
            var tinnitusIndicatorsEnabled = SupportsTinnitus() &&
                                            IndicatorSoundsControlViewModel.DeviceHasTinnitusIndicatorsEnabled(Instruments, Side.Both);
            var balanceIndicatorsEnabled = SupportsBalance() &&
                                           IndicatorSoundsControlViewModel.DeviceHasBalanceIndicatorsEnabled(Instruments, Side.Both);
            var accessoryVolumeIndicatorsEnabled = SupportsAccessoryVolume() &&
                                                   IndicatorSoundsControlViewModel.DeviceHasAccessoryVolumeIndicatorsEnabled(Instruments, Side.Both);

            // With no indicator type enabled, nothing is built and CanShowIndicators keeps the
            // false set in SetActive.
            if (!(volumeIndicatorsEnabled || tinnitusIndicatorsEnabled || balanceIndicatorsEnabled || accessoryVolumeIndicatorsEnabled))
                return;

            // Split schemes apply only when some instrument supports ACC_Split and volume
            // indicators are actually enabled. Otherwise the separate volume and accessory check
            // below is tried next.
            if (Instruments.Either((instrument, side) => instrument?.Instrument?.Definition.SupportsAudiologyFeature(AudiologyFeature.ACC_Split) ?? false) &&  volumeIndicatorsEnabled)
            {
                // When neither clicks nor bonks are found, neither branch below assigns a model,
                // so CanShowIndicators stays false even though volume indicators are enabled.
                var hasClick = HasVolumeClicksIndicator();
                // Both styles are checked separately. With clicks on one side and bonks on the
                // other, both results are true and SplitIndicators becomes true.
                var hasBonk = HasVolumeBonksIndicator();
                // Splitting needs bonk indicators plus something else to show: clicks, tinnitus or
                // balance. Bonks alone use the single scheme-2 model below.
                SplitIndicators = hasBonk && (hasClick || tinnitusIndicatorsEnabled || balanceIndicatorsEnabled);

                // For example, bonks on and clicks, tinnitus and balance off give SplitIndicators
                // false and hasClick false, so the scheme 2 branch runs instead.
                if (SplitIndicators || hasClick)
                {
                    // This one model covers both the split case and clicks-only. Clicks are passed
                    // as its volume flag.
                    IndicatorSoundsControlViewModel = new IndicatorSoundsControlViewModelForNapaScheme1(Instruments, hasClick, tinnitusIndicatorsEnabled, balanceIndicatorsEnabled, accessoryVolumeIndicatorsEnabled);
                }
                else if (!SplitIndicators && !hasClick && hasBonk)
                {
                    // Reaching this branch means tinnitus and balance indicators are off, because
                    // with bonks either of them would have made SplitIndicators true. The fixed
                    // false arguments therefore agree with the computed flags.
                    IndicatorSoundsControlViewModel =
                        new IndicatorSoundsControlViewModelForNapaScheme2(Instruments, true, false, false);
                }

                if (SplitIndicators)
                {
                    // When split, the bonk-style volume indicators get their own volume-only model
                    // alongside the main one.
                    VolumeOnlyIndicatorSoundsControlViewModel = new IndicatorSoundsControlViewModelForNapaScheme2(Instruments,
                        true,
                        false,
                        false);
                }
            }
            else if (Instruments.Either((fi, side) => (fi.Instrument?.Definition?.SupportsAudiologyFeature(AudiologyFeature.SeparateVolumeAndAccessoryControl) ?? false)))
            {
                // Instruments with separate volume and accessory control use scheme 1, with all
                // four computed flags passed through unchanged.
                IndicatorSoundsControlViewModel = new IndicatorSoundsControlViewModelForNapaScheme1(Instruments,
                    volumeIndicatorsEnabled,
                    tinnitusIndicatorsEnabled,
                    balanceIndicatorsEnabled,
                    accessoryVolumeIndicatorsEnabled);

            }
            else
            {
                // The fallback model receives only the volume and tinnitus flags. The balance and
                // accessory volume results are not passed to it.
                IndicatorSoundsControlViewModel = new IndicatorSoundsControlViewModel(Instruments, volumeIndicatorsEnabled,
                               tinnitusIndicatorsEnabled);
            }
        }

        /// <summary>
        /// Unlike the Side.Both checks in BuildIndicatorsControlViewModels, this passes the side
        /// being examined, so a style counts only where that same side has volume indicators.
        /// </summary>
        private bool HasVolumeClicksIndicator()
        {
            // Position 0 of VolumeControlIndicatorStyle counts as clicks, and only on a side whose
            // volume indicators are enabled.
            return Instruments.Either((inst, side) => ((IPositionAdjustment)inst.GetAdjustment("VolumeControlIndicatorStyle"))?.Position == 0 && IndicatorSoundsControlViewModel.DeviceHasVolumeIndicatorsEnabled(Instruments, side));
        }

        /// <summary>
        /// True only where position 1 and enabled volume indicators are on the same side, so bonks
        /// on one side with indicators enabled only on the other give false.
        /// </summary>
        private bool HasVolumeBonksIndicator()
        {
            // Position 1 counts as bonks, under the same per-side enabled check.
            return Instruments.Either((inst, side) => ((IPositionAdjustment)inst.GetAdjustment("VolumeControlIndicatorStyle"))?.Position == 1 && IndicatorSoundsControlViewModel.DeviceHasVolumeIndicatorsEnabled(Instruments, side));
        }

        /// <summary>
        /// A feature is added only when its Supports check passes and its builder returns text, so
        /// a supported feature without describable text adds nothing. For example, a fitting with
        /// only volume and mute gestures ends with Volume and Mute, a count of two, so neither
        /// count-based page rule in SetActive applies.
        /// </summary>
        private void BuildLevelsSectionText()
        {
            // Cleared before rebuilding so repeated activations do not accumulate sections.
            LevelSections.Clear();

            // The order of these checks sets the printed order of sections, and the section counts
            // used for paging.
            if (SupportsVolume())
            {
                // Volume falls back to T2 and accessory text, so this section can appear without
                // any volume gesture.
                var volumeSection = BuildVolumeSection(DeviceGuideTranslator.GetString(InspireStringKeys.SECTIONHEADER_VALIDATION_VOLUME_TEXT));
                if (volumeSection != null)
                    LevelSections.Add(volumeSection);
            }

            if (SupportsTinnitus())
            {
                // Returns null when neither side has a tinnitus memory or no text results after
                // the side rules are applied.
                var tinnitusSection = BuildTinnitusSection(DeviceGuideTranslator.GetString(InspireStringKeys.SECTIONHEADER_VALIDATION_TINNITUS_TEXT));
                if (tinnitusSection != null)
                    LevelSections.Add(tinnitusSection);
            }

            if (SupportsBalance())
            {
                // Balance text comes from gestures only, so a null result means no balance gesture
                // had wording.
                var balanceSection = BuildBalanceSection(DeviceGuideTranslator.GetString(InspireStringKeys.SECTIONHEADER_VALIDATION_BALANCE_TEXT));
                if (balanceSection != null)
                    LevelSections.Add(balanceSection);
            }

            if (SupportsMute())
            {
                // Mute, like volume, falls back to T2 and accessory text when no gesture produces
                // wording.
                var muteSection = BuildMuteSection(DeviceGuideTranslator.GetString(InspireStringKeys.SECTIONHEADER_VALIDATION_MUTE_TEXT));
                if (muteSection != null)
                    LevelSections.Add(muteSection);
            }

            if (SupportsPowerOff())
            {
                // Power-off text is built from gestures whose function is exactly Power.
                var powerOffSection = BuildPowerOffSection(DeviceGuideTranslator.GetString(InspireStringKeys.SECTIONHEADER_VALIDATION_OFFACTION_TEXT));
                if (powerOffSection != null)
                    LevelSections.Add(powerOffSection);
            }

            if (SupportsAccessoryVolume())
            {
                // Built from gestures only. When SupportsAccessoryVolume is true only because of
                // the remote flag and no accessory volume gesture exists, the result is null and
                // no section is added.
                var volumeSection = BuildAccessoryVolumeSection(DeviceGuideTranslator.GetString(InspireStringKeys.SECTIONHEADER_VALIDATION_ACCESSORYVOLUME_TEXT));
                if (volumeSection != null)
                    LevelSections.Add(volumeSection);
            }

            if (SupportsAccessoryStreaming())
            {
                // Built from gestures whose function is exactly AccessoryStream.
                var streamSection = BuildAccessoryStreamSection(DeviceGuideTranslator.GetString(InspireStringKeys.SECTIONHEADER_VALIDATION_ACCESSORYSTREAM_TEXT));
                if (streamSection != null)
                    LevelSections.Add(streamSection);
            }

            if (SupportsPersonalVoiceAssistant())
            {
                // Only hold gestures produce voice assistant text, so other voice assistant
                // gestures yield a null section.
                var summarySection =
                    BuildPersonalVoiceAssistantSection(
                        DeviceGuideTranslator.GetString(InspireStringKeys.SECTIONHEADER_VALIDATION_PVA_TEXT));
                if (summarySection != null)
                    LevelSections.Add(summarySection);
            }
            if (SupportsTuningAssistant())
            {
                // The section header and the feature name inside the tuning assistant texts come
                // from the same translated key.
                var summarySection =
                    BuildTuningAssistantSection(
                        DeviceGuideTranslator.GetString(InspireStringKeys.SECTIONHEADER_VALIDATION_DYNAMICFINETUNING_TEXT));
                if (summarySection != null)
                    LevelSections.Add(summarySection);
            }
        }

        /// <summary>
        /// Reads the values from the last SetActive. Before any activation the boolean flags are
        /// false and LevelSections is empty, so the result is false.
        /// </summary>
        public bool HasContentToDisplay()
        {
            // Page one is worth printing if any of these features or sections is present.
            return IsCrosFitting || HasMemoriesAndCanChangeThem || CanShowIndicators || HasSleepMode || SupportsTruLink || LevelSections.Any() ||
                   IsLightningAdapterSupported;
        }

        public bool HasContentForSecondPage
        {
            get
            {
                // The second page is needed for manual alerts or any section moved off page one.
                return IsManualAlertSupported || ShouldPutMemorySectionOnSecondPage || ShouldPutIndicatorLevelSectionOnSecondPage || ShouldPutManagePhoneCallsOnSecondPage;
            }
        }

        /// <summary>
        /// Builds one descriptor per gesture, merging left and right into Side.Both where they
        /// match. Right gestures always come first, so the printed order is right or both, then
        /// left only.
        /// </summary>
        private IList<UserControlAttributes> BuildListOfGestureDescriptors(IEnumerable<IGestureViewModel> rightGestures,
            IEnumerable<IGestureViewModel> leftGestures)
        {
            // Output list in printed order: first every right gesture, whether merged or not, then
            // the unmatched left gestures.
            IList<UserControlAttributes> descriptors = new List<UserControlAttributes>();
            // Holds the right descriptors that were merged into Side.Both, so the left loop can
            // drop their counterparts.
            var binaurallyEqual = new List<UserControlAttributes>();
            // leftGestures is enumerated once per right gesture and once more below, so a deferred
            // query passed in is evaluated each time. For example, right single tap VolumeUp plus
            // right swipe VolumeDown against left single tap VolumeUp gives a Both tap and a Right
            // swipe. The left tap is dropped when AreGesturesEquivalent matches it to the merged
            // one.
            foreach (var gesture in rightGestures)
            {
                // A left gesture pairs with this right gesture when their functions match, or both
                // are sprinkler functions, and their gestures are similar, or both are rotations.
                // A pair becomes a single Side.Both descriptor.
                var leftHasSame = leftGestures.Any(x => (x.SelectedFunction == gesture.SelectedFunction || x.SelectedFunction.IsSprinkler() && gesture.SelectedFunction.IsSprinkler()) &&
                                                        (x.GestureType.IsGestureSimilar(gesture.GestureType) || x.GestureType.IsRotate() && gesture.GestureType.IsRotate()));
                var descriptor = new UserControlAttributes
                {
                    Side = leftHasSame ? Side.Both : Side.Right,
                    Function = gesture.SelectedFunction,
                    Gesture = gesture.GestureType
                };

                // Each right gesture yields exactly one descriptor, merged or not.
                descriptors.Add(descriptor);
                if (leftHasSame)
                    binaurallyEqual.Add(descriptor);
            }
            // Left gestures that matched nothing on the right are added with Side.Left. Empty
            // input on both sides gives an empty list.
            foreach (var gesture in leftGestures)
            {
                var descriptor = new UserControlAttributes
                {
                    Side = Side.Left,
                    Function = gesture.SelectedFunction,
                    Gesture = gesture.GestureType
                };

                // A left gesture that is equivalent to an already merged binaural descriptor is
                // dropped. This keeps the guide from printing the same instruction twice.
                if (!binaurallyEqual.Exists(x => x.AreGesturesEquivalent(descriptor)))
                    descriptors.Add(descriptor);
            }
            return descriptors;
        }

        /// <summary>
        /// Shared by every section and by the memory and manual alert texts. The two delegates
        /// supply the per-feature wording for one side and for both sides.
        /// </summary>
        private string BuildTextFromUserControlAttributes(IList<UserControlAttributes> descriptors, CreateStringsDelegate oneSideDelegate, CreateStringsDelegate binauralDelegate)
        {
            // Both-sides descriptors use the binaural wording and the rest use the one-side
            // wording. Gestures that a delegate has no text for return empty and are filtered out,
            // so unsupported gestures leave no blank paragraph.
            var paragraphs = descriptors.Select(d => d.Side == Side.Both ? binauralDelegate(d) : oneSideDelegate(d)).Where(d => !string.IsNullOrEmpty(d));
            // Entries are separated by a blank line. With one entry there is no separator, and
            // with none the result is an empty string.
            return string.Join(Environment.NewLine + Environment.NewLine, paragraphs);
        }

        /// <summary>
        /// Returns T2Text only when a present device has DTMF volume control at position 1.
        /// Otherwise it returns an empty string. newLine prefixes two line breaks.
        /// </summary>
        private string BuildT2Text(string T2Text, bool newLine)
        {
            var builder = new StringBuilder();
            // && binds tighter than ||, so this reads (right present and T2 on) or (left present
            // and T2 on).
            if (HasRightDevice && IsT2Enabled(_RightFI.Instrument) || HasLeftDevice && IsT2Enabled(_LeftFI.Instrument))
            {
                // newLine puts two line breaks ahead of the T2 text, so it reads as its own
                // paragraph after any earlier text.
                if (newLine)
                {
                    builder.AppendLine();
                    builder.AppendLine();
                }

                builder.Append(T2Text);
            }
            return builder.ToString();
        }

        /// <summary>
        /// A null instrument or a missing DTMFVolumeControlEnabled adjustment gives false. Only
        /// position 1 counts as enabled.
        /// </summary>
        private static bool IsT2Enabled(IAudiologyInstrument ai)
        {
            var t2Adjustment = ai?.Adjustments["DTMFVolumeControlEnabled"];
            return t2Adjustment != null && t2Adjustment.Position == 1;
        }

        /// <summary>
        /// Collects volume control gestures from both sides, merges matching ones, and turns them
        /// into a section. Returns null when neither gestures nor the fallbacks produce text.
        /// </summary>
        private DeviceGuideSubSectionViewModel BuildVolumeSection(string name)
        {
            var section = new DeviceGuideSubSectionViewModel
            {
                Section = LevelSectionType.Volume,
                Header = name
            };

            // These queries are deferred and run only when BuildListOfGestureDescriptors
            // enumerates them.
            var rightGestures = GetGestures(Side.Right).Where(x => x.SelectedFunction.IsVolumeControl());
            var leftGestures = GetGestures(Side.Left).Where(x => x.SelectedFunction.IsVolumeControl());
            var descriptors = BuildListOfGestureDescriptors(rightGestures, leftGestures);
            return BuildVolumeSectionStrings(section, descriptors);
        }

        /// <summary>
        /// Gesture text takes priority. T2 and accessory text appear only when no gesture produced
        /// any wording.
        /// </summary>
        private DeviceGuideSubSectionViewModel BuildVolumeSectionStrings(DeviceGuideSubSectionViewModel section, IList<UserControlAttributes> descriptors)
        {
            var builder = new StringBuilder();

            builder.Append(BuildTextFromUserControlAttributes(descriptors, CreateVolumeControlStringsForOneSide, CreateVolumeControlStringsForBinaurallyEqualSettings));
            if (builder.Length == 0)
            {
                // This runs only when the builder is empty, so the newLine argument is always
                // false here and no leading blank lines are added.
                builder.Append(BuildT2Text(DeviceGuideTranslator.GetString(InspireStringKeys.SECTIONHEADER_VALIDATION_T2_SETTINGMODE_TEXT), builder.Length > 0));
                // Accessory text is appended straight after any T2 text with no separator. It is
                // only reached when no gesture text was produced.
                builder.Append(BuildAccessoriesText(UserControlCategory.Volume));
            }

            // A null section is not added to LevelSections, so a volume capability with no
            // describable gesture, T2 or accessory text leaves no empty header.
            if (builder.Length == 0)
                return null;

            section.Text = builder.ToString();
            // Every section shares the single bold list built in the constructor.
            section.TextToBold = _textToBold;
            return section;
        }

        /// <summary>
        /// Picks a translated template by gesture, and for some gestures also by function, then
        /// fills in the lowercase side word. A gesture or function not listed leaves the message
        /// empty, and the caller drops it. For example, a left single tap with VolumeUp gives the
        /// volume-up tap template formatted with the left side word.
        /// </summary>
        private string CreateVolumeControlStringsForOneSide(UserControlAttributes controlAttributes)
        {
            var lowerCaseSideString = GetLowercaseSideString(controlAttributes.Side);
            string message = string.Empty;
            switch (controlAttributes.Gesture)
            {
                // Single tap wording depends on direction. A single tap with any other function
                // yields an empty message.
                case UserControlGesture.SingleTap:
                    if (controlAttributes.Function == UserControlFunction.VolumeDown ||
                        controlAttributes.Function == UserControlFunction.PreviousDtmfVolumeSetting)
                    {
                        message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TAPGESTUREVOLUMEDOWN_TEXT), lowerCaseSideString);
                    }
                    else if (controlAttributes.Function == UserControlFunction.SprinklerMode)
                    {
                        message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TOUCH_FREE_SPRINKLER_TEXT), lowerCaseSideString);
                    }
                    else if (controlAttributes.Function == UserControlFunction.VolumeUp)
                    {
                        message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TAPGESTUREVOLUMEUP_TEXT), lowerCaseSideString);
                    }
                    break;
                // The hold loop template takes no side argument and is used as it is.
                case UserControlGesture.HoldLoop:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_VOLUMEHOLD_TEXT);
                    break;
                case UserControlGesture.DoubleTap:
                case UserControlGesture.TaperedDoubleTap:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TAPGESTUREDOUBLETAP_TEXT), lowerCaseSideString);
                    break;
                // Swipe loop is described only for volume down or the previous DTMF setting. Other
                // functions give an empty message.
                case UserControlGesture.SwipeLooping:
                    if (controlAttributes.Function == UserControlFunction.VolumeDown || controlAttributes.Function == UserControlFunction.PreviousDtmfVolumeSetting)
                    {
                        message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_VOLUMESWIPE_TEXT), lowerCaseSideString);
                    }
                    break;
                // The swipe up stay template is used without a side argument.
                case UserControlGesture.SwipeUpStay:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_SWIPECHANGEVOLUME_TEXT);
                    break;
                case UserControlGesture.SwipeDownStay:
                case UserControlGesture.SwipeForwardStay:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_SWIPEACCVOLUME_TEXT), lowerCaseSideString);
                    break;
                case UserControlGesture.DoubleTapStay:
                case UserControlGesture.DoubleTapStayRandom:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_DOUBLETAPANDHOLD_TEXT), lowerCaseSideString);
                    break;
            }

            return message;
        }

        /// <summary>
        /// The same mapping for merged gestures, using both-sides templates that take no side
        /// argument. The exceptions are the switch functions, which get both side words in an order
        /// set by the function.
        /// </summary>
        private static string CreateVolumeControlStringsForBinaurallyEqualSettings(UserControlAttributes controlAttributes)
        {
            string message = string.Empty;

            switch (controlAttributes.Gesture)
            {
                case UserControlGesture.SingleTap:
                    switch (controlAttributes.Function)
                    {
                        case UserControlFunction.VolumeDown:
                        case UserControlFunction.PreviousDtmfVolumeSetting:
                            message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TAPGESTUREVOLUMEDOWNBOTH_TEXT);
                            break;
                        case UserControlFunction.VolumeUp:
                            message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TAPGESTUREVOLUMEUPBOTH_TEXT);
                            break;
                        case UserControlFunction.SprinklerMode:
                            message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TOUCH_FREE_SPRINKLER_BOTH_TEXT);
                            break;
                        // For example, VolumeUpRightDownLeft passes the right word then the left
                        // word into the switch template. VolumeUpLeftDownRight below passes them
                        // in the reverse order.
                        case UserControlFunction.VolumeUpRightDownLeft:
                            message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TAPGESTURESWITCH_TEXT), GetLowercaseSideString(Side.Right), GetLowercaseSideString(Side.Left));
                            break;
                        case UserControlFunction.VolumeUpLeftDownRight:
                            message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TAPGESTURESWITCH_TEXT), GetLowercaseSideString(Side.Left), GetLowercaseSideString(Side.Right));
                            break;
                    }
                    break;
                case UserControlGesture.DoubleTap:
                case UserControlGesture.TaperedDoubleTap:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_DOUBLETAP_BOTH_TEXT);
                    break;
                case UserControlGesture.HoldLoop:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_VOLUMEHOLD_TEXT);
                    break;
                case UserControlGesture.SwipeLooping:
                    switch (controlAttributes.Function)
                    {
                        case UserControlFunction.VolumeDown:
                        case UserControlFunction.PreviousDtmfVolumeSetting:
                            message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_VOLUMESWIPE_BOTH_TEXT);
                            break;
                        case UserControlFunction.VolumeUpRightDownLeft:
                            message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_3XGESTURE_BOTH_TEXT), GetLowercaseSideString(Side.Right), GetLowercaseSideString(Side.Left));
                            break;
                        case UserControlFunction.VolumeUpLeftDownRight:
                            message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_3XGESTURE_BOTH_TEXT), GetLowercaseSideString(Side.Left), GetLowercaseSideString(Side.Right));
                            break;
                    }
                    break;
                case UserControlGesture.SwipeDownStay:
                case UserControlGesture.SwipeForwardStay:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_SWIPEACCVOLUME_BOTH_TEXT);
                    break;
                case UserControlGesture.DoubleTapStay:
                case UserControlGesture.DoubleTapStayRandom:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_DOUBLETAPANDHOLD_BOTH_TEXT);
                    break;
                case UserControlGesture.SwipeUpStay:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_SWIPECHANGEVOLUME_TEXT);
                    break;
            }
            return message;
    }

        /// <summary>
        /// The fi argument is dereferenced directly, so it must not be null. Only its Instrument is
        /// allowed to be null.
        /// </summary>
        private bool IsTinnitusEnabled(FittingInstrument fi)
        {
            // An empty slot or a missing tinnitus feature counts as no tinnitus.
            if (fi.Instrument == null) return false;
            var tinnitusFeature = fi.Instrument.GetFeature<Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces.ITinnitusFeature>();
            return tinnitusFeature?.IsAnyMemorySetToTinnitus ?? false;
        }

        /// <summary>
        /// For example, with the left side having tinnitus, the right side none, and a right
        /// tinnitus gesture marked E2E, the right gestures are kept. Without E2E or an NFMI CROS
        /// fitting they are dropped, leaving only the left ones.
        /// </summary>
        private DeviceGuideSubSectionViewModel BuildTinnitusSection(string name)
        {
            var section = new DeviceGuideSubSectionViewModel
            {
                Section = LevelSectionType.Tinnitus,
                Header = name
            };
            bool rightHasTinnitus = IsTinnitusEnabled(_RightFI), leftHasTinnitus = IsTinnitusEnabled(_LeftFI);
            // Both sides lacking a tinnitus memory gives no section at all. SupportsTinnitus
            // checks the same thing first.
            if (!leftHasTinnitus && !rightHasTinnitus)
            {
                return null;
            }

            var rightGestures = GetGestures(Side.Right).Where(x => x.SelectedFunction.IsTinnitusLevelControl());
            // Materialized once because the sequence is enumerated several times: by Any here and
            // again when descriptors are built.
            var rightEnumerable = rightGestures as IGestureViewModel[] ?? rightGestures.ToArray();
            // Right tinnitus gestures are kept when the right side has tinnitus itself. They are
            // also kept when the left side has tinnitus and either a right gesture is end-to-end
            // or the fitting is an NFMI CROS, because the right control then drives the left
            // tinnitus. Otherwise the right side contributes nothing.
            var rightTinnitus =
                (rightEnumerable.Any(x => x.IsE2ESelected) || IsCrosFitting && IsNFMICrosDevice) && leftHasTinnitus
                    || rightHasTinnitus
                ? rightEnumerable
                : Enumerable.Empty<IGestureViewModel>();
            var leftGestures = GetGestures(Side.Left).Where(x => x.SelectedFunction.IsTinnitusLevelControl());
            var leftEnumerable = leftGestures as IGestureViewModel[] ?? leftGestures.ToArray();
            // Mirrors the right-side rule: left gestures count for a tinnitus-only right side when
            // end-to-end is selected or the fitting is an NFMI CROS.
            var leftTinnitus =
                (leftEnumerable.Any(x => x.IsE2ESelected) || IsCrosFitting && IsNFMICrosDevice) && rightHasTinnitus
                    || leftHasTinnitus
                ? leftEnumerable
                : Enumerable.Empty<IGestureViewModel>();

            var descriptors = BuildListOfGestureDescriptors(rightTinnitus, leftTinnitus);
            return BuildTinnitusSectionStrings(section, descriptors);
        }

        /// <summary>
        /// Tinnitus falls back only to T2 text. There is no CPED or remote wording for tinnitus.
        /// </summary>
        private DeviceGuideSubSectionViewModel BuildTinnitusSectionStrings(DeviceGuideSubSectionViewModel section, IList<UserControlAttributes> descriptors)
        {
            var builder = new StringBuilder();

            builder.Append(BuildTextFromUserControlAttributes(descriptors, CreateTinnitusControlStringsForOneSide, CreateTinnitusControlStringsForBinaurallyEqualSettings));
            if (builder.Length == 0)
            {
                builder.Append(BuildT2Text(DeviceGuideTranslator.GetString(InspireStringKeys.SECTIONHEADER_VALIDATION_T2_SETTINGMODE_TEXT_TINNITUS), builder.Length > 0));
            }

            if (builder.Length == 0)
                return null;

            section.Text = builder.ToString();
            section.TextToBold = _textToBold;
            return section;
        }

        /// <summary>
        /// On a single tap, NextTinnitusMemory uses the memory tap template, not the tinnitus-up
        /// one. The down and up functions name the side in their own templates.
        /// </summary>
        private string CreateTinnitusControlStringsForOneSide(UserControlAttributes controlAttributes)
        {
            var lowerCaseSideString = GetLowercaseSideString(controlAttributes.Side);
            string message = string.Empty;
            switch (controlAttributes.Gesture)
            {
                case UserControlGesture.SingleTap:
                    if (controlAttributes.Function == UserControlFunction.VolumeDownTinnitusOnly ||
                        controlAttributes.Function == UserControlFunction.PreviousDtmfTinnitusVolumeSetting)
                    {
                        message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TAPGESTURETINNITUSDOWN_TEXT), lowerCaseSideString);
                    }
                    else if (controlAttributes.Function == UserControlFunction.NextTinnitusMemory)
                    {
                        message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TAPGESTUREMEMORY_TEXT), lowerCaseSideString);
                    }
                    else if (controlAttributes.Function == UserControlFunction.VolumeUpTinnitusOnly)
                    {
                        message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TAPGESTURETINNITUSUP_TEXT), lowerCaseSideString);
                    }

                    break;
                case UserControlGesture.HoldLoop:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TINNITUSHOLD_TEXT);
                    break;
                case UserControlGesture.DoubleTap:
                case UserControlGesture.TaperedDoubleTap:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TONEDOUBLETAP_TEXT), lowerCaseSideString);
                    break;
                case UserControlGesture.SwipeLooping:
                    if (controlAttributes.Function == UserControlFunction.VolumeDownTinnitusOnly || controlAttributes.Function == UserControlFunction.PreviousDtmfTinnitusVolumeSetting)
                    {
                        message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TONESWIPE_TEXT), lowerCaseSideString);
                    }
                    break;
                case UserControlGesture.SwipeUpStay:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TONEONECLICK_TEXT), lowerCaseSideString);
                    break;
                case UserControlGesture.SwipeDownStay:
                case UserControlGesture.SwipeForwardStay:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TONEONECLICKACC_TEXT), lowerCaseSideString);
                    break;
                case UserControlGesture.DoubleTapStay:
                case UserControlGesture.DoubleTapStayRandom:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_DOUBLETAPANDTONEHOLD_TEXT), lowerCaseSideString);
                    break;
            }

            return message;
        }

        /// <summary>
        /// Here VolumeUpTinnitusOnly and NextTinnitusMemory share the both-sides up text, while the
        /// one-side wording tells them apart.
        /// </summary>
        private static string CreateTinnitusControlStringsForBinaurallyEqualSettings(UserControlAttributes controlAttributes)
        {
            string message = string.Empty;

            switch (controlAttributes.Gesture)
            {
                case UserControlGesture.SingleTap:
                    switch (controlAttributes.Function)
                    {
                        case UserControlFunction.VolumeDownTinnitusOnly:
                        case UserControlFunction.PreviousDtmfTinnitusVolumeSetting:
                            message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TAPGESTURETINNITUSDOWNBOTH_TEXT);
                            break;
                        case UserControlFunction.VolumeUpTinnitusOnly:
                        case UserControlFunction.NextTinnitusMemory:
                            message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TAPGESTURETINNITUSUPBOTH_TEXT);
                            break;
                        case UserControlFunction.TinnitusUpRightDownLeft:
                            message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TAPGESTURESWITCHTONES_TEXT), GetLowercaseSideString(Side.Right), GetLowercaseSideString(Side.Left));
                            break;
                        case UserControlFunction.TinnitusUpLeftDownRight:
                            message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TAPGESTURESWITCHTONES_TEXT), GetLowercaseSideString(Side.Left), GetLowercaseSideString(Side.Right));
                            break;
                    }
                    break;
                case UserControlGesture.DoubleTapStay:
                case UserControlGesture.DoubleTapStayRandom:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_DOUBLETAPANDSTAYTONES_BOTH_TEXT);
                    break;
                case UserControlGesture.SwipeUpStay:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TONEONECLICK_BOTH_TEXT);
                    break;
                case UserControlGesture.HoldLoop:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TINNITUSHOLD_TEXT);
                    break;
                case UserControlGesture.SwipeLooping:
                    switch (controlAttributes.Function)
                    {
                        case UserControlFunction.VolumeDownTinnitusOnly:
                        case UserControlFunction.PreviousDtmfTinnitusVolumeSetting:
                            message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TONESWIPE_BOTH_TEXT);
                            break;
                        case UserControlFunction.TinnitusUpRightDownLeft:
                            message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_3XGESTURE_TONES_TEXT), GetLowercaseSideString(Side.Right), GetLowercaseSideString(Side.Left));
                            break;
                        case UserControlFunction.TinnitusUpLeftDownRight:
                            message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_3XGESTURE_TONES_TEXT), GetLowercaseSideString(Side.Left), GetLowercaseSideString(Side.Right));
                            break;
                    }
                    break;
                case UserControlGesture.DoubleTap:
                case UserControlGesture.TaperedDoubleTap:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TONEDOUBLETAP_BOTH_TEXT);
                    break;
                case UserControlGesture.SwipeDownStay:
                case UserControlGesture.SwipeForwardStay:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TONEONECLICKACC_BOTH_TEXT);
                    break;
            }
            return message;
        }

        /// <summary>
        /// Same pattern as volume, filtered by IsBalanceControl on each side.
        /// </summary>
        private DeviceGuideSubSectionViewModel BuildBalanceSection(string name)
        {
            var section = new DeviceGuideSubSectionViewModel
            {
                Section = LevelSectionType.Balance,
                Header = name
            };

            var rightGestures = GetGestures(Side.Right).Where(x => x.SelectedFunction.IsBalanceControl());
            var leftGestures = GetGestures(Side.Left).Where(x => x.SelectedFunction.IsBalanceControl());
            var descriptors = BuildListOfGestureDescriptors(rightGestures, leftGestures);
            return BuildBalanceSectionStrings(section, descriptors);
        }

        /// <summary>
        /// There is no T2 or accessory fallback. Without gesture text the section is null and is
        /// left out.
        /// </summary>
        private DeviceGuideSubSectionViewModel BuildBalanceSectionStrings(DeviceGuideSubSectionViewModel section, IList<UserControlAttributes> descriptors)
        {
            var builder = new StringBuilder();

            builder.Append(BuildTextFromUserControlAttributes(descriptors, CreateBalanceControlStringsForOneSide, CreateBalanceControlStringsForBinaurallyEqualSettings));
            if (builder.Length == 0)
                return null;

            section.Text = builder.ToString();
            section.TextToBold = _textToBold;
            return section;
        }

        /// <summary>
        /// On a single tap, RaiseBalance uses a template without the side argument, while
        /// LowerBalance names the side.
        /// </summary>
        private string CreateBalanceControlStringsForOneSide(UserControlAttributes controlAttributes)
        {
            var lowerCaseSideString = GetLowercaseSideString(controlAttributes.Side);
            string message = string.Empty;
            switch (controlAttributes.Gesture)
            {
                case UserControlGesture.SingleTap:
                    if (controlAttributes.Function == UserControlFunction.LowerBalance)
                    {
                        message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TAPGESTUREBALANCEDOWN_TEXT), lowerCaseSideString);
                    }
                    else if (controlAttributes.Function == UserControlFunction.RaiseBalance)
                    {
                        message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TAPGESTUREBALANCEUP_TEXT);
                    }
                    break;
                case UserControlGesture.SwipeLooping:
                    if (controlAttributes.Function == UserControlFunction.LowerBalance)
                    {
                        message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_BALANCESWIPE_TEXT), lowerCaseSideString);
                    }
                    break;
                case UserControlGesture.DoubleTap:
                case UserControlGesture.TaperedDoubleTap:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_BALANCEDOUBLETAP_TEXT), lowerCaseSideString);
                    break;
                case UserControlGesture.SwipeDownStay:
                case UserControlGesture.SwipeForwardStay:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_BALANCEONECLICK_TEXT), lowerCaseSideString);
                    break;
                case UserControlGesture.DoubleTapStay:
                case UserControlGesture.DoubleTapStayRandom:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_BALANCEDOUBLETAPANDHOLD_TEXT), lowerCaseSideString);
                    break;
            }

            return message;
        }

        /// <summary>
        /// Every single tap maps to the same text whatever its function, and the swipe loop needs
        /// no function check either.
        /// </summary>
        private static string CreateBalanceControlStringsForBinaurallyEqualSettings(UserControlAttributes controlAttributes)
        {
            string message = string.Empty;

            switch (controlAttributes.Gesture)
            {
                case UserControlGesture.SingleTap:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_TAPGESTUREBALANCEUP_TEXT);
                    break;
                case UserControlGesture.DoubleTapStay:
                case UserControlGesture.DoubleTapStayRandom:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_BALANCEDOUBLETAPANDHOLD_BOTH_TEXT);
                    break;
                case UserControlGesture.SwipeDownStay:
                case UserControlGesture.SwipeForwardStay:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_BALANCEONECLICK_BOTH_TEXT);
                    break;
                case UserControlGesture.DoubleTap:
                case UserControlGesture.TaperedDoubleTap:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_BALANCEHOLD_BOTH_TEXT);
                    break;
                case UserControlGesture.SwipeLooping:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_BALANCESWIPE_BOTH_TEXT);
                    break;
            }
            return message;
        }

        /// <summary>
        /// Builds the mute section from gestures whose function is exactly Mute.
        /// </summary>
        private DeviceGuideSubSectionViewModel BuildMuteSection(string name)
        {
            var section = new DeviceGuideSubSectionViewModel
            {
                Section = LevelSectionType.Mute,
                Header = name
            };

            // The section filters on the Mute function exactly, whereas SupportsMute tests
            // IsMuteToggle.
            var rightGestures = GetGestures(Side.Right).Where(x => x.SelectedFunction == UserControlFunction.Mute);
            var leftGestures = GetGestures(Side.Left).Where(x => x.SelectedFunction == UserControlFunction.Mute);

            var descriptors = BuildListOfGestureDescriptors(rightGestures, leftGestures);
            return BuildMuteSectionStrings(section, descriptors);
        }

        /// <summary>
        /// Falls back first to T2 text and then to CPED or remote text, in the same order as
        /// volume.
        /// </summary>
        private DeviceGuideSubSectionViewModel BuildMuteSectionStrings(DeviceGuideSubSectionViewModel section, IList<UserControlAttributes> descriptors)
        {
            var builder = new StringBuilder();

            builder.Append(BuildTextFromUserControlAttributes(descriptors, CreateMuteControlStringsForOneSide, CreateMuteStringsForBinaurallyEqualSettings));
            if (builder.Length == 0)
            {
                builder.Append(BuildT2Text(DeviceGuideTranslator.GetString(InspireStringKeys.SECTIONHEADER_VALIDATION_T2_MUTE_TEXT), builder.Length > 0));
                builder.Append(BuildAccessoriesText(UserControlCategory.Mute));
            }

            if (builder.Length == 0)
                return null;

            section.Text = builder.ToString();
            section.TextToBold = _textToBold;
            return section;
        }

        /// <summary>
        /// SwipeUpStay and the tapered back-stay press share one text without a side. The other
        /// listed gestures name the side.
        /// </summary>
        private string CreateMuteControlStringsForOneSide(UserControlAttributes controlAttributes)
        {
            var lowerCaseSideString = GetLowercaseSideString(controlAttributes.Side);
            string message = string.Empty;
            switch (controlAttributes.Gesture)
            {
                case UserControlGesture.SwipeUpStay:
                case UserControlGesture.SwipeBackStayTaperedPress:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_MUTE_TAP_TEXT);
                    break;
                case UserControlGesture.SwipeLooping:
                case UserControlGesture.SwipeBackStay:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_MUTESWIPE_TEXT), lowerCaseSideString);
                    break;
                case UserControlGesture.SwipeDownStay:
                case UserControlGesture.SwipeForwardStay:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_MUTESWIPESTAY_TEXT), lowerCaseSideString);
                    break;
            }

            return message;
        }

        /// <summary>
        /// Uses both-sides templates. The shared tap text is the same one as in the one-side case.
        /// </summary>
        private string CreateMuteStringsForBinaurallyEqualSettings(UserControlAttributes controlAttributes)
        {
            string message = string.Empty;

            switch (controlAttributes.Gesture)
            {
                case UserControlGesture.SwipeUpStay:
                case UserControlGesture.SwipeBackStayTaperedPress:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_MUTE_TAP_TEXT);
                    break;
                case UserControlGesture.SwipeLooping:
                case UserControlGesture.SwipeBackStay:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_MUTESWIPE_BOTH_TEXT);
                    break;
                case UserControlGesture.SwipeDownStay:
                case UserControlGesture.SwipeForwardStay:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_MUTESWIPESTAY_BOTH_TEXT);
                    break;
            }

            return message;
        }

        /// <summary>
        /// Builds the power-off section from gestures whose function is exactly Power.
        /// </summary>
        private DeviceGuideSubSectionViewModel BuildPowerOffSection(string name)
        {
            var section = new DeviceGuideSubSectionViewModel
            {
                Section = LevelSectionType.PowerOff,
                Header = name
            };

            // The section filters on the Power function exactly, whereas SupportsPowerOff tests
            // IsPowerOff.
            var rightGestures = GetGestures(Side.Right).Where(x => x.SelectedFunction == UserControlFunction.Power);
            var leftGestures = GetGestures(Side.Left).Where(x => x.SelectedFunction == UserControlFunction.Power);

            var descriptors = BuildListOfGestureDescriptors(rightGestures, leftGestures);
            return BuildPowerOffSectionStrings(section, descriptors);
        }

        private DeviceGuideSubSectionViewModel BuildPowerOffSectionStrings(DeviceGuideSubSectionViewModel section, IList<UserControlAttributes> descriptors)
        {
            var builder = new StringBuilder();

            // The same builder serves both one-side and binaural entries, so power-off text never
            // names a side.
            builder.Append(BuildTextFromUserControlAttributes(descriptors, CreatePowerOffControlStrings, CreatePowerOffControlStrings));
            
            if (builder.Length == 0)
                return null;

            section.Text = builder.ToString();
            section.TextToBold = _textToBold;
            return section;
        }

        /// <summary>
        /// Each listed gesture gets a start phrase and an end phrase, both fetched from the
        /// translator.
        /// </summary>
        private string CreatePowerOffControlStrings(UserControlAttributes controlAttributes)
        {
            var beginningString = string.Empty;
            var endingString = string.Empty;
            switch (controlAttributes.Gesture)
            {
                case UserControlGesture.SwipeLooping:
                    beginningString = DeviceGuideTranslator.GetString(InspireStringKeys.POWER_OFF_SWIPE_LOOP_TEXT);
                    endingString = DeviceGuideTranslator.GetString(InspireStringKeys.POWER_OFF_SWIPE_LOOP_BOTH_TEXT);
                    break;
                case UserControlGesture.SwipeDownStay:
                case UserControlGesture.SwipeForwardStay:
                    beginningString = DeviceGuideTranslator.GetString(InspireStringKeys.POWER_OFF_HOLD_TEXT);
                    endingString = DeviceGuideTranslator.GetString(InspireStringKeys.POWER_OFF_HOLD_BOTH_TEXT);
                    break;
            }
            // The text is the gesture's start phrase followed by its end phrase, separated by one
            // space.
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", beginningString, endingString);
        }

        private bool SupportsPowerOff()
        {
            // Power off needs three things: the ACC_PowerOff feature on some instrument, a
            // power-off function offered, and a power-off gesture assigned.
            if (Instruments.Enumerate().Any(x => x.Instrument?.Has(AudiologyFeature.ACC_PowerOff) == true))
            {
                if (SelectionManager?.Functions.Any(x => x.Category == UserControlCategory.PowerOff) == true &&
                (GetGestures(Side.Right).Any(x => x.SelectedFunction.IsPowerOff()) ||
                    GetGestures(Side.Left).Any(x => x.SelectedFunction.IsPowerOff())))
                {
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Builds the streaming section from gestures whose function is exactly AccessoryStream.
        /// </summary>
        private DeviceGuideSubSectionViewModel BuildAccessoryStreamSection(string name)
        {
            var section = new DeviceGuideSubSectionViewModel
            {
                Section = LevelSectionType.AccessoryStream,
                Header = name
            };

            var rightGestures = GetGestures(Side.Right).Where(x => x.SelectedFunction == UserControlFunction.AccessoryStream);
            var leftGestures = GetGestures(Side.Left).Where(x => x.SelectedFunction == UserControlFunction.AccessoryStream);

            var descriptors = BuildListOfGestureDescriptors(rightGestures, leftGestures);
            return BuildAccessoryStreamSectionStrings(section, descriptors);
        }

        /// <summary>
        /// Streaming has no fallback text, so without gesture wording the section is null.
        /// </summary>
        private DeviceGuideSubSectionViewModel BuildAccessoryStreamSectionStrings(DeviceGuideSubSectionViewModel section, IList<UserControlAttributes> descriptors)
        {
            var builder = new StringBuilder();

            builder.Append(BuildTextFromUserControlAttributes(descriptors, CreateAccessoryStreamControlStringsForOneSide, CreateAccessoryStreamStringsForBinaurallyEqualSettings));
            if (builder.Length == 0)
                return null;

            section.Text = builder.ToString();
            section.TextToBold = _textToBold;
            return section;
        }

        /// <summary>
        /// Swipe and swipe-stay gestures name the side. Hold gestures pick custom or standard
        /// wording from IsCustomStyle.
        /// </summary>
        private string CreateAccessoryStreamControlStringsForOneSide(UserControlAttributes controlAttributes)
        {
            var lowerCaseSideString = GetLowercaseSideString(controlAttributes.Side);
            var message = string.Empty;

            switch (controlAttributes.Gesture)
            {
                case UserControlGesture.SwipeLooping:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_INPUTSWIPE_TEXT), lowerCaseSideString);
                    break;
                case UserControlGesture.SwipeDownStay:
                case UserControlGesture.SwipeForwardStay:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_INPUTHOLD_TEXT), lowerCaseSideString);
                    break;
                case UserControlGesture.HoldStay:
                case UserControlGesture.TaperedHoldStay:
                    // Custom-style devices use their own hold wording. IsCustomStyle is fixed in
                    // the constructor from the product type.
                    var commandId = IsCustomStyle ? InspireStringKeys.GENERICVALIDATION_Custom_INPUT_HOLD_RANDOM_TEXT : InspireStringKeys.GENERICVALIDATION_INPUT_HOLD_RANDOM_TEXT;
                    message = DeviceGuideTranslator.GetString(commandId);
                    // Formatting is skipped for an empty translation, so an untranslated key stays
                    // empty and gets filtered out.
                    if (!string.IsNullOrEmpty(message))
                        message = string.Format(CultureInfo.InvariantCulture, message, lowerCaseSideString);
                    break;
            }
            return message;
        }

        /// <summary>
        /// The hold text for both sides is not formatted, so it is used exactly as translated.
        /// </summary>
        private string CreateAccessoryStreamStringsForBinaurallyEqualSettings(UserControlAttributes controlAttributes)
        {
            var message = string.Empty;
            switch (controlAttributes.Gesture)
            {
                case UserControlGesture.SwipeLooping:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_INPUTSWIPE_BOTH_TEXT);
                    break;
                case UserControlGesture.SwipeDownStay:
                case UserControlGesture.SwipeForwardStay:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_INPUTHOLD_BOTH_TEXT);
                    break;
                case UserControlGesture.HoldStay:
                case UserControlGesture.TaperedHoldStay:
                    var commandId = IsCustomStyle ? InspireStringKeys.GENERICVALIDATION_Custom_INPUT_HOLD_RANDOM_BOTH_TEXT : InspireStringKeys.GENERICVALIDATION_INPUT_HOLD_RANDOM_BOTH_TEXT;
                    message = DeviceGuideTranslator.GetString(commandId);
                    break;
            }
            return message;
        }

        private bool SupportsAccessoryStreaming()
        {
            // Streaming text needs the ACC_AccessoryStreaming feature, the function offered, and a
            // streaming gesture assigned.
            if (Instruments.Enumerate().Any(x => x.Instrument?.Has(AudiologyFeature.AccessoryStreaming) == true))
            {
                if (SelectionManager?.Functions.Any(x => x.Category == UserControlCategory.AccessoryStream) == true &&
                (GetGestures(Side.Right).Any(x => x.SelectedFunction.IsAccessoryStream()) ||
                    GetGestures(Side.Left).Any(x => x.SelectedFunction.IsAccessoryStream())))
                {
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Builds the accessory volume section from gestures whose function passes
        /// IsAccessoryVolumeControl.
        /// </summary>
        private DeviceGuideSubSectionViewModel BuildAccessoryVolumeSection(string name)
        {
            var section = new DeviceGuideSubSectionViewModel
            {
                Section = LevelSectionType.AccessoryVolume,
                Header = name
            };

            var rightGestures = GetGestures(Side.Right).Where(x => x.SelectedFunction.IsAccessoryVolumeControl());
            var leftGestures = GetGestures(Side.Left).Where(x => x.SelectedFunction.IsAccessoryVolumeControl());

            var descriptors = BuildListOfGestureDescriptors(rightGestures, leftGestures);
            return BuildAccessoryVolumeSectionStrings(section, descriptors);
        }

        /// <summary>
        /// No fallback text. A null result keeps the section out of LevelSections.
        /// </summary>
        private DeviceGuideSubSectionViewModel BuildAccessoryVolumeSectionStrings(DeviceGuideSubSectionViewModel section, IList<UserControlAttributes> descriptors)
        {
            var builder = new StringBuilder();

            builder.Append(BuildTextFromUserControlAttributes(descriptors, CreateAccessoryVolumeControlStringsForOneSide, CreateAccessoryVolumeStringsForBinaurallyEqualSettings));
            if (builder.Length == 0)
                return null;

            section.Text = builder.ToString();
            section.TextToBold = _textToBold;
            return section;
        }

        /// <summary>
        /// Four gesture groups have wording. Any other gesture gives an empty message and is
        /// dropped.
        /// </summary>
        private string CreateAccessoryVolumeControlStringsForOneSide(UserControlAttributes controlAttributes)
        {
            var lowerCaseSideString = GetLowercaseSideString(controlAttributes.Side);
            string message = string.Empty;
            switch (controlAttributes.Gesture)
            {
                case UserControlGesture.SingleTap:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_ACC_TAP_TEXT), lowerCaseSideString);
                    break;
                case UserControlGesture.SwipeLooping:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_ACC_SWIPE_TEXT), lowerCaseSideString);
                    break;
                case UserControlGesture.DoubleTap:
                case UserControlGesture.TaperedDoubleTap:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_ACC_HOLD_TEXT), lowerCaseSideString);
                    break;
                case UserControlGesture.SwipeDownStay:
                case UserControlGesture.SwipeForwardStay:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_ACC_SWIPESTAY_TEXT), lowerCaseSideString);
                    break;
            }

            return message;
        }

        /// <summary>
        /// Uses both-sides templates without a side argument, one for each gesture group.
        /// </summary>
        private string CreateAccessoryVolumeStringsForBinaurallyEqualSettings(UserControlAttributes controlAttributes)
        {
            var message = string.Empty;
            switch (controlAttributes.Gesture)
            {
                case UserControlGesture.SingleTap:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_ACC_TAP_BOTH_TEXT);
                    break;
                case UserControlGesture.SwipeLooping:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_ACC_SWIPE_BOTH_TEXT);
                    break;
                case UserControlGesture.DoubleTap:
                case UserControlGesture.TaperedDoubleTap:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_ACC_HOLD_BOTH_TEXT);
                    break;
                case UserControlGesture.SwipeDownStay:
                case UserControlGesture.SwipeForwardStay:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_ACC_SWIPESTAY_BOTH_TEXT);
                    break;
            }

            return message;
        }

        /// <summary>
        /// Reports whether the accessory volume section and its indicators apply. Accessory
        /// streaming support on at least one instrument is always required.
        /// </summary>
        private bool SupportsAccessoryVolume()
        {
            //Accessory volume requires accessory streaming and accessory volume control
            var supportsAccessoryStreaming = Instruments.Enumerate().Any(x => x.Instrument?.Has(AudiologyFeature.AccessoryStreaming) == true);
            // Both side checks run even when streaming is unsupported, because nothing returns
            // before them.
            var rightHasAccessoryVolume = GetGestures(Side.Right).Any(gesture => gesture.SelectedFunction.IsAccessoryVolumeControl());
            var leftHasAccessoryVolume = GetGestures(Side.Left).Any(gesture => gesture.SelectedFunction.IsAccessoryVolumeControl());
            var hasAccessoryVolume = rightHasAccessoryVolume || leftHasAccessoryVolume;
            var supportsAccessoryVolume = SelectionManager?.Functions.Any(function => function.Category == UserControlCategory.AccessoryVolume) == true &&
                                          hasAccessoryVolume;
            // show is (streaming and volume) or the remote flag. Line 1194 then ANDs it with
            // streaming again, so the result is streaming AND (volume control OR remote flag). The
            // remote flag alone is never enough.
            var show = supportsAccessoryStreaming && supportsAccessoryVolume || _showIndicatorsInitiatedFromRemote;
            return supportsAccessoryStreaming && show;
        }

        /// <summary>
        /// The function must be offered first. The gestures for the individual sides of Side.Both
        /// are then concatenated and searched.
        /// </summary>
        private bool SupportsPersonalVoiceAssistant()
        {
            if (SelectionManager?.Functions.Any(function => function.Category == UserControlCategory.PersonalVoiceAssistant) == true)
            {
                // Checks right and left gestures together. Any single personal voice assistant
                // gesture is enough.
                return Side.Both.GetSingleSideIterator().SelectMany(GetGestures).Any(gesture => gesture.SelectedFunction.IsPersonalVoiceAssistant());
            }

            return false;
        }
        
        private DeviceGuideSubSectionViewModel BuildPersonalVoiceAssistantSection(string name)
        {
            var section = new DeviceGuideSubSectionViewModel
            {
                Section = LevelSectionType.PersonalVoiceAssistant,
                Header = name
            };

            // Local filter reused for both sides, so right and left apply the same test.
            IEnumerable<IGestureViewModel> GetGesturesForPersonalVoiceAssistant(Side side) => GetGestures(side).Where(gesture => gesture.SelectedFunction.IsPersonalVoiceAssistant());

            var descriptors = BuildListOfGestureDescriptors(GetGesturesForPersonalVoiceAssistant(Side.Right), GetGesturesForPersonalVoiceAssistant(Side.Left));
            return BuildPersonalVoiceAssistantSectionStrings(section, descriptors);
        }

        /// <summary>
        /// No fallback text. Without hold wording the section is null.
        /// </summary>
        private DeviceGuideSubSectionViewModel BuildPersonalVoiceAssistantSectionStrings(DeviceGuideSubSectionViewModel section, IList<UserControlAttributes> descriptors)
        {
            var builder = new StringBuilder();

            builder.Append(BuildTextFromUserControlAttributes(descriptors, CreatePersonalVoiceAssistantStringsForOneSide, CreatePersonalVoiceAssistantStringsForBinaurallyEqualSettings));
            if (builder.Length == 0)
                return null;

            section.Text = builder.ToString();
            section.TextToBold = _textToBold;
            return section;
        }

        /// <summary>
        /// Only hold gestures produce text. The side word is filled in only when the translation is
        /// not empty.
        /// </summary>
        private string CreatePersonalVoiceAssistantStringsForOneSide(UserControlAttributes userControlAttributes)
        {
            var lowerCaseSideString = GetLowercaseSideString(userControlAttributes.Side);
            var message = string.Empty;
            switch (userControlAttributes.Gesture)
            {
                case UserControlGesture.HoldStay:
                case UserControlGesture.TaperedHoldStay:
                    var holdCommandId = IsCustomStyle ? InspireStringKeys.GENERICVALIDATION_Custom_PVA_HOLD_TEXT : InspireStringKeys.GENERICVALIDATION_PVA_HOLD_TEXT;
                    message = DeviceGuideTranslator.GetString(holdCommandId);
                    if (!string.IsNullOrEmpty(message))
                        message = string.Format(CultureInfo.InvariantCulture, message, lowerCaseSideString);
                    break;
            }

            return message;
        }

        /// <summary>
        /// The both-sides hold text is used as translated, without formatting.
        /// </summary>
        private string CreatePersonalVoiceAssistantStringsForBinaurallyEqualSettings(UserControlAttributes userControlAttributes)
        {
            var message = string.Empty;
            switch (userControlAttributes.Gesture)
            {
                case UserControlGesture.HoldStay:
                case UserControlGesture.TaperedHoldStay:
                    var holdCommandId = IsCustomStyle ? InspireStringKeys.GENERICVALIDATION_Custom_PVA_HOLD_BOTH_TEXT : InspireStringKeys.GENERICVALIDATION_PVA_HOLD_BOTH_TEXT;
                    message = DeviceGuideTranslator.GetString(holdCommandId);
                    break;
            }

            return message;
        }

        /// <summary>
        /// Same shape as SupportsPersonalVoiceAssistant, with the tuning assistant category and
        /// test.
        /// </summary>
        private bool SupportsTuningAssistant()
        {
            if (SelectionManager?.Functions.Any(function => function.Category == UserControlCategory.TuningAssistant) == true)
            {
                // Same rule as the voice assistant: the function must be offered and at least one
                // side must have the gesture.
                return Side.Both.GetSingleSideIterator().SelectMany(GetGestures).Any(gesture => gesture.SelectedFunction.IsTuningAssistant());
            }

            return false;
        }

        /// <summary>
        /// Builds the tuning assistant section from gestures whose function passes
        /// IsTuningAssistant.
        /// </summary>
        private DeviceGuideSubSectionViewModel BuildTuningAssistantSection(string name)
        {
            var section = new DeviceGuideSubSectionViewModel
            {
                Section = LevelSectionType.TuningAssistant,
                Header = name
            };

            // Local filter reused for both sides.
            IEnumerable<IGestureViewModel> GetGesturesForTuningAssistant(Side side) => GetGestures(side).Where(gesture => gesture.SelectedFunction.IsTuningAssistant());

            var descriptors = BuildListOfGestureDescriptors(GetGesturesForTuningAssistant(Side.Right), GetGesturesForTuningAssistant(Side.Left));
            return BuildTuningAssistantSectionStrings(section, descriptors);
        }

        private DeviceGuideSubSectionViewModel BuildTuningAssistantSectionStrings(DeviceGuideSubSectionViewModel section, IList<UserControlAttributes> descriptors)
        {
            var builder = new StringBuilder();

            builder.Append(BuildTextFromUserControlAttributes(descriptors, CreateTuningAssistantStringsForOneSide, CreateTuningAssistantStringsForBinaurallyEqualSettings));
            if (builder.Length == 0)
                return null;

            section.Text = builder.ToString();
            section.TextToBold = _textToBold;
            return section;
        }

        /// <summary>
        /// The feature name inserted into every message comes from the same key that titles the
        /// section.
        /// </summary>
        private string CreateTuningAssistantStringsForOneSide(UserControlAttributes userControlAttributes)
        {
            var lowerCaseSideString = GetLowercaseSideString(userControlAttributes.Side);
            var featureName = DeviceGuideTranslator.GetString(InspireStringKeys.SECTIONHEADER_VALIDATION_DYNAMICFINETUNING_TEXT);
            var message = string.Empty;
            switch (userControlAttributes.Gesture)
            {
                case UserControlGesture.SingleTap:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_DYNAMICFINETUNING_SINGLETAP_TEXT), lowerCaseSideString, featureName);
                    break;
                case UserControlGesture.DoubleTap:
                case UserControlGesture.TaperedDoubleTap:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_DYNAMICFINETUNING_DOUBLETAP_TEXT), lowerCaseSideString, featureName);
                    break;
                case UserControlGesture.HoldStay:
                case UserControlGesture.TaperedHoldStay:
                    var commandId = IsCustomStyle ? InspireStringKeys.GENERICVALIDATION_Tuning_Assistant_Hold_TEXT : InspireStringKeys.GENERICVALIDATION_DYNAMICFINETUNING_HOLD_TEXT;
                    message = DeviceGuideTranslator.GetString(commandId);
                    if (!string.IsNullOrEmpty(message))
                    {
                        // In the hold text the feature name is argument 0 and the side is argument
                        // 1. The tap texts use the opposite order.
                        message = string.Format(CultureInfo.InvariantCulture, message, featureName,
                            lowerCaseSideString);
                    }
                    break;
            }

            return message;
        }

        /// <summary>
        /// Chooses a key per gesture first, then fetches and formats it in a single step below.
        /// </summary>
        private string CreateTuningAssistantStringsForBinaurallyEqualSettings(UserControlAttributes userControlAttributes)
        {
            var message = string.Empty;
            // Null means no listed gesture matched, which leaves the message empty.
            InspireStringKeys? commandId = null;
            
            switch (userControlAttributes.Gesture)
            {
                case UserControlGesture.SingleTap:
                    commandId = InspireStringKeys.GENERICVALIDATION_DYNAMICFINETUNING_SINGLETAP_BOTH_TEXT;
                    break;
                case UserControlGesture.DoubleTap:
                case UserControlGesture.TaperedDoubleTap:
                    commandId = InspireStringKeys.GENERICVALIDATION_DYNAMICFINETUNING_DOUBLETAP_BOTH_TEXT;
                    break;
                case UserControlGesture.HoldStay:
                case UserControlGesture.TaperedHoldStay:
                    commandId = IsCustomStyle ? InspireStringKeys.GENERICVALIDATION_Tuning_Assistant_Hold_BOTH_TEXT : InspireStringKeys.GENERICVALIDATION_DYNAMICFINETUNING_HOLD_BOTH_TEXT;
                    break;
            }

            // The message is fetched inside the condition. It is formatted with the feature name
            // only when a key was chosen and the translation is not empty. Any other gesture
            // returns an empty string.
            if ((commandId != null) && !string.IsNullOrEmpty(message = DeviceGuideTranslator.GetString(commandId.Value)))
            {
                message = string.Format(CultureInfo.InvariantCulture, message, DeviceGuideTranslator.GetString(InspireStringKeys.SECTIONHEADER_VALIDATION_DYNAMICFINETUNING_TEXT));
            }

            return message;
        }

        /// <summary>
        /// Backing field for IsManualAlertSupported.
        /// </summary>
        private bool _isManualAlertSupported;

        /// <summary>
        /// Recomputed by BuildManualAlertSection on each activation and read by
        /// HasContentForSecondPage.
        /// </summary>
        public bool IsManualAlertSupported
        {
            get { return _isManualAlertSupported; }
            set { _isManualAlertSupported = value; RaisePropertyChanged(() => IsManualAlertSupported); }
        }

        /// <summary>
        /// Only the swipe-down and swipe-forward stay gestures produce text, and that text names
        /// the side.
        /// </summary>
        private string CreateManualAlertStringsForOneSide(UserControlAttributes controlAttributes)
        {
            var lowerCaseSideString = GetLowercaseSideString(controlAttributes.Side);
            string message = string.Empty;
            switch (controlAttributes.Gesture)
            {
                case UserControlGesture.SwipeDownStay:
                case UserControlGesture.SwipeForwardStay:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_ACELEROMETER_TEXT), lowerCaseSideString);
                    break;
            }

            return message;
        }

        /// <summary>
        /// Both-sides wording for the same two gestures, without a side argument.
        /// </summary>
        private string CreateManualAlertStringsForBinaurallyEqualSettings(UserControlAttributes controlAttributes)
        {
            var message = string.Empty;
            switch (controlAttributes.Gesture)
            {
                case UserControlGesture.SwipeDownStay:
                case UserControlGesture.SwipeForwardStay:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_ACELEROMETER_BOTH_TEXT);
                    break;
            }

            return message;
        }

        /// <summary>
        /// Backing field for TruLinkText.
        /// </summary>
        private string _truLinkText;
        /// <summary>
        /// Composed by BuildNewLinkSectionStrings. Each paragraph ends with the newline that
        /// AppendLine adds.
        /// </summary>
        public string TruLinkText
        {
            get { return _truLinkText; }
            set { _truLinkText = value; RaisePropertyChanged(() => TruLinkText); }
        }

        /// <summary>
        /// _supportsThrive has no property, so the view cannot bind to it. It only chooses the
        /// title and message keys.
        /// </summary>
        private bool _supportsThrive;
        private bool _supportsTruLink;

        /// <summary>
        /// Assigned in SetActive. When true, it lets the TruLink text be built, which is also where
        /// the remote programming token is looked up.
        /// </summary>
        public bool SupportsTruLink
        {
            get { return _supportsTruLink; }
            set { _supportsTruLink = value; RaisePropertyChanged(() => SupportsTruLink); }
        }

        /// <summary>
        /// Set as a side effect of BuildNewLinkSectionStrings, never directly in SetActive.
        /// </summary>
        private string _truLinkHeaderText;
        public string TruLinkHeaderText
        {
            get { return _truLinkHeaderText; }
            set { _truLinkHeaderText = value; RaisePropertyChanged(() => TruLinkHeaderText); }
        }

        /// <summary>
        /// Read by SetActive as one of the two fall management conditions.
        /// </summary>
        private bool _remoteProgrammingTokenAvailable;
        public bool RemoteProgrammingTokenAvailable
        {
            get { return _remoteProgrammingTokenAvailable; }
            set { _remoteProgrammingTokenAvailable = value; RaisePropertyChanged(() => RemoteProgrammingTokenAvailable); }
        }

        /// <summary>
        /// Holds the token for the view. It is never placed into TruLinkText.
        /// </summary>
        private string _remoteProgrammingToken;
        public string RemoteProgrammingToken
        {
            get { return _remoteProgrammingToken; }
            set { _remoteProgrammingToken = value; RaisePropertyChanged(() => RemoteProgrammingToken); }
        }

        /// <summary>
        /// Sets the header first, then builds the body: the main message with the device name, an
        /// optional fall detection paragraph and an optional remote programming hint. For example,
        /// fall detection on and a token found give the message, a blank line, the fall paragraph,
        /// a blank line, and the hint.
        /// </summary>
        private string BuildNewLinkSectionStrings()
        {
            TruLinkHeaderText = DeviceGuideTranslator.GetString(_supportsThrive ? InspireStringKeys.VALIDATION_TRULINK_THRIVE_TITLE : InspireStringKeys.VALIDATION_TRULINK_TITLE);
            var builder = new StringBuilder();

            // CurrentCulture is used here, while the gesture texts format with InvariantCulture.
            builder.AppendLine(string.Format(CultureInfo.CurrentCulture, DeviceGuideTranslator.GetString(_supportsThrive ? InspireStringKeys.VALIDATION_TRULINK_THRIVE_LONG_MSG : InspireStringKeys.VALIDATION_TRULINK_LONG_MSG),
                GetTruLinkDeviceName()));

            // The fall detection paragraph goes after the main TruLink message, separated by a
            // blank line.
            if (IsAutomaticFallDetectionEnabled)
            {
                builder.AppendLine();
                builder.AppendLine(DeviceGuideTranslator.GetString(InspireStringKeys.VALIDATION_FALL_DETECTION_ENABLED_PARAGRAPH));
            }
            string remoteProgrammingToken;
            // The token is stored only when available, so RemoteProgrammingToken keeps any earlier
            // value otherwise.
            RemoteProgrammingTokenAvailable = IsRemoteProgrammingTokenAvailable(out remoteProgrammingToken);
            if (RemoteProgrammingTokenAvailable)
            {
                builder.AppendLine();
                // The hint is formatted with the translated REMOTE_PROGRAMMING_TEXT, not with the
                // token. The token goes only to RemoteProgrammingToken.
                builder.AppendLine(string.Format(CultureInfo.CurrentCulture, DeviceGuideTranslator.GetString(InspireStringKeys.HINT_REMOTE_PROGRAMMING_CODE_PARAGRAPH), DeviceGuideTranslator.GetString(InspireStringKeys.REMOTE_PROGRAMMING_TEXT)));
                RemoteProgrammingToken = remoteProgrammingToken;
            }
            return builder.ToString();
        }

        /// <summary>
        /// Evaluated on every read. A null instrument or a missing adjustment gives a null
        /// position, which counts as off.
        /// </summary>
        private bool IsAutomaticFallDetectionEnabled => Instruments.Either((fi, side) => ((IPositionAdjustment)fi.Instrument?.Adjustments["FallDetectionEnabled"])?.Position == 1);


        /// <summary>
        /// When both tokens are null or empty, the method returns false and the out value is
        /// whatever the right lookup produced.
        /// </summary>
        private bool IsRemoteProgrammingTokenAvailable(out string remoteProgrammingToken)
        {
            // The left token is preferred. The right one is used only when the left is null or
            // empty.
            remoteProgrammingToken = _LeftFI?.CloudInformation.RemoteProgrammingToken;
            if (string.IsNullOrEmpty(remoteProgrammingToken))
                remoteProgrammingToken = _RightFI?.CloudInformation.RemoteProgrammingToken;
            return !string.IsNullOrEmpty(remoteProgrammingToken);
        }

        private string GetTruLinkDeviceName()
        {
            // First throws if no instrument has a definition. Only the first defined instrument's
            // family picks the name.
            var productFamily = Instruments.Enumerate().First(fi => fi?.Instrument?.Definition != null).Instrument.Definition.AudiologyInstrumentConfig.ProductFamily;

            // The checks run in this order and the first match wins. Each group of families maps
            // to one translated product selection group string.
            if (productFamily.IsTapirProductFamily())
                return PCTranslator.GetString("PC_PFSPRODUCTSELECTIONGROUP_114");

            if (productFamily.IsUnauProductFamily() ||
                productFamily.IsUnicornProductFamily() ||
                productFamily.IsUrchinProductFamily() ||
                productFamily.IsUrialProductFamily() ||
                productFamily.IsUmbrellabirdProductFamily())
                return PCTranslator.GetString("PC_PFSPRODUCTSELECTIONGROUP_115");

            if (productFamily.IsWalleyeProductFamily())
                return PCTranslator.GetString("PC_PFSPRODUCTSELECTIONGROUP_125");

            if (productFamily.IsSlothPlusProductFamily() ||
                productFamily.IsSquirrelPlusProductFamily() ||
                productFamily.IsShrimpPlusProductFamily() ||
                productFamily.IsSharkPlusProductFamily() ||
                productFamily.IsTurtlePlusProductFamily() ||
                productFamily.IsTurkeyPlusProductFamily() ||
                productFamily.IsTigerPlusProductFamily() ||
                productFamily.IsToadPlusProductFamily())
            {
                return PCTranslator.GetString("PC_PFSPRODUCTSELECTIONGROUP_104");
            }

            if (productFamily.IsPandaProductFamily() ||
                productFamily.IsPythonProductFamily() ||
                productFamily.IsQueenPlusProductFamily() ||
                productFamily.IsQuokkaPlusProductFamily() ||
                productFamily.IsQuailPlusProductFamily() ||
                productFamily.IsRhinoPlusProductFamily() ||
                productFamily.IsRobinPlusProductFamily() ||
                productFamily.IsRaccoonPlusProductFamily() ||
                productFamily.IsRabbitPlusProductFamily() ||
                productFamily.IsTamarinPlusProductFamily() ||
                productFamily.IsTortoisePlusProductFamily() ||
                productFamily.IsTakinPlusProductFamily() ||
                productFamily.IsToucanPlusProductFamily())
            {
                return PCTranslator.GetString("PC_PFSPRODUCTSELECTIONGROUP_93");
            }

            if (productFamily.IsPigProductFamily() ||
                productFamily.IsQueenProductFamily() ||
                productFamily.IsQuokkaProductFamily() ||
                productFamily.IsQuailProductFamily() ||
                productFamily.IsRaccoonProductFamily() ||
                productFamily.IsRobinProductFamily() ||
                productFamily.IsRhinoProductFamily() ||
                productFamily.IsRabbitProductFamily() ||
                productFamily.IsTamarinProductFamily() ||
                productFamily.IsTortoiseProductFamily() ||
                productFamily.IsTakinProductFamily() ||
                productFamily.IsToucanProductFamily())
            {
                return PCTranslator.GetString("PC_PFSPRODUCTSELECTIONGROUP_92");
            }

            if (productFamily.IsNightHawkProductFamily())
                return PCTranslator.GetString("PC_PFSPRODUCTSELECTIONGROUP_88");

            if (productFamily.IsPelvitixMedBoneProductFamily())
                return PCTranslator.GetString("PC_PFSPRODUCTSELECTIONGROUP_86");

            if (productFamily.IsLionProductFamily())
                return PCTranslator.GetString("PC_PFSPRODUCTSELECTIONGROUP_76");

            if (productFamily.IsJaguarProductFamily() || productFamily.IsHydraProductFamily())
                return PCTranslator.GetString("PC_PFSPRODUCTSELECTIONGROUP_51");

            // Families not listed fall back to this literal, which is not translated.
            return "Unknown device";
        }

        /// <summary>
        /// Read by HasContentToDisplay.
        /// </summary>
        private bool _hasSleepMode;
        public bool HasSleepMode
        {
            get { return _hasSleepMode; }
            set { _hasSleepMode = value; RaisePropertyChanged(() => HasSleepMode); }
        }

        /// <summary>
        /// Read by HasContentToDisplay and, together with IsNFMICrosDevice, by the tinnitus side
        /// rule.
        /// </summary>
        private bool _isCrosFitting;
        public bool IsCrosFitting
        {
            get { return _isCrosFitting; }
            set { _isCrosFitting = value; RaisePropertyChanged(() => IsCrosFitting); }
        }

        /// <summary>
        /// Backing field for MemoryText.
        /// </summary>
        private Zenrovio.Inspire.Controls.General.WPF.DualStyleTextBlockViewModel _memoryText;
        private MemoryTable.GenericTableViewModel _memoryTableViewModel;

        /// <summary>
        /// Rebuilt on each activation, even when HasMemoriesAndCanChangeThem is false.
        /// </summary>
        public Zenrovio.Inspire.Controls.General.WPF.DualStyleTextBlockViewModel MemoryText
        {
            get { return _memoryText; }
            set { SetProperty(ref _memoryText, value, () => MemoryText); }
        }

        /// <summary>
        /// Computes whether memories can be changed, builds the memory text, and assembles the
        /// memory table columns. For example, a fitting that is neither CROS nor a qualifying 2.4
        /// GHz family gets three columns: memory, environment and indicator.
        /// </summary>
        private void BuildMemorySection()
        {
            // The descriptors are built once and used both for the changeability check and for the
            // text.
            var rightGestures = GetGestures(Side.Right).Where(x => x.SelectedFunction.IsMemoryChange());
            var leftGestures = GetGestures(Side.Left).Where(x => x.SelectedFunction.IsMemoryChange());
            var descriptors = BuildListOfGestureDescriptors(rightGestures, leftGestures);

            // Memory change is reachable through a memory gesture, T2 on an instrument, or a CPED
            // or Advanced remote accessory.
            var memoryIsRemote = descriptors.Any() || Instruments.Either((fi, side) => fi.Instrument != null
               && IsT2Enabled(fi.Instrument))
               || DoEnabledAccessoriesSupportUserControlFunction(UserControlCategory.Memory);
            // Memories count as changeable only if some control can change them and at least one
            // instrument has more than one enabled memory. A single enabled memory leaves the
            // section hidden.
            HasMemoriesAndCanChangeThem = memoryIsRemote && Instruments.Either((fi, side) => fi.Instrument != null
               && fi.Instrument.Memories.Count(m => m.Enabled) > 1);

            // Built whether or not memories can be changed.
            MemoryText = BuildMemorySectionStrings(descriptors);

            IList<MemoryTableColumnFactory> columnFactories = new List<MemoryTableColumnFactory>
            {
                new DeviceGuideMemoryColumnFactory(),
                new DeviceGuideEnvironmentColumnFactory(),
                new DeviceGuideIndictorColumnFactory()
            };

            // The TruLink column is added only for 2.4 GHz families other than Livio Lite. It
            // stays last because the CROS insert uses a fixed index.
            if (Instruments.Either((fi, side) => fi.Instrument != null &&
                                                 fi.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily.Is2_4GhzWirelessProductFamily()
                                                 && !fi.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsLivioLiteProductFamily()))
            {
                columnFactories.Add(new DeviceGuideTruLinkColumnFactory());
            }

            if (Instruments.Either((fi, side) => fi.Instrument != null && fi.Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Off))
            {
                // Index 2 places the CROS mode column after the memory and environment columns and
                // before the indicator column. For example, the result is memory, environment,
                // CROS, indicator, TruLink.
                columnFactories.Insert(2, new DeviceGuideCrosModeColumnFactory());
            }

            // A new table model replaces the previous one on each activation.
            MemoryTableViewModel = new GenericTableViewModel(Instruments, columnFactories);
        }

        public GenericTableViewModel MemoryTableViewModel
        {
            get { return _memoryTableViewModel; }
            set
            {
                _memoryTableViewModel = value;
                RaisePropertyChanged(() => MemoryTableViewModel);
            }
        }

        /// <summary>
        /// Controls ShouldPutMemorySectionOnSecondPage and counts toward HasContentToDisplay.
        /// </summary>
        private bool _hasMemoriesAndCanChangeThem;
        public bool HasMemoriesAndCanChangeThem
        {
            get { return _hasMemoriesAndCanChangeThem; }
            set { _hasMemoriesAndCanChangeThem = value; RaisePropertyChanged(() => HasMemoriesAndCanChangeThem); }
        }

        /// <summary>
        /// Computed in SetActive with the two-of-three rule.
        /// </summary>
        private bool _shouldPutMemorySectionOnSecondPage;
        public bool ShouldPutMemorySectionOnSecondPage
        {
            get { return _shouldPutMemorySectionOnSecondPage; }
            set { _shouldPutMemorySectionOnSecondPage = value; RaisePropertyChanged(() => ShouldPutMemorySectionOnSecondPage); }
        }

        /// <summary>
        /// Set in SetActive when there are more than four level sections.
        /// </summary>
        private bool _shouldPutIndicatorLevelOnSecondPage;
        public bool ShouldPutIndicatorLevelSectionOnSecondPage
        {
            get { return _shouldPutIndicatorLevelOnSecondPage; }
            set { _shouldPutIndicatorLevelOnSecondPage = value; RaisePropertyChanged(() => ShouldPutIndicatorLevelSectionOnSecondPage); }
        }

        /// <summary>
        /// Set in SetActive only when all three phone call conditions hold.
        /// </summary>
        private bool _shouldPutManagePhoneCallsOnSecondPage;
        public bool ShouldPutManagePhoneCallsOnSecondPage
        {
            get { return _shouldPutManagePhoneCallsOnSecondPage; }
            set { _shouldPutManagePhoneCallsOnSecondPage = value; RaisePropertyChanged("ShouldPutManagePhoneCallsOnSecondPage"); }
        }

        /// <summary>
        /// The text is gesture wording, or else T2 text followed by accessory text, with the
        /// automatic memory text always appended last.
        /// </summary>
        private Zenrovio.Inspire.Controls.General.WPF.DualStyleTextBlockViewModel BuildMemorySectionStrings(IList<UserControlAttributes> descriptors)
        {
            var builder = new StringBuilder();

            builder.Append(BuildTextFromUserControlAttributes(descriptors, CreateMemoryStringsForOneSide, CreateMemoryStringsForBinaurallyEqualSettings));
            if (builder.Length == 0)
            {
                builder.Append(BuildT2Text(DeviceGuideTranslator.GetString(InspireStringKeys.SECTIONHEADER_VALIDATION_T2_MEMORYMODE_TEXT), builder.Length > 0));
                builder.Append(BuildAccessoriesText(UserControlCategory.Memory));
            }

            // Automatic-memory text is added even when no gesture text exists. It gets a line
            // break only when something precedes it.
            builder.Append(CreateAutoPhoneAutoCoilText(builder.Length > 0));

            return new Zenrovio.Inspire.Controls.General.WPF.DualStyleTextBlockViewModel(builder.ToString(), _textToBold);
        }

        /// <summary>
        /// For example, when only the left instrument has a memory with an automatic environment
        /// and it is not a Both CROS device, side is Left and the side template gets the left side
        /// word.
        /// </summary>
        private string CreateAutoPhoneAutoCoilText(bool newLine)
        {
            var result = new StringBuilder();

            // Sides whose memories include an automatic environment count, except for a device
            // whose CrosBiCrosDeviceType is Both.
            Zenrovio.Hia.Audiology.Side side = Instruments.GetTrueSide((fi, instrumentSide) =>
                fi.Instrument?.Memories?.Any(m =>
                    m.MemoryEnvironment.IsAutomaticMemoryEnvironment()) == true &&
                fi.Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Both);

            // Neither adds no text. Both uses the shared wording. A single side names that side.
            if (side != Side.None)
            {
                if (newLine)
                {
                    // Only one line break here, unlike the two that BuildT2Text adds.
                    result.AppendLine();
                }

                if (side == Side.Both)
                {
                    result.Append(DeviceGuideTranslator.GetString(InspireStringKeys.VALIDATION_AUTOATMICMEMORYSWITCHING_TEXT));
                }
                else
                {
                    result.AppendFormat(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.VALIDATION_AUTOATMICOMEMORYSWITCHING_SIDE_TEXT),
                        GetLowercaseSideString(side));
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Joins up to three items with translated compound templates. For example, two items a and
        /// b go into the duo template as arguments 0 and 1.
        /// </summary>
        private string GetFormattedStringFromListOfItems(List<string> strings)
        {
            switch (strings.Count)
            {
                case 0: return string.Empty;
                case 1: return strings[0];
                case 2: return string.Format(CultureInfo.CurrentCulture,
                                DeviceGuideTranslator.GetString(InspireStringKeys.TEM_COMPOUND_DUO), strings[0], strings[1]);
                case 3: return string.Format(CultureInfo.CurrentCulture, DeviceGuideTranslator.GetString(InspireStringKeys.TEM_COMPOUND_TREBLE), strings[0], strings[1], strings[2]);
                // Only zero to three items are supported. Four or more throws.
                default: throw new ArgumentException("GetFormattedStringFromListOfItems passed a list of 4 or more items but it only handles 3");
            }
        }

        /// <summary>
        /// The hold loop template takes no side argument. The other listed gestures name the side.
        /// </summary>
        private string CreateMemoryStringsForOneSide(UserControlAttributes controlAttributes)
        {
            var lowerCaseSideString = GetLowercaseSideString(controlAttributes.Side);
            string message = string.Empty;
            switch (controlAttributes.Gesture)
            {
                case UserControlGesture.HoldLoop:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_MEMORYHOLD_TEXT);
                    break;
                case UserControlGesture.SingleTap:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_MEMORYTAP_TEXT), lowerCaseSideString);
                    break;
                case UserControlGesture.DoubleTap:
                case UserControlGesture.TaperedDoubleTap:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_MEMORY_DOUBLETAP_TEXT), lowerCaseSideString);
                    break;
                case UserControlGesture.SwipeLooping:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_MEMORYSWIPE_TEXT), lowerCaseSideString);
                    break;
                case UserControlGesture.SwipeDownStay:
                case UserControlGesture.SwipeForwardStay:
                    message = string.Format(CultureInfo.InvariantCulture, DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_MEMORYSWIPESTAY_TEXT), lowerCaseSideString);
                    break;
            }
            return message;
        }

        /// <summary>
        /// Both-sides memory wording. Hold loop reuses the one-side hold text.
        /// </summary>
        private static string CreateMemoryStringsForBinaurallyEqualSettings(UserControlAttributes controlAttributes)
        {
            string message = string.Empty;

            switch (controlAttributes.Gesture)
            {
                case UserControlGesture.HoldLoop:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_MEMORYHOLD_TEXT);
                    break;
                case UserControlGesture.SingleTap:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_EQUALSETTINGS_TAP_MEM_SWITCH_TEXT);
                    break;
                case UserControlGesture.DoubleTap:
                case UserControlGesture.TaperedDoubleTap:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_EQUALSETTINGS_TAP_MEM_SWITCH_HOLD_TEXT);
                    break;
                case UserControlGesture.SwipeLooping:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_EQUALSETTINGS_SWIPE_MEM_SWITCH_TEXT);
                    break;
                case UserControlGesture.SwipeDownStay:
                case UserControlGesture.SwipeForwardStay:
                    message = DeviceGuideTranslator.GetString(InspireStringKeys.GENERICVALIDATION_EQUALSETTINGS_SWIPESTAY_MEM_SWITCH_TEXT);
                    break;
            }
            return message;
        }

        /// <summary>
        /// For example, with CPED enabled and a non-Advanced remote enabled, category Memory keeps
        /// the CPED memory text, because the remote case replaces it only when the remote is
        /// Advanced.
        /// </summary>
        private string BuildAccessoriesText(UserControlCategory category)
        {
            string message = string.Empty;
            // Each category has its own key. Any other category leaves the message empty.
            if (_wirelessConfigurationAccessoriesViewModel.IsCPEDEnabled)
            {
                switch (category)
                {
                    case UserControlCategory.Volume:
                        message = DeviceGuideTranslator.GetString(InspireStringKeys.SECTION_2D_VOLUME_ACCESSORY_TEXT);
                        break;
                    case UserControlCategory.Memory:
                        message = DeviceGuideTranslator.GetString(InspireStringKeys.SECTION_2D_MEMORY_ACCESSORY_TEXT);
                        break;
                    case UserControlCategory.Mute:
                        message = DeviceGuideTranslator.GetString(InspireStringKeys.SECTION_2D_MUTE_ACCESSORY_TEXT);
                        break;
                }
            }

            // When a remote is enabled, its text replaces any CPED text already chosen for volume.
            // For memory and mute the CPED text is replaced only when the remote is Advanced.
            if (IsAnyRemoteControlEnabled)
            {
                // The remote type and name are fetched for every category, including those that do
                // not use them.
                WirelessRemoteType remoteType = GetRemoteType();
                var remoteControlName = GetRemoteControlName();

                switch (category)
                {
                    case UserControlCategory.Volume:
                        message = string.Format(CultureInfo.CurrentCulture,
                            DeviceGuideTranslator.GetString(InspireStringKeys.SECTION_2D_VOLUME_REMOTE_TEXT), remoteControlName);
                        break;
                    case UserControlCategory.Memory:
                        if (remoteType == WirelessRemoteType.Advanced)
                        {
                            message = string.Format(CultureInfo.CurrentCulture,
                                DeviceGuideTranslator.GetString(InspireStringKeys.SECTION_2D_MEMORY_REMOTE_TEXT), remoteControlName);
                        }
                        break;
                    case UserControlCategory.Mute:
                        if (remoteType == WirelessRemoteType.Advanced)
                        {
                            message = string.Format(CultureInfo.CurrentCulture,
                                DeviceGuideTranslator.GetString(InspireStringKeys.SECTION_2D_MUTE_REMOTE_TEXT), remoteControlName);
                        }
                        break;
                }
            }
            return message;
        }

        /// <summary>
        /// Chooses between three translated names: the slot-based remote, a plain wireless remote
        /// when Bluetooth accessories are not supported, or the advanced one otherwise.
        /// </summary>
        private string GetRemoteControlName()
        {
            // A paired slot-based remote takes precedence over the Bluetooth capability check when
            // choosing the name.
            if (_slotBasedAccessoriesViewModel.IsRemoteControlPaired)
                return DeviceGuideTranslator.GetString(InspireStringKeys.TEXT_ACCESSORIES_WIRELESSREMOTE_NAME);
            if (!_wirelessConfigurationAccessoriesViewModel.BluetoothAccessoriesSupported)
                return DeviceGuideTranslator.GetString(InspireStringKeys.STR_WIRELESSREMOTE);

            return DeviceGuideTranslator.GetString(InspireStringKeys.STR_WIRELESSREMOTEADVANCED);
        }

        /// <summary>
        /// For example, a paired slot-based remote gives Advanced. Otherwise the instrument's
        /// FittingMDA must implement IFittingMdaV2 for its WirelessRemoteType to be used, and any
        /// other MDA gives None.
        /// </summary>
        private WirelessRemoteType GetRemoteType()
        {
            IAudiologyInstrument ai;
            // No audiology instrument means no remote type, which blocks memory and mute remote
            // text.
            if (!TryGetAnAudiologyInstrument(out ai))
            {
                return WirelessRemoteType.None;
            }

            // A paired slot-based remote always counts as Advanced, before the instrument's MDA is
            // consulted.
            if (_slotBasedAccessoriesViewModel.IsRemoteControlPaired)
                return WirelessRemoteType.Advanced;

            // The as cast gives null when the MDA does not implement IFittingMdaV2.
            IFittingMdaV2 wirelessNetworking = ai.FittingMDA as IFittingMdaV2;

            if (wirelessNetworking == null)
                return WirelessRemoteType.None;

            return wirelessNetworking.WirelessRemoteType;
        }

        /// <summary>
        /// With CPED enabled, all three categories answer true without the remote being checked.
        /// </summary>
        private bool DoEnabledAccessoriesSupportUserControlFunction(UserControlCategory category)
        {
            var cpedEnabled = _wirelessConfigurationAccessoriesViewModel.IsCPEDEnabled;
            switch (category)
            {
                case UserControlCategory.Memory:
                case UserControlCategory.Mute:
                    // Memory and mute through a remote need an Advanced remote. Volume works with
                    // any enabled remote, as the next case shows.
                    return cpedEnabled || IsAnyRemoteControlEnabled && GetRemoteType() == WirelessRemoteType.Advanced;
                case UserControlCategory.Volume:
                    return cpedEnabled || IsAnyRemoteControlEnabled;
                // Other categories never get accessory support from this check.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Either the wireless configuration remote or a paired slot-based remote counts.
        /// </summary>
        private bool IsAnyRemoteControlEnabled => _wirelessConfigurationAccessoriesViewModel.IsRemoteControlEnabled || _slotBasedAccessoriesViewModel.IsRemoteControlPaired;

        /// <summary>
        /// Assigned only when manual alerts are supported. Otherwise it keeps the table from an
        /// earlier activation.
        /// </summary>
        public GenericTableViewModel ManualAlertTableViewModel
        {
            get { return _manualAlertTableViewModel; }
            set
            {
                _manualAlertTableViewModel = value;
                RaisePropertyChanged(() => ManualAlertTableViewModel);
            }
        }

        private Zenrovio.Inspire.Controls.General.WPF.DualStyleTextBlockViewModel _manualAlertText;

        /// <summary>
        /// Assigned only when manual alerts are supported, like the table.
        /// </summary>
        public Zenrovio.Inspire.Controls.General.WPF.DualStyleTextBlockViewModel ManualAlertText
        {
            get { return _manualAlertText; }
            set { SetProperty(ref _manualAlertText, value, () => ManualAlertText); }
        }

        private GenericTableViewModel _manualAlertTableViewModel;

        /// <summary>
        /// For example, a manual alert swipe-down stay on the right and none on the left give one
        /// Right descriptor, whose text names the right side.
        /// </summary>
        private void BuildManualAlertSection()
        {
            var rightGestures = GetGestures(Side.Right).Where(x => x.SelectedFunction.IsManualAlert());
            // Both queries are evaluated by Any and again when descriptors are built.
            var leftGestures = GetGestures(Side.Left).Where(x => x.SelectedFunction.IsManualAlert());

            // Any manual alert gesture on either side enables the section. The text and table are
            // built only then.
            IsManualAlertSupported = rightGestures.Any() || leftGestures.Any();
            if (IsManualAlertSupported)
            {
                var descriptors = BuildListOfGestureDescriptors(rightGestures, leftGestures);

                ManualAlertText = BuildManualAlertSectionStrings(descriptors);

                // May be null when no manual alert fall indicator exists. Both column factories
                // receive that value.
                var fallIndicator = _indicatorsViewModel.CompositeIndicatorContainerViewModel.CompositeIndicators.OfType<FallManagementIndicatorViewModel>().FirstOrDefault(vm => vm.IsManualAlert);

                // The table shows the indicator event column followed by the text-to-speech
                // support column.
                IList<GenericTableColumnFactory> columnFactories = new List<GenericTableColumnFactory>
                {
                    new DeviceGuideIndicatorEventColumnFactory(fallIndicator),
                    new DeviceGuideTextToSpeechSupportedIndicatorColumnFactory(fallIndicator, false)
                };

                ManualAlertTableViewModel = new GenericTableViewModel(Instruments, columnFactories);
            }
        }

        /// <summary>
        /// No fallback text. With no describable gesture the text block is still created, with
        /// empty text.
        /// </summary>
        private Zenrovio.Inspire.Controls.General.WPF.DualStyleTextBlockViewModel BuildManualAlertSectionStrings(IList<UserControlAttributes> descriptors)
        {
            var strings = BuildTextFromUserControlAttributes(descriptors, CreateManualAlertStringsForOneSide, CreateManualAlertStringsForBinaurallyEqualSettings);
            return new Zenrovio.Inspire.Controls.General.WPF.DualStyleTextBlockViewModel(strings, _textToBold);
        }

        private bool _isLightningAdapterSupported;

        /// <summary>
        /// Counts toward HasContentToDisplay.
        /// </summary>
        public bool IsLightningAdapterSupported
        {
            get { return _isLightningAdapterSupported; }
            set { _isLightningAdapterSupported = value; RaisePropertyChanged(() => IsLightningAdapterSupported); }
        }


        private bool _phoneCallContextualUIEnabled;

        /// <summary>
        /// Feeds both the phone call rule and the memory page-split rule in SetActive.
        /// </summary>
        public bool PhoneCallContextualUIEnabled
        {
            get { return _phoneCallContextualUIEnabled; }
            set { _phoneCallContextualUIEnabled = value; RaisePropertyChanged("PhoneCallContextualUIEnabled"); }
        }

        /// <summary>
        /// Maps one descriptor to its printed text. An empty result is dropped by the caller.
        /// </summary>
        private delegate string CreateStringsDelegate(UserControlAttributes item);
    }
}
