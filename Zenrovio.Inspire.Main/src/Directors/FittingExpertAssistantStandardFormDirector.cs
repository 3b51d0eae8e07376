/*
 * Supplies the standard variant of the expert assistant view. It differs from the advanced
 * director only in the decorator type it returns. The content panel passed in starts hidden, and
 * the decorator's reset decides whether the panel or the different-circuits warning is shown.
 */
using System.Windows.Forms;
using System.Drawing;

using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Fitting.ExpertAssistant;
using Zenrovio.Inspire.Main.MediaPlayer;
using Zenrovio.Shared.Controls.Widgets;
using System.Drawing.Imaging;
using Image = System.Drawing.Image;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.ProductSelection.Options;
using Zenrovio.Hia.Fitting.Undo;

using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Directors
{
	/// <summary>
	/// This director creates the standard decorator.
	/// </summary>
	public class FittingExpertAssistantStandardFormDirector : FittingExpertAssistantFormDirector
	{
        #region Constructors

		/// <summary>
		/// Controls and the decorator are created later, on the first Show.
		/// </summary>
		public FittingExpertAssistantStandardFormDirector(InspireFittingController controller) : base(controller)
		{
		}


		#endregion Constructors

		#region Methods

        /// <summary>
        /// The panel already has a parent at this point, which Decorate needs so it can add the
        /// warning container beside it.
        /// </summary>
        protected override FittingExpertAssistantDecoratorBase CreateDecorator(TableLayoutPanel containerPanel)
        {
            // Uses the shared global expert assistant manager, so state carries over between
            // views.
            return new FittingExpertAssistantStandardDecorator(GlobalFittingData.Instance.ExpertAssistantMgr,
                                                               containerPanel,
                                                               Controller);
        }
		#endregion Methods
	}
}
