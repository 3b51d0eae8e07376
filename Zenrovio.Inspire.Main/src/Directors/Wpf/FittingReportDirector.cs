/*
 * Builds the list of printable fitting report pages for each included ear and supplies tone
 * sequence services to the report view models. GetPageViewModels reads the session side from the
 * left-side container. For each included side it composes that side's report view model and adds a
 * main page, an optional channel values page, and, for instruments that are not ear simulated,
 * optional graph and real-ear pages. A comments page is appended last when it is requested and not
 * empty. GetDataContext maps each page back to the object its view binds to.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Reports;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AutoRealEar;
using Zenrovio.Inspire.FittingViews.WPF.Reports;
using Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport;
using Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data;
using Zenrovio.Inspire.FittingViews.WPF.Reports.FittingSummary;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Director that builds the fitting report pages.
    /// </summary>
    public class FittingReportDirector : ReportDirector, IGenerateToneSequenceProvider
    {
        #region Fields

        /// <summary>
        /// Page selection switches, fixed at construction and read by both GetPageViewModels
        /// overloads.
        /// </summary>
        private readonly bool _includeGraphs;
        private readonly bool _includeChannelSpecificValues;
        private readonly bool _includeComments;
        private readonly bool _includeAutoRealEarGraphs;

        #endregion

        #region Constructor

        public FittingReportDirector(InspireFittingController fittingController, bool includeGraphs, bool includeChannelSpecificValues, bool includeComments, bool includeAutoRealEarGraphs)
            : base(fittingController)
        {
            _includeGraphs = includeGraphs;
            _includeChannelSpecificValues = includeChannelSpecificValues;
            _includeComments = includeComments;
            _includeAutoRealEarGraphs = includeAutoRealEarGraphs;
        }

        #endregion

        #region Properties

        public override string Description
        {
            get
            {
                return "!Fitting Report";
            }
        }

        public override string PageTitle
        {
            get
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.T1014_FittingReport);
            }
        }
        #endregion

        #region Methods

        private FittingReportViewModel GetFittingReportViewModel(CompositionContainer container)
        {
            // The director exports itself as the tone sequence provider, along with a false
            // ShowSelfCheckAdjustment value, so these exports are in the container before the
            // report view model is resolved below.
            container.ComposeExportedValue<IGenerateToneSequenceProvider>(this);
            container.ComposeExportedValue("ShowSelfCheckAdjustment", false);

            // A FineTuningPanelDirector for the same controller is exported as the visual cues
            // mediator service for this container.
            var testSpeakerSideAdjustmentViewModel = new FineTuningPanelDirector(this.Controller);
            container.ComposeExportedValue<IVisualCuesMediatorService>(testSpeakerSideAdjustmentViewModel);

            var fittingReportViewModel = container.GetExportedValue<FittingReportViewModel>();

            return fittingReportViewModel;
        }


        protected override IEnumerable<ReportPageViewModel> GetPageViewModels(CompositionContainer rightSideContainer, CompositionContainer leftSideContainer)
        {
            var sideProvider = leftSideContainer.GetExportedValue<ICurrentSideProvider>(); // Use this so both sides get printed. Use left since that's the exported view model.
            var side = sideProvider.CurrentSide;
            var vms = new List<ReportPageViewModel>();
            // Right-side pages are added before left-side pages, and a side that is not included
            // adds nothing; for example, a right-only session yields the right side's pages
            // followed by any comments page.
            if (side.IsSideIncluded(Side.Right))
            {
                vms.AddRange(this.GetPageViewModels(rightSideContainer));
            }
            if (side.IsSideIncluded(Side.Left))
            {
                vms.AddRange(this.GetPageViewModels(leftSideContainer));
            }

            if (_includeComments)
            {
                // The comments view model comes only from the left container, so the comments page
                // appears at most once, after all ear pages.
                var commentViewModel = leftSideContainer.GetExportedValue<FittingSummaryReportCommentsViewModel>();

                // Don't show an empty page
                if (!string.IsNullOrWhiteSpace(commentViewModel.Comments))
                {
                    vms.Add(new ReportPageViewModel { Content = new FittingSummaryReportComments(), ContentViewModel = commentViewModel });
                }
            }
            return vms;
        }

        public override void BeforePrinting(IEnumerable<ReportPageViewModel> viewModels)
        {
            // No action needed
        }

        private IEnumerable<ReportPageViewModel> GetPageViewModels(CompositionContainer container)
        {
            // Each side container exports its own Side, which feeds both the inner side provider
            // and the real-ear measurement lookup below.
            var side = container.GetExportedValue<Side>();

            // A DummySideProvider holding this container's side is exported under the
            // InnerSideProvider contract name before the report view model is resolved.
            container.ComposeExportedValue<ICurrentSideProvider>("InnerSideProvider", new DummySideProvider { CurrentSide = side });
            var fittingReportViewModel = GetFittingReportViewModel(container);
            // The view model is activated and refreshed with the channel values flag before any
            // pages are built, because the instrument check below reads its FittingInstrument.
            fittingReportViewModel.IsActive = true;
            fittingReportViewModel.RefreshFittingReportInstrument(this._includeChannelSpecificValues);

            var vms = new List<ReportPageViewModel>();
            vms.Add(new ReportPageViewModel { Content = new FittingReport(), ContentViewModel = fittingReportViewModel });
            if (_includeChannelSpecificValues)
            {
                // The channel values page shares the main report page's view model, so
                // GetDataContext returns the same report instrument for both.
                vms.Add(new ReportPageViewModel { Content = new ChannelSpecificValuesView(), ContentViewModel = fittingReportViewModel }); ;
            }
            // Ear simulated instruments do not support the graph pages.
            if (fittingReportViewModel.FittingInstrument != null && (fittingReportViewModel.FittingInstrument.Instrument != null && fittingReportViewModel.FittingInstrument.Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.EarSimulated))
            {
                // This block is reached only when FittingInstrument and its Instrument are both
                // non-null and the device type is not EarSimulated; graph images come from a
                // fitting report view created for each side.
                if (_includeGraphs)
                {
                    IGraphImageProvider graphImageProvider = this.GetImageProvider();
                    vms.Add(new ReportPageViewModel
                    {
                        Content = new FittingReportGraphsView(),
                        ContentViewModel = new FittingReportGraphsViewModel(fittingReportViewModel.FittingInstrument.Instrument, graphImageProvider)
                    });
                }

                // The real-ear page needs both the flag and saved measurement graph and legend
                // images for this side; for example, with the flag on but no saved left-side
                // measurement, the left ear gets no real-ear page.
                bool doesMeasurementExist = AutoRealEarViewModel.DoesMeasurementGraphAndLegendPngExist(side);
                if (_includeAutoRealEarGraphs && doesMeasurementExist)
                {
                    vms.Add(new ReportPageViewModel
                    {
                        Content = new FittingReportAutoRealEarGraphView(),
                        ContentViewModel = new FittingReportAutoRealEarGraphViewModel(side)
                    });
                }
            }

            return vms;
        }

        private IGraphImageProvider GetImageProvider()
        {
            // The as-cast yields null when the created view does not implement
            // IGraphImageProvider, and that value is passed to the graphs view model unchanged.
            return AppController.Instance.ViewFactory.CreateFittingView(this.Controller, FittingViewType.FittingReport) as IGraphImageProvider;
        }

        /// <summary>
        /// Checks the page's view model in order: graph, real-ear and comments view models are
        /// their own data context, and any other page is treated as a FittingReportViewModel whose
        /// FittingReportInstrument is returned.
        /// </summary>
        public override object GetDataContext(ReportPageViewModel reportPageViewModel)
        {
            var fittingReportVm = reportPageViewModel.ContentViewModel as FittingReportGraphsViewModel;
            if (fittingReportVm != null)
            {
                return fittingReportVm;
            }
            var autoRealEarVm = reportPageViewModel.ContentViewModel as FittingReportAutoRealEarGraphViewModel;
            if (autoRealEarVm != null)
            {
                return autoRealEarVm;
            }

            var commentViewModel = reportPageViewModel.ContentViewModel as FittingSummaryReportCommentsViewModel;
            if (commentViewModel != null)
            {
                return commentViewModel;
            }

            return ((FittingReportViewModel)reportPageViewModel.ContentViewModel).FittingReportInstrument;
        }

        #endregion

        #region IGenerateToneSequenceProvider Members

        /// <summary>
        /// Both tone sequence members forward to the manager of the current fitting state, read at
        /// call time.
        /// </summary>
        public IFeatureCommandExecutor ToneSequenceGenerator
        {
            get { return GenerateToneSequenceManager.ToneSequenceGenerator; }
        }

        public void SetToneSequence(Side side, ToneSequence toneSequence)
        {
            GenerateToneSequenceManager.SetToneSequence(side, toneSequence);
        }

        /// <summary>
        /// Looked up on every access rather than stored, so it follows whichever FittingDataManager
        /// the state holds at that moment.
        /// </summary>
        private GenerateToneSequenceManager GenerateToneSequenceManager
        {
            get { return this.State.FittingDataManager.GenerateToneSequenceManager; }
        }

        #endregion
    }
}
