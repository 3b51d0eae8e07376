/*
 * Supplies the compression panel to the frequency-fitting panel base: its title, a view model
 * resolved from a per-director MEF child container, and the soft and loud fine-tuning adjustments
 * for the graphs. Showing and hiding also move a shared count of incompatible windows up and down,
 * so each Show needs a matching Hide.
 */
using System;
using System.ComponentModel.Composition;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.Compression;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.Directors
{
    public class CompressionPanelDirector : FrequencyFittingPanelDirector<CompressionView>
    {
        public CompressionPanelDirector(InspireFittingController controller)
            : base(controller)
        { }

        protected override string GetTitle()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.PanelCompression);
        }

        protected override object CreateViewModel(IServiceProvider serviceProvider)
        {
            //  Create a new container for the view model to help clean up any leftover
            //  references when we call Dispose on this director (all because the MEF
            //  architecture seems to create singleton objects in unexpected places).
            _Container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);
            // Registers this director as the IVisualCuesMediatorService export in the child
            // container, so it is available when the view model is resolved on the next line.
            AttributedModelServices.ComposeExportedValue<IVisualCuesMediatorService>(_Container, this);
            return _Container.GetExportedValue<CompressionViewModel>();
        }
        protected override IGraphicalAdjustmentInfo[] GetGraphicalAdjustmentInfos()
        {
            return new IGraphicalAdjustmentInfo[]
            {
                new FineTuningSoftAdjustmentInfo(),
                new FineTuningLoudAdjustmentInfo()
            };
        }

        public override void Show()
        {
            // The count goes up before the base show and Hide brings it back down, which keeps the
            // shared count balanced across show and hide cycles.
            CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();
            base.Show();
        }
        public override void Hide()
        {
            CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();
            base.Hide();
        }
    }
}
