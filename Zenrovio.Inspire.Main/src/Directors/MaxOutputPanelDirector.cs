/*
 * Runs the Max Output fitting screen on the main graph. It shows a MaxOutputPanel and creates a
 * max-output adjustment decorator from the main graph decorator on the first Show, then reuses it.
 * While the screen is shown, the panel is refreshed whenever any memory environment changes on
 * either side.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingDecorators;
using Zenrovio.Inspire.Main.FittingPanels;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.Directors
{
	public class MaxOutputPanelDirector : FittingMainDirector
	{
		private IDecorator _AdjustmentDecorator;

		public MaxOutputPanelDirector(InspireFittingController controller)
			: base(controller)
		{
		}

		private void MaxOutputPanelDirector_AnyMemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
		{
			UpdateFittingPanel();
		}

		protected override string GetTitle()
		{
			return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MAX_OUTPUT);
		}

		protected override FittingPanel CreateFittingPanel()
		{
			return new MaxOutputPanel();
		}

		public override void Show()
		{
			CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();
			base.Show();
			// Handlers are added on every Show and removed on Hide, so Show and Hide must
			// alternate or the panel would refresh more than once per change.
			State.LeftContext.AnyMemoryEnvironmentChanged += new MemoryEnvironmentChangeEventHandler(MaxOutputPanelDirector_AnyMemoryEnvironmentChanged);
			State.RightContext.AnyMemoryEnvironmentChanged += new MemoryEnvironmentChangeEventHandler(MaxOutputPanelDirector_AnyMemoryEnvironmentChanged);
			// Created only once; Hide undecorates it without a null check, so Show must have run
			// first.
			if (_AdjustmentDecorator == null)
				_AdjustmentDecorator = _MainGraphDecorator.CreateMaxOutputAdjustmentDecorator(this.VisualCuesMediatorManager);
			_AdjustmentDecorator.Decorate();
		}

		public override void Hide()
		{
			CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();
			base.Hide();
			_AdjustmentDecorator.UnDecorate();
			State.LeftContext.AnyMemoryEnvironmentChanged -= new MemoryEnvironmentChangeEventHandler(MaxOutputPanelDirector_AnyMemoryEnvironmentChanged);
			State.RightContext.AnyMemoryEnvironmentChanged -= new MemoryEnvironmentChangeEventHandler(MaxOutputPanelDirector_AnyMemoryEnvironmentChanged);
		}
	}
}
