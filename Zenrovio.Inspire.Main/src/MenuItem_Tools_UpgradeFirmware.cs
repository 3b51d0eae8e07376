using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Defines the MenuItem_Tools_UpgradeFirmware class.
    /// </summary>
    public class MenuItem_Tools_UpgradeFirmware : IRemovableCommand
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        public void Action()
        {
            // Do not execute if not in session.
            if (AppController.Instance.IsSessionActive)
            {
                // Ignored outside an active session; the side passed comes from the session's
                // fitting model.
                Action(AppController.Instance.SessionController.FittingController.Model.SupportedSide);
            }
        }

        /// <summary>
        /// Executes the command (The Side value is overridden by ConnectionTaskViewModel).
        /// </summary>
        /// <param name="side">Side.</param>
        public void Action(Side side)
        {
            // Note that this triggers the key binding command but not necessarily the menu item command (pun intended).
            (InspireController.Instance.CommunicationsController.CurrentView as CommunicationsView).CommunicationsViewModel.ConnectionTaskViewModel.UpgradeCommand.Execute(null);
        }

        public string DisplayString()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FirmwareUpgrade);
        }

        public int EnabledState()
        {
            FittingModel fittingState = CurrentViewManager.Instance.BoundFittingState;

            // Without a bound fitting there is nothing to upgrade, so the item stays disabled.
            if (fittingState == null)
            {
                return (int)MenuItemState.Disabled;
            }

            // Enabled if any of firmware, product or tier upgrades is available for the supported
            // side.
            if (fittingState.FittingDataManager.FirmwareUpgradeManager.IsFirmwareUpdateAvailable(fittingState.SupportedSide) ||
                fittingState.FittingDataManager.FirmwareUpgradeManager.IsProductUpgradeAvailable(fittingState.SupportedSide) ||
                fittingState.FittingDataManager.FirmwareUpgradeManager.IsTierUpdateAvailable(fittingState.SupportedSide))  
            { 
                return (int)MenuItemState.Enabled;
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

        /// <summary>
        /// Specify when this menu item should be removed
        /// The usage of this value can be determined by the
        /// business rules this menu item is used by.
        /// </summary>
        /// <returns>Integer representation of this item's check state</returns>
        public int RemovedState()
        {
            FittingModel fittingState = CurrentViewManager.Instance.BoundFittingState;

            // With no bound fitting the item stays visible; only a loaded fitting can cause
            // removal.
            if (fittingState == null)
            {
                return (int)MenuItemState.Visible;
            }

			FittingInstrument[] fittingInstruments = new FittingInstrument[] { fittingState.LeftFittingInstrument, fittingState.RightFittingInstrument };
            
            // Null-conditionals skip a missing side or instrument; one 2.4 GHz wireless family
            // instrument on either side removes the item.
            if (fittingInstruments.Any(x => x?.Instrument?.Definition.AudiologyInstrumentConfig.ProductFamily.Is2_4GhzWirelessProductFamily() == true))
            {
                return (int)MenuItemState.Removed;
            }

            return (int)MenuItemState.Visible;
        }
    }
}
