using Zenrovio.Inspire.Framework.FittingLogicCore;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Licensing.ProductInfoDataFormatting;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate
{
    /// <summary>
    /// Product and tier variant of the per-ear info view model. A product upgrade may need an upgrade
    /// code, which the code decryptor checks against this side's serial number; a tier upgrade offers
    /// the tiers of the upgrade info.
    /// </summary>
    public sealed class InstrumentProductInfoViewModel : InstrumentInfoViewModelBase
    {
        private readonly PerformanceUpgradeCodeDecryptor _CodeDecryptor = new PerformanceUpgradeCodeDecryptor();
        private string _UpgradeCode = string.Empty;

        public InstrumentProductInfoViewModel(FittingInstrument instrument, PerformanceUpdateViewModel puViewModel, IFirmwareUpgradeProvider firmwareUpgradeProvider, IFittingViewModelContext context)
            : base(instrument, puViewModel, firmwareUpgradeProvider, context)
        {
            Init(true);
        }

        /// <summary>
        /// Initializes the settings based on the current info
        /// </summary>
        public override void Init(bool updateCurrentState)
        {
            IsTierUpdate = FirmwareUpgradeManager.IsTierUpdateAvailable(Side);
            if (updateCurrentState)
            {
                if (UpgradeInfo != null && (FirmwareUpgradeManager.IsProductUpgradeAvailable(Side) || IsTierUpdate))
                {
                    CurrentState = UpgradeState.UpgradeAvailable;
                }
                else
                {
                    CurrentState = UpgradeState.UpgradeNotAvailable;
                }
            }

            base.Init(updateCurrentState);
        }

        /// <summary>
        /// The code as entered (the code boxes joined without dashes). Each assignment is also handed to
        /// the decryptor, which keeps it only when it validates.
        /// </summary>
        public override string UpgradeCode
        {
            get { return _UpgradeCode; }
            set
            {
                _UpgradeCode = value ?? string.Empty;
                _CodeDecryptor.UpgradeCode = _UpgradeCode;
                RaisePropertyChanged(() => UpgradeCode);
                RaisePropertyChanged(() => IsCodeValid);
            }
        }

        public override bool IsCodeValid
        {
            get { return _CodeDecryptor.ValidateUpgradeCode(_UpgradeCode, SerialNumber) == UpgradeInvalidState.None; }
        }

        /// <summary>
        /// The upgrade that the entered code unlocks.
        /// </summary>
        public UpgradePath UpgradeType
        {
            get { return _CodeDecryptor.UpgradeType; }
        }

        /// <summary>
        /// Codes entered in the other side's boxes: when this side's code is not valid for this
        /// instrument but the other side's code is, this side takes it.
        /// </summary>
        public void SwapIfNecessary(string otherSideCode)
        {
            if (!IsCodeValid && !string.IsNullOrEmpty(otherSideCode)
                && _CodeDecryptor.ValidateUpgradeCode(otherSideCode, SerialNumber) == UpgradeInvalidState.None)
            {
                UpgradeCode = otherSideCode;
            }
        }

        /// <summary>
        /// The product upgrade that a free (not chargeable) upgrade sends: the first of the upgrade
        /// info's product upgrades, 0 when it offers none.
        /// </summary>
        public uint GetUpgradeID()
        {
            if (UpgradeInfo == null || UpgradeInfo.ProductUpgradeList == null || UpgradeInfo.ProductUpgradeList.Count <= 0)
            {
                return 0;
            }

            return UpgradeInfo.ProductUpgradeList.First().Key;
        }

        public bool IsProductUpgradeAllowed
        {
            get { return UpgradeInfo != null && UpgradeInfo.TargetAudienceSupportsProductUpgrade; }
        }

        public bool IsFirmwareProductUpgradeAllowed
        {
            get { return IsProductUpgradeAllowed && FirmwareUpgradeManager.IsFirmwareProductUpgradeAvailable(Side); }
        }

        /// <summary>
        /// The tier last sent to the instrument.
        /// </summary>
        public string LastSuccessfulTier { get; set; }

        public override bool HasCode
        {
            get { return IsChargeableUpgrade && !IsUpgradeRequired; }
        }

        /// <summary>
        /// Gets the Additional info for the upgrade
        /// </summary>
        public override List<string> AdditionalInfo
        {
            get
            {
                if (UpgradeInfo != null && UpgradeInfo.AdditionalDescriptions != null)
                {
                    return UpgradeInfo.AdditionalDescriptions;
                }
                return new List<string>();
            }
        }

        /// <summary>
        /// Generate the text to place in the information area
        /// </summary>
        protected override void GenerateStrings(UpgradeState state)
        {
            if (IsUpgradeInterrupted)
            {
                AddLineOfText(string.Format(CultureInfo.InvariantCulture, "{0} {1}", UITranslator.GetString(InspireStringKeys.FailedUpgrade), UITranslator.GetString(InspireStringKeys.NominalBoldItalic)));
                return;
            }
            switch (state)
            {
                default:
                    {
                        break;
                    }

                case UpgradeState.UpgradeAvailable:
                    {
                        AddLineOfText(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.SerialNumber), SerialNumber));
                        AddLineOfText(UITranslator.GetString(InspireStringKeys.ClickUpdateToCompleteUpdate), FontStyle.BigBold);
                        break;
                    }
                case UpgradeState.UpgradeNotAvailable:
                    {
                        AddLineOfText(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.SerialNumber), SerialNumber), FontStyle.Gray);
                        AddLineOfText(UITranslator.GetString(InspireStringKeys.NoUpdateAvailable), FontStyle.BigBold);
                        break;
                    }
                case UpgradeState.UpgradeInProgress:
                    {
                        AddLineOfText(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.SerialNumber), SerialNumber));
                        AddLineOfText(UITranslator.GetString(InspireStringKeys.DoNotDisconnectDuringUpdate), FontStyle.BigBoldItalic);
                        break;
                    }
                case UpgradeState.UpgradeComplete:
                    {
                        AddLineOfText(UITranslator.GetString(InspireStringKeys.YourAidNowHaveTheMost), FontStyle.BigBold);
                        break;
                    }
                case UpgradeState.Disconnected:
                    {
                        AddLineOfText(string.Format(CultureInfo.InvariantCulture, "{0} {1}", UITranslator.GetString(InspireStringKeys.FailedUpgrade), UITranslator.GetString(InspireStringKeys.NominalBoldItalic)));
                        break;
                    }
            }
        }
    }
}
