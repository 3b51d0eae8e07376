using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using GeneratedInspireLabels = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// IndicatorSoundsControlViewModel is the presentation model for
    /// IndicatorSoundsControl.
    /// </summary>
    public class IndicatorSoundsControlViewModel : PropertyChangedViewModel
    {
        /// <summary>
        /// Used only for Tesla rows, in place of the repeated tone templates.
        /// </summary>
        protected static readonly IEnumerable<string> ClickIndicatorTemplateNameEnumerable = new List<string> { "clickEllipseTemplate" };
        protected const string ClickTextStyleName = "clickTextStyle";

        /// <summary>
        /// Any one of these set to position 1 counts as volume indicators being enabled; the order
        /// does not affect the result.
        /// </summary>
        protected static List<string> _volumeIndicators = new List<string>
        {
            "VCMaxBeepTonesEnabled",
            "VCIncreaseBeepTonesEnabled",
            "VolumeControlBeepTonesEnabled",
            "VCIntermediateBeepTonesEnabled",
            "VCDecreaseBeepTonesEnabled",
            "VCMinBeepTonesEnabled"
        };

        protected static List<string> _tinnitusIndicators = new List<string>
        {
            "TinnitusMaxIndicatorTonesEnabled",
            "TinnitusStepIndicatorTonesEnabled",
            "TinnitusHomeIndicatorTonesEnabled",
            "TinnitusMinIndicatorTonesEnabled"
        };

        protected static List<string> _balanceIndicators = new List<string>
        {
            "BalanceMaxIndicatorTonesEnabled",
            "BalanceStepIndicatorTonesEnabled",
            "BalanceHomeIndicatorTonesEnabled",
            "BalanceMinIndicatorTonesEnabled"
        };

        protected static IEnumerable<string> _accessoryVolumeIndicator = new List<string>
        {
            "AccessoryVolumeMaxIndicatorEnabled",
            "AccessoryVolumeMinIndicatorEnabled",
            "AccessoryVolumeStepIndicatorEnabled"
        };

        private readonly bool _isTeslaInstrument;

        protected readonly GenericPair<FittingInstrument> _instruments;
        protected bool _supportVolume;
        protected bool _supportTinnitus;

        public IndicatorSoundsControlViewModel(
            GenericPair<FittingInstrument> instruments,
            bool supportVolume,
            bool supportTinnitus)
        {
            _instruments = instruments;
            _supportVolume = supportVolume;
            _supportTinnitus = supportTinnitus;
            // Both sides are checked, and a pair side with no Instrument counts as not Tesla.
            _isTeslaInstrument = _instruments.Either(
                (fi, _) => fi.Instrument?.IsTeslaOrNewer() == true);
            // This is raised from the constructor, so any listener attached at that point sees it.
            // Derived constructors have not run yet, so an override that reads their fields sees
            // default values.
            RaisePropertyChanged(() => IndicatorSoundsItems);
        }

        /// <summary>
        /// Returns a character string for the indicators
        /// </summary>
        /// <returns>a character string for the indicators</returns>
        protected string GetIndicatorTemplateName()
        {
            // The tone template depends only on whether any fitted side is Tesla or newer, and it
            // applies to every row.
            return _isTeslaInstrument ? "solidToneTemplate" : "warbleToneTemplate";
        }

        /// <summary>
        /// Do the instruments support tesla-style audible indicators?
        /// </summary>
        public bool HasClicks
        {
            get
            {
                return _isTeslaInstrument;
            }
        }

        /// <summary>
        /// Should the volume indicator values display enabled sound indicators?
        /// </summary>
        public virtual bool ShouldShowVolumeIndicatorEnabledState
        {
            get
            {
                return _isTeslaInstrument && _supportVolume;
            }
        }
        
        /// <summary>
        /// Should the tinnitus indicator values display enabled sound indicators?
        /// </summary>
        public virtual bool ShouldShowTinnitusIndicatorEnabledState
        {
            get
            {
                return _isTeslaInstrument && _supportTinnitus;
            }
        }

        /// <summary>
        /// Should the balance indicator values display enabled sound indicators?
        /// </summary>
        public virtual bool ShouldShowBalanceIndicatorEnabledState
        {
            get
            {
                return false;
            }
        }

        public virtual bool ShouldShowAccessoryVolumeIndicatorEnabledState
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns description of indicator sounds enabled
        /// </summary>
        public virtual IEnumerable<IndicatorSoundsItem> IndicatorSoundsItems
        {
            get
            {
                // These rows are rebuilt on every read, unlike the cached Napa scheme rows.
                var maximum = new IndicatorSoundsItem
                {
                    PositionDescription = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(GeneratedInspireLabels.deviceguide_indicatorsoundscontrolviewmodel_maximum),
                    IndicatorTemplateNames = Enumerable.Repeat(GetIndicatorTemplateName(), 5),
                    IndicatorDescription = _isTeslaInstrument
                        ? DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(GeneratedInspireLabels.deviceguide_indicatorsoundscontrolviewmodel_indicatorstandardtesla5)
                        : string.Format(CultureInfo.CurrentCulture, DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(GeneratedInspireLabels.deviceguide_indicatorsoundscontrolviewmodel_indicatorfdescriptionformatstring), 5),
                    IsIndicatorEnabledForVolume = EitherInstrumentHasAdjustmentSetToPosition("VCMaxBeepTonesEnabled", 1),
                    IsIndicatorEnabledForTinnitus = EitherInstrumentHasAdjustmentSetToPosition("TinnitusMaxIndicatorTonesEnabled", 1),
                };

                // Both intermediate rows read the same VCIntermediate and TinnitusStep
                // adjustments, so they are always enabled or disabled together.
                var onceRemovedFromMaximum = new IndicatorSoundsItem()
                {
                    PositionDescription = null,
                    IndicatorTemplateNames = _isTeslaInstrument ? ClickIndicatorTemplateNameEnumerable : Enumerable.Repeat(GetIndicatorTemplateName(), 4),
                    IndicatorDescription = _isTeslaInstrument ? DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(GeneratedInspireLabels.deviceguide_indicatorsoundscontrolviewmodel_indicatorstandardteslaClick) : string.Format(CultureInfo.CurrentCulture, DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(GeneratedInspireLabels.deviceguide_indicatorsoundscontrolviewmodel_indicatordescriptionformatstring), 4),
                    IndicatorDescriptionTemplateNameOverride = _isTeslaInstrument ? ClickTextStyleName : null,
                    IsIndicatorEnabledForVolume = EitherInstrumentHasAdjustmentSetToPosition("VCIntermediateBeepTonesEnabled", 1),
                    IsIndicatorEnabledForTinnitus = EitherInstrumentHasAdjustmentSetToPosition("TinnitusStepIndicatorTonesEnabled", 1),
                };

                var startHome = new IndicatorSoundsItem
                {
                    PositionDescription = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(GeneratedInspireLabels.deviceguide_indicatorsoundscontrolviewmodel_starthome),
                    IndicatorTemplateNames = Enumerable.Repeat(GetIndicatorTemplateName(), 3),
                    IndicatorDescription = _isTeslaInstrument
                        ? DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(GeneratedInspireLabels.deviceguide_indicatorsoundscontrolviewmodel_indicatorstandardtesla3)
                        : string.Format(CultureInfo.CurrentCulture, DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(GeneratedInspireLabels.deviceguide_indicatorsoundscontrolviewmodel_indicatordescriptionformatstring), 3),
                    IsIndicatorEnabledForVolume = EitherInstrumentHasAdjustmentSetToPosition("VolumeControlBeepTonesEnabled", 1),
                    IsIndicatorEnabledForTinnitus = EitherInstrumentHasAdjustmentSetToPosition("TinnitusHomeIndicatorTonesEnabled", 1),
                };

                var onceRemovedFromMinimum = new IndicatorSoundsItem()
                {
                    PositionDescription = null,
                    IndicatorTemplateNames = _isTeslaInstrument ? ClickIndicatorTemplateNameEnumerable : Enumerable.Repeat(GetIndicatorTemplateName(), 2),
                    IndicatorDescription = _isTeslaInstrument ? DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(GeneratedInspireLabels.deviceguide_indicatorsoundscontrolviewmodel_indicatorstandardteslaClick) : string.Format(CultureInfo.CurrentCulture, DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(GeneratedInspireLabels.deviceguide_indicatorsoundscontrolviewmodel_indicatordescriptionformatstring), 2),
                    IndicatorDescriptionTemplateNameOverride = _isTeslaInstrument ? ClickTextStyleName : null,
                    IsIndicatorEnabledForVolume = EitherInstrumentHasAdjustmentSetToPosition("VCIntermediateBeepTonesEnabled", 1),
                    IsIndicatorEnabledForTinnitus = EitherInstrumentHasAdjustmentSetToPosition("TinnitusStepIndicatorTonesEnabled", 1),
                };

                // A non-Tesla minimum row uses a separate single-tone string key instead of the
                // format string.
                var minimum = new IndicatorSoundsItem
                {
                    PositionDescription = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(GeneratedInspireLabels.deviceguide_indicatorsoundscontrolviewmodel_minimum),
                    IndicatorTemplateNames = _isTeslaInstrument ? Enumerable.Repeat("longToneTemplate", 1) : Enumerable.Repeat(GetIndicatorTemplateName(), 1),
                    IndicatorDescription = _isTeslaInstrument
                        ? DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(GeneratedInspireLabels.deviceguide_indicatorsoundscontrolviewmodel_indicatorstandardtesla1)
                        : DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(GeneratedInspireLabels.deviceguide_indicatorsoundscontrolviewmodel_napaindicatorstandardtesla1),
                    IsIndicatorEnabledForVolume = EitherInstrumentHasAdjustmentSetToPosition("VCMinBeepTonesEnabled", 1),
                    IsIndicatorEnabledForTinnitus = EitherInstrumentHasAdjustmentSetToPosition("TinnitusMinIndicatorTonesEnabled", 1),
                };

                return new List<IndicatorSoundsItem>() { maximum, onceRemovedFromMaximum, startHome, onceRemovedFromMinimum, minimum };
            }
        }

        /// <summary>
        /// Does either instrument have the specified adjustment set to the desired position?
        /// </summary>
        /// <returns>returns true if the specified adjustment value defined in either instrument object, returns false otherwise</returns>
        protected bool EitherInstrumentHasAdjustmentSetToPosition(string adjustmentName, int position, Side side = Side.Both)
        {
            // Side.Both is expanded into single sides, and the result is true when any one of them
            // matches. A null instrument on a side counts as no match.
            return side.GetSingleSideIterator().Any(singleSide =>
            {
                var instrument = _instruments.GetValue(singleSide);
                // The cast throws if the adjustment exists but is not an IPositionAdjustment; a
                // missing adjustment becomes null and compares false.
                return ((IPositionAdjustment)instrument?.GetAdjustment(adjustmentName))?.Position == position;
            });
        }

        /// <summary>
        /// should the indicators be explained with a caption text block?
        /// </summary>
        public virtual bool HasDisclaimer
        {
            get
            {
                // tesla only for now
                return HasClicks;
            }
        }

        public virtual string Disclaimer
        {
            get
            {
                return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(GeneratedInspireLabels.deviceguide_indicatorsoundscontrolviewmodel_clickIndicatorDisclaimerTesla);
            }
        }        

        /// <summary>
        /// The side whose adjustments drive volume rows in derived schemes; the default here is
        /// left only.
        /// </summary>
        public virtual Side VolumeSide
        {
            get
            {
                return Side.Left;
            }
        }

        public virtual Side SideIconForVolume
        {
            get
            {
                return Side.Left;
            }
        }

        /// <summary>
        /// Do the instruments in the fitting have the volume indicator set to enabled?
        /// </summary>
        /// <param name="instruments">instruments to examine</param>
        /// <param name="side">the side to check, or both sides??? or left or right???</param>
        /// <returns>True if the device has the vbc indicators enabled, False if not</returns>
        public static bool DeviceHasVolumeIndicatorsEnabled(GenericPair<FittingInstrument> instruments, Side side = Side.Both)
        {
            return DeviceHasIndicatorsEnabled(_volumeIndicators, instruments, side);
        }

        /// <summary>
        /// Do the instruments in the fitting have the tinnitus indicator set to enabled?
        /// </summary>
        /// <param name="instruments">instruments to examine</param>
        /// <param name="side">the side to check, or both sides??? or left or right???</param>
        /// <returns>True if the device has the indicators enabled, False if not</returns>
        public static bool DeviceHasTinnitusIndicatorsEnabled(GenericPair<FittingInstrument> instruments, Side side = Side.Both)
        {
            return DeviceHasIndicatorsEnabled(_tinnitusIndicators, instruments, side);
        }

        /// <summary>
        /// Do the instruments in the fitting have the balance indicator set to enabled?
        /// </summary>
        /// <param name="instruments">instruments to examine</param>
        /// <param name="side">the side to check, or both sides??? or left or right???</param>
        /// <returns>True if the device has the indicators enabled, False if not</returns>
        public static bool DeviceHasBalanceIndicatorsEnabled(GenericPair<FittingInstrument> instruments, Side side = Side.Both)
        {
            return DeviceHasIndicatorsEnabled(_balanceIndicators, instruments, side);
        }

        /// <summary>
        /// Do the instruments in the fitting have the accessory volume indicator set to enabled?
        /// </summary>
        /// <param name="instruments">instruments to examine</param>
        /// <param name="side">the side to check, or both sides??? or left or right???</param>
        /// <returns>True if the device has the indicators enabled, False if not</returns>
        public static bool DeviceHasAccessoryVolumeIndicatorsEnabled(GenericPair<FittingInstrument> instruments, Side side = Side.Both)
        {
            return DeviceHasIndicatorsEnabled(_accessoryVolumeIndicator, instruments, side);
        }

        /// <summary>
        /// Do the instruments in the fitting have the desired indicator set to enabled?
        /// </summary>
        /// <param name="indicatorAdjustments">the indicator adjustments that define whether a given type of indicator is set to enabled</param>
        /// <param name="instruments">instruments to examine</param>
        /// <param name="side">the side to check, or both sides??? or left or right???</param>
        /// <returns>True if the device has the indicators enabled, False if not</returns>
        private static bool DeviceHasIndicatorsEnabled(IEnumerable<string> indicatorAdjustments, GenericPair<FittingInstrument> instruments, Side side = Side.Both)
        {
            // This is true as soon as any single side has any one of the listed adjustments at
            // position 1.
            return side.GetSingleSideIterator().Any(singleSide =>
            {
                return indicatorAdjustments.Any(indicator =>
                {
                    return ((IPositionAdjustment)instruments.GetValue(singleSide)?.GetAdjustment(indicator))?.Position == 1;
                });
            });
        }
    }
}
