/*
 * Opens the device access settings fitting view from the Tools menu. EnabledState inspects the
 * active fitting view's instrument: the right instrument when both sides are supported, otherwise
 * the single supported side. It disables the item for non-live instruments and for one named
 * firmware. It also disables the item when neither the catalog read rule nor lock codes with
 * passcode-change support allow it. RemovedState removes the item when lock codes are off, outside
 * full mode, or for one target audience.
 */
using System;
using System.Text;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Main.Menu_Items
{
    public class MenuItem_Tools_DeviceAccessSettings : IRemovableCommand
    {
        public void Action()
        {
            AppController.Instance.NavigateToFitting(FittingViewType.DeviceAccessSettings);
        }

        public string DisplayString()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.HelpMenu_DeviceAccessSettings);
        }

        public int EnabledState()
        {
            IAudiologyInstrument instrument = null;
            IFittingView fittingView = AppController.Instance.ActiveView as IFittingView;
            if (fittingView != null)
            {
                Side supportedSide = fittingView.Controller.Model.FittingDataManager.SupportedSide;
                // Example: a SupportedSide of Both picks Right, while Left stays Left.
                Side speceficSide = supportedSide == Side.Both ? Side.Right : supportedSide;
                FittingInstrument fittingInstrument = fittingView.Controller.Model.FittingDataManager.GetInstrument(speceficSide);
                instrument = fittingInstrument.Instrument;
                // Only a live instrument can enable the item; any other source disables it before
                // the firmware and feature checks run.
                if (fittingInstrument.Source != FittingInstrumentSource.Live)
                {
                    return (int)MenuStateEnum.UncheckedDisabled;
                }
                if (fittingInstrument.Instrument.Definition.AudiologyInstrumentConfig.Firmware == Firmware.Xprimax102Clf)
                {
                    return (int)MenuStateEnum.UncheckedDisabled;
                }
            }
            else
            {
                return (int)MenuStateEnum.UncheckedDisabled;
            }

            // Catalog support for the device read rule enables the item on its own, without the
            // lock-code test below.
            if (DeviceAccessSettingsViewModel.CatalogSupportsDeviceReadRule())
            {
                return (int)MenuStateEnum.UncheckedEnabled;
            }

            // Otherwise, both lock codes and passcode change without reset must hold. For example,
            // lock codes turned on without that support leave the item disabled.
            if (LocaleSettingConfig.Default.LockCodeEnabled && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.PasscodeChangeWithoutResetSupport))
            {
                return (int)MenuStateEnum.UncheckedEnabled;
            }

            return (int)MenuStateEnum.UncheckedDisabled;
        }

        /// <summary>
        /// Removed when lock codes are off, outside full mode, or for the Pelvitix target audience.
        /// </summary>
        public int RemovedState()
        {
            if (!LocaleSettingConfig.Default.LockCodeEnabled || !AppController.Instance.InspireIsInFullMode ||
                UITranslator.Context.targetAudience == "Pelvitix")
            {
                return ((int)MenuStateEnum.Removed);
            }

            return ((int)MenuStateEnum.Keep);
        }

        public int CheckedState()
        {
            return ((int)MenuStateEnum.UncheckedDisabled);
        }

        public int RadioState()
        {
            return ((int)MenuStateEnum.UncheckedDisabled);
        }
    }
}
