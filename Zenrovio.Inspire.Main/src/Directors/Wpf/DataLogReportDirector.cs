/*
 * Builds the data-log report pages. Each requested ear gets a main page, and also a
 * gain-adaptation page when the constructor flag is set. An ear that is the CROS transmitter gets
 * no pages. The requested sides are read from the left container's ICurrentSideProvider. Each
 * ear's pages are resolved from that ear's container after a side provider fixed to that ear has
 * been registered there under the contract name "InnerSideProvider".
 */
#pragma warning disable CS1591, CS0419

namespace Zenrovio.Inspire.Main.Directors.Wpf {
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.FittingViews.WPF.Reports;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.Linq;
    using Zenrovio.Inspire.FittingViews.WPF.Reports.DataLog;

    public class DataLogReportDirector : ReportDirector {
        /// <summary>
        /// This flag is fixed when the director is built and adds a second page for each reported
        /// ear.
        /// </summary>
        private readonly bool _includeGainAdaptation;

        public DataLogReportDirector(InspireFittingController controller, bool includeGainAdaptation) : base(controller) {
            this._includeGainAdaptation = includeGainAdaptation;
        }

        public override string PageTitle {
            get {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLogReport_Title);
            }
        }

        protected override IEnumerable<ReportPageViewModel> GetPageViewModels(CompositionContainer rightSideContainer, CompositionContainer leftSideContainer) {
            // The left container's provider decides which ears are reported for both containers.
            var currentSideProvider = leftSideContainer.GetExportedValue<ICurrentSideProvider>();
            var requestedSides = currentSideProvider.CurrentSide;

            var viewModels = new List<ReportPageViewModel>();

            // The requested sides are split into single sides and the transmitter ear is dropped.
            // For example, with both ears requested, the left ear as transmitter and gain
            // adaptation on, the result is two pages: the right main page and the right gain page.
            // If no ear remains, the list is empty.
            foreach (var side in requestedSides
                                        .GetSingleSideIterator()
                                        .Where(side => !Controller.FittingModel.CrosTransmitterSide.IsSideIncluded(side))
                     ) {
                // Any side other than Right uses the left container.
                var sideContainer = side == Side.Right ? rightSideContainer : leftSideContainer;

                // The ear-specific side provider is registered before the page view models are
                // resolved, so the view models composed from this container can import it by that
                // contract name.
                AttributedModelServices.ComposeExportedValue(
                    sideContainer,
                    "InnerSideProvider",
                    new DummySideProvider { CurrentSide = side } as ICurrentSideProvider);

                var viewModel = sideContainer.GetExportedValue<DataLogReportMainPageViewModel>();
                viewModel.IsActive = true;

                var reportPageViewModel = new ReportPageViewModel {
                    Content = new DataLogReportMainPage(),
                    ContentViewModel = viewModel
                };
                // Each ear's pages are kept together, with the main page before the
                // gain-adaptation page, and ears follow the iterator's order.
                viewModels.Add(reportPageViewModel);

                if (this._includeGainAdaptation) {
                    var gainAdaptationViewModel = sideContainer.GetExportedValue<DataLogReportGainAdaptationPageViewModel>();
                    gainAdaptationViewModel.IsActive = true;


                    var gainAdaptationReportPageViewModel = new ReportPageViewModel {
                        Content = new DataLogReportGainAdaptationPage(),
                        ContentViewModel = gainAdaptationViewModel
                    };
                    viewModels.Add(gainAdaptationReportPageViewModel);
                }
            }

            return viewModels;
        }
    }
}
