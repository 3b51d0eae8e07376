/*
 * Builds per-product feature maps for hearing-instrument definitions and derives band and channel
 * counts from a product configuration. Each *Features method takes an
 * AudiologyInstrumentDefinition and returns a new dictionary from AudiologyFeature to bool. Some
 * values in these maps are constants; others are computed from the product family's tier, the
 * catalog, a firmware config flag or the circuit's supported features. The PersonalVoiceAssistant
 * entries share one catalog-and-tier rule, which relies on the private IsAnyChinaBasedCatalog
 * helper. BandCountFor and ChannelCountFor are extension methods on AudiologyInstrumentConfig that
 * map the product family to a firmware and then pick a count, either by exact family or by tier.
 * Both throw InvalidOperationException when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Definition {
    /// <summary>
    /// Exposes per instrument product specific features
    /// </summary>
    public static partial class ProductFeatures {

        /// <summary>
        /// Returns two entries: SelfDiagnostics3 on and SelfDiagnostics2 explicitly off. The
        /// definition argument is never read, so every call yields the same content, even for a
        /// null definition.
        /// </summary>
        public static Dictionary<AudiologyFeature, bool> ToucanFeatures(AudiologyInstrumentDefinition definition) {
            return new Dictionary<AudiologyFeature, bool> {
                { AudiologyFeature.SelfDiagnostics2, false },
                { AudiologyFeature.SelfDiagnostics3, true }
            };
        }

        /// <summary>
        /// Returns the same self-diagnostics pair as ToucanFeatures, plus PersonalVoiceAssistant.
        /// That entry is true only when the catalog is outside the set checked by
        /// IsAnyChinaBasedCatalog and the catalog is either KIND or the family tier is Mid or
        /// above. For example, a Low-tier family in catalog KIND gets true, while a Flagship family
        /// in a catalog listed by the helper gets false.
        /// </summary>
        public static Dictionary<AudiologyFeature, bool> ToucanPlusFeatures(AudiologyInstrumentDefinition definition) {
            // The catalog check runs first and the KIND comparison short-circuits the tier lookup.
            // So for catalog KIND, AudiologyInstrumentConfig is never touched. For any other
            // unlisted catalog, definition.AudiologyInstrumentConfig and its ProductFamily must be
            // usable, or the call fails while building the map.
            return new Dictionary<AudiologyFeature, bool> {
                { AudiologyFeature.SelfDiagnostics2, false },
                { AudiologyFeature.SelfDiagnostics3, true },
                { AudiologyFeature.PersonalVoiceAssistant, !IsAnyChinaBasedCatalog(definition.Catalog) && (definition.Catalog == Catalog.KIND ||
                                                                                                           definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThanOrEqualTo(ProductTier.Mid)) }
            };
        }

        /// <summary>
        /// Returns the constant self-diagnostics pair, the same as ToucanFeatures. The definition
        /// argument is ignored.
        /// </summary>
        public static Dictionary<AudiologyFeature, bool> TortoiseFeatures(AudiologyInstrumentDefinition definition) {
            return new Dictionary<AudiologyFeature, bool> {
                { AudiologyFeature.SelfDiagnostics2, false },
                { AudiologyFeature.SelfDiagnostics3, true }
            };
        }

        /// <summary>
        /// Holds the same three entries and the same PersonalVoiceAssistant rule as
        /// ToucanPlusFeatures. Only the catalog check is shared through a helper, so a change to
        /// the KIND or tier part of the rule must be repeated in every method that spells it out.
        /// </summary>
        public static Dictionary<AudiologyFeature, bool> TortoisePlusFeatures(AudiologyInstrumentDefinition definition) {
            return new Dictionary<AudiologyFeature, bool> {
                { AudiologyFeature.SelfDiagnostics2, false },
                { AudiologyFeature.SelfDiagnostics3, true },
                { AudiologyFeature.PersonalVoiceAssistant, !IsAnyChinaBasedCatalog(definition.Catalog) && (definition.Catalog == Catalog.KIND ||
                                                                                                           definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThanOrEqualTo(ProductTier.Mid)) }
            };
        }

        /// <summary>
        /// Returns the constant self-diagnostics pair with SelfDiagnostics3 on and SelfDiagnostics2
        /// off. The definition argument is not read.
        /// </summary>
        public static Dictionary<AudiologyFeature, bool> TakinFeatures(AudiologyInstrumentDefinition definition) {
            return new Dictionary<AudiologyFeature, bool> {
                { AudiologyFeature.SelfDiagnostics2, false },
                { AudiologyFeature.SelfDiagnostics3, true }
            };
        }

        /// <summary>
        /// Holds the same three entries as TortoisePlusFeatures. PersonalVoiceAssistant is off for
        /// the helper's catalogs, and otherwise on for catalog KIND or for Mid tier and above.
        /// </summary>
        public static Dictionary<AudiologyFeature, bool> TakinPlusFeatures(AudiologyInstrumentDefinition definition) {
            return new Dictionary<AudiologyFeature, bool> {
                { AudiologyFeature.SelfDiagnostics2, false },
                { AudiologyFeature.SelfDiagnostics3, true },
                { AudiologyFeature.PersonalVoiceAssistant, !IsAnyChinaBasedCatalog(definition.Catalog) && (definition.Catalog == Catalog.KIND ||
                                                                                                           definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThanOrEqualTo(ProductTier.Mid)) }
            };
        }

        /// <summary>
        /// Starts from a fixed 14-entry map that turns off many features and turns on only
        /// InvisibleTransientNoiseReduction and HideAllSoundPointFeatures. The features turned off
        /// include music, cloud, SoundView, NaturalEar, tap controls, the step counter, binaural
        /// noise reduction, ear-to-ear phone streaming and WiCROS. For Low-tier families only, it
        /// then adds three LimitedE2EUserControls entries set to true, giving 17 entries. For any
        /// other tier those three keys are absent rather than false, so callers must treat a
        /// missing key accordingly.
        /// </summary>
        public static Dictionary<AudiologyFeature, bool> TapirFeatures(AudiologyInstrumentDefinition definition) {
            // The collection initializer calls Add for each pair, so listing the same key twice
            // here would throw ArgumentException when the method runs, not at compile time.
            Dictionary<AudiologyFeature, bool> features = new Dictionary<AudiologyFeature, bool> {
                { AudiologyFeature.SelfDiagnostics2, false },
                { AudiologyFeature.MusicFeature, false },
                { AudiologyFeature.VerifyLoudness, false },
                { AudiologyFeature.CloudFeatures, false },
                { AudiologyFeature.SoundView, false },
                { AudiologyFeature.NaturalEar, false },
                { AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, false },
                { AudiologyFeature.InvisibleTransientNoiseReduction, true },
                { AudiologyFeature.HideAllSoundPointFeatures, true },
                { AudiologyFeature.TapUserControl, false },
                { AudiologyFeature.HealthableStepCounter, false },
                { AudiologyFeature.BinauralNoiseReduction, false },
                { AudiologyFeature.Ear2EarPhoneStreaming, false },
                { AudiologyFeature.WiCROS, false }
            };

            // This is an exact equality test against Low. EntryLevel, Economy and every higher
            // tier skip the block.
            if (definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Low) {
                // Add throws if the key already exists. The three Add calls succeed only as long
                // as none of these LimitedE2E keys also appears in the initializer above.
                features.Add(AudiologyFeature.LimitedE2EUserControlsVolume, true);
                features.Add(AudiologyFeature.LimitedE2EUserControlsMute, true);
                features.Add(AudiologyFeature.LimitedE2EUserControlsTinnitusVolume, true);
            }

            // The caller receives its own new dictionary on each call, so mutating it does not
            // affect later results.
            return features;
        }

        /// <summary>
        /// Turns on the two tinnitus entries unconditionally. AutomaticAdaptiveDirectionalityPlus
        /// is set from the condition computed just below.
        /// </summary>
        public static Dictionary<AudiologyFeature, bool> ToadPlusFeatures(AudiologyInstrumentDefinition definition) {

            // The condition is true only when the circuit supports the Directional feature and the
            // tier is neither EntryLevel nor Low. For example, a Mid-tier family with a
            // directional circuit gives true, the same circuit on a Low-tier family gives false,
            // and a non-directional circuit gives false at every tier. The circuit test comes
            // first, so Tier() is not evaluated when it fails.
            var isToadPlusAdaptiveDirectionalityPlus =
                definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.Directional)
                && definition.AudiologyInstrumentConfig.ProductFamily.Tier() != ProductTier.EntryLevel
                && definition.AudiologyInstrumentConfig.ProductFamily.Tier() != ProductTier.Low;

            // A tier outside the two excluded values, such as Economy, passes the tier part of the
            // test. It then depends only on the Directional circuit feature.
            return new Dictionary<AudiologyFeature, bool> {
                { AudiologyFeature.AudiogramShapedTinnitusStimulus, true },
                { AudiologyFeature.AutomaticAdaptiveDirectionalityPlus, isToadPlusAdaptiveDirectionalityPlus },
                { AudiologyFeature.TinnitusFittingWizard, true }
            };
        }

        /// <summary>
        /// Returns two constant tinnitus entries, AudiogramShapedTinnitusStimulus and
        /// TinnitusFittingWizard, both on. The definition argument is not read.
        /// </summary>
        public static Dictionary<AudiologyFeature, bool> TurtlePlusFeatures(AudiologyInstrumentDefinition definition) {
            return new Dictionary<AudiologyFeature, bool> {
                { AudiologyFeature.AudiogramShapedTinnitusStimulus, true },
                { AudiologyFeature.TinnitusFittingWizard, true }
            };
        }

        /// <summary>
        /// Builds the same constant two-entry tinnitus map as TurtlePlusFeatures. It ignores
        /// definition.
        /// </summary>
        public static Dictionary<AudiologyFeature, bool> TurkeyPlusFeatures(AudiologyInstrumentDefinition definition) {
            return new Dictionary<AudiologyFeature, bool> {
                { AudiologyFeature.AudiogramShapedTinnitusStimulus, true },
                { AudiologyFeature.TinnitusFittingWizard, true }
            };
        }

        /// <summary>
        /// Builds the same constant two-entry tinnitus map as TurtlePlusFeatures. It ignores
        /// definition.
        /// </summary>
        public static Dictionary<AudiologyFeature, bool> TigerPlusFeatures(AudiologyInstrumentDefinition definition) {
            return new Dictionary<AudiologyFeature, bool> {
                { AudiologyFeature.AudiogramShapedTinnitusStimulus, true },
                { AudiologyFeature.TinnitusFittingWizard, true }
            };
        }

        /// <summary>
        /// Returns a constant map that turns off both wideband OCL variants and turns on the
        /// output-referred variant. It also turns on automatic real-ear measurement, loudness
        /// verification with point dragging, Evolv2Features and FBC mid-frequency management.
        /// Nothing in definition is read.
        /// </summary>
        public static Dictionary<AudiologyFeature, bool> UnauFeatures(AudiologyInstrumentDefinition definition) {
            return new Dictionary<AudiologyFeature, bool> {
                { AudiologyFeature.WidebandOCL, false },
                { AudiologyFeature.WidebandOCLPlus, false },
                { AudiologyFeature.OutputReferredOCL, true },
                { AudiologyFeature.AutoRealEarMeasurement, true },
                { AudiologyFeature.VerifyLoudness, true },
                { AudiologyFeature.VerifyLoudnessPointDragging, true },
                { AudiologyFeature.Evolv2Features, true },
                { AudiologyFeature.FBCMidFrequencyManagement, true }
            };
        }

        /// <summary>
        /// Builds 16 entries from constants and several gates. BinauralNoiseReduction and
        /// TuningAssistant are on for Mid tier and above. TuningAssistantAccessibleViaUserControls
        /// and both tinnitus entries are on only for Flagship. For example, a High-tier family gets
        /// TuningAssistant true but TuningAssistantAccessibleViaUserControls and
        /// TinnitusFittingWizard false. Evolv2Features simply mirrors
        /// FirmwareConfig.SupportsXanaduFeatures.
        /// </summary>
        public static Dictionary<AudiologyFeature, bool> UnicornFeatures(AudiologyInstrumentDefinition definition) {
            // PhoneCallAcceptReject needs SupportsXanaduFeatures and a circuit supporting either
            // Switched or RockerSwitch. When the flag is false, neither circuit check runs. Tier()
            // is evaluated again for each tier-dependent entry, so all of them rely on
            // AudiologyInstrumentConfig.ProductFamily being set.
            return new Dictionary<AudiologyFeature, bool> {
                { AudiologyFeature.FallManagement, true },
                { AudiologyFeature.BinauralNoiseReduction, definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThanOrEqualTo(ProductTier.Mid) },
                { AudiologyFeature.AutomaticAdaptiveDirectionalityPlus,false },
                { AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, false },
                { AudiologyFeature.TuningAssistant, definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThanOrEqualTo(ProductTier.Mid) },
                { AudiologyFeature.TuningAssistantAccessibleViaUserControls, definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Flagship},
                { AudiologyFeature.TinnitusFittingWizard, definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Flagship },
                { AudiologyFeature.AudiogramShapedTinnitusStimulus, definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Flagship },
                { AudiologyFeature.PersonalVoiceAssistant, !IsAnyChinaBasedCatalog(definition.Catalog) && (definition.Catalog == Catalog.KIND ||
                                                                                                           definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThanOrEqualTo(ProductTier.Mid)) },
                { AudiologyFeature.RemoteFirstFit, true },
                { AudiologyFeature.VerifyLoudness, true},
                { AudiologyFeature.VerifyLoudnessPointDragging, true},
                { AudiologyFeature.PhoneCallAcceptReject, definition.FirmwareConfig.SupportsXanaduFeatures &&
                                                            (definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.Switched) ||
                                                             definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.RockerSwitch))},
                { AudiologyFeature.TapSensitivity, true},
                { AudiologyFeature.Evolv2Features, definition.FirmwareConfig.SupportsXanaduFeatures},
                { AudiologyFeature.FBCMidFrequencyManagement, true}
            };
        }

        /// <summary>
        /// Has the same keys and rules as UnicornFeatures, except that BinauralNoiseReduction is
        /// fixed to false at every tier. A High-tier family therefore gets TuningAssistant on but
        /// BinauralNoiseReduction off.
        /// </summary>
        public static Dictionary<AudiologyFeature, bool> UrchinFeatures(AudiologyInstrumentDefinition definition) {
            // PersonalVoiceAssistant, PhoneCallAcceptReject and Evolv2Features use the same
            // catalog, firmware-flag and circuit tests as UnicornFeatures. These tests are copied
            // rather than shared.
            return new Dictionary<AudiologyFeature, bool> {
                { AudiologyFeature.FallManagement, true },
                { AudiologyFeature.BinauralNoiseReduction, false },
                { AudiologyFeature.AutomaticAdaptiveDirectionalityPlus,false },
                { AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, false  },
                { AudiologyFeature.TuningAssistant, definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThanOrEqualTo(ProductTier.Mid) },
                { AudiologyFeature.TuningAssistantAccessibleViaUserControls, definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Flagship},
                { AudiologyFeature.TinnitusFittingWizard, definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Flagship },
                { AudiologyFeature.AudiogramShapedTinnitusStimulus, definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Flagship },
                { AudiologyFeature.PersonalVoiceAssistant, !IsAnyChinaBasedCatalog(definition.Catalog) && (definition.Catalog == Catalog.KIND ||
                                                                                                           definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThanOrEqualTo(ProductTier.Mid)) },
                { AudiologyFeature.RemoteFirstFit, true },
                { AudiologyFeature.VerifyLoudness, true},
                { AudiologyFeature.VerifyLoudnessPointDragging, true},
                { AudiologyFeature.PhoneCallAcceptReject, definition.FirmwareConfig.SupportsXanaduFeatures &&
                                                            (definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.Switched) ||
                                                             definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.RockerSwitch))},
                { AudiologyFeature.TapSensitivity, true},
                { AudiologyFeature.Evolv2Features, definition.FirmwareConfig.SupportsXanaduFeatures},
                { AudiologyFeature.FBCMidFrequencyManagement, true}
            };
        }

        /// <summary>
        /// Has the same keys and the same gated values as UnicornFeatures, including
        /// BinauralNoiseReduction turned on for Mid tier and above.
        /// </summary>
        public static Dictionary<AudiologyFeature, bool> UrialFeatures(AudiologyInstrumentDefinition definition) {
            // Because each of these maps is written out independently, a change to a shared rule
            // must be made here and in each sibling method to keep them consistent. Shared rules
            // include the PersonalVoiceAssistant catalog rule and the PhoneCallAcceptReject
            // circuit test.
            return new Dictionary<AudiologyFeature, bool> {
                { AudiologyFeature.FallManagement, true },
                { AudiologyFeature.BinauralNoiseReduction, definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThanOrEqualTo(ProductTier.Mid) },
                { AudiologyFeature.AutomaticAdaptiveDirectionalityPlus,false },
                { AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, false },
                { AudiologyFeature.TuningAssistant, definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThanOrEqualTo(ProductTier.Mid) },
                { AudiologyFeature.TuningAssistantAccessibleViaUserControls, definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Flagship},
                { AudiologyFeature.TinnitusFittingWizard, definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Flagship },
                { AudiologyFeature.AudiogramShapedTinnitusStimulus, definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Flagship },
                { AudiologyFeature.PersonalVoiceAssistant, !IsAnyChinaBasedCatalog(definition.Catalog) && (definition.Catalog == Catalog.KIND ||
                                                                                                           definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThanOrEqualTo(ProductTier.Mid)) },
                { AudiologyFeature.RemoteFirstFit, true },
                { AudiologyFeature.VerifyLoudness, true},
                { AudiologyFeature.VerifyLoudnessPointDragging, true},
                { AudiologyFeature.PhoneCallAcceptReject, definition.FirmwareConfig.SupportsXanaduFeatures &&
                                                            (definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.Switched) ||
                                                             definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.RockerSwitch))},
                { AudiologyFeature.TapSensitivity, true},
                { AudiologyFeature.Evolv2Features, definition.FirmwareConfig.SupportsXanaduFeatures},
                { AudiologyFeature.FBCMidFrequencyManagement, true}
            };
        }

        /// <summary>
        /// Matches UrchinFeatures. BinauralNoiseReduction is fixed off; TuningAssistant is on from
        /// Mid tier; the accessible-via-controls and tinnitus entries are on only for Flagship.
        /// </summary>
        public static Dictionary<AudiologyFeature, bool> UmbrellabirdFeatures(AudiologyInstrumentDefinition definition) {
            // FallManagement, RemoteFirstFit, TapSensitivity, loudness verification and
            // FBCMidFrequencyManagement are on regardless of tier or firmware. Both adaptive
            // directionality entries are always off.
            return new Dictionary<AudiologyFeature, bool> {
                { AudiologyFeature.FallManagement, true },
                { AudiologyFeature.BinauralNoiseReduction, false },
                { AudiologyFeature.AutomaticAdaptiveDirectionalityPlus,false },
                { AudiologyFeature.AutomaticAdaptiveDirectionalityParameters, false  },
                { AudiologyFeature.TuningAssistant, definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThanOrEqualTo(ProductTier.Mid) },
                { AudiologyFeature.TuningAssistantAccessibleViaUserControls, definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Flagship},
                { AudiologyFeature.TinnitusFittingWizard, definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Flagship },
                { AudiologyFeature.AudiogramShapedTinnitusStimulus, definition.AudiologyInstrumentConfig.ProductFamily.Tier() == ProductTier.Flagship },
                { AudiologyFeature.PersonalVoiceAssistant, !IsAnyChinaBasedCatalog(definition.Catalog) && (definition.Catalog == Catalog.KIND ||
                                                                                                           definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThanOrEqualTo(ProductTier.Mid)) },
                { AudiologyFeature.RemoteFirstFit, true },
                { AudiologyFeature.VerifyLoudness, true},
                { AudiologyFeature.VerifyLoudnessPointDragging, true},
                { AudiologyFeature.PhoneCallAcceptReject, definition.FirmwareConfig.SupportsXanaduFeatures &&
                                                            (definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.Switched) ||
                                                             definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.RockerSwitch))},
                { AudiologyFeature.TapSensitivity, true},
                { AudiologyFeature.Evolv2Features, definition.FirmwareConfig.SupportsXanaduFeatures},
                { AudiologyFeature.FBCMidFrequencyManagement, true}
            };
        }

        /// <summary>
        /// Returns a constant map that turns DirectToConsumer on. It explicitly turns off WiCROS,
        /// FallManagement, Evolv2Features and FBCMidFrequencyManagement. The definition argument is
        /// not read.
        /// </summary>
        public static Dictionary<AudiologyFeature, bool> WalleyeFeatures(AudiologyInstrumentDefinition definition) {
            return new Dictionary<AudiologyFeature, bool> {
                { AudiologyFeature.DirectToConsumer, true },
                { AudiologyFeature.WiCROS, false },
                { AudiologyFeature.FallManagement, false },
                { AudiologyFeature.Evolv2Features, false},
                { AudiologyFeature.FBCMidFrequencyManagement, false}
            };
        }

        /// <summary>
        /// Returns true for exactly the five Catalog values in the cases below and false for any
        /// other value, including an enum value with no name. The PersonalVoiceAssistant rules
        /// check it first, which turns that feature off for these catalogs before any KIND or tier
        /// test is made.
        /// </summary>
        private static bool IsAnyChinaBasedCatalog(Catalog catalog) {
            // The stacked case labels have no statements between them, so C# lets them share the
            // single return true.
            switch (catalog)
            {
                case Catalog.ZenrovioChinaGlobal:
                case Catalog.SyleDorChina:
                case Catalog.TaldaVanChina:
                case Catalog.BrarilioChina:
                case Catalog.Melbeto:
                    return true;
            }

            // Any catalog that matched no case ends up here, because the switch has no default
            // section.
            return false;
        }

        /// <summary>
        /// Derives the firmware from the product family, then selects a band count. Atlantis uses a
        /// per-family table, while Tatra and any firmware at or above Tesla use a per-tier table.
        /// Any other firmware, or a family or tier missing from the chosen table, throws
        /// InvalidOperationException naming the family.
        /// </summary>
        public static int BandCountFor(this AudiologyInstrumentConfig config) {
            ProductFamily familyType = config.ProductFamily;
            // The firmware is computed once and then tested in order: exact Atlantis, exact Tatra,
            // then the ordered comparison with Tesla. The first matching branch decides the
            // result.
            Firmware firmware = familyType.ToFirmware();
            if (firmware == Firmware.Atlantis) {
                // This branch switches on the family itself, not its tier. An Atlantis family that
                // is not listed falls to default and throws.
                switch (config.ProductFamily) {
                    case ProductFamily.AliasInstrument:
                    case ProductFamily.AliasPDIInstrument:
                        // Both Alias families give 10 bands. ChannelCountFor returns 8 for the
                        // same families.
                        return 10;
                    case ProductFamily.AvanteInstrument:
                    case ProductFamily.AvantePDIInstrument:
                        return 8;
                    case ProductFamily.CatenaInstrument:
                    case ProductFamily.CatenaPDIInstrument:
                    case ProductFamily.MagnumEar2Platinum:
                    case ProductFamily.MagnumEar2Gold:
                    case ProductFamily.MagnumEar2Silver:
                    case ProductFamily.IndustrialHearingProtection:
                        // The two Catena families, the three MagnumEar2 variants and
                        // IndustrialHearingProtection all give 12 bands.
                        return 12;
                    case ProductFamily.Destiny1600Instrument:
                    case ProductFamily.Destiny1600PDIInstrument:
                        return 12;
                    case ProductFamily.Destiny200Instrument:
                    case ProductFamily.Destiny200PDIInstrument:
                    case ProductFamily.D200EconomyInstrument:
                        return 8;
                    case ProductFamily.D4EconomyInstrument:
                    case ProductFamily.D4EconomyPDIInstrument:
                        // The D4 economy families give 4 bands, the lowest Atlantis value, and
                        // also 4 channels.
                        return 4;
                    case ProductFamily.D8EconomyPDIInstrument:
                    case ProductFamily.D8EconomyInstrument:
                        return 8;
                    // The Reno RIC PDI families give 8, 8, 10 and 12 bands for the 200, 400, 800
                    // and 1600 models respectively.
                    case ProductFamily.RenoRIC200PDIInstrument:
                        return 8;
                    case ProductFamily.RenoRIC400PDIInstrument:
                        return 8;
                    case ProductFamily.RenoRIC800PDIInstrument:
                        return 10;
                    case ProductFamily.RenoRIC1600PDIInstrument:
                        return 12;
                    // The Humpback families give 8 bands for low end and entry level, 10 for mid
                    // level, and 12 for flagship and high end.
                    case ProductFamily.HumpbackLowEnd:
                    case ProductFamily.HumpbackEntryLevel:
                        return 8;
                    case ProductFamily.HumpbackMidLevel:
                        return 10;
                    case ProductFamily.HumpbackFlagship:
                    case ProductFamily.HumpbackHighEnd:
                        return 12;
                    // Any Atlantis family not listed above throws. The message formats the family
                    // with the invariant culture.
                    default:
                        throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture,
                            "Unable to determine band count for product family: {0}", config.ProductFamily));
                }
            } else if (firmware == Firmware.Tatra) {      
                // On Tatra the count depends only on tier: Flagship 16, High 12, Mid 8, Low 6, and
                // EntryLevel or Economy 4. For example, a Mid-tier family on Tatra returns 8.
                switch (config.ProductFamily.Tier()) {
                    case ProductTier.Flagship:
                        return 16;
                    case ProductTier.High:
                        return 12;
                    case ProductTier.Mid:
                        return 8;
                    case ProductTier.Low:
                        return 6;
                    case ProductTier.EntryLevel:
                    case ProductTier.Economy:
                        return 4;
                    // A tier not covered by the cases above throws instead of returning a default
                    // count.
                    default:
                        throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture,
                            "Unable to determine band count for product family: {0}", config.ProductFamily));
                }
            } else if (firmware.IsGreaterThanOrEqualTo(Firmware.Tesla)) {
                // For Tesla or later firmware the tiers give Flagship 24, High 20, Mid 16, Low 12
                // and EntryLevel 10. For example, a High-tier family returns 20. Economy has no
                // case here, unlike the Tatra table, so an Economy family on these firmwares
                // reaches default and throws.
                switch (config.ProductFamily.Tier()) {
                    case ProductTier.Flagship:
                        return 24;
                    case ProductTier.High:
                        return 20;
                    case ProductTier.Mid:
                        return 16;
                    case ProductTier.Low:
                        return 12;
                    case ProductTier.EntryLevel:
                        return 10;
                    default:
                        throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture,
                            "Unable to determine band count for product family: {0}", config.ProductFamily));
                }
            } else {
                // A firmware that is neither Atlantis nor Tatra and compares below Tesla has no
                // table, so it always throws.
                throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture,
                    "Unable to determine band count for product family: {0}", config.ProductFamily));
            }
        }

        /// <summary>
        /// Follows the same branch structure as BandCountFor and throws in the same situations,
        /// with "channel count" in the message. Only the Atlantis per-family values differ. The
        /// Tatra and Tesla-or-later tier tables return the same numbers as the band tables.
        /// </summary>
        public static int ChannelCountFor(this AudiologyInstrumentConfig config) {
            ProductFamily familyType = config.ProductFamily;
            Firmware firmware = familyType.ToFirmware();
            if (firmware == Firmware.Atlantis) {
                // For every Atlantis family listed, the channel count is at most its band count.
                // For example, Destiny200 families have 8 bands but 2 channels, Avante 8 bands and
                // 4 channels, and D8 8 and 8.
                switch (familyType) {
                    case ProductFamily.AliasInstrument:
                    case ProductFamily.AliasPDIInstrument:
                        return 8;
                    case ProductFamily.AvanteInstrument:
                    case ProductFamily.AvantePDIInstrument:
                        return 4;
                    case ProductFamily.CatenaInstrument:
                    case ProductFamily.CatenaPDIInstrument:
                    case ProductFamily.MagnumEar2Platinum:
                    case ProductFamily.MagnumEar2Gold:
                    case ProductFamily.MagnumEar2Silver:
                    case ProductFamily.IndustrialHearingProtection:
                        return 8;
                    case ProductFamily.Destiny1600Instrument:
                    case ProductFamily.Destiny1600PDIInstrument:
                        return 8;
                    case ProductFamily.Destiny200Instrument:
                    case ProductFamily.Destiny200PDIInstrument:
                    case ProductFamily.D200EconomyInstrument:
                        // Destiny200, its PDI variant and D200Economy give 2 channels, the
                        // smallest Atlantis value, alongside RenoRIC200 and Humpback entry level.
                        return 2;
                    case ProductFamily.D4EconomyInstrument:
                    case ProductFamily.D4EconomyPDIInstrument:
                        return 4;
                    case ProductFamily.D8EconomyPDIInstrument:
                    case ProductFamily.D8EconomyInstrument:
                        return 8;
                    // The Reno RIC PDI families give 2, 4, 8 and 8 channels for 200, 400, 800 and
                    // 1600, against 8, 8, 10 and 12 bands.
                    case ProductFamily.RenoRIC200PDIInstrument:
                        return 2;
                    case ProductFamily.RenoRIC400PDIInstrument:
                        return 4;
                    case ProductFamily.RenoRIC800PDIInstrument:
                        return 8;
                    case ProductFamily.RenoRIC1600PDIInstrument:
                        return 8;
                    // Humpback flagship, high end and mid level all give 8 channels, even though
                    // their band counts are 12, 12 and 10.
                    case ProductFamily.HumpbackFlagship:
                    case ProductFamily.HumpbackHighEnd:
                    case ProductFamily.HumpbackMidLevel:
                        return 8;
                    case ProductFamily.HumpbackLowEnd:
                        return 4;
                    case ProductFamily.HumpbackEntryLevel:
                        return 2;
                    // An unlisted Atlantis family throws here, just as in BandCountFor.
                    default:
                        throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture,
                            "Unable to determine channel count for product family: {0}", config.ProductFamily));
                }
            } else if (firmware == Firmware.Tatra) {      
                // This is the same tier table as the Tatra band count: for example, Mid gives 8
                // and Economy gives 4.
                switch (config.ProductFamily.Tier()) {
                    case ProductTier.Flagship:
                        return 16;
                    case ProductTier.High:
                        return 12;
                    case ProductTier.Mid:
                        return 8;
                    case ProductTier.Low:
                        return 6;
                    case ProductTier.EntryLevel:
                    case ProductTier.Economy:
                        return 4;
                    default:
                        throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture,
                            "Unable to determine channel count for product family: {0}", config.ProductFamily));
                }
            } else if (firmware.IsGreaterThanOrEqualTo(Firmware.Tesla)) {
                // This is the same tier table as the Tesla-or-later band count, so Economy again
                // reaches default and throws.
                switch (config.ProductFamily.Tier()) {
                    case ProductTier.Flagship:
                        return 24;
                    case ProductTier.High:
                        return 20;
                    case ProductTier.Mid:
                        return 16;
                    case ProductTier.Low:
                        return 12;
                    case ProductTier.EntryLevel:
                        return 10;
                    default:
                        throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture,
                            "Unable to determine channel count for product family: {0}", config.ProductFamily));
                }
            } else {
                // A firmware below Tesla that is neither Atlantis nor Tatra throws, as in
                // BandCountFor.
                throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture,
                        "Unable to determine channel count for product family: {0}", config.ProductFamily));
            }
        }
   }
}
