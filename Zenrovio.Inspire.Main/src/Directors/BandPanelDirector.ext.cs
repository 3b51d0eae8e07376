/*
 * Shows the band or frequency fitting panel and, while it is shown, keeps a band adjustment
 * decorator on the main graph and forces the real-time display to show averages. Show raises the
 * incompatible window count, shows the base and decorates; Hide lowers the count, hides the base
 * and removes the decoration.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingPanels;
using Zenrovio.Shared.Controls.WPF;


namespace Zenrovio.Inspire.Main.Directors
{
    public class BandPanelDirector : FittingMainDirector
    {
        private IDecorator _AdjustmentDecorator;

        public BandPanelDirector(InspireFittingController controller)
            : base(controller)
        {
        }

        protected override string GetTitle()
        {
            // With the multi-sided frequency feature the title is the frequency label followed by
            // " 1"; otherwise it is the band balance label.
            if (Controller.Model.SupportsFeature(FittingFeatures.MultiSidedFrequencyPanel))
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FITTING_FREQUENCY_LABEL) + " 1";

            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FITTING_BAND_BALANCE_LABEL);
        }

        protected override FittingPanel CreateFittingPanel()
        {
            return new BandPanel();
        }

        public override void Show()
        {
            CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();
            base.Show();

            // The decorator is created on the first Show and reused after that. Hide relies on it,
            // so a Hide before any Show throws at UnDecorate after the count has already been
            // lowered.
            if (_AdjustmentDecorator == null)
                _AdjustmentDecorator = _MainGraphDecorator.CreateBandAdjustmentDecorator(VisualCuesMediatorManager);

            _AdjustmentDecorator.Decorate();
            Controller.RealTimePresentationMediator.RealTimeDisplayManager.OverrideShowAverageOn = true;
        }

        public override void Hide()
        {
            CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();
            base.Hide();

            _AdjustmentDecorator.UnDecorate();
            Controller.RealTimePresentationMediator.RealTimeDisplayManager.OverrideShowAverageOn = false;
        }
    }
}
