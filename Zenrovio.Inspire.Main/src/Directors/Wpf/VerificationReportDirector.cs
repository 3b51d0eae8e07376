/*
 * Builds the pages of the verification report. The side to report on comes from the left
 * container's current side provider, with the CROS transmitter side removed. For each single side
 * in that value, the matching container is asked for a page, and only pages whose report view
 * model has captures are kept. Per page, a dummy side provider for the container's side is
 * registered, and the report view model is resolved, given the primary in-situ audiogram,
 * activated and paired with a new report view.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Zenrovio.Inspire.FittingViews.WPF.Reports;
using Zenrovio.Inspire.FittingViews.WPF.Reports.VerificationReport;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
	public class VerificationReportDirector : ReportDirector
	{
		#region Methods

		public VerificationReportDirector(InspireFittingController controller)
			: base(controller)
		{
		}

		#endregion

		#region Properties
		public override string PageTitle
		{
			get { return UITranslator.GetString(InspireStringKeys.VerificationReportTitle); }
		}
		#endregion

		protected override IEnumerable<ReportPageViewModel> GetPageViewModels(CompositionContainer rightSideContainer, CompositionContainer leftSideContainer)
		{
            var currentSideProvider = leftSideContainer.GetExportedValue<ICurrentSideProvider>();
            Side trueSide = EnumExtensions.RemoveSide(currentSideProvider.CurrentSide, currentSideProvider.CrosTransmitterSide);

            var models = new List<ReportPageViewModel>();
			foreach (var side in trueSide.GetSingleSideIterator())
			{
				// A right side uses the right container; any other single side uses the left one.
				var pageViewModel = GetPageViewModel(side == Side.Right ? rightSideContainer : leftSideContainer);
                var pageContentViewModel = pageViewModel.ContentViewModel as VerificationReportViewModel;
                // Pages without captures are left out, so a side with no captures adds no page.
                if (pageContentViewModel.HasCaptures)
                {
                    models.Add(pageViewModel);
                }
			}
			return models;
		}

		private ReportPageViewModel GetPageViewModel(CompositionContainer container)
		{
			var side = container.GetExportedValue<Side>();
            // Registered under the InnerSideProvider contract before the report view model is
            // resolved, so that view model sees this container's side.
            AttributedModelServices.ComposeExportedValue<ICurrentSideProvider>(container, "InnerSideProvider", new DummySideProvider { CurrentSide = side });
			var reportViewModel = container.GetExportedValue<VerificationReportViewModel>();
            // The null-conditional chain leaves the audiogram null when the data manager or the
            // in-situ audiogram manager is missing.
            reportViewModel.Audiogram = Controller.FittingModel.FittingDataManager?.InSituAudiogramManager?.PrimaryInSituAudiogram;
			reportViewModel.IsActive = true;

			var pageViewModel = new ReportPageViewModel
			{
                Content = new VerificationReportView(),
				ContentViewModel = reportViewModel
			};

			return pageViewModel;
		}
	}
}
