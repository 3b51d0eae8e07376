using System.ComponentModel;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingControllers;

namespace Zenrovio.Inspire.Main.Autofit
{
    /// <summary>
    /// Class to be used to create the Fitting Panel GUI Control
    /// </summary>
    public class AFISuccessPanel : Zenrovio.Inspire.Controls.General.TextWithEarIconIndicatorControl, Zenrovio.Inspire.Main.FittingControllers.IFittingPanelController
    {
        /// <summary>
        /// Displays AFI success for one side on this control; updates are handed to it.
        /// </summary>
        private readonly AFIIndicatorController afiIndicatorController;

        /// <summary>
        /// Creates the panel and its indicator controller for the given side.
        /// </summary>
        /// <param name="completedSide">The side we got success on.</param>
        public AFISuccessPanel(Hia.Audiology.Side completedSide)
        {
            // The new Container is held only by the indicator controller, so nothing here disposes
            // it.
            afiIndicatorController = new AFIIndicatorController(new System.ComponentModel.Container(),
                                                                    completedSide);
            afiIndicatorController.InitializedIndicatorControl = this;
        }

        #region IFittingPanelController Members

        public void Update(Zenrovio.Inspire.Framework.MVC.FittingModel state, InspireFittingController mainController)
        {
            this.afiIndicatorController.Update(state, mainController);
        }

        #endregion
    }
}
