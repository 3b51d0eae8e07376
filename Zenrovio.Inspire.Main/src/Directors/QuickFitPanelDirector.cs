/*
 * Runs the Quick Fit screen: it shows a QuickFitPanel and, while shown, refreshes it whenever the
 * self-diagnosis manager reports a status change. The incompatible-window count is incremented on
 * Show and decremented on Hide.
 */
using System;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.FittingPanels;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.Directors
{
	public class QuickFitPanelDirector : FittingMainDirector
	{
		public QuickFitPanelDirector(InspireFittingController controller)
			: base(controller)
		{
		}

		protected override string GetTitle()
		{
			return UITranslator.GetString(InspireStringEnums.InspireStringKeys.QUICK_FIT);
		}

		protected override FittingPanel CreateFittingPanel()
		{
			return new QuickFitPanel();
		}

		public override void Show()
		{
			CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();
			base.Show();
			// Subscribed after base.Show and removed before base.Hide, so status updates reach the
			// panel only while it is shown.
			State.FittingDataManager.SelfDiagnosisManager.StatusChanged += SelfDiagnosisManager_StatusChanged;
		}

		public override void Hide()
		{
			CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();
			State.FittingDataManager.SelfDiagnosisManager.StatusChanged -= SelfDiagnosisManager_StatusChanged;
			base.Hide();
		}

		void SelfDiagnosisManager_StatusChanged(object sender, EventArgs e)
		{
			UpdateFittingPanel();
		}
	}
}
