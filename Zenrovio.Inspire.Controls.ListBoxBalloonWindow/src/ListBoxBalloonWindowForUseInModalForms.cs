/*
 * Reuses the list box balloon for modal forms, handing the side and proxy straight to the base
 * constructor.
 */
using Zenrovio.Shared.Controls.BalloonWindow;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Controls.ListBoxBalloonWindow
{
	/// <summary>
	/// Summary description for ListBoxBalloonWindowForUseInModalForms.
	/// </summary>
	public class ListBoxBalloonWindowForUseInModalForms : ListBoxBalloonWindow
	{
		public ListBoxBalloonWindowForUseInModalForms( Side instrumentSide, SideBySideManagerProxy sideBySideManagerProxy ) : base(instrumentSide, sideBySideManagerProxy)
		{
		}

		/// <summary>
		/// Empty override, so this refresh step does nothing here.
		/// </summary>
		protected override void RefreshForUniversalEnabled()
		{
		}

	}
}
