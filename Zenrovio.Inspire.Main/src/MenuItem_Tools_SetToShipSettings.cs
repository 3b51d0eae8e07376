/*
 * Menu command that ends the current session and then starts a new set-to-ship-settings fitting
 * through the communications view's connection task. While the session exits, a static override on
 * SaveSessionViewModel swaps in a ship-settings save prompt, and finally clears that override.
 * EnabledState disables the item for ZenvaTec programmers and defers to the connection task on the
 * welcome view. In a fitting view it enables the item only when a side's instrument comes from the
 * communications hub and is either a tinnitus device or a hearing device that supports the
 * ship-settings reset feature.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Dialogs.SaveSession;
using System;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// This class handles resetting an instrument to factory "Ship Settings"
    /// </summary>
    public class MenuItem_Tools_SetToShipSettings : ICommand
    {
        public void Action()
        {
            // Read before ExitSession so the side comes from the session that is about to be
            // closed.
            Side side = AppController.Instance.SessionController.FittingController.Model.SupportedSide;

            SaveSessionViewModel.ExitingSessionPromptOverride = UITranslator.GetString(InspireStringEnums.InspireStringKeys.EnsureSavedExitSetToShipSettings);

            try
            {
                bool needsNewFitting = false;

                // Records whether a fitting was open before the exit; the negated value is passed
                // on when the new fitting starts.
                if (AppController.Instance.ActiveController is InspireFittingController
                    && AppController.Instance.ActiveView is IFittingView)
                {
                    needsNewFitting = true;
                }

                // If this call or a later step throws CancelException, the new fitting is not
                // started and the exception is swallowed.
                AppController.Instance.ExitSession(false, false);

                CommunicationsView commView = AppController.Instance.CommunicationsController.CurrentView as CommunicationsView;
                // Precondition: at this point the communications controller's current view must be
                // a CommunicationsView.
                CommunicationsViewModel viewModel = commView.CommunicationsViewModel;

                viewModel.ConnectionTaskViewModel.StartNewFittingSetToShipSettings(side, !needsNewFitting);
            }
            catch (CancelException)
            {
            }
            finally
            {
                // Cleared on every path so later session exits use the normal prompt.
                SaveSessionViewModel.ExitingSessionPromptOverride = null;
            }
        }

        public string DisplayString()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SetSelectedInstrumentToShipSettings);
        }

        public int EnabledState()
        {
            // Checked first, so a ZenvaTec programmer disables the item on every view.
            if (CommunicationsMgr.CurrentManagerInstance.IsProgrammerZenvaTec)
                return ComponentFactory.MenuManager.Disabled;

            if (AppController.Instance.ActiveView is WelcomeView)
            {
                if (AppController.Instance.CommunicationsController.CurrentView is CommunicationsView commView)
                {
                    CommunicationsViewModel viewModel = commView.CommunicationsViewModel;

                    // this method checks for comm hub connection, doesn't require comm'ed devices
                    if (!viewModel.ConnectionTaskViewModel.CanStartResetToFactorySettings())
                    {
                        // On the welcome view the result depends only on the connection task and
                        // never on fitted instruments.
                        return ComponentFactory.MenuManager.Disabled;
                    }

                    return ComponentFactory.MenuManager.Enabled;
                }
            }

            if (AppController.Instance.ActiveController is InspireFittingController
                && AppController.Instance.ActiveView is IFittingView fittingView)
            {
                var model = fittingView.Model;
                // Each supported side is checked on its own, and the first side that qualifies
                // enables the item.
                var sides = new SideHelper(model.SupportedSide).SingleSideIterator;
                foreach (Side side in sides)
                {
                    var fd = model.FittingDataManager.GetInstrument(side);
                    // Only instruments sourced from the communications hub count; instruments from
                    // other sources are skipped.
                    if (fd.Source == FittingInstrumentSource.CommunicationsHub)
                    {
                        if (fd.Instrument.Definition.AudiologyInstrumentConfig.ProductType == ProductType.Hearing &&
                            fd.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ECeptResetMemoryToShipSettingsCommand))
                        {
                            return ComponentFactory.MenuManager.Enabled;
                        }
                        else if (fd.Instrument.Definition.AudiologyInstrumentConfig.ProductType == ProductType.Tinnitus)
                        {
                            return ComponentFactory.MenuManager.Enabled;
                        }
                    }
                }
            }
            // Reached on other views, or when no side qualifies.
            return ComponentFactory.MenuManager.Disabled;
        }

        public int CheckedState()
        {
            return ComponentFactory.MenuManager.Unchecked;
        }

        public int RadioState()
        {
            return ComponentFactory.MenuManager.Unchecked;
        }
    }
}
