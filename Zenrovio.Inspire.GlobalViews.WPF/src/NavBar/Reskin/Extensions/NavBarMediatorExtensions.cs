/*
 * Builds the entries of a navigation bar as extension methods on NavBarMediator. Each method reads
 * the same shared state: the full-mode flag on AppController.Instance, feature checks on the
 * mediator and its Model, and UI configuration switches. From these it decides whether an entry
 * applies, then builds a NavBarItem with a translated title, an item type, the mediator's
 * OnItemSelectionChanged callback and the owning section view model. An object initializer then
 * sets the view type, navigation callback, tooltip and visit tracking. Five methods append their
 * item to vm.Items themselves, while the rest return the item, or null when it does not apply, and
 * leave placement to the caller.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using System;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin.Extensions
{
    /// <summary>
    /// Contains NavBar item configurations used by navigation modes.
    /// </summary>
    public static class NavBarMediatorExtensions
    {
        /// <summary>
        /// Add TeleHear item to <see cref="NavBarSectionViewModel"/>
        /// </summary>
        /// <param name="mediator">Item Configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance that contains NavBar sections and items.</param>
        /// <remarks>Should be used in OnLine mode using Connections</remarks>
        public static void AddTeleHear(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // Only the cloud-programming flag gates TeleHear, and full mode is not checked. When
            // the flag is false the method returns before touching vm.Items, so the section keeps
            // whatever items it already had and no empty or disabled entry is left behind.
            if (!CloudFittingFunctions.IsRemoteCloudProgrammingSupportedAndEnabled)
            {
                return;
            }
            // The translated title is fetched once and reused as the tooltip. Label and tooltip
            // therefore always show the same text in the current UI language.
            var title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ConnectionsTeleHear);
            // NavigateToFunc is given the NavigateToTeleHear method group directly instead of a
            // callback built by CreateNavigationCallback, so no view type value is passed through
            // it. The same holds for the hearing loss simulator and the connect-devices entry
            // further down.
            var navBarItem = new NavBarItem(title, NavBarItemType.TeleHear, mediator.OnItemSelectionChanged, vm)
            {
                ViewType = FittingViewType.TeleHear,
                NavigateToFunc = mediator.NavigateToServices.NavigateToTeleHear,
                ToolTip = title
            };

            // Items are appended to the end of the section's collection. The position of this
            // entry relative to others depends only on the order in which the caller runs the Add
            // methods.
            vm.Items.Add(navBarItem);
        }

        /// <summary>
        /// Adds the hearing loss simulator navigation item to the provided navigation bar section if applicable.
        /// </summary>
        public static void AddHearingLossSimulator(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // The hearing loss simulator is offered only in full mode. Outside full mode the
            // method returns without adding anything, so the section simply lacks this entry.
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return;
            }
            // The entry's ViewType comes from CounselingToolsViewType rather than FittingViewType.
            // Title and tooltip use two different translation keys, so changing one string does
            // not change the other.
            vm.Items.Add(new NavBarItem
                (
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.CounselingToolsHearingLossSimulatorHead),
                    NavBarItemType.HearingLossSimulator, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = CounselingToolsViewType.HearingLossSimulator,
                    NavigateToFunc = mediator.NavigateToServices.NavigateToHearingLossSimulator,
                    ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CounselingToolsHearingLossSimulatorTip)
                });
        }

        /// <summary>
        /// Add Simulate Products Item to Accordion
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static void AddSimulateProducts(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // The simulate-products entry also appears only in full mode. Otherwise vm.Items is
            // left as it was.
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return;
            }
            // The item type is HASelection. The navigation callback is built from a lambda that
            // forwards to NavigateToSelection together with SimulateProductsView, which is the
            // same value assigned to ViewType, so the stored view type and the navigation target
            // match.
            vm.Items.Add(new NavBarItem
                (
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.HearingAidSelectionSimulateProducts),
                    NavBarItemType.HASelection, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = SelectionViewType.SimulateProductsView,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToSelection(type), SelectionViewType.SimulateProductsView),
                    ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.HearingAidSelectionSimulateProductsMessage)
                });
        }

        /// <summary>
        /// Add Order and Service Item to Accordion
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static void AddOrderAndService(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // Two gates apply in sequence. Outside full mode the method returns at once, and in
            // full mode the entry is still added only when the mediator reports that the locale
            // supports online ordering; either check failing leaves the section unchanged.
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return;
            }
            if (mediator.LocaleSupportsOnlineOrdering)
            {
                string title;
                string toolTip;
                // SuppressRepairOrder selects only the wording. When it is true, the
                // service-request title and tooltip are shown; when false, the order-entry title
                // and message are shown. Item type, view type and navigation target stay the same
                // in both cases.
                if (mediator.SuppressRepairOrder)
                {
                    title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AddOnOrderingServiceRequest);
                    toolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AddOnServiceRequestOrderTip);
                }
                else
                {
                    title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.HearingAidSelectionOrderEntry);
                    toolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.HearingAidSelectionOrderEntryMessage);
                }

                // A single item is appended whichever wording was chosen, so this method adds at
                // most one entry per call.
                vm.Items.Add(new NavBarItem
                        (
                            title, NavBarItemType.ProductServices,
                            mediator.OnItemSelectionChanged, vm)
                        {
                            ViewType = ProductServicesViewType.ProductServices,
                            NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToProductServices(type), ProductServicesViewType.ProductServices),
                            ToolTip = toolTip
                        });
            }
        }

        /// <summary>
        /// Add Connect Form to Reskin Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static void AddConnectDevices(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // The connect-devices entry has no gate and is appended on every call. Its IsSelected
            // value tracks the mode: outside full mode it starts selected, in full mode it starts
            // unselected. The translated title key is reused as the tooltip.
            vm.Items.Add(new NavBarItem
                (
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.ConnectDevicesTitle), NavBarItemType.GettingStarted,
                    mediator.OnItemSelectionChanged, vm)
                {
                    //Connect form will be started regardless, but when returning from full mode, we will want to mark it as selected.
                    ViewType = FittingViewType.Welcome,
                    NavigateToFunc = mediator.NavigateToServices.NavigateToWelcome,
                    ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ConnectDevicesTitle),
                    IsSelected = !AppController.Instance.InspireIsInFullMode
                });
        }

        /// <summary>
        /// Add Audiometer Item to Fitting navigation
        /// </summary>
        public static NavBarItem AddAudiometer(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // Null is returned only when both parts hold: in-situ audiometry is unsupported and
            // the application is in full mode. Outside full mode the item is built even without
            // the feature. In full mode with the feature supported, it is also built.
            if (!mediator.IsFeatureSupported(FittingFeatures.InSituAudiometry) &&
                AppController.Instance.InspireIsInFullMode)
            {
                return null;
            }

            // The audiometer entry may be hidden unless the UI configuration enforces the
            // diagnostics-only sales demo restrictions. When that feature is supported,
            // canBeHidden becomes false and the entry is marked as not hideable.
            bool canBeHidden = !UIConfigurationManager.SupportsUIConfigurationFeature(
                UIConfigurationFeature.EnforceDiagnosticsOnlySalesDemoRestrictions);

            // From here on the methods return the built item instead of adding it, so the caller
            // decides where it goes and must handle a null result as "not shown".
            return new NavBarItem
            (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingAudiometer),
                NavBarItemType.Audiometer, mediator.OnItemSelectionChanged, vm)
            {
                ViewType = FittingViewType.Audiometer,
                NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.Audiometer),
                ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingNavigationAudiometricTestSuite),
                TrackVisited = true,
                CanBeHidden = canBeHidden

            };
        }

        /// <summary>
        /// Add Experience Manager to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddExperienceManager(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // The experience manager is offered only in full mode.
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return null;
            }

            // Both conditions must hold: the mediator must support AutoAcclimatization and
            // BirthDateManager must report experience manager support. If either is false, null is
            // returned.
            if (!mediator.IsFeatureSupported(FittingFeatures.AutoAcclimatization) ||
                !BirthDateManager.IsExperienceManagerSupported())
            {
                return null;
            }
            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.ExperienceManager),
                NavBarItemType.Acclimatization, mediator.OnItemSelectionChanged, vm)
            {
                ViewType = FittingViewType.ExperienceManager,
                NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.ExperienceManager),
                ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ExperienceManagerTips),
                TrackVisited = true
            };
        }

        /// <summary>
        /// Add QuickFit to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddQuickFit(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // QuickFit has no gate and is always returned. Only the tooltip depends on FineTuning:
            // the PRE message when it is supported, the plain QuickFit message otherwise.
            // CanBeHidden is set to false explicitly.
            string toolTip = mediator.IsFeatureSupported(FittingFeatures.FineTuning)
                                ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.QuickFitPREMessage)
                                : UITranslator.GetString(InspireStringEnums.InspireStringKeys.QuickFitMessage);

            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.QuickFit),
                NavBarItemType.QuickFit, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = FittingViewType.QuickFit,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.QuickFit),
                    ToolTip = toolTip,
                    TrackVisited = true,
                    CanBeHidden = false
                };
        }

        /// <summary>
        /// Add Fine Tuning to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddFineTuning(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // Fine tuning needs full mode first. Outside full mode null is returned before any
            // feature check is made.
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return null;
            }

            // Without the FineTuning feature there is no fine-tuning entry of either kind, in this
            // method or in AddFineTuningTables.
            if (!mediator.IsFeatureSupported(FittingFeatures.FineTuning))
            {
                return null;
            }

            // AddFineTuningTables applies the inverse of this check. In full mode with FineTuning
            // supported, dual compression ratios yield the tables entry and no dual ratios yield
            // this one, so exactly one of the two is built.
            if (mediator.InstrumentSupportsDualCompressionRatios)
            {
                return null;
            }

            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.FineTuning),
                NavBarItemType.FineTuning, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = FittingViewType.FineTuning,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.FineTuning),
                    ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Fittings_FineTuneDestriptionDistortion),
                    TrackVisited = true
                };
        }

        /// <summary>
        /// Add Fine Tuning to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddFineTuningTables(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // The tables variant also requires full mode.
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return null;
            }

            // The tables variant also requires FineTuning support.
            if (!mediator.IsFeatureSupported(FittingFeatures.FineTuning))
            {
                return null;
            }

            // The tables entry is built only when the instrument supports dual compression ratios,
            // which is the case where AddFineTuning returns null.
            if (!mediator.InstrumentSupportsDualCompressionRatios)
            {
                return null;
            }

            // Title and tooltip match AddFineTuning. Only the item type (FineTuningTablesView) and
            // view type (FineTuningTables) tell the two entries apart.
            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.FineTuning),
                NavBarItemType.FineTuningTablesView, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = FittingViewType.FineTuningTables,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.FineTuningTables),
                    ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Fittings_FineTuneDestriptionDistortion),
                    TrackVisited = true
                };
        }

        /// <summary>
        /// Add User Controls to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddUserControls(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // User controls are dropped only when neither instrument supports any of the four
            // controls. One supported control on either side is enough: for example, memory
            // control alone on one instrument makes all four negated checks false except one, so
            // the condition fails and the item is built.
            if (!mediator.Model.EitherInstrumentSupportsAudiologyFeature(AudiologyFeature.VolumeControl) &&
                !mediator.Model.EitherInstrumentSupportsAudiologyFeature(AudiologyFeature.MemoryControl) &&
                !mediator.Model.EitherInstrumentSupportsAudiologyFeature(AudiologyFeature.DirectionalityControl) &&
                !mediator.Model.EitherInstrumentSupportsAudiologyFeature(AudiologyFeature.StreamingDirectionalityControl))
            {
                return null;
            }
            return new NavBarItem
            (
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.HearingAidUserControlEntryName),
                    NavBarItemType.UserControls, mediator.OnItemSelectionChanged, vm)
            {
                ViewType = FittingViewType.UserControls,
                NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.UserControls),
                ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.HearingAidUserControlEntryMessage),
                TrackVisited = true
            };
        }

        /// <summary>
        /// Add Remote Control For CROS Devices
        /// </summary>
        /// <param name="mediator">Mediator</param>
        /// <param name="vm">Section View</param>
        public static NavBarItem AddCrosBiCros(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // The CROS/BiCROS entry depends only on the model reporting a CROS fitting. There is
            // no full-mode check.
            if (!mediator.Model.IsCrosFitting)
            {
                return null;
            }
            return new NavBarItem
            (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationItemCrosBiCrosRemote),
                NavBarItemType.CrosBiCros, mediator.OnItemSelectionChanged, vm)
            {
                ViewType = FittingViewType.CrosBiCros,
                NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.CrosBiCros),
                ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationItemCrosBiCrosRemote),
                TrackVisited = true
            };
        }

        /// <summary>
        /// Add Band to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddBand(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // The band entry needs full mode, no FineTuning and no NeurofitEnabled. AddChannel
            // uses the identical condition, so the two always appear together. AddChannel1 and
            // AddChannel2 instead require NeurofitEnabled.
            if (!AppController.Instance.InspireIsInFullMode ||
                mediator.IsFeatureSupported(FittingFeatures.FineTuning) ||
                mediator.IsFeatureSupported(FittingFeatures.NeurofitEnabled))
            {
                return null;
            }

            // Title and tooltip come from separate keys here. The numbered channel entries reuse
            // their title as the tooltip instead.
            string title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationLabelCompressionBand);
            string toolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageCompressionBand);
            return new NavBarItem
               (
               title,
               NavBarItemType.Band, mediator.OnItemSelectionChanged, vm)
               {
                   ViewType = FittingViewType.Band,
                   NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.Band),
                   ToolTip = toolTip,
                   TrackVisited = true
               };
        }

        /// <summary>
        /// Add Channel1 Item to Fitting Menu
        /// </summary>
        /// <param name="mediator">Mediator</param>
        /// <param name="vm">ViewModel</param>
        public static NavBarItem AddChannel1(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // This entry is the inverse of AddBand on NeurofitEnabled. In full mode without
            // FineTuning, NeurofitEnabled yields Channel1 and Channel2, and its absence yields
            // Band and Channel.
            if (!AppController.Instance.InspireIsInFullMode ||
                mediator.IsFeatureSupported(FittingFeatures.FineTuning) ||
                !mediator.IsFeatureSupported(FittingFeatures.NeurofitEnabled))
            {
                return null;
            }

            // The translated format string is filled with the literal "1" using the current
            // culture, and the result serves as both title and tooltip. Although the item type is
            // Channel1, both ViewType and the navigation target are the Band view.
            string title = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationLabelCompressionChannelFormat), "1");

            return new NavBarItem
               (
               title,
               NavBarItemType.Channel1, mediator.OnItemSelectionChanged, vm)
               {
                   ViewType = FittingViewType.Band,
                   NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.Band),
                   ToolTip = title,
                   TrackVisited = true
               };
        }

        /// <summary>
        /// Add Channel Item to Fitting Menu
        /// </summary>
        /// <param name="mediator">Mediator</param>
        /// <param name="vm">ViewModel</param>
        public static NavBarItem AddChannel(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // Same condition as AddBand, so this entry accompanies the band entry when
            // NeurofitEnabled is off.
            if (!AppController.Instance.InspireIsInFullMode ||
                mediator.IsFeatureSupported(FittingFeatures.FineTuning) ||
                mediator.IsFeatureSupported(FittingFeatures.NeurofitEnabled))
            {
                return null;
            }

            // Title and tooltip use the plain channel keys rather than the numbered format string.
            string title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationLabelCompressionChannel);
            string toolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageCompressionChannel);
            return new NavBarItem
               (
               title,
               NavBarItemType.Channel, mediator.OnItemSelectionChanged, vm)
               {
                   ViewType = FittingViewType.Channel,
                   NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.Channel),
                   ToolTip = toolTip,
                   TrackVisited = true
               };
        }

        /// <summary>
        /// Add Channel2 Item to Fitting Menu
        /// </summary>
        /// <param name="mediator">Mediator</param>
        /// <param name="vm">ViewModel</param>
        public static NavBarItem AddChannel2(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // Same condition as AddChannel1, so both numbered channel entries appear together or
            // not at all.
            if (!AppController.Instance.InspireIsInFullMode ||
                mediator.IsFeatureSupported(FittingFeatures.FineTuning) ||
                    !mediator.IsFeatureSupported(FittingFeatures.NeurofitEnabled))
            {
                return null;
            }

            // The channel format string is filled with "2". Although the item type is Channel2,
            // ViewType and the navigation target are the Channel view, which pairs it with the
            // Channel entry just as Channel1 pairs with Band.
            string title = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationLabelCompressionChannelFormat), "2");

            return new NavBarItem
               (
               title,
               NavBarItemType.Channel2, mediator.OnItemSelectionChanged, vm)
               {
                   ViewType = FittingViewType.Channel,
                   NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.Channel),
                   ToolTip = title,
                   TrackVisited = true
               };
        }

        /// <summary>
        /// Add Compression Item to Fitting Menu
        /// </summary>
        /// <param name="mediator">Mediator</param>
        /// <param name="vm">ViewModel</param>
        public static NavBarItem AddCompression(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // Compression requires full mode. The title is then the same in both branches below.
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return null;
            }
            string title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingInstrumentCompression);
            // With FineTuning supported, dual compression ratios suppress this entry, just as they
            // suppress AddFineTuning. In that case the tables entry is the one shown. Otherwise
            // the item carries the PRE note tooltip.
            if (mediator.IsFeatureSupported(FittingFeatures.FineTuning))
            {
                if (mediator.InstrumentSupportsDualCompressionRatios)
                {
                    return null;
                }
                return new NavBarItem
               (
               title,
               NavBarItemType.Compression, mediator.OnItemSelectionChanged, vm)
               {
                   ViewType = FittingViewType.Compression,
                   NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.Compression),
                   ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingInstrumentCompressionPRENoteText),
                   TrackVisited = true
               };
            }
            else
            {
                // Without FineTuning there is no dual-ratio check, so the entry is always built in
                // full mode here, with the compression review tooltip.
                return new NavBarItem
               (
               title,
               NavBarItemType.Compression, mediator.OnItemSelectionChanged, vm)
               {
                   ViewType = FittingViewType.Compression,
                   NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.Compression),
                   ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingNavigationCompressionReview),
                   TrackVisited = true
               };
            }

        }

        /// <summary>
        /// Add MaxOutput to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddMaxOutput(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // Max output requires full mode.
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return null;
            }
            // Max output is offered only when FineTuning is not supported.
            if (mediator.IsFeatureSupported(FittingFeatures.FineTuning))
            {
                return null;
            }
            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.MaxOutput),
                NavBarItemType.MaxOutput, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = FittingViewType.MaxOutput,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.MaxOutput),
                    ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageMaxOutputReview),
                    TrackVisited = true
                };

        }

        /// <summary>
        /// Add SpectralIq to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddSpectralIq(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return null;
            }
            // The frequency translation feature gates this entry. Its type and view type are
            // FrequencyTranslation, while the title uses the SpectralIQ key.
            if (!mediator.IsFeatureSupported(FittingFeatures.FrequencyTranslation))
            {
                return null;
            }
            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingNavigationSpectralIQ),
                NavBarItemType.FrequencyTranslation, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = FittingViewType.FrequencyTranslation,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.FrequencyTranslation),
                    ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageSpectralIQReview),
                    TrackVisited = true
                };
        }

        /// <summary>
        /// Add EnvironMental Manager to Fitting Menu
        /// </summary>
        /// <param name="mediator">Mediator</param>
        /// <param name="vm">ViewModel</param>
        public static NavBarItem AddEnvironmentManager(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // The environment manager requires full mode.
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return null;
            }
            // Without NoiseControl support there is no environment manager entry. AddNoiseControl,
            // by contrast, requires NoiseControl to be unsupported.
            if (!mediator.IsFeatureSupported(FittingFeatures.NoiseControl))
            {
                return null;
            }

            //Devices with Conversation Control will have Noise Control and will show the Noise Control screens.  The heading will be Environment Setting.
            string title = string.Empty;
            // ConversationControl only changes the heading text. The tooltip, item type and
            // NoiseControl view are the same in both cases.
            if (mediator.IsFeatureSupported(FittingFeatures.ConversationControl))
            {
                title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationItemEnvironmentSettings);
            }
            else
            {
                title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationItemEnvironmentManager);
            }

            // The item type is EnvironmentManager while the view type is NoiseControl, so
            // selection and navigation land on the noise control view.
            return new NavBarItem
                (
                title,
                NavBarItemType.EnvironmentManager, mediator.OnItemSelectionChanged, vm)
            {
                ViewType = FittingViewType.NoiseControl,
                NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.NoiseControl),
                ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationItemEnvironmentManagerMessage),
                TrackVisited = true
            };

        }

        /// <summary>
        /// Add Features to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddFeatures(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // The features entry requires full mode.
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return null;
            }
            // A null Model skips this check entirely and falls through to the FineTuning test. A
            // non-null Model that supports either multi-environment or conversation control yields
            // null, so no features entry is built for those instruments.
            if ((mediator.Model != null) && (mediator.Model.SupportsFeature(FittingFeatures.MultiEnvironmentControl) || mediator.Model.SupportsFeature(FittingFeatures.ConversationControl)))
            {
                return null;
            }
            // Without FineTuning, the entry opens the Features view. With FineTuning, the item
            // below keeps the Features item type but is titled Environment Control and opens the
            // NoiseControl view.
            if (!mediator.IsFeatureSupported(FittingFeatures.FineTuning))
            {
                return new NavBarItem
               (
               UITranslator.GetString(InspireStringEnums.InspireStringKeys.Features),
               NavBarItemType.Features, mediator.OnItemSelectionChanged, vm)
               {
                   ViewType = FittingViewType.Features,
                   NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.Features),
                   ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageFeaturesReview),
                   TrackVisited = true
               };
            }
            // This item shares its tooltip key and NoiseControl view with the environment manager
            // and noise control entries. Only the title and item type differ.
            return new NavBarItem
               (
               UITranslator.GetString(InspireStringEnums.InspireStringKeys.EnvironmentControl),
               NavBarItemType.Features, mediator.OnItemSelectionChanged, vm)
            {
                ViewType = FittingViewType.NoiseControl,
                NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.NoiseControl),
                ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationItemEnvironmentManagerMessage),
                TrackVisited = true
            };

        }

        /// <summary>
        /// Add FeatureValidation to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddFeatureValidation(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return null;
            }
            // Feature validation is offered only without FineTuning.
            if (mediator.IsFeatureSupported(FittingFeatures.FineTuning))
            {
                return null;
            }
            // The feature validation capability itself must also be supported, so both checks must
            // pass.
            if (!mediator.IsFeatureSupported(FittingFeatures.FeatureValidation))
            {
                return null;
            }
            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.FeatureValidationHeader),
                NavBarItemType.FeatureValidation, mediator.OnItemSelectionChanged, vm)
            {
                ViewType = FittingViewType.FeatureValidation,
                NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.FeatureValidation),
                ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FeatureValidationMessage),
                TrackVisited = true
            };
        }

        /// <summary>
        /// Add NoiseControl to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddNoiseControl(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // Noise control requires full mode.
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return null;
            }
            // This entry needs FineTuning and must not have NoiseControl as reported by the
            // mediator, which is where AddEnvironmentManager returns null.
            if (!mediator.IsFeatureSupported(FittingFeatures.FineTuning) ||
                mediator.IsFeatureSupported(FittingFeatures.NoiseControl))
            {
                return null;
            }
            // A null Model also yields null here. Otherwise the model must support
            // multi-environment or conversation control. For example, with FineTuning on,
            // NoiseControl off and a model supporting only conversation control, the item is
            // built, and AddFeatures returns null for that same model.
            if ((mediator.Model == null) ||
                (!mediator.Model.SupportsFeature(FittingFeatures.MultiEnvironmentControl) && !mediator.Model.SupportsFeature(FittingFeatures.ConversationControl)))
            {
                return null;
            }

            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.NoiseControl),
                NavBarItemType.NoiseControl, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = FittingViewType.NoiseControl,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.NoiseControl),
                    ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationItemEnvironmentManagerMessage),
                    TrackVisited = true
                };

        }

        /// <summary>
        /// Add VolumeControl to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddVolumeControl(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // Volume control requires full mode.
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return null;
            }
            // Volume control is offered only without FineTuning.
            if (mediator.IsFeatureSupported(FittingFeatures.FineTuning))
            {
                return null;
            }
            // Volume control needs command-level data, and AddGain requires its absence. In full
            // mode without FineTuning exactly one of the two is built, and both open the
            // VolumeControl view.
            if (!mediator.IsFeatureSupported(FittingFeatures.HasCommandLevelData))
            {
                return null;
            }
            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.VolumeControl),
                NavBarItemType.VolumeControl, mediator.OnItemSelectionChanged, vm)
            {
                ViewType = FittingViewType.VolumeControl,
                NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.VolumeControl),
                ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageVolumeControl),
                TrackVisited = true
            };

        }

        /// <summary>
        /// Add Gain to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddGain(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return null;
            }
            // Like volume control, gain is offered only without FineTuning.
            if (mediator.IsFeatureSupported(FittingFeatures.FineTuning))
            {
                return null;
            }
            // Gain is the inverse of AddVolumeControl on HasCommandLevelData. Its item type is
            // Gain, but ViewType and navigation still target VolumeControl.
            if (mediator.IsFeatureSupported(FittingFeatures.HasCommandLevelData))
            {
                return null;
            }
            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationItemGain),
                 NavBarItemType.Gain, mediator.OnItemSelectionChanged, vm)
            {
                ViewType = FittingViewType.VolumeControl,
                NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.VolumeControl),
                ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationItemGainMessage),
                TrackVisited = true
            };

        }

        /// <summary>
        /// Add Tinnitus View Item
        /// </summary>
        /// <param name="mediator">Navigation item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddTinnitus(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // Tinnitus is gated only on the Tinnitus feature, with no full-mode check.
            if (!mediator.IsFeatureSupported(FittingFeatures.Tinnitus))
            {
                return null;
            }

            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.TinnitusConfigurationHeader),
                 NavBarItemType.Tinnitus, mediator.OnItemSelectionChanged, vm)
            {
                ViewType = FittingViewType.Tinnitus,
                NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.Tinnitus),
                ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TinnitusConfigurationMessage),
                TrackVisited = true
            };
        }

        /// <summary>
        /// Add Speech Mapping to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddSpeechMapping(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // Speech mapping requires full mode.
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return null;
            }
            // Speech mapping also requires its own feature to be supported.
            if (!mediator.IsFeatureSupported(FittingFeatures.SpeechMapping))
            {
                return null;
            }
            // FineTuning support selects the PRE review tooltip. Otherwise the standard review
            // tooltip is used, and the title is the same either way.
            string toolTip = mediator.IsFeatureSupported(FittingFeatures.FineTuning)
                                ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageSpeechMappingReviewPRE)
                                : UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageSpeechMappingReview);
            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationSpeechMapping),
                NavBarItemType.SpeechMapping, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = FittingViewType.SpeechMapping,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) =>
                        mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.SpeechMapping),
                    ToolTip = toolTip,
                    TrackVisited = true
                };
        }

        /// <summary>
        /// Add Memories to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddMemories(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // Memories requires full mode.
            if (AppController.Instance.InspireIsInFullMode == false)
            {
                return null;
            }
            // The flag holds the FineTuning result, and it decides both whether child entries
            // exist and which tooltip is shown.
            var isFittingSupported = mediator.IsFeatureSupported(FittingFeatures.FineTuning);

            // The collection stays null when FineTuning is supported, so the parent then has no
            // child items and acts as a single entry.
            ObservableCollection<NavBarItem> memoryAdvancedCollection = null;
            if (!isFittingSupported)
            {
                // Without FineTuning, two children are created in order: standard first, advanced
                // second.
                memoryAdvancedCollection = new ObservableCollection<NavBarItem>
                {
                    new NavBarItem
                    (
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.MemoryStandard),
                        NavBarItemType.MemoriesStandard, mediator.OnItemSelectionChanged, vm)
                    {
                        // The standard child opens the same Memories view as the parent.
                        ViewType = FittingViewType.Memories,
                        NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.Memories),
                        TrackVisited = true
                    },
                    new NavBarItem
                    (
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMemoryAdvanced),
                        NavBarItemType.MemoriesAdvanced, mediator.OnItemSelectionChanged, vm)
                    {
                        ViewType = FittingViewType.MemoriesAdvanced,
                        NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.MemoriesAdvanced),
                        TrackVisited = true
                    }
                };
            }
            // FineTuning selects the PRE memory-setting tooltip. Otherwise the standard one is
            // used.
            string toolTip = isFittingSupported ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageMemorySettingPRE) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageMemorySettingStandard);
            // Title, view type and navigation are the same with or without children. Only
            // ChildItems and the tooltip change.
            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.MenuItemMemories),
                NavBarItemType.Memories, mediator.OnItemSelectionChanged, vm)
            {
                ChildItems = memoryAdvancedCollection,
                ViewType = FittingViewType.Memories,
                NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.Memories),
                ToolTip = toolTip,
                TrackVisited = true
            };
        }

        /// <summary>
        /// Add Accessories to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddAccessories(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // Null results when either instrument supports CrosPlusMic, when accessories are
            // disabled in RFProfileConfig, or when both the wireless configuration feature and
            // accessory warranty are missing. For example, warranty support alone with accessories
            // enabled and no CrosPlusMic builds the item.
            if ((!mediator.IsFeatureSupported(FittingFeatures.WirelessConfiguration) && !mediator.Model.EitherInstrumentSupportsAudiologyFeature(AudiologyFeature.AccessoryWarranty)) || //Fitting or RDT
                (mediator.Model.EitherInstrumentSupportsAudiologyFeature(AudiologyFeature.CrosPlusMic) || //No Programmable CROS
                    RFProfileConfig.Default.AccessoriesEnabled == false)) //And model is enabled
            {
                return null;
            }
            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingNavigationAccessories),
                NavBarItemType.Accessories, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = FittingViewType.WirelessConfigurationAccessories,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.WirelessConfigurationAccessories),
                    ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageAccessories),
                    TrackVisited = true
                };
        }

        /// <summary>
        /// Add Indicators to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddIndicators(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // Indicators is returned on every call, with no feature or mode check.
            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.MenuIndicators),
                NavBarItemType.Indicators, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = FittingViewType.Indicators,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.Indicators),
                    ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageIndicatorsReview),
                    TrackVisited = true
                };
        }

        /// <summary>
        /// Add Verify Comfort to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddVerifyComfort(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // Verify comfort requires full mode.
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return null;
            }
            // Verify comfort also requires its own feature to be supported.
            if (!mediator.IsFeatureSupported(FittingFeatures.VerifyComfort))
            {
                return null;
            }
            // FineTuning support selects the PRE tooltip. Otherwise the plain verify comfort
            // message is used.
            string toolTip = mediator.IsFeatureSupported(FittingFeatures.FineTuning)
                                ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageVerifyComfortPRE)
                                : UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageVerifyComfort);
            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationVerifyComfort),
                NavBarItemType.VerifyComfort, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = FittingViewType.VerifyComfort,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.VerifyComfort),
                    ToolTip = toolTip,
                    TrackVisited = true
                };
        }

        /// <summary>
        /// Add Session Review to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddFittingSummary(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // The fitting summary requires full mode.
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return null;
            }
            // The fitting summary also requires its own feature to be supported.
            if (!mediator.IsFeatureSupported(FittingFeatures.FittingSummary))
            {
                return null;
            }
            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationFittingSummary),
                NavBarItemType.FittingSummary, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = FittingViewType.FittingSummary,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.FittingSummary),
                    ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageFittingSummary),
                    TrackVisited = true
                };
        }

        /// <summary>
        /// Add DataLog to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddDataLog(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // Data logging requires full mode.
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return null;
            }
            // Either instrument supporting the DataLog audiology feature is enough to continue.
            if (!mediator.Model.EitherInstrumentSupportsAudiologyFeature(AudiologyFeature.DataLog))
            {
                return null;
            }
            // This empty collection is filled by one of the two builders below and then becomes
            // the parent's ChildItems. Children appear in the order they are added.
            System.Collections.ObjectModel.ObservableCollection<NavBarItem> items = new System.Collections.ObjectModel.ObservableCollection<NavBarItem>();

            // FineTuning support picks the AddDataLog2009 layout. Otherwise the AddDataLogOld
            // layout is used, and exactly one builder runs per call.
            if (mediator.IsFeatureSupported(FittingFeatures.FineTuning))
            {
                return AddDataLog2009(mediator, vm, items);
            }

            return AddDataLogOld(mediator, vm, items);
        }

        /// <summary>
        /// Builds the non-FineTuning data-log group. Summary, quiet environments and other sounds
        /// are always added. Self learning, directionality, wind, machine noise and noise-only
        /// depend on their features. With no optional feature there are three children; with all of
        /// them there are eight.
        /// </summary>
        private static NavBarItem AddDataLogOld(NavBarMediator mediator, NavBarSectionViewModel vm, ObservableCollection<NavBarItem> items)
        {
            // The summary child is always first and opens the same DataLogSummary view that the
            // parent navigates to.
            items.Add(new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLogSummaryNavItem),
                NavBarItemType.DataLoggingSummary, mediator.OnItemSelectionChanged, vm)
            {
                ViewType = FittingViewType.DataLogSummary,
                NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.DataLogSummary),
                ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageDataLogSummaryReview),
                TrackVisited = true
            });

            // A self-learning child is added only when SelfLearning is supported.
            if (mediator.IsFeatureSupported(FittingFeatures.SelfLearning))
            {
                items.Add(new NavBarItem(
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.MenuItemSelfLearning),
                    NavBarItemType.DataLoggingSelfLearning, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = FittingViewType.SelfLearning,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.SelfLearning),
                    ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageSelfLearning),
                    TrackVisited = true
                });
            }

            // The directionality child depends on the DataLogging feature, not on the DataLog
            // audiology feature checked by the caller.
            if (mediator.IsFeatureSupported(FittingFeatures.DataLogging))
            {
                items.Add(new NavBarItem
            (
           UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationDataLogDirectionality),
           NavBarItemType.DataLoggingDirectionality, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = FittingViewType.DataLogDirectional,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.DataLogDirectional),
                    ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageDataLogDirectionalityReview),
                    TrackVisited = true
                });
            }

            // Quiet environments is added without any condition, so it always follows the summary
            // and any optional children added before it.
            items.Add(new NavBarItem
            (
            UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationDataLogQuietEnvironmentsSumHeader),
            NavBarItemType.DataLoggingQuiet, mediator.OnItemSelectionChanged, vm)
            {
                ViewType = FittingViewType.DataLogQuiet,
                NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.DataLogQuiet),
                ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageDataLogQuietEnvironmentsReview),
                TrackVisited = true
            });

            // A wind-noise child is added only with EnvironmentalWindNoise support.
            if (mediator.IsFeatureSupported(FittingFeatures.EnvironmentalWindNoise))
            {
                items.Add(new NavBarItem
                        (
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationDataLogWindNoise),
                        NavBarItemType.DataLoggingWindNoise, mediator.OnItemSelectionChanged, vm)
                        {
                            ViewType = FittingViewType.DataLogWind,
                            NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.DataLogWind),
                            ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageDataLogWindNoiseReview),
                            TrackVisited = true
                        });
            }

            // A machine-noise child is added only with EnvironmentalMachineNoise support.
            if (mediator.IsFeatureSupported(FittingFeatures.EnvironmentalMachineNoise))
            {
                // ConversationControl support sets isEngine2. That flag switches the heading and
                // the tooltip together, so the two texts always come from the same pair of keys.
                bool isEngine2 =
                    mediator.IsFeatureSupported(FittingFeatures.ConversationControl);

                string headerText =
                    isEngine2
                        ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.Fittings_Datalog_Other_Sounds_MachineNoisesHeader)
                        : UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationDataLogMachineNoise);

                string tooltipText =
                    isEngine2
                        ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.Fittings_Datalog_Other_Sounds_MachineNoisesTipText2)
                        : UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageDataLogMachineNoiseReview);

                // The view type is DataLogMechanical in both variants. Only the texts vary.
                items.Add(new NavBarItem
                    (
                        headerText,
                        NavBarItemType.DataLoggingMachineNoise, mediator.OnItemSelectionChanged, vm)
                        {
                            ViewType = FittingViewType.DataLogMechanical,
                            NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.DataLogMechanical),
                            ToolTip = tooltipText,
                            TrackVisited = true
                        });
            }

            // The other-sounds child takes its title and tooltip from the Model's properties
            // rather than from UITranslator, so this dereferences mediator.Model.
            items.Add(new NavBarItem
                    (
                    mediator.Model.DataLoggingOtherSoundsName,
                    NavBarItemType.DataLoggingOtherSounds, mediator.OnItemSelectionChanged, vm)
                    {
                        ViewType = FittingViewType.DataLogOther,
                        NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.DataLogOther),
                        ToolTip = mediator.Model.DataLoggingOtherSoundsToolTip,
                        TrackVisited = true
                    });

            // The noise-only child is added last, and only with NoiseOnly support.
            if (mediator.IsFeatureSupported(FittingFeatures.NoiseOnly))
            {
                items.Add(new NavBarItem
                        (
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationDataLogNoise),
                        NavBarItemType.DataLoggingNoise, mediator.OnItemSelectionChanged, vm)
                        {
                            ViewType = FittingViewType.DataLogNoiseOnly,
                            NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.DataLogNoiseOnly),
                            ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageDataLogNoiseReview),
                            TrackVisited = true
                        });
            }
            // No ViewType is set on this parent. Its navigation callback targets DataLogSummary,
            // so selecting the parent opens the same view as the first child.
            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.MenuItemDataLogging),
                NavBarItemType.DataLogging, mediator.OnItemSelectionChanged, vm)
                {
                    ChildItems = items,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.DataLogSummary),
                    ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageDataLog),
                    TrackVisited = true
                };
        }
        /// <summary>
        /// Builds the FineTuning data-log group. It always contains the WPF summary first and the
        /// AudioScape entry last. SelfLearning support adds two more between them, so the group has
        /// either two or four children.
        /// </summary>
        private static NavBarItem AddDataLog2009(NavBarMediator mediator, NavBarSectionViewModel vm, ObservableCollection<NavBarItem> items)
        {
            // The summary child uses the WPF summary view, and the parent navigates to that same
            // view.
            items.Add(new NavBarItem
               (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLogSummaryNavItem),
                 NavBarItemType.DataLoggingSummary, mediator.OnItemSelectionChanged, vm)
            {
                ViewType = FittingViewType.WpfDataLogSummary,
                NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.WpfDataLogSummary),
                ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageDataLogSummaryReview),
                TrackVisited = true
            });

            // With SelfLearning supported, this child has type DataLoggingSelfLearning and uses
            // the same DataLog_Item_SelfLearning key for both title and tooltip.
            if (mediator.IsFeatureSupported(FittingFeatures.SelfLearning))
            {
                items.Add(new NavBarItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLog_Item_SelfLearning),
                    NavBarItemType.DataLoggingSelfLearning, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = FittingViewType.SelfLearning,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.SelfLearning),
                    ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLog_Item_SelfLearning),
                    TrackVisited = true
                });
            }

            // The same SelfLearning check adds a second child, of type DataLoggingSelfCheck, which
            // opens the DataLogSelfCheck view and is titled with the MenuItemSelfLearning key.
            if (mediator.IsFeatureSupported(FittingFeatures.SelfLearning))
            {
                items.Add(new NavBarItem
                        (
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.MenuItemSelfLearning),
                        NavBarItemType.DataLoggingSelfCheck, mediator.OnItemSelectionChanged, vm)
                        {
                            ViewType = FittingViewType.DataLogSelfCheck,
                            NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.DataLogSelfCheck),
                            ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageSelfLearning),
                            TrackVisited = true
                        });
            }

            // AudioScape is added unconditionally and opens the WPF environmental detection view.
            items.Add(new NavBarItem
                    (
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLog_Item_AudioScape),
                    NavBarItemType.DataLoggingAudioScape, mediator.OnItemSelectionChanged, vm)
                    {
                        ViewType = FittingViewType.WpfDataLogEnvironmentalDetection,
                        NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.WpfDataLogEnvironmentalDetection),
                        ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLog_Item_AudioScape_Tooltip),
                        TrackVisited = true
                    });

            // Like the older layout, the parent sets no ViewType and navigates to the summary view
            // of its first child.
            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.MenuItemDataLogging),
                NavBarItemType.DataLogging, mediator.OnItemSelectionChanged, vm)
            {
                ChildItems = items,
                NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.WpfDataLogSummary),
                ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageDataLog),
                TrackVisited = true
            };
        }

        /// <summary>
        /// Add Patient Tools to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddPatientTools(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // Patient tools depend only on the mediator's InstrumentSupportsPatientTools flag,
            // with no full-mode check. The item is marked as hideable. When the flag is false,
            // null is returned.
            if (mediator.InstrumentSupportsPatientTools)
            {
                return new NavBarItem
                (
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.MenuItemPatientTools),
                    NavBarItemType.PatientTools, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = FittingViewType.PatientTools,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) =>
                        mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.PatientTools),
                    ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessagePatientTools),
                    TrackVisited = true,
                    CanBeHidden = true
                };
            }
            return null;
        }

        /// <summary>
        /// Add Expert Assistant to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddExpertAssistant(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // The expert assistant requires full mode.
            if (AppController.Instance.InspireIsInFullMode == false)
            {
                return null;
            }
            // isPRE is the FineTuning result, and it selects the PRE or standard strategy wizard
            // tooltip.
            var isPRE = mediator.IsFeatureSupported(FittingFeatures.FineTuning);
            var toolTip = isPRE ?
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageStrategyWizardsPRE) :
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageStrategyWizards);
            // When the instrument supports a single expert assistant screen, one entry without
            // children is returned. Its type is ExpertAssistant but its view is
            // ExpertAssistantAdvanced, and it uses the tooltip chosen above.
            if (mediator.InstrumentSupportsSingleExpertAssistantScreen)
            {
                return new NavBarItem
                (
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.MenuItemExpertAssistant),
                    NavBarItemType.ExpertAssistant, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = FittingViewType.ExpertAssistantAdvanced,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) =>
                        mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.ExpertAssistantAdvanced),
                    ToolTip = toolTip,
                    TrackVisited = true
                };
            }

            // Otherwise two children are built, standard then advanced, each opening its own view.
            // Neither child sets a tooltip.
            System.Collections.ObjectModel.ObservableCollection<NavBarItem> expertAssistantFactoryItems = new System.Collections.ObjectModel.ObservableCollection<NavBarItem>
                {
                    new NavBarItem
                    (
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.ExpertAssistantStandardNode),
                    NavBarItemType.ExpertAssistantStandard, mediator.OnItemSelectionChanged, vm)
                    {
                        ViewType = FittingViewType.ExpertAssistantStandard,
                        NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) =>
                            mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.ExpertAssistantStandard),
                        TrackVisited = true
                    },
                    new NavBarItem
                    (
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.ExpertAssistantAdvancedNode),
                    NavBarItemType.ExpertAssistantAdvanced, mediator.OnItemSelectionChanged, vm)
                    {
                        ViewType = FittingViewType.ExpertAssistantAdvanced,
                        NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) =>
                            mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.ExpertAssistantAdvanced),
                        TrackVisited = true
                    }
                };
            // The grouped parent opens the ExpertAssistant view. Its tooltip is read directly from
            // the PRE strategy-wizard key, so the toolTip chosen above is used only by the
            // single-screen entry.
            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.MenuItemExpertAssistant),
                NavBarItemType.ExpertAssistant, mediator.OnItemSelectionChanged, vm)
            {
                ChildItems = expertAssistantFactoryItems,
                ViewType = FittingViewType.ExpertAssistant,
                NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) =>
                        mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.ExpertAssistant),
                ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageStrategyWizardsPRE),
                TrackVisited = true
            };
        }

        /// <summary>
        /// Add Test Box to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddHearingAidTest(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // The hearing aid test requires full mode.
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return null;
            }
            // The hearing aid test is shown only when the UI configuration enables it, independent
            // of instrument features.
            if (!UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.HearingAidTest))
            {
                return null;
            }
            return new NavBarItem(UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingNavigationHearingAidTest),
                NavBarItemType.HearingAidTest, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = FittingViewType.HearingAidTest,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.HearingAidTest),
                    ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavigationMessageHearingAidTest),
                    TrackVisited = true
                };
        }

        /// <summary>
        /// Add SoundPoint to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddSoundPoint(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            if (!AppController.Instance.InspireIsInFullMode)
            {
                return null;
            }
            // SplitExperience on either instrument suppresses the SoundPoint entry, even if
            // SoundPoint is also supported.
            if (mediator.Model.EitherInstrumentSupportsAudiologyFeature(AudiologyFeature.SplitExperience))
            {
                return null;
            }
            // SoundPoint itself must also be supported. For example, one instrument with
            // SoundPoint and neither with SplitExperience builds the item, whose tooltip repeats
            // the header text.
            if (!mediator.Model.EitherInstrumentSupportsAudiologyFeature(AudiologyFeature.SoundPoint))
            {
                return null;
            }
            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundPointEntryNameHeader),
                NavBarItemType.SoundPoint, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = FittingViewType.SoundPoint,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.SoundPoint),
                    ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundPointEntryNameHeader),
                    TrackVisited = true
                };
        }

        /// <summary>
        /// Add Feedback Canceller to Fitting Navigation
        /// </summary>
        /// <param name="mediator">Item configurations</param>
        /// <param name="vm">A <see cref="NavBarSectionViewModel"/> instance</param>
        public static NavBarItem AddFeedbackCanceller(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            // Either instrument must support FBC, and there is no full-mode check.
            if (!mediator.Model.EitherInstrumentSupportsAudiologyFeature(AudiologyFeature.FBC))
            {
                return null;
            }
            // BirthDateManager must also report FBC initialization support. Both conditions are
            // needed for the entry.
            if (!BirthDateManager.IsFBCInitializationSupported)
            {
                return null;
            }
            return new NavBarItem
                (
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.FeedbackCancellerTestEntryName),
                NavBarItemType.FeedbackCanceller, mediator.OnItemSelectionChanged, vm)
                {
                    ViewType = FittingViewType.FeedbackCanceller,
                    NavigateToFunc = NavBarMediator.CreateNavigationCallback((type) => mediator.NavigateToServices.NavigateToFitting(type), FittingViewType.FeedbackCanceller),
                    ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FeedbackCancellerTestEntryName),
                    TrackVisited = true
                };
        }

        /// <summary>
        /// Returns a spacer item for the fitting section. Its item type, FittingSectionPlaceholder,
        /// is the only difference from the advanced-section placeholder.
        /// </summary>
        public static NavBarItem AddFittingSectionPlaceholder(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            return AddSectionPlaceholder(vm, NavBarItemType.FittingSectionPlaceholder);
        }

        /// <summary>
        /// Returns a spacer item for the advanced section, built by the same helper with the
        /// AdvancedSectionPlaceholder type.
        /// </summary>
        public static NavBarItem AddAdvancedSectionPlaceholder(this NavBarMediator mediator, NavBarSectionViewModel vm)
        {
            return AddSectionPlaceholder(vm, NavBarItemType.AdvancedSectionPlaceholder);
        }

        /// <summary>
        /// Spacer items use the literal title "placeholder" and pass null as the selection
        /// callback, so no OnItemSelectionChanged handler is attached. IsSpacer and HideContent are
        /// set, and no view type, navigation callback or tooltip is assigned.
        /// </summary>
        private static NavBarItem AddSectionPlaceholder(NavBarSectionViewModel vm, NavBarItemType itemType)
        {
            return new NavBarItem
                (
                    "placeholder",
                    itemType, onSelected: null, vm)
            {
                IsSpacer = true,
                HideContent = true
            };
        }
    }
}
