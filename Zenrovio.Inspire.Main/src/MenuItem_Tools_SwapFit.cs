/*
 * Opens a swap-fit session chooser and starts a new swap fit for the current fitting. Action
 * passes the connection task the chosen instruments for left and right, the model's supported
 * side, and whether a CROS transmitter side is set. EnabledState turns the item on when any fitted
 * side holds an OSI-sourced instrument whose definition supports swap fit.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.MVC.Extensions;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Defines the MenuItem_Tools_SwapFit class.
    /// </summary>
    public class MenuItem_Tools_SwapFit : IRemovableCommand
    {
        
        /// <summary>
        /// Launches the swap fit session.
        /// </summary>
        public void Action()
        {
            // show the swap fit dlg.
            var communicationsView = (CommunicationsView)AppController.Instance.CommunicationsController.CurrentView;
            // A null result means no session was chosen, and nothing further happens.
            IOfficeSystemFitting swapFit = communicationsView.CommunicationsViewModel.ConnectionTaskViewModel.ShowSwapFitSessionDialog();
            if (swapFit != null)
            {
                // The swap fit starts only when the active view is a fitting view; otherwise the
                // chosen session is dropped without starting.
                if (AppController.Instance.ActiveView is IFittingView activeFittingView)
                {
                    FittingModel fittingModel = activeFittingView.Model;

                    Zenrovio.DataTracking.TrackData.SwapFitLaunched("Menu");

                    // The literal true is passed as is; the last argument is true whenever
                    // CrosTransmitterSide is anything other than None.
                    communicationsView.CommunicationsViewModel.ConnectionTaskViewModel.StartNewSwapFit(fittingModel.SupportedSide, 
                                                                                                       swapFit.GetInstrumentForSide(Side.Left), 
                                                                                                       swapFit.GetInstrumentForSide(Side.Right), 
                                                                                                       true, 
                                                                                                       fittingModel.CrosTransmitterSide != Side.None);
                }
            }
        }

        public string DisplayString()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MenuToolsSwapFit);
        }

        public int EnabledState()
        {
            if (AppController.Instance.ActiveController is InspireFittingController controller)
            {
                if (AppController.Instance.ActiveView is IFittingView fittingView)
                {
                    FittingModel model = fittingView.Model;
                    
                    // Each single side from the helper's iterator is checked. The first side with
                    // an OSI instrument that supports swap fit returns Enabled, so one qualifying
                    // side is enough.
                    foreach (Side side in new SideHelper(model.SupportedSide).SingleSideIterator)
                    {
                        if (model.FittingDataManager.GetInstrument(side).Source == FittingInstrumentSource.OSI &&
                            model.FittingDataManager.GetInstrument(side).Instrument.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.SwapFit))
                        {
                            return (int)MenuItemState.Enabled;
                        }
                    }
                }
            } 
            
            return (int)MenuItemState.Disabled;
        }

        public int CheckedState()
        {
            return (int)MenuItemState.Unchecked;
        }

        public int RadioState()
        {
            return (int)MenuItemState.Radio_Off;
        }
        
        public int RemovedState()
        {
            // The item is removed only for one named target audience; every other audience sees
            // it.
            if (UITranslator.Context.targetAudience == "Pelvitix")
                return (int)MenuItemState.Removed;
            return (int)MenuItemState.Visible;
        }
    }
}
