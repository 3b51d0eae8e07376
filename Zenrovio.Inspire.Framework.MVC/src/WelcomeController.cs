/*
 * Controller for the welcome screen; it builds the same view from the view factory for every view
 * type.
 */
namespace Zenrovio.Inspire.Framework.MVC
{
    public class WelcomeController : Controller<WelcomeModel, IWelcomeView, WelcomeViewType, AppController>
    {
        public WelcomeController(AppController parent)
            : base(parent)
        {
        }

        protected override IWelcomeView CreateView(WelcomeViewType viewType)
        {
            return AppController.Instance.ViewFactory.CreateWelcomeView(this);
        }
    }
}
