/*
 * Controller for the TeleHear screen; it builds the same view from the view factory for every view
 * type.
 */
namespace Zenrovio.Inspire.Framework.MVC
{
    public class TeleHearController : Controller<TeleHearModel, ITeleHearView, TeleHearViewType, AppController>
    {
        public TeleHearController(AppController parent)
            : base(parent)
        { }

        protected override ITeleHearView CreateView(TeleHearViewType viewType)
        {
            return AppController.Instance.ViewFactory.CreateTeleHearView(this);
        }
    }
}
