/*
 * Provides the shared base for device guide pages. At construction it fills a left and a right
 * device summary from the fitted instrument on each side, giving each a display name and a product
 * image. The name combines a shared product-name lookup with style text and CROS/BiCROS role text.
 * The image is a resource file name that is either assembled or picked from the style, the product
 * family and the supported circuit features. All page text comes from one static translator shared
 * by every page, so SetDeviceGuideTranslator must run before constructing a page whose devices or
 * side labels need translated text.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text;
    using System.Windows.Media.Imaging;

    using InspireStringEnums;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.Translation;
    using Zenrovio.Inspire.Framework.FittingLogicCore;

    /// <summary>
    /// This class provides the base functionality for each page of the device guide
    /// </summary>
    public abstract class DeviceGuidePageViewModel : BinauralFittingViewModel
    {
        /// <summary>
        /// Backing fields for the two device summaries. The constructor fills both, and afterwards
        /// they change only through the property setters, which raise change notification.
        /// </summary>
        private DeviceInfoViewModel _leftDevice;
        private DeviceInfoViewModel _rightDevice;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceGuidePageViewModel"/> class.
        /// </summary>
        protected DeviceGuidePageViewModel(IFittingViewModelContext context) : base(context)
        {
            // A summary is created for each side even when that side has no instrument, with
            // HasDevice false, so bindings never get a null device. The name and image stay unset
            // in that case.
            this.LeftDevice = new DeviceInfoViewModel { HasDevice = this.HasLeftDevice };

            if (this.HasLeftDevice)
            {
                this.LeftDevice.DeviceName = GetInstrumentName(_LeftFI.Instrument);
                this.LeftDevice.DeviceImage = GetImagePath(_LeftFI.Instrument);
            }

            // The right side follows the same pattern as the left: the instrument is read only
            // when the side has a device.
            this.RightDevice = new DeviceInfoViewModel { HasDevice = this.HasRightDevice };

            if (this.HasRightDevice)
            {
                this.RightDevice.DeviceName = GetInstrumentName(_RightFI.Instrument);
                this.RightDevice.DeviceImage = GetImagePath(_RightFI.Instrument);
            }
        }

        /// <summary>
        /// Gets the device guide translator.
        /// </summary>
        public static DeviceGuideTranslator DeviceGuideTranslator { get; private set; }

        /// <summary>
        /// Replaces the translator shared by all pages, keyed by audience and locale. Pages built
        /// earlier keep the text they already fetched, because names and legends are resolved in
        /// constructors.
        /// </summary>
        public static void SetDeviceGuideTranslator(string targetAudience, string locale)
        {
            DeviceGuideTranslator = new DeviceGuideTranslator(targetAudience, locale);
        }

        /// <summary>
        /// Builds the label in steps: the base product name, then a space and the style text unless
        /// the device is a CROS/BiCROS transmitter, then a space and the translated receiver word
        /// for a receiver. For example, a receiver gives "&lt;product&gt; &lt;style&gt;
        /// &lt;receiver&gt;", while a transmitter ends with only the graph instrument name for its
        /// side.
        /// </summary>
        private String GetInstrumentName(IAudiologyInstrument inst)
        {
            var sb = new StringBuilder();
            sb.Append(CommonFittingDataFunctions.GetInstrumentName(inst.Definition.AudiologyInstrumentConfig.ProductLineIncludeID, inst.Definition.FirmwareConfig,
                inst.Definition.AudiologyInstrumentConfig.Style));

            // IIC devices show the CIC style text instead of their own style name. All other
            // styles use the style-name helper.
            if (inst.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Transmitter)
                sb.AppendFormat(CultureInfo.InvariantCulture, " {0}",
                inst.Definition.AudiologyInstrumentConfig.Style == Style.IIC
                    ? AudiologyTranslator.GetString(AudiologyStringKeys.CIC)
                    : CommonFittingDataFunctions.GetStyleName(inst.Definition.AudiologyInstrumentConfig));

            // A transmitter throws away everything built so far and takes the instrument name from
            // the graph info of its own side. Any side value other than Left selects the
            // right-side info.
            if (inst.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
            {
                sb.Clear();
                sb.Append(inst.Side == Side.Left
                    ? LeftGraphInstrumentInfo.InstrumentName
                    : RightGraphInstrumentInfo.InstrumentName);
            }
            else if (inst.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Receiver)
                sb.AppendFormat(CultureInfo.InvariantCulture, " {0}", DeviceGuideTranslator.GetString(InspireStringKeys.Receiver));

            return sb.ToString();
        }

        /// <summary>
        /// Gets or sets the left device.
        /// </summary>
        /// <value>
        /// The left device.
        /// </value>
        public DeviceInfoViewModel LeftDevice
        {
            get { return this._leftDevice; }
            set
            {
                this._leftDevice = value;
                // Notifies bindings through an expression that names the property, not through a
                // string literal.
                this.RaisePropertyChanged(() => this.LeftDevice);
            }
        }

        /// <summary>
        /// Gets or sets the right device.
        /// </summary>
        /// <value>
        /// The right device.
        /// </value>
        public DeviceInfoViewModel RightDevice
        {
            get { return this._rightDevice; }
            set
            {
                this._rightDevice = value;
                this.RaisePropertyChanged(() => this.RightDevice);
            }
        }
        
        /// <summary>
        /// Chooses an image file name for the device and returns it as a bitmap from this
        /// assembly's embedded images folder. Custom shell styles get a name composed from parts.
        /// IIC, BTE and RIC styles pick a fixed name by product family. Any style or family that no
        /// case matches falls back to NoImage.png.
        /// </summary>
        private BitmapImage GetImagePath(IAudiologyInstrument device)
        {
            // Fallback file name. It is kept whenever no case below assigns a name.
            string defaultPath = "NoImage.png";

            // True when the device supports any of these eight volume-related circuit features.
            // For custom styles it decides between control suffixes and the -NoControls suffix.
            bool isVcMemory = (new List<CircuitFeatures>
            {
                CircuitFeatures.NewVolumeControl,CircuitFeatures.NewGdVolumeControl,CircuitFeatures.ParisVolumeControl,
                CircuitFeatures.NewVolumeControlPower,CircuitFeatures.JaguarVolumeControl,CircuitFeatures.JaguarVolumeControlPower,
                CircuitFeatures.JaguarVolumeControlWithPwSw,CircuitFeatures.Direct
            }
             .Any(x => device.Definition.SupportsCircuitFeature(x)));

            bool isDirectionalMemory = device.Definition.SupportsCircuitFeature(CircuitFeatures.Directional);
            ProductFamily productFamily = device.Definition.AudiologyInstrumentConfig.ProductFamily;
            bool isRechargeableDevice = productFamily.IsRechargeableProductFamily();

            switch (device.Definition.AudiologyInstrumentConfig.Style)
            {
                case Style.CIC:
                case Style.ITC:
                case Style.ITE:
                case Style.FullShell:
                    // Custom styles compose the name as Custom_, the style, control suffixes, an
                    // optional -Dir and then the extension. For example, a non-rechargeable ITE
                    // that supports Direct and Directional gives Custom_ITE-VC-Dir.jpg.
                    StringBuilder path = new StringBuilder("Custom_");

                    if (device.Definition.AudiologyInstrumentConfig.Style == Style.ITC)
                        path.Append("ITC");
                    else
                        path.Append(device.Definition.AudiologyInstrumentConfig.Style.ToString());
                    // Both -VC and -PB can be appended. A device whose only volume feature is
                    // another one from the list gets neither suffix and no -NoControls either,
                    // e.g. Custom_ITC.jpg when it is not directional and not rechargeable.
                    if (isVcMemory)
                    {
                        if (device.Definition.SupportsCircuitFeature(CircuitFeatures.Direct) || device.Definition.SupportsCircuitFeature(CircuitFeatures.NewGdVolumeControl))
                        {
                            path.Append("-VC");
                        }

                        if (device.Definition.SupportsCircuitFeature(CircuitFeatures.NewVolumeControlPower))
                        {
                            path.Append("-PB");
                        }
                    }
                    else
                    {
                        path.Append("-NoControls");
                    }

                    if (isDirectionalMemory)
                        path.Append("-Dir");

                    // The extension is part of the suffix: rechargeable devices use a -R.png file
                    // and others a .jpg. So a rechargeable CIC whose only volume feature is the
                    // power one gives Custom_CIC-PB-R.png.
                    if (isRechargeableDevice)
                        path.Append("-R.png");
                    else
                        path.Append(".jpg");

                    // The family prefix is inserted at position zero after the rest of the name,
                    // extension included, is built.
                    if (productFamily.IsUmbrellabirdProductFamily())
                        path.Insert(0, "UmbrellaBird_");

                    defaultPath = path.ToString();
                    
                    break;

                case Style.IIC:

                    // IIC picks one of three fixed files: one for a single family, a wired file
                    // when any of the other three family checks passes, and the wireless file
                    // otherwise. IIC never falls back to NoImage.png.
                    if (productFamily.IsUnauProductFamily())
                        defaultPath = "Custom_IIC-Wired-Evolv.png";
                    else
                        defaultPath = productFamily.IsWiredProductFamily() || productFamily.IsNapaOrNewer2_4GHz() || productFamily.IsNapaOrNewer900MHz() ? "Custom_IIC-Wired.jpg" : "Custom_IIC-Wireless.jpg";
                    break;

                case Style.BTE13:

                    // Family checks are tried in order and the first match wins. Families that
                    // match none keep NoImage.png.
                    if (productFamily.IsJaguarProductFamily())
                        defaultPath = "Halo_BTE13PB.jpg";
                    else if (productFamily.IsTeslaBasedWirelessProductFamily() || productFamily.IsKuduOrNewtProductFamily())
                        defaultPath = "Muse_BTE13Rocker.jpg";
                    else if (productFamily.IsIbexProductFamily() || productFamily.IsImpalaProductFamily() || productFamily.IsIndriProductFamily())
                        defaultPath = "Z-Series_BTE13rockerPower.jpg";
                    else if (productFamily.IsInchwormProductFamily() || productFamily.IsTopazFourProductFamily() || productFamily.IsOpalTwoProductFamily() ||
                             productFamily.IsGorillaProductFamily() || productFamily.IsLynxProductFamily() || productFamily.IsLemurProductFamily())
                        defaultPath = "Z-Series_BTE13rocker.jpg";
                    else if (productFamily.IsParisOrNewer2_4GHz())
                        defaultPath = "Paris_BTE13Rocker.jpg";

                    break;
                case Style.BTE312:

                    // Same first-match rule as BTE13. A family that passes no check keeps the
                    // fallback name.
                    if (productFamily.IsTeslaBasedWirelessProductFamily() || productFamily.IsKuduOrNewtProductFamily())
                        defaultPath = "Muse_BTE312PB.jpg";
                    else if (productFamily.IsInchwormProductFamily() || productFamily.IsTopazFourProductFamily() || productFamily.IsOpalTwoProductFamily() ||
                    productFamily.IsGorillaProductFamily() || productFamily.IsLynxProductFamily() || productFamily.IsLemurProductFamily())
                        defaultPath = "Z-Series_BTE312rocker.jpg";
                    else if (productFamily.IsRabbitOrRabbitPlusProductFamily() || productFamily.IsSlothPlusProductFamily() || productFamily.IsTortoiseOrTortoisePlusProductFamily() ||
                             productFamily.IsTurkeyPlusProductFamily() || productFamily.IsUrchinProductFamily())
                        defaultPath = "Rome_BTE312_R-PB.jpg";

                    break;

                case Style.RIC13:

                    // These are two separate ifs, not an else-if chain, so a family that passes
                    // both checks ends with the second file name.
                    if (productFamily.IsHydraProductFamily() || productFamily.IsJaguarProductFamily())
                        defaultPath = "Halo_RIC13.jpg";
                    if (productFamily.IsLionOrNightHawkProductFamily() || productFamily.IsPelvitixMedBoneProductFamily())
                        defaultPath = "Halo2_RIC13PB.jpg";

                    break;

                case Style.RIC312:

                    // Within this family group, and again in the last group, support for the
                    // volume-control feature chooses between a rocker image and one without it.
                    if (productFamily.IsTeslaBasedWirelessProductFamily() || productFamily.IsKuduOrNewtProductFamily())
                    {
                        if (device.Definition.SupportsCircuitFeature(CircuitFeatures.ParisVolumeControl))
                        {
                            defaultPath = "Milan_RIC312Rocker.jpg";
                        }
                        else
                        {
                            defaultPath = "Muse_microRIC312PB.jpg";
                        }
                    }
                    else if (productFamily.IsInchwormProductFamily() || productFamily.IsTopazFourProductFamily() || productFamily.IsLeechProductFamily() ||
                             productFamily.IsOpalTwoProductFamily())
                        defaultPath = "Z-Series_RIC312rocker.jpg";
                    else if (productFamily.IsIndriProductFamily() || productFamily.IsGorillaProductFamily())
                        defaultPath = "Z-Series_microRIC312.jpg";
                    else if (productFamily.IsLionOrNightHawkProductFamily())
                        defaultPath = "Milan_RIC312Rocker.jpg";
                    else if (productFamily.IsParisOrNewer2_4GHz())
                    {
                        if (device.Definition.SupportsCircuitFeature(CircuitFeatures.ParisVolumeControl))
                        {
                            defaultPath = "Paris_RIC312Rocker.jpg";
                        }
                        else
                        {
                            defaultPath = "Quebec_microRIC.jpg";
                        }
                    }

                    break;

                case Style.RIC10:

                    // Only two family checks give a RIC10 image. All other families fall back.
                    if (productFamily.IsGeckoProductFamily() || productFamily.IsTopazThreeProductFamily())
                        defaultPath = "Xino_RIC10.jpg";

                    break;
            }

            // Builds a WPF pack URI into this assembly's Reports/DeviceGuide/Images folder, so
            // every name chosen above must exist there as a resource.
            return new BitmapImage(new Uri("pack://application:,,,/Zenrovio.Inspire.FittingViews.WPF;component/Reports/DeviceGuide/Images/" + defaultPath));
        }

        /// <summary>
        /// Gets the lowercase side string.
        /// </summary>
        /// <param name="side">The side.</param>
        // ReSharper disable once InconsistentNaming
        protected static string GetLowercaseSideString(Side side)
        {
            // Returns the translated Left or Right word as the translator supplies it. Any other
            // side value returns an empty string.
            switch (side)
            {
                case Side.Left:
                    return DeviceGuideTranslator.GetString(InspireStringKeys.Left);

                case Side.Right:
                    return DeviceGuideTranslator.GetString(InspireStringKeys.Right);
            }

            return string.Empty;
        }
    }
}
