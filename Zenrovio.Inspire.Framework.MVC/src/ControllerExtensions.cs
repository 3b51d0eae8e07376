/*
 * Builds a short "TypeName.Value" label for a controller's current view. It tests a fixed list of
 * controller types in order, and the first match wins. Each branch formats the runtime type of the
 * view's ViewType and its value, joined by a dot. Only the last two dot-separated pieces are then
 * kept, which drops the namespace. A controller of any other type yields an empty string.
 */
using Zenrovio.Inspire.Framework.MVC;
using System.Globalization;
using System.Xml.Serialization;

namespace Zenrovio.Inspire.Framework.MVC
{
    public static class ControllerExtensions
    {
        /// <summary>
        /// Reading CurrentView creates a default view when the controller has none, so calling this
        /// method can create a view.
        /// </summary>
        public static string GetViewTypeString(this Controller controller)
        {
            string retVal = string.Empty;

            // Tests run in this order, so a controller matching more than one type gets the first
            // matching branch.
            if (controller is SelectProductsSessionController)
            {
                SelectProductsSessionController spController = controller as SelectProductsSessionController;
                retVal = string.Format(CultureInfo.InvariantCulture, "{0}.{1}",
                    spController.CurrentView.ViewType.GetType(), spController.CurrentView.ViewType.ToString());
            }
            else if (controller is FittingController)
            {
                FittingController fittingController = controller as FittingController;
                retVal = string.Format(CultureInfo.InvariantCulture, "{0}.{1}",
                    fittingController.CurrentView.ViewType.GetType(), fittingController.CurrentView.ViewType.ToString());
            }
            else if (controller is SelectionController)
            {
                SelectionController selectController = controller as SelectionController;
                retVal = string.Format(CultureInfo.InvariantCulture, "{0}.{1}",
                    selectController.CurrentView.ViewType.GetType(), selectController.CurrentView.ViewType.ToString());
            }
            else if (controller is LiveFittingSessionController)
            {
                LiveFittingSessionController liveFittingController = controller as LiveFittingSessionController;
                retVal = string.Format(CultureInfo.InvariantCulture, "{0}.{1}",
                    liveFittingController.CurrentView.ViewType.GetType(), liveFittingController.CurrentView.ViewType.ToString());
            } 
            else if (controller is CommunicationsController)
            {
                CommunicationsController commController = controller as CommunicationsController;
                retVal = string.Format(CultureInfo.InvariantCulture, "{0}.{1}",
                    commController.CurrentView.ViewType.GetType(), commController.CurrentView.ViewType.ToString());
            }
            else if(controller is WelcomeController)
            {
                WelcomeController welcomeController = controller as WelcomeController;
                retVal = string.Format(CultureInfo.InvariantCulture, "{0}.{1}",
                welcomeController.CurrentView.ViewType.GetType(), welcomeController.CurrentView.ViewType.ToString());
            }
            else if(controller is ProductServicesController)
            {
                ProductServicesController pController = controller as ProductServicesController;
                retVal = string.Format(CultureInfo.InvariantCulture, "{0}.{1}",
                pController.CurrentView.ViewType.GetType(), pController.CurrentView.ViewType.ToString());
            }
            else if (controller is CounselingToolsController)
            {
                CounselingToolsController pController = controller as CounselingToolsController;
                retVal = string.Format(CultureInfo.InvariantCulture, "{0}.{1}",
                pController.CurrentView.ViewType.GetType(), pController.CurrentView.ViewType.ToString());
            }

            // An empty result skips the split, so unmatched controllers return an empty string.
            if (!string.IsNullOrEmpty(retVal))
            {
                // Example: "Zenrovio.Inspire.Framework.MVC.FittingViewType.X" splits into six
                // pieces, and the last two give "FittingViewType.X".
                string[] viewTypeStringArray = retVal.Split(new char[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);

                // Assumes at least two pieces, which holds because the type name and value are
                // always joined by a dot.
                retVal = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", viewTypeStringArray[viewTypeStringArray.Length - 2], viewTypeStringArray[viewTypeStringArray.Length - 1]);
            }

            return retVal;
        }
    }
}
