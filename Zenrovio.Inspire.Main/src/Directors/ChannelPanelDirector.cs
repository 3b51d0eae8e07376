using System.Windows.Forms;

using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.Main.FittingPanels;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.Directors
{
	/// <summary>
	/// ChannelPanelDirector
	/// This director is for the Channel 1/2 panel
	/// </summary>
	public class ChannelPanelDirector : FittingMainDirector
	{
		/// <summary>
		/// The adjustment decorator.
		/// </summary>
		private IDecorator _AdjustmentDecorator;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChannelPanelDirector"/> class.
		/// </summary>
		public ChannelPanelDirector(InspireFittingController controller)
			: base(controller)
		{
		}

		/// <summary>
		/// Gets the title.
		/// </summary>
		/// <returns></returns>
		protected override string GetTitle()
		{
			// When the model supports individual channel adjustment the title names channel 2;
			// otherwise the generic band title is used.
			if (Controller.Model.SupportsFeature(FittingFeatures.IndividualChannelAdjustment))
			{
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.IndividualChannel) + " 2";
			}
			return UITranslator.GetString(InspireStringEnums.InspireStringKeys.IndividualBand);
		}

		/// <summary>
		/// Creates the fitting panel.
		/// </summary>
		/// <returns></returns>
		protected override FittingPanel CreateFittingPanel()
		{
			return new ChannelPanel();
		}

		/// <summary>
		/// Shows this instance.
		/// </summary>
		public override void Show()
		{
			// Every Show increments the incompatible-window count and every Hide decrements it, so
			// the two calls must stay paired.
			CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();

			base.Show();

			// Set up the audiogram decoration
			if( _AdjustmentDecorator == null )
			{
				// The decorator is created once on first show and reused on later shows, so it is
				// never null by the time Hide runs after a Show.
				_AdjustmentDecorator = _MainGraphDecorator.CreateChannelAdjustmentDecorator(VisualCuesMediatorManager);
			}
			// Decorating runs after base.Show so the graph cues go on top of the panel that is now
			// visible.
			_AdjustmentDecorator.Decorate();
		}

		/// <summary>
		/// Hides this instance.
		/// </summary>
		public override void Hide()
		{
			// Hide assumes Show ran first: the count decrement matches Show's increment, and the
			// decorator created in Show is used below.
			CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();

			base.Hide();

			// Remove the audiogram decoration
			_AdjustmentDecorator.UnDecorate();
		}
	}
}
