/*
 * Presents the firmware upgrade status of one fitting instrument as a list of styled text lines.
 * The constructor runs Init(true), which picks UpgradeAvailable or UpgradeNotAvailable from the
 * upgrade info and then hands off to the base Init. The base Init can replace that choice with
 * Disconnected, rebuilds the text and fills in the tracking data. Whenever the base regenerates
 * the text it calls GenerateStrings, and this override chooses the lines, their font styles and
 * which formatted version goes into each. The class also exposes the upgrade descriptions, reports
 * that no upgrade code is used, and returns the key of the first product upgrade.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.DataTracking.DataTrackingObjects;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate
{
	public sealed class InstrumentFirmwareInfoViewModel : InstrumentInfoViewModelBase
	{
        public InstrumentFirmwareInfoViewModel(FittingInstrument instrument, PerformanceUpdateViewModel puViewModel, IFirmwareUpgradeProvider firmwareUpgradeProvider, IFittingViewModelContext context)
            : base(instrument, puViewModel, firmwareUpgradeProvider, context)
        {
            // Running Init here means the state, the text lines and the tracking data are all
            // filled in as soon as the object exists.
            Init(true);//Whenever we create an info box, update the state
        }

        /// <summary>
        /// Initializes the settings based on the current info
        /// </summary>
        public override void Init(bool updateCurrentState)
        {
            // When the flag is false, the state is left alone and only the base work runs:
            // rebuilding the text and the tracking data.
            if (updateCurrentState)
            {
                // UpgradeInfo is fetched lazily from the provider, so this is where the first
                // lookup normally happens. A null result is treated the same as no update being
                // offered.
                if (UpgradeInfo != null && UpgradeInfo.UpdateAvailable)
                {
                    CurrentState = UpgradeState.UpgradeAvailable;
                }
                else
                {
                    CurrentState = UpgradeState.UpgradeNotAvailable;
                }
            }

            // The base runs last, so its Disconnected state replaces the choice made above
            // whenever the instrument cannot communicate live.
            base.Init(updateCurrentState);
        }
        /// <summary>
        /// Generate the text to place in the information area
        /// </summary>
        protected override void GenerateStrings(UpgradeState state)
        {
            // An interrupted upgrade wins over every state and shows only the failure line.
            // Nothing else is added.
            if (IsUpgradeInterrupted)
            {
                AddLineOfText(string.Format(CultureInfo.InvariantCulture, "{0} {1}", UITranslator.GetString(InspireStringKeys.FailedUpgrade), UITranslator.GetString(InspireStringKeys.NominalBoldItalic)));
                return;
            }
            switch (state)
            {
                // States without a case, such as UpgradeNotSelected, add no lines at all.
                default:
                    {
                        break;
                    }

                case UpgradeState.UpgradeAvailable:
                    {
                        // Each localized string is used as a format pattern, and the version value
                        // fills its {0} placeholder.
                        AddLineOfText(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.FirmwareVersion), GetFormattedSourceFirmwareVersion()));
                        AddLineOfText(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.FirmwareVersionAfterUpgrade), GetFormattedTargetFirmwareVersion()), FontStyle.Bold);
                        AddLineOfText(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.SerialNumber), SerialNumber));
                        AddLineOfText(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.ClickUpdateToCompleteUpdate)), FontStyle.BigBold);
                        break;
                    }
                case UpgradeState.UpgradeNotAvailable:
                    {
                        // Both lines show the source version, taken from the formatter that does
                        // not compare source and target. With no update offered, there is no
                        // target worth showing.
                        AddLineOfText(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.FirmwareVersion), GetFormattedSourceFirmwareVersionNoSourceTargetCheck()), FontStyle.Gray);
                        AddLineOfText(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.FirmwareVersionAfterUpgrade), GetFormattedSourceFirmwareVersionNoSourceTargetCheck()), FontStyle.Gray);
                        AddLineOfText(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.NoUpdateAvailable)), FontStyle.BigBold);
                        break;
                    }
                case UpgradeState.UpgradeInProgress:
                    {
                        AddLineOfText(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.FirmwareVersion), GetFormattedSourceFirmwareVersion()));
                        AddLineOfText(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.FirmwareVersionAfterUpgrade), GetFormattedTargetFirmwareVersion()), FontStyle.Bold);
                        AddLineOfText(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.SerialNumber), SerialNumber));
                        AddLineOfText(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.DoNotDisconnectDuringUpdate)), FontStyle.BigBoldItalic);
                        break;
                    }
                case UpgradeState.UpgradeComplete:
                    {
                        AddLineOfText(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.YourAidNowHaveTheMost)));
                        AddLineOfText(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.CurrentFirmwareVersion), GetFormattedTargetFirmwareVersion()), FontStyle.BigBold);
                        break;
                    }
                // Shows the same failure text as the interrupted branch at the top of the method.
                case UpgradeState.Disconnected:
                    {
                        AddLineOfText(string.Format(CultureInfo.InvariantCulture, "{0} {1}", UITranslator.GetString(InspireStringKeys.FailedUpgrade), UITranslator.GetString(InspireStringKeys.NominalBoldItalic)));
                        break;
                    }
            }
        }

        /// <summary>
        /// Gets the Additional info for the upgrade
        /// </summary>
        public override List<string> AdditionalInfo
        {
            get
            {
                // Returns an empty list instead of null, so bound views can always enumerate the
                // result.
                if (UpgradeInfo != null)
                {
                    return UpgradeInfo.Descriptions;
                }
                return new List<string>();
            }
        }

        /// <summary>
        /// Firmware upgrades here never ask for an upgrade code. This matches the base IsCodeValid,
        /// which always returns false.
        /// </summary>
        public override bool HasCode
        {
            get
            {
                return false;
            }
        }

        public uint GetProductUpgradeValue()
        {
            // Expects UpgradeInfo to be available. Returns 0 for an empty list; otherwise returns
            // the key of the first entry in the dictionary's enumeration order.
            if (UpgradeInfo.ProductUpgradeList.Count <= 0)
            {
                return 0;
            }

            return UpgradeInfo.ProductUpgradeList.First().Key;
        }

    }
}
