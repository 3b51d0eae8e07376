/*
 * Builds the display text for one fitting instrument: a product name, an ordered list of feature
 * lines, a firmware version string and a branding flag. The constructor stores the instrument and
 * runs Initialize at once. Initialize reads the instrument's definition config, firmware config
 * and identity data, and has small helpers append feature strings to one shared local list, which
 * then becomes the array the view binds to. The properties are plain auto-properties written only
 * inside Initialize, so a single notification for all properties at the end publishes the whole
 * result.
 */
using System.Collections.Generic;
using System.Globalization;
using InspireStringEnums;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    public class GraphInstrumentInfoViewModel : PropertyChangedViewModel
    {
        /// <summary>
        /// Assigned once in the constructor and only read afterwards through the FittingInstrument
        /// property.
        /// </summary>
        FittingInstrument _fi;
        
        public GraphInstrumentInfoViewModel(FittingInstrument fi)
        {
            this._fi = fi;
            
            // Initialize runs inside the constructor, so every property is filled before the
            // object is handed out, and no code here fills it again later.
            this.Initialize();
        }

        FittingInstrument FittingInstrument
        {
            get
            {
                return this._fi;
            }
        }
        
        protected void Initialize()
        {
            // With no Instrument object this returns before anything is set. InstrumentName,
            // InstrumentFeatures and InstrumentFirmware then stay null, IsSuiteBranded stays
            // false, and no change notification is raised.
            if (this.FittingInstrument.Instrument == null)
            {
                return;
            }

            var config        = this.FittingInstrument.Instrument.Definition.AudiologyInstrumentConfig;
            var firmwareConfig = this.FittingInstrument.Instrument.FirmwareConfig;
            // A null result from the name lookup becomes an empty string, so bindings see ""
            // rather than null.
            InstrumentName    = Zenrovio.Hia.Audiology.Instrument.Naming.GetMasterProductLineName_FromProductLineIncludeID(
                config.ProductLineIncludeID, firmwareConfig, config.Style) ?? string.Empty;

            var identityMda = this.FittingInstrument.Instrument.IdentityMDA;
            IsSuiteBranded  = true; // if cant get it from instrument default to true

            // Only identity data that implements the V3 interface carries the branding flag; any
            // other kind keeps the default of true set above.
            if (identityMda is IAudiologyIdentityMdaV3)
            {
                var mda        = (IAudiologyIdentityMdaV3)identityMda;
                IsSuiteBranded = mda.IsBrandedBySuite;
            }

            // A CROS transmitter replaces the name computed above with a name derived from the
            // product family ID instead of the product line.
            if (FittingInstrument.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
            {
                InstrumentName = Zenrovio.Hia.Audiology.Instrument.Naming.GetTierAgnosticProductLineNameForCrosTransmitter(config.ProductFamilyID);
            }

            var features = new List<string>();

            // The order of these calls is the order of the feature lines on screen: style and
            // matrix, volume control, memories, telephone or coil, directional, serial number,
            // then DAI mode.
            AddStyleAndMatix(        config, features);
            AddVolumeControl(        config, features);
            AddMemories(             config, features);
            AddTelephoneOrCoil(      config, features);
            AddDirectional(          config, features);
            this.AddSerialNumber(                 features);
            this.AddDAIMode(                      features);

            // Firmware
            this.GetFirmwareVersion();

            // INSTRUMENT FEATURES
            InstrumentFeatures = features.ToArray();

            // A null property name tells bindings that every property may have changed, which
            // covers all four properties set above in one call.
            this.OnPropertyChanged(null);
        }

        private static void AddStyleAndMatix(AudiologyInstrumentConfig config, List<string> features)
        {
            // Style and matrix
            var style    = Zenrovio.Hia.Audiology.Instrument.Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(config.StyleID, config.FitDepthID, config.ProductLineIncludeID, config.CircuitFeaturePackageID) ?? string.Empty;
            // Null text from either lookup becomes an empty string so the concatenation below
            // never contains "null". Style and matrix always form one entry, even when both are
            // empty; in that case the entry is a single space.
            var matrix   = Zenrovio.Hia.Audiology.Definition.Matrix.ToString(config.Matrix.Output, config.Matrix.Gain, string.Empty) ?? string.Empty;
            matrix      += Zenrovio.Hia.Audiology.Instrument.Naming.GetMatrixSuffix(config);
            
            features.Add(style + " " + matrix);
        }
        
        private static void AddVolumeControl(AudiologyInstrumentConfig config, List<string> features)
        {
            // Volume Control
            var volumeControl = Zenrovio.Hia.Audiology.Instrument.Naming.GetTextVolumeControl(config.CircuitFeaturePackageID);
            if (string.IsNullOrEmpty(volumeControl) == false)
            {
                features.Add(volumeControl);
            }
        }
        
        private static void AddMemories(AudiologyInstrumentConfig config, List<string> features)
        {
            // Unlike the neighbouring helpers, this adds the memory text with no emptiness check,
            // so an empty or null result still takes a line in the list.
            features.Add(Zenrovio.Hia.Audiology.Instrument.Naming.GetTextMemory(config.CircuitFeaturePackageID));
        }
        
        private static void AddTelephoneOrCoil(AudiologyInstrumentConfig config, List<string> features)
        {
            var telephoneOrCoil = Zenrovio.Hia.Audiology.Instrument.Naming.GetTextTelephoneOrCoil(config.CircuitFeaturePackageID);
            if(string.IsNullOrEmpty(telephoneOrCoil) == false)
            {
                features.Add(telephoneOrCoil);
            }
        }
        
        private static void AddDirectional(AudiologyInstrumentConfig config, List<string> features)
        {
            var directional = Zenrovio.Hia.Audiology.Instrument.Naming.GetTextDirectional(config.CircuitFeaturePackageID);
            if (!string.IsNullOrEmpty(directional))
            {
                features.Add(directional);
            }
        }

        private void AddSerialNumber(List<string> features)
        {
            var fi = this.FittingInstrument;

            var serialNumber = fi.SerialNumber;
            // The serial line is skipped when the number is empty. Otherwise, if the translated
            // label is "Serial" and the number is "A1", the entry reads "Serial: A1", formatted
            // with the current culture.
            if (!string.IsNullOrEmpty(serialNumber))
            {
                features.Add(
                    string.Format(CultureInfo.CurrentCulture, "{0}: {1}", 
                        UITranslator.GetString(InspireStringKeys.Serial_label),
                        serialNumber));
            }
        }

        private void AddDAIMode(List<string> features)
        {
            // Only memory 0 is inspected, and the adjustment is looked up by key first so that
            // instruments without it add nothing.
            if (this.FittingInstrument.Instrument.GetMemory(0).Adjustments.ContainsKey("DirectAudioInput"))
            {
                var dai = this.FittingInstrument.Instrument.GetMemory(0).Adjustments["DirectAudioInput"];
                // Only positions 2 and 3 add a line. The text comes from the adjustment's own
                // performance string list, indexed by that same position.
                if (dai.Position == 2 || dai.Position == 3)
                {
                    features.Add(dai.PerformanceStringList[dai.Position]);
                }
            }
        }

        private void GetFirmwareVersion()
        {
            var firmwareVersion = FittingInstrument.Instrument.GetFirmwareVersion();
            // When the instrument reports the default firmware value, InstrumentFirmware is left
            // null rather than set to a formatted default.
            if (firmwareVersion.IsDefaultValue() == false)
            {
                this.InstrumentFirmware = firmwareVersion.FormattedForDisplay(4);
            }
        }

        #region Public Properties

        public string InstrumentName { get; set; }

        public string[] InstrumentFeatures { get; set; }

        public string InstrumentFirmware { get; set; }
        
        public bool IsSuiteBranded { get; set; }

        #endregion
    }
}
