/*
 * Panel controllers update from a FittingModel state and the main InspireFittingController.
 */
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.FittingControllers
{
    public interface IFittingPanelController
    {
        void Update(FittingModel state, InspireFittingController mainController);
    }
}
