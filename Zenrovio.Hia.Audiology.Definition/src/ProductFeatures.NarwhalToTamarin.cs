/*
 * Builds, for each of many product families, a dictionary that switches individual
 * AudiologyFeature flags on or off for one AudiologyInstrumentDefinition. Every method is static
 * and independent, and each call constructs a new dictionary. The methods read some mix of the
 * definition's product tier, style, matrix gain, firmware platform and firmware IDs, circuit
 * features and catalog. Most start from a fixed initializer and then adjust it by tier, and
 * several throw InvalidOperationException for a tier outside EntryLevel, Low, Mid, High and
 * Flagship. A feature left out of a dictionary is absent, which is a different result from an
 * entry set to false.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Definition
{
   static public partial class ProductFeatures
   {
      /// <summary>
      /// Returns the Narwhal feature set: a common block of fifteen flags for every known tier,
      /// plus three more keys for Mid, High and Flagship. Derived flags come from Directional and
      /// VolumeControl circuit support, the tier, and the style and matrix gain.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> NarwhalFeatures(AudiologyInstrumentDefinition definition)
      {
         // True only when the definition reports Directional support and IsGreaterThan ranks the
         // tier above EntryLevel; a Directional EntryLevel product gets false.
         bool supportsNaturalEar = definition.SupportsCircuitFeature(CircuitFeatures.Directional) && definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThan(ProductTier.EntryLevel);
         // Same test as supportsNaturalEar, so NaturalEar and
         // AdaptiveAndDynamicSupportedPerMemoryInProduct always carry equal values in this
         // dictionary.
         bool supportsAdaptiveAndDynamic = definition.SupportsCircuitFeature(CircuitFeatures.Directional) && definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThan(ProductTier.EntryLevel);

         // Both conditions must hold: a BTE13 with matrix gain 80 enables OsloSubbandOCL, while a
         // BTE13 with gain 70, or any other style with gain 80, leaves it false.
         bool isFW2Platform = definition.AudiologyInstrumentConfig.Style == Style.BTE13 && definition.AudiologyInstrumentConfig.Matrix.Gain == 80;

         // The collection initializer calls Add for each entry, so a repeated key here would throw
         // ArgumentException at run time. DynamicVolumeControl and VolumeResetOnMemoryChange are
         // the inverse of the circuit's VolumeControl support: a circuit with a volume control
         // gets false for both.
         Dictionary<AudiologyFeature, bool> features = new Dictionary<AudiologyFeature, bool>
         {
                {AudiologyFeature.LevelDependentSpeechIndicators, false},
                {AudiologyFeature.IndicatorsGeneration3, true},
                {AudiologyFeature.IndicatorsPlayedThroughStreamBoostMemory, true},
                {AudiologyFeature.ThreeStageDirectionalityFirmware, true},
                {AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInFirmware, false},
                {AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct, supportsAdaptiveAndDynamic},
                {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, false},
                {AudiologyFeature.DynamicVolumeControl, !definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.VolumeControl) },
                {AudiologyFeature.VolumeResetOnMemoryChange, !definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.VolumeControl) },
                {AudiologyFeature.LowLevelNoiseReduction, true},
                {AudiologyFeature.AdaptiveExpansionThresholds, false},
                {AudiologyFeature.NaturalEar, supportsNaturalEar},
                {AudiologyFeature.NapaVCIndicatorStyleSwitching, true},
                {AudiologyFeature.VCIntermediateIndicator, false},
                {AudiologyFeature.OsloSubbandOCL, isFW2Platform}
         };

         ProductTier tier = definition.AudiologyInstrumentConfig.ProductFamily.Tier();
         switch (tier)
         {
            // EntryLevel and Low fall through to break and add nothing, so the three Mid-and-above
            // keys are absent for them rather than false.
            case ProductTier.EntryLevel:
            case ProductTier.Low:
               break;
            case ProductTier.Mid:
            case ProductTier.High:
            case ProductTier.Flagship:
               {
                  // Add is used rather than the indexer, so these keys must stay out of the
                  // initializer above or the call throws ArgumentException.
                  features.Add(AudiologyFeature.AutoRealEarMeasurement, true);
                  // True only for CIC or IIC styles; every other Mid-and-above style still gets
                  // the key, set to false.
                  features.Add(AudiologyFeature.Memory5Ear5EasyFit, (definition.AudiologyInstrumentConfig.Style == Style.CIC) || (definition.AudiologyInstrumentConfig.Style == Style.IIC));
                  features.Add(AudiologyFeature.SeparateVolumeAndBalanceIndicators, true);
                  break;
               }
            default:
               // Any tier outside the five listed cases throws after the dictionary was built, so
               // no partial result is returned.
               throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, $"Unexpected product tier when determining product features: {definition.AudiologyInstrumentConfig.ProductFamily.Tier()}"));
         }
         return features;
      }

      /// <summary>
      /// Returns the Newt feature set, which shares Narwhal's fifteen-entry base and derived flags;
      /// for Mid and above it adds only Memory5Ear5EasyFit.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> NewtFeatures(AudiologyInstrumentDefinition definition)
      {
         bool supportsNaturalEar = definition.SupportsCircuitFeature(CircuitFeatures.Directional) && definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThan(ProductTier.EntryLevel);
         // Identical to supportsNaturalEar, so the two flags always move together.
         bool supportsAdaptiveAndDynamic = definition.SupportsCircuitFeature(CircuitFeatures.Directional) && definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThan(ProductTier.EntryLevel);

         // Enables OsloSubbandOCL only for a BTE13 whose matrix gain is exactly 80.
         bool isFW2Platform = definition.AudiologyInstrumentConfig.Style == Style.BTE13 && definition.AudiologyInstrumentConfig.Matrix.Gain == 80;

         Dictionary<AudiologyFeature, bool> features = new Dictionary<AudiologyFeature, bool>
         {
                {AudiologyFeature.LevelDependentSpeechIndicators, false},
                {AudiologyFeature.IndicatorsGeneration3, true},
                {AudiologyFeature.IndicatorsPlayedThroughStreamBoostMemory, true},
                {AudiologyFeature.ThreeStageDirectionalityFirmware, true},
                {AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInFirmware, false},
                {AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct, supportsAdaptiveAndDynamic},
                {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, false},
                {AudiologyFeature.DynamicVolumeControl, !definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.VolumeControl) },
                {AudiologyFeature.VolumeResetOnMemoryChange, !definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.VolumeControl) },
                {AudiologyFeature.LowLevelNoiseReduction, true},
                {AudiologyFeature.AdaptiveExpansionThresholds, false},
                {AudiologyFeature.NaturalEar, supportsNaturalEar},
                {AudiologyFeature.NapaVCIndicatorStyleSwitching, true},
                {AudiologyFeature.VCIntermediateIndicator, false},
                {AudiologyFeature.OsloSubbandOCL, isFW2Platform}
         };

         ProductTier tier = definition.AudiologyInstrumentConfig.ProductFamily.Tier();
         switch (tier)
         {
            // EntryLevel and Low add nothing. AutoRealEarMeasurement and
            // SeparateVolumeAndBalanceIndicators, which Narwhal adds for higher tiers, never
            // appear in this result.
            case ProductTier.EntryLevel:
            case ProductTier.Low:
               break;
            case ProductTier.Mid:
            case ProductTier.High:
            case ProductTier.Flagship:
               {
                  // Added with Add, so the key must not already be present; CIC or IIC gives true,
                  // other styles false.
                  features.Add(AudiologyFeature.Memory5Ear5EasyFit, (definition.AudiologyInstrumentConfig.Style == Style.CIC) || (definition.AudiologyInstrumentConfig.Style == Style.IIC));
                  break;
               }
            default:
               // Unlisted tiers throw InvalidOperationException naming the tier.
               throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, $"Unexpected product tier when determining product features: {definition.AudiologyInstrumentConfig.ProductFamily.Tier()}"));
         }
         return features;
      }

      /// <summary>
      /// Returns the NightHawk feature set: one fixed list of fifteen flags for all five known
      /// tiers. Only NaturalEar and AdaptiveAndDynamicSupportedPerMemoryInProduct depend on the
      /// definition.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> NightHawkFeatures(AudiologyInstrumentDefinition definition)
      {
         // Directional support plus a tier above EntryLevel; the same expression also sets
         // supportsAdaptiveAndDynamic.
         bool supportsNaturalEar = definition.SupportsCircuitFeature(CircuitFeatures.Directional) && definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThan(ProductTier.EntryLevel);
         bool supportsAdaptiveAndDynamic = definition.SupportsCircuitFeature(CircuitFeatures.Directional) && definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThan(ProductTier.EntryLevel);
         ProductTier tier = definition.AudiologyInstrumentConfig.ProductFamily.Tier();
         // The switch only rejects unknown tiers. The dictionary is built inside the shared case,
         // so an unexpected tier throws before anything is allocated.
         switch (tier)
         {
            case ProductTier.EntryLevel:
            case ProductTier.Low:
            case ProductTier.Mid:
            case ProductTier.High:
            case ProductTier.Flagship:
               {
                  return new Dictionary<AudiologyFeature, bool>
                  {
                         {AudiologyFeature.BluetoothAccessories, true},
                         {AudiologyFeature.HideAccessoriesScreen, false},
                         {AudiologyFeature.HideStreamingAccessories, true},
                         {AudiologyFeature.RemoteMicCapable, false},
                         {AudiologyFeature.MiniMobileCapable, false},
                         {AudiologyFeature.LevelDependentSpeechIndicators, false},
                         {AudiologyFeature.IndicatorsGeneration3, true},
                         {AudiologyFeature.IndicatorsPlayedThroughStreamBoostMemory, true},
                         {AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInFirmware, false},
                         {AudiologyFeature.AdaptiveAndDynamicSupportedPerMemoryInProduct, supportsAdaptiveAndDynamic},
                         {AudiologyFeature.NaturalEar, supportsNaturalEar},
                         {AudiologyFeature.LowLevelNoiseReduction, true},
                         {AudiologyFeature.ThreeStageDirectionalityFirmware, true},
                         {AudiologyFeature.AdaptiveExpansionThresholds, false},
                         {AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, false},
                  };
               }
            default:
               throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, $"Unexpected product tier when determining product features: {definition.AudiologyInstrumentConfig.ProductFamily.Tier()}"));
         }
      }

      /// <summary>
      /// Returns two fixed Otter flags, PowerOffUserControl and HideDataLogBatteryLife, both true,
      /// after checking the tier.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> OtterFeatures(AudiologyInstrumentDefinition definition)
      {
         Dictionary<AudiologyFeature, bool> features = new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.PowerOffUserControl, true},
            {AudiologyFeature.HideDataLogBatteryLife, true},
         };

         // No case changes the dictionary; the switch only makes a tier outside the five known
         // values throw InvalidOperationException.
         switch (definition.AudiologyInstrumentConfig.ProductFamily.Tier())
         {
            case ProductTier.EntryLevel:
            case ProductTier.Low:
            case ProductTier.Mid:
            case ProductTier.High:
            case ProductTier.Flagship:
               {
                  break;
               }
            default:
               throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, $"Unexpected product tier when determining product features: {definition.AudiologyInstrumentConfig.ProductFamily.Tier()}"));
         }
         return features;
      }

      /// <summary>
      /// Returns the Pig feature set: eighteen base flags. Bluetooth wireless configuration is
      /// switched off for one firmware build, and binaural features are switched on for Mid and
      /// above.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> PigFeatures(AudiologyInstrumentDefinition definition)
      {
         // Both IDs must match: PlatformID 10 with FirmwareID 2 makes
         // BluetoothWirelessConfiguration false, while PlatformID 10 with FirmwareID 3 leaves it
         // true.
         bool isPlatform10Firmware2 = definition.FirmwareConfig.PlatformID == 10 && definition.FirmwareConfig.FirmwareID == 2;
         Dictionary<AudiologyFeature, bool> features = new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.LowLevelNoiseReduction, false},
            {AudiologyFeature.AccessoryStreamUserControl, true},
            {AudiologyFeature.AccessoryVolumeUserControl, true},
            {AudiologyFeature.HideStreamingAccessories, false},
            {AudiologyFeature.VolumeResetOnMemoryChange, true},
            {AudiologyFeature.DynamicVolumeControl, true},
            {AudiologyFeature.WirelessConfigurationThroughPhone, false},
            {AudiologyFeature.BluetoothAccessoriesPairedOutsideFitting, true},
            {AudiologyFeature.SlotBasedBluetoothStreamingAccessories, true},
            {AudiologyFeature.SingleMicNoiseReduction, false},
            {AudiologyFeature.MonauralNoiseReduction, true},
            {AudiologyFeature.BinauralNoiseReduction, false},
            {AudiologyFeature.BluetoothWirelessConfiguration, !isPlatform10Firmware2},
            {AudiologyFeature.UsesBlueToothRSL10, true},
            {AudiologyFeature.CloudFeatures, true},
            {AudiologyFeature.BluetoothFirmwareWithE2ECommunications, true},
            {AudiologyFeature.NearFieldMagneticInduction, true},
            {AudiologyFeature.MiniRemoteMic, true},
         };

         ProductTier tier = definition.AudiologyInstrumentConfig.ProductFamily.Tier();
         switch (tier)
         {
            // EntryLevel and Low keep BinauralNoiseReduction false and get no
            // Ear2EarPhoneStreaming key.
            case ProductTier.EntryLevel:
            case ProductTier.Low:
               break;
            case ProductTier.Mid:
            case ProductTier.High:
            case ProductTier.Flagship:
               {
                  // The indexer overwrites the false set in the initializer; Add would throw here
                  // because the key already exists.
                  features[AudiologyFeature.BinauralNoiseReduction] = true;
                  // This key is not in the initializer, so the indexer adds it.
                  features[AudiologyFeature.Ear2EarPhoneStreaming] = true;
                  break;
               }
            default:
               // Tiers outside the five listed values throw.
               throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, $"Unexpected product tier when determining product features: {definition.AudiologyInstrumentConfig.ProductFamily.Tier()}"));
         }
         return features;
      }

      /// <summary>
      /// Returns nine fixed Quail flags regardless of tier; only BluetoothWirelessConfiguration
      /// depends on the definition.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> QuailFeatures(AudiologyInstrumentDefinition definition)
      {
         // PlatformID 11 together with FirmwareID 1 turns BluetoothWirelessConfiguration off; any
         // other pair turns it on.
         bool isPlatform11Firmware1 = definition.FirmwareConfig.PlatformID == 11 && definition.FirmwareConfig.FirmwareID == 1;
         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.TransientNoiseReduction, true},
            {AudiologyFeature.OutputReferredOCL, true},
            {AudiologyFeature.BluetoothFirmwareWithE2ECommunications, true},
            {AudiologyFeature.NearFieldMagneticInduction, false},
            {AudiologyFeature.Ear2EarPhoneStreaming, false},
            {AudiologyFeature.BinauralNoiseReduction, false},
            {AudiologyFeature.BluetoothWirelessConfiguration, !isPlatform11Firmware1},
            {AudiologyFeature.DTMFRemoteProgramming, false},
            {AudiologyFeature.SelfDiagnostics2, true},
         };
      }

      /// <summary>
      /// Returns the Quail Plus additions: TapUserControl always on, and PersonalVoiceAssistant
      /// gated by catalog and tier.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> QuailPlusFeatures(AudiologyInstrumentDefinition definition)
      {
         // A true result here forces PersonalVoiceAssistant off, whatever the tier or catalog
         // match below.
         bool isChinaBased = IsAnyChinaBasedCatalog(definition.Catalog);
         // True for the KIND catalog at any tier, or for any catalog at Flagship tier; a High-tier
         // product in another catalog gets false.
         bool isTapControlRequiredCatalog = definition.Catalog == Catalog.KIND || definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Flagship;

         // Example: KIND at Low tier, with IsAnyChinaBasedCatalog false, gives
         // PersonalVoiceAssistant true; Flagship with IsAnyChinaBasedCatalog true gives false.
         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.TapUserControl, true},
            {AudiologyFeature.PersonalVoiceAssistant, !isChinaBased && (isTapControlRequiredCatalog)},
         };
      }

      /// <summary>
      /// Returns seventeen flags, all false, switching off Bluetooth, streaming, accessory, cloud,
      /// WiCROS and binaural features. The definition argument is not read, so every call yields
      /// the same contents.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> QuailLiteFeatures(AudiologyInstrumentDefinition definition)
      {
         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.iOSUsesMemory5, false},
            {AudiologyFeature.BluetoothFirmwareWithE2ECommunications, false},
            {AudiologyFeature.BluetoothAccessories, false},
            {AudiologyFeature.BluetoothAccessoriesPairedOutsideFitting, false},
            {AudiologyFeature.SlotBasedBluetoothStreamingAccessories, false},
            {AudiologyFeature.AccessoryStreamUserControl, false},
            {AudiologyFeature.AccessoryVolumeUserControl, false},
            {AudiologyFeature.MiniRemoteMic, false},
            {AudiologyFeature.CloudFeatures, false},
            {AudiologyFeature.Ear2EarPhoneStreaming, false},
            {AudiologyFeature.WiCROS, false},
            {AudiologyFeature.AutoStreaming, false},
            {AudiologyFeature.ExposeAutoStreamingMemory, false},
            {AudiologyFeature.WirelessConfigurationThroughPhone, false},
            {AudiologyFeature.BluetoothStreaming, false},
            {AudiologyFeature.EarPhoneEarAlwaysOnForUserControls, false},
            {AudiologyFeature.BinauralNoiseReduction, false},
         };
      }

      /// <summary>
      /// Returns the Queen feature set: five fixed flags, plus WiCROS true for Mid and above.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> QueenFeatures(AudiologyInstrumentDefinition definition)
      {
         Dictionary<AudiologyFeature, bool> features = new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.PowerOffUserControl, true},
            {AudiologyFeature.TransientNoiseReduction, true},
            {AudiologyFeature.OutputReferredOCL, true},
            {AudiologyFeature.DTMFRemoteProgramming, false},
            {AudiologyFeature.SelfDiagnostics2, true},
         };

         ProductTier tier = definition.AudiologyInstrumentConfig.ProductFamily.Tier();
         // This switch has no default, so an unexpected tier is not rejected and simply gets no
         // WiCROS entry.
         switch (tier)
         {
            // For EntryLevel and Low the WiCROS key is absent rather than false, because the
            // initializer does not list it.
            case ProductTier.EntryLevel:
            case ProductTier.Low:
               break;
            case ProductTier.Mid:
            case ProductTier.High:
            case ProductTier.Flagship:
               {
                  // The indexer adds the key here; nothing sets it earlier.
                  features[AudiologyFeature.WiCROS] = true;
                  break;
               }
         }
         return features;
      }

      /// <summary>
      /// Returns the same seventeen false flags as QuailLiteFeatures; the definition is not read.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> QueenLiteFeatures(AudiologyInstrumentDefinition definition)
      {
         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.iOSUsesMemory5, false},
            {AudiologyFeature.BluetoothFirmwareWithE2ECommunications, false},
            {AudiologyFeature.BluetoothAccessories, false},
            {AudiologyFeature.BluetoothAccessoriesPairedOutsideFitting, false},
            {AudiologyFeature.SlotBasedBluetoothStreamingAccessories, false},
            {AudiologyFeature.AccessoryStreamUserControl, false},
            {AudiologyFeature.AccessoryVolumeUserControl, false},
            {AudiologyFeature.MiniRemoteMic, false},
            {AudiologyFeature.CloudFeatures, false},
            {AudiologyFeature.Ear2EarPhoneStreaming, false},
            {AudiologyFeature.WiCROS, false},
            {AudiologyFeature.AutoStreaming, false},
            {AudiologyFeature.ExposeAutoStreamingMemory, false},
            {AudiologyFeature.WirelessConfigurationThroughPhone, false},
            {AudiologyFeature.BluetoothStreaming, false},
            {AudiologyFeature.EarPhoneEarAlwaysOnForUserControls, false},
            {AudiologyFeature.BinauralNoiseReduction, false},
         };
      }

      /// <summary>
      /// Returns the Queen Plus feature set. Transient noise reduction, output-referred OCL and tap
      /// control are on, PersonalVoiceAssistant is gated by catalog and tier, and WiCROS is added
      /// for Mid and above.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> QueenPlusFeatures(AudiologyInstrumentDefinition definition)
      {
         bool isChinaBased = IsAnyChinaBasedCatalog(definition.Catalog);
         // The KIND catalog at any tier, or Flagship in any catalog, qualifies. Combined with the
         // China-based check, Flagship in a catalog for which IsAnyChinaBasedCatalog returns false
         // gives PersonalVoiceAssistant true.
         bool isTapControlRequiredCatalog = definition.Catalog == Catalog.KIND || definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Flagship;

         Dictionary<AudiologyFeature, bool> features = new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.TransientNoiseReduction, true},
            {AudiologyFeature.OutputReferredOCL, true},
            {AudiologyFeature.TapUserControl, true},
            {AudiologyFeature.PersonalVoiceAssistant, !isChinaBased && (isTapControlRequiredCatalog)},
         };

         ProductTier tier = definition.AudiologyInstrumentConfig.ProductFamily.Tier();
         // No default case, so an unrecognised tier returns the four base flags without WiCROS and
         // without throwing.
         switch (tier)
         {
            case ProductTier.EntryLevel:
            case ProductTier.Low:
               break;
            case ProductTier.Mid:
            case ProductTier.High:
            case ProductTier.Flagship:
               {
                  // Adds WiCROS; for EntryLevel and Low the key stays absent.
                  features[AudiologyFeature.WiCROS] = true;
                  break;
               }
         }
         return features;
      }

      /// <summary>
      /// Returns the Quokka feature set. Unlike Queen, WiCROS is always present: it starts false
      /// and is set true for Mid and above.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> QuokkaFeatures(AudiologyInstrumentDefinition definition)
      {
         Dictionary<AudiologyFeature, bool> features = new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.WiCROS, false},
            {AudiologyFeature.TransientNoiseReduction, true},
            {AudiologyFeature.OutputReferredOCL, true},
            {AudiologyFeature.DTMFRemoteProgramming, false},
            {AudiologyFeature.SelfDiagnostics2, true},
         };

         ProductTier tier = definition.AudiologyInstrumentConfig.ProductFamily.Tier();
         // An unlisted tier passes through this switch, which has no default, and keeps WiCROS
         // false.
         switch (tier)
         {
            case ProductTier.EntryLevel:
            case ProductTier.Low:
               break;
            case ProductTier.Mid:
            case ProductTier.High:
            case ProductTier.Flagship:
               {
                  // Overwrites the initial false through the indexer; Add would throw because the
                  // key already exists.
                  features[AudiologyFeature.WiCROS] = true;
                  break;
               }
         }
         return features;
      }

      /// <summary>
      /// Returns the same seventeen false flags as the other Lite methods, ignoring the definition.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> QuokkaLiteFeatures(AudiologyInstrumentDefinition definition)
      {
         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.iOSUsesMemory5, false},
            {AudiologyFeature.BluetoothFirmwareWithE2ECommunications, false},
            {AudiologyFeature.BluetoothAccessories, false},
            {AudiologyFeature.BluetoothAccessoriesPairedOutsideFitting, false},
            {AudiologyFeature.SlotBasedBluetoothStreamingAccessories, false},
            {AudiologyFeature.AccessoryStreamUserControl, false},
            {AudiologyFeature.AccessoryVolumeUserControl, false},
            {AudiologyFeature.MiniRemoteMic, false},
            {AudiologyFeature.CloudFeatures, false},
            {AudiologyFeature.Ear2EarPhoneStreaming, false},
            {AudiologyFeature.WiCROS, false},
            {AudiologyFeature.AutoStreaming, false},
            {AudiologyFeature.ExposeAutoStreamingMemory, false},
            {AudiologyFeature.WirelessConfigurationThroughPhone, false},
            {AudiologyFeature.BluetoothStreaming, false},
            {AudiologyFeature.EarPhoneEarAlwaysOnForUserControls, false},
            {AudiologyFeature.BinauralNoiseReduction, false},
         };
      }

      /// <summary>
      /// Returns the Quokka Plus feature set. It follows Quokka's pattern of WiCROS false
      /// overridden for Mid and above, and adds tap control and the catalog-gated
      /// PersonalVoiceAssistant.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> QuokkaPlusFeatures(AudiologyInstrumentDefinition definition)
      {
         bool isChinaBased = IsAnyChinaBasedCatalog(definition.Catalog);
         // Example: the KIND catalog at EntryLevel qualifies here, but PersonalVoiceAssistant is
         // still false if IsAnyChinaBasedCatalog returned true for that catalog.
         bool isTapControlRequiredCatalog = definition.Catalog == Catalog.KIND || definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Flagship;

         Dictionary<AudiologyFeature, bool> features = new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.WiCROS, false},
            {AudiologyFeature.TransientNoiseReduction, true},
            {AudiologyFeature.OutputReferredOCL, true},
            {AudiologyFeature.TapUserControl, true},
            {AudiologyFeature.PersonalVoiceAssistant, !isChinaBased && (isTapControlRequiredCatalog)},
         };

         ProductTier tier = definition.AudiologyInstrumentConfig.ProductFamily.Tier();
         switch (tier)
         {
            case ProductTier.EntryLevel:
            case ProductTier.Low:
               break;
            case ProductTier.Mid:
            case ProductTier.High:
            case ProductTier.Flagship:
               {
                  // Overwrites the WiCROS entry from the initializer; EntryLevel, Low and unlisted
                  // tiers keep false.
                  features[AudiologyFeature.WiCROS] = true;
                  break;
               }
         }
         return features;
      }

      /// <summary>
      /// Returns two fixed Panda flags, tap control and the step counter, both true, without
      /// reading the definition.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> PandaFeatures(AudiologyInstrumentDefinition definition)
      {
         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.TapUserControl, true},
            {AudiologyFeature.HealthableStepCounter, true},
         };
      }

      /// <summary>
      /// Returns fixed Penguin noise-reduction flags, leaving only monaural noise reduction on, and
      /// switches the Lightning adapter off.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> PenguinFeatures(AudiologyInstrumentDefinition definition)
      {
         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.LowLevelNoiseReduction, false},
            {AudiologyFeature.SingleMicNoiseReduction, false},
            {AudiologyFeature.MonauralNoiseReduction, true},
            {AudiologyFeature.LightningAdapter, false},
         };
      }

      /// <summary>
      /// Returns the same noise-reduction flags as PenguinFeatures, without the LightningAdapter
      /// entry.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> PantherFeatures(AudiologyInstrumentDefinition definition)
      {
         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.LowLevelNoiseReduction, false},
            {AudiologyFeature.SingleMicNoiseReduction, false},
            {AudiologyFeature.MonauralNoiseReduction, true},
         };
      }

      /// <summary>
      /// Returns an empty dictionary for every tier except Flagship, which gets FallManagement
      /// true; no tier throws.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> PythonFeatures(AudiologyInstrumentDefinition definition)
      {
         ProductTier tier = definition.AudiologyInstrumentConfig.ProductFamily.Tier();
         Dictionary<AudiologyFeature, bool> features = new Dictionary<AudiologyFeature, bool>();
         if (tier == ProductTier.Flagship)
         {
            features[AudiologyFeature.FallManagement] = true;
         }

         return features;
      }

      /// <summary>
      /// Returns two fixed flags, WiCROS and NuanceTableMic, both true.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> RaccoonFeatures(AudiologyInstrumentDefinition definition)
      {
         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.WiCROS, true},
            {AudiologyFeature.NuanceTableMic, true},
         };
      }

      /// <summary>
      /// RaccoonFeatures' flags plus AutoSleep, with MiniRemoteMic true for every catalog except
      /// Horex.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> RaccoonPlusFeatures(AudiologyInstrumentDefinition definition)
      {
         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.WiCROS, true},
            {AudiologyFeature.AutoSleep, true},
            {AudiologyFeature.NuanceTableMic, true},
            {AudiologyFeature.MiniRemoteMic, definition.Catalog != Catalog.Horex},
         };
      }

      /// <summary>
      /// Same two fixed flags as RaccoonFeatures.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> RhinoFeatures(AudiologyInstrumentDefinition definition)
      {
         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.WiCROS, true},
            {AudiologyFeature.NuanceTableMic, true},
         };
      }

      /// <summary>
      /// Same content as RaccoonPlusFeatures: MiniRemoteMic is false only for the Horex catalog.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> RhinoPlusFeatures(AudiologyInstrumentDefinition definition)
      {
         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.WiCROS, true},
            {AudiologyFeature.AutoSleep, true},
            {AudiologyFeature.NuanceTableMic, true},
            {AudiologyFeature.MiniRemoteMic, definition.Catalog != Catalog.Horex},
         };
      }

      /// <summary>
      /// NuanceTableMic on, and MiniRemoteMic on for every catalog other than Horex; there is no
      /// WiCROS entry.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> RobinFeatures(AudiologyInstrumentDefinition definition)
      {
         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.NuanceTableMic, true},
            {AudiologyFeature.MiniRemoteMic, definition.Catalog != Catalog.Horex},
         };
      }

      /// <summary>
      /// RobinFeatures' flags plus AutoSleep true.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> RobinPlusFeatures(AudiologyInstrumentDefinition definition)
      {
         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.AutoSleep, true},
            {AudiologyFeature.NuanceTableMic, true},
            {AudiologyFeature.MiniRemoteMic, definition.Catalog != Catalog.Horex},
         };
      }

      /// <summary>
      /// Returns the Rabbit flags. Power-off control follows Switched circuit support,
      /// AutomaticAdaptiveDirectionalityPlus follows isFlagship, and MiniRemoteMic is off only in
      /// the Horex catalog.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> RabbitFeatures(AudiologyInstrumentDefinition definition)
      {
         // True when the circuit supports Directional and the tier is neither EntryLevel nor Low,
         // so Mid and High qualify as well as Flagship. For example, a Directional Mid product
         // gets true and a Directional Low product gets false.
         bool isFlagship = definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.Directional)
            && definition.AudiologyInstrumentConfig.ProductFamily.Tier() != ProductTier.EntryLevel
            && (definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Low) == false;

         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.PowerOffUserControl, definition.SupportsCircuitFeature(CircuitFeatures.Switched)},
            {AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, isFlagship},
            {AudiologyFeature.NuanceTableMic, true},
            {AudiologyFeature.MiniRemoteMic, definition.Catalog != Catalog.Horex},
         };
      }

      /// <summary>
      /// Same derivation as RabbitFeatures, with the tier read once into a local. It adds
      /// FallManagement for Flagship only and AutoSleep always on.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> RabbitPlusFeatures(AudiologyInstrumentDefinition definition)
      {
         // This cached tier feeds isFlagship; the FallManagement entry below calls Tier() again.
         ProductTier tier = definition.AudiologyInstrumentConfig.ProductFamily.Tier();
         // Example: a Directional High product gives true, so AutomaticAdaptiveDirectionalityPlus
         // is on while FallManagement, which needs Flagship, stays false.
         bool isFlagship = definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.Directional) 
            && tier != ProductTier.EntryLevel
            && (tier == ProductTier.Low) == false;

         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.PowerOffUserControl, definition.SupportsCircuitFeature(CircuitFeatures.Switched)},
            {AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, isFlagship},
            {AudiologyFeature.FallManagement, (definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Flagship) },
            {AudiologyFeature.AutoSleep, true},
            {AudiologyFeature.NuanceTableMic, true},
            {AudiologyFeature.MiniRemoteMic, definition.Catalog != Catalog.Horex},
         };
      }

      /// <summary>
      /// Switches self-diagnostics from the second to the third generation and turns both
      /// tuning-assistant flags on; the definition is not read.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> ShrimpPlusFeatures(AudiologyInstrumentDefinition definition)
      {
         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.SelfDiagnostics2, false},
            {AudiologyFeature.SelfDiagnostics3, true},
            {AudiologyFeature.TuningAssistant, true},
            {AudiologyFeature.TuningAssistantAccessibleViaUserControls, true},
         };
      }

      /// <summary>
      /// Same four fixed flags as ShrimpPlusFeatures.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> SharkPlusFeatures(AudiologyInstrumentDefinition definition)
      {
         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.SelfDiagnostics2, false},
            {AudiologyFeature.SelfDiagnostics3, true},
            {AudiologyFeature.TuningAssistant, true},
            {AudiologyFeature.TuningAssistantAccessibleViaUserControls, true},
         };
      }

      /// <summary>
      /// Same four fixed flags as ShrimpPlusFeatures.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> SquirrelPlusFeatures(AudiologyInstrumentDefinition definition)
      {
         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.SelfDiagnostics2, false},
            {AudiologyFeature.SelfDiagnostics3, true},
            {AudiologyFeature.TuningAssistant, true},
            {AudiologyFeature.TuningAssistantAccessibleViaUserControls, true},
         };
      }

      /// <summary>
      /// Same four fixed flags as ShrimpPlusFeatures.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> SlothPlusFeatures(AudiologyInstrumentDefinition definition)
      {
         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.SelfDiagnostics2, false},
            {AudiologyFeature.SelfDiagnostics3, true},
            {AudiologyFeature.TuningAssistant, true},
            {AudiologyFeature.TuningAssistantAccessibleViaUserControls, true},
         };
      }

      /// <summary>
      /// SelfDiagnostics2 off and SelfDiagnostics3 on, with no tuning-assistant entries.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> TamarinFeatures(AudiologyInstrumentDefinition definition)
      {
         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.SelfDiagnostics2, false},
            {AudiologyFeature.SelfDiagnostics3, true},
         };
      }

      /// <summary>
      /// Tamarin's self-diagnostics flags plus PersonalVoiceAssistant, whose tier gate here is
      /// wider than in the Quail, Queen and Quokka Plus methods.
      /// </summary>
      static public Dictionary<AudiologyFeature, bool> TamarinPlusFeatures(AudiologyInstrumentDefinition definition)
      {
         bool isChinaBased = IsAnyChinaBasedCatalog(definition.Catalog);
         // Uses IsGreaterThanOrEqualTo(Mid) rather than equality with Flagship, so Mid, High and
         // Flagship all qualify. Example: a Mid product in a catalog that is neither KIND nor
         // China-based gets PersonalVoiceAssistant true, while a Low product in that catalog gets
         // false.
         bool isTapControlRequiredCatalog = definition.Catalog == Catalog.KIND || definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThanOrEqualTo(ProductTier.Mid);

         return new Dictionary<AudiologyFeature, bool>
         {
            {AudiologyFeature.SelfDiagnostics2, false},
            {AudiologyFeature.SelfDiagnostics3, true},
            {AudiologyFeature.PersonalVoiceAssistant, !isChinaBased && (isTapControlRequiredCatalog)},
         };
      }
   }
}
