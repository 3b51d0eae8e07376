/*
 * Builds the device guide report pages from a single ear's composition container. Pages are chosen
 * from the state of the wireless accessories and configuration view models and from the include
 * flags given to the constructor. The constructor also calls static setters for the translator and
 * the remote-indicator flag, and PageTitle and BeforePrinting read that translator.
 * GetPageViewModels registers this director as the tone-sequence provider, activates three view
 * models while it reads their state and deactivates them in a finally block, then adds pages in a
 * fixed order. The tone-sequence members forward to the fitting data manager's
 * GenerateToneSequenceManager.
 */
#pragma warning disable CS1591, CS0419

namespace Zenrovio.Inspire.Main.Directors.Wpf {
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.FittingViews.WPF;
    using Zenrovio.Inspire.FittingViews.WPF.Reports;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Communications;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.Linq;
    using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide;
    using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
    using Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection;

    public class DeviceGuideReportDirector : ReportDirector, IGenerateToneSequenceProvider {
        /// <summary>
        /// Each flag is fixed at construction and adds one page at a fixed position in the report.
        /// The tips flag also needs at least one usable saved tip.
        /// </summary>
        private readonly bool _includeTipsForSuccess;
        private readonly bool _includeParisRemote;
        private readonly bool _includeParisTvs;
        private readonly bool _includeParisMfa;
        private readonly bool _includeQuebecMiniRemoteMic;
        private readonly bool _includeNuanceTableMic;
        private readonly bool _includeStarLinkRemote;

        /// <summary>
        /// The parameter order differs from the field order: includeStarLinkRemote is the fourth
        /// argument, after includeParisRemote. Check this when calling with positional booleans.
        /// </summary>
        public DeviceGuideReportDirector(InspireFittingController fittingController, bool includeTipsForSuccess, bool includeParisRemote, bool includeStarLinkRemote, bool includeParisTvs, bool includeParisMfa, bool includeQuebecMiniRemoteMic, bool includeNuanceTableMic, string targetAudience, string locale)
            : base(fittingController) {

            this._includeTipsForSuccess = includeTipsForSuccess;
            this._includeParisRemote = includeParisRemote;
            this._includeParisTvs = includeParisTvs;
            this._includeParisMfa = includeParisMfa;
            this._includeQuebecMiniRemoteMic = includeQuebecMiniRemoteMic;
            this._includeNuanceTableMic = includeNuanceTableMic;
            this._includeStarLinkRemote = includeStarLinkRemote;
            // These are static setters, so the target audience and locale apply at type level and
            // are not held by this instance. PageTitle and BeforePrinting use this translator.
            DeviceGuidePageViewModel.SetDeviceGuideTranslator(targetAudience, locale);
            // The Paris remote flag also goes to the main page view model, as well as choosing the
            // Paris remote page below.
            DeviceGuideMainPageViewModel.SetShowIndicatorsInitiatedFromRemote(this._includeParisRemote);
        }

        public override string PageTitle {
            get {
                return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.DeviceGuideReport_Title);
            }
        }

        protected override IEnumerable<ReportPageViewModel> GetPageViewModels(CompositionContainer rightSideContainer, CompositionContainer leftSideContainer) {
            var currentSideProvider = leftSideContainer.GetExportedValue<ICurrentSideProvider>();

            // The right container is used whenever the current side includes the right ear. For
            // example, with both ears selected the right container is used, and with left only the
            // left container is used.
            var container = currentSideProvider.CurrentSide.IsSideIncluded(Side.Right) ? rightSideContainer : leftSideContainer;
            // This director is registered in the chosen container, so view models resolved from it
            // that import IGenerateToneSequenceProvider receive this director.
            AttributedModelServices.ComposeExportedValue(container, this as IGenerateToneSequenceProvider);

            var viewModels = new List<ReportPageViewModel>();
            var deviceGuideViewModel = container.GetExportedValue<DeviceGuideMainPageViewModel>();
            var remoteItemsViewModel = container.GetExportedValue<WirelessConfigurationAccessoriesViewModel>();
            var configurationPanelViewModel = container.GetExportedValue<ConfigurationPanelViewModel>();
            // These three view models are activated while their properties are read to choose
            // pages. The finally block below sets them inactive again, even if resolving a page
            // throws.
            List<FittingViewModel> activeModels = new List<FittingViewModel> { deviceGuideViewModel, remoteItemsViewModel, configurationPanelViewModel };
            foreach (var viewModel in activeModels) {
                viewModel.IsActive = true;
            }

            // The main page depends on whether there is content to display. The second page is
            // checked on its own and can be added without the main page.
            if (deviceGuideViewModel.HasContentToDisplay()) {
                viewModels.Add(new ReportPageViewModel {
                    Content = new DeviceGuideMainPage(),
                    ContentViewModel = deviceGuideViewModel
                });
            }

            if (deviceGuideViewModel.HasContentForSecondPage) {
                viewModels.Add(new ReportPageViewModel {
                    Content = new DeviceGuideSecondPage(),
                    ContentViewModel = deviceGuideViewModel
                });
            }

            try {
                // The T2 page needs T2 support on either ear and T2 checked on at least one ear.
                if (configurationPanelViewModel.EitherT2Supported) {
                    if (configurationPanelViewModel.LeftT2Checked || configurationPanelViewModel.RightT2Checked) {
                        var t2RemoteViewModel = container.GetExportedValue<DeviceGuideT2RemotePageViewModel>();
                        viewModels.Add(new ReportPageViewModel {
                            Content = new DeviceGuideT2RemotePage(),
                            ContentViewModel = t2RemoteViewModel
                        });
                    }
                }

                // When remote control is enabled, exactly one remote page is added: the TruLink
                // page if Bluetooth accessories are supported, otherwise the SurfLink page.
                if (remoteItemsViewModel.IsRemoteControlEnabled) {
                    if (remoteItemsViewModel.BluetoothAccessoriesSupported) {
                        var truLinkViewModel = container.GetExportedValue<DeviceGuideTruLinkRemotePageViewModel>();
                        viewModels.Add(new ReportPageViewModel {
                            Content = new DeviceGuideTruLinkRemotePage(),
                            ContentViewModel = truLinkViewModel
                        });
                    } else {
                        var surfLinkViewModel = container.GetExportedValue<DeviceGuideSurfLinkRemotePageViewModel>();
                        viewModels.Add(new ReportPageViewModel {
                            Content = new DeviceGuideSurfLinkRemotePage(),
                            ContentViewModel = surfLinkViewModel
                        });
                    }
                }

                // Mini mobile adds both the remote mic page and the mini mobile page. Remote mic
                // alone adds only the remote mic page.
                var miniEnabled = remoteItemsViewModel.IsMiniMobileEnabled;
                if (miniEnabled || remoteItemsViewModel.IsRemoteMicEnabled) {
                    var remoteMicViewModel = container.GetExportedValue<DeviceGuideRemoteMicPageViewModel>();
                    viewModels.Add(new ReportPageViewModel {
                        Content = new DeviceGuideRemoteMicPage(),
                        ContentViewModel = remoteMicViewModel
                    });
                }

                if (miniEnabled) {
                    var mobileViewModel = container.GetExportedValue<DeviceGuideMiniMobilePageViewModel>();
                    viewModels.Add(new ReportPageViewModel {
                        Content = new DeviceGuideMiniMobilePage(),
                        ContentViewModel = mobileViewModel
                    });
                }

                // CPED adds two pages that share one view model.
                if (remoteItemsViewModel.IsCPEDEnabled) {
                    var surfLinkMobileViewModel = container.GetExportedValue<DeviceGuideSurfLinkMobilePageViewModel>();
                    viewModels.Add(new ReportPageViewModel {
                        Content = new DeviceGuideSurfLinkMobilePage(),
                        ContentViewModel = surfLinkMobileViewModel
                    });
                    viewModels.Add(new ReportPageViewModel {
                        Content = new DeviceGuideSurfLinkMobileIncomingCallPage(),
                        ContentViewModel = surfLinkMobileViewModel
                    });
                }

                if (remoteItemsViewModel.IsAudioStreamingEnabled) {
                    var surfLinkMediaViewModel = container.GetExportedValue<DeviceGuideSurfLinkMediaPageViewModel>();
                    viewModels.Add(new ReportPageViewModel {
                        Content = new DeviceGuideSurfLinkMediaPage(),
                        ContentViewModel = surfLinkMediaViewModel
                    });
                }

                // From here on, pages depend only on the constructor flags and not on the
                // accessory state.
                if (this._includeParisRemote) {
                    viewModels.Add(new ReportPageViewModel {
                        Content = new DeviceGuideParisRemotePage(),
                        ContentViewModel = container.GetExportedValue<DeviceGuideParisRemotePageViewModel>()
                    });
                }

                if (this._includeStarLinkRemote) {
                    viewModels.Add(new ReportPageViewModel {
                        Content = new DeviceGuideStarLinkRemotePage(),
                        ContentViewModel = container.GetExportedValue<DeviceGuideStarLinkRemotePageViewModel>()
                    });
                }

                if (this._includeParisTvs) {
                    viewModels.Add(new ReportPageViewModel {
                        Content = new DeviceGuideParisTvStreamerPage(),
                        ContentViewModel = container.GetExportedValue<DeviceGuideParisTvStreamerPageViewModel>()
                    });
                }

                if (this._includeParisMfa) {
                    viewModels.Add(new ReportPageViewModel {
                        Content = new DeviceGuideRemoteMicPlusPage(),
                        ContentViewModel = container.GetExportedValue<DeviceGuideRemoteMicPlusPageViewModel>()
                    });
                }

                if (this._includeQuebecMiniRemoteMic) {
                    viewModels.Add(new ReportPageViewModel {
                        Content = new DeviceGuideMiniRemoteMicPage(),
                        ContentViewModel = container.GetExportedValue<DeviceGuideMiniRemoteMicPageViewModel>()
                    });
                }

                if (this._includeNuanceTableMic) {
                    viewModels.Add(new ReportPageViewModel {
                        Content = new DeviceGuideNuanceTableMicPage(),
                        ContentViewModel = container.GetExportedValue<DeviceGuideNuanceTableMicPageViewModel>()
                    });
                }
            } finally {
                // The view models are set inactive after page selection, whether or not it
                // succeeded. Pages added above still hold references to them.
                foreach (var fittingViewModel in activeModels) {
                    fittingViewModel.IsActive = false;
                }
            }
            // The tips page is resolved after the deactivation. It is added only when the flag is
            // set and at least one tip is marked Include and has text that is not blank. For
            // example, a tip marked Include whose text is only spaces does not count.
            if (this._includeTipsForSuccess) {
                var reportUserPreferences = new ReportTabUserPreferencesFacade();

                bool includeTipsForSucess = reportUserPreferences.TipsForSuccess.Any(tip => tip.Include && !string.IsNullOrWhiteSpace(tip.Text));
                if (includeTipsForSucess) {
                    var tipsForSuccessViewModel = container.GetExportedValue<DeviceGuideTipsForSuccessPageViewModel>();
                    viewModels.Add(new ReportPageViewModel {
                        Content = new DeviceGuideTipsForSuccessPage(),
                        ContentViewModel = tipsForSuccessViewModel
                    });
                }
            }

            // When no page was chosen, the main page is added anyway, so the report always has at
            // least one page, even if HasContentToDisplay returned false.
            if (viewModels.Count == 0) {
                viewModels.Add(new ReportPageViewModel {
                    Content = new DeviceGuideMainPage(),
                    ContentViewModel = deviceGuideViewModel
                });
            }
            return viewModels;
        }
        public override void BeforePrinting(IEnumerable<ReportPageViewModel> viewModels) {
            // These header captions are assigned to static properties of ReportHeaderViewModel in
            // the device guide's language, so the values stay set after this report.
            ReportHeaderViewModel.PatientNameHeader = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.Patient);
            ReportHeaderViewModel.DateOfBirthHeader = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.DOB);
            ReportHeaderViewModel.DateOfTestHeader = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.Test_Date);
            ReportHeaderViewModel.DateOfSessionHeader = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.DateOfSession);
        }

        /// <summary>
        /// Forwards to the GenerateToneSequenceManager taken from the current fitting data.
        /// </summary>
        public IFeatureCommandExecutor ToneSequenceGenerator {
            get {
                return this.GenerateToneSequenceManager.ToneSequenceGenerator;
            }
        }

        /// <summary>
        /// Forwards the side's sequence to the same manager that ToneSequenceGenerator uses.
        /// </summary>
        public void SetToneSequence(Side side, ToneSequence toneSequence) {
            GenerateToneSequenceManager.SetToneSequence(side, toneSequence);
        }

        private GenerateToneSequenceManager GenerateToneSequenceManager { get { return this.State.FittingDataManager.GenerateToneSequenceManager; } }
    }
}
