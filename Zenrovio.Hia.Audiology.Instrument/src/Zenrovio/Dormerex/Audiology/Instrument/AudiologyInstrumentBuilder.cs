/*
 * Decides whether two instrument configurations can be fitted as a binaural pair, running one
 * fixed sequence of tests and stopping at the first that fails. The sequence is the CIC grouping,
 * identical firmware, a long run of paired product-family membership tests (many followed by a
 * tier rule), a helper for Rome-or-newer 2.4 GHz products, a feature-package rule for two
 * firmwares, PelvitixMedBone membership, and finally CheckCROSCompatibility. Only the Rome helper,
 * the feature-package rule and the CROS check report a reason other than FamilyGroup. The
 * demo-unit flags reach only the CROS check, and the CROS roles and the simulate flag reach only
 * the Rome helper and that check. Because the first failure wins, moving a test changes which
 * reason a caller sees.
 */
namespace Zenrovio.Hia.Audiology.Instrument {
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.TargetGeneration;
    using Zenrovio.Hia.Engineering.Data;
    using Zenrovio.Hia.Engineering.Instrument;
    using System;

    public partial class AudiologyInstrumentBuilder {
        /// <summary>
        /// Verifies whether two configurations can be fitted together binaurally
        /// </summary>
        /// <param name="config1">The first configuration.</param>
        /// <param name="config2">Other configuration.</param>
        /// <param name="failureReason">The failure reasons.</param>
        /// <returns>True when the two configurations are compatible; otherwise false.</returns>
        public static bool BinauralFittingCompatibility(AudiologyInstrumentConfig config1, AudiologyInstrumentConfig config2, out CompatibilityFailureReason failureReason, CrosBiCrosDeviceType crosDeviceType1 = CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType crosDeviceType2 = CrosBiCrosDeviceType.HearingAidOnly, bool isSimulate = false, bool deviceOneIsDemoUnit = false, bool deviceTwoIsDemoUnit = false) {
            // The checks run in a fixed order, and the first mismatch returns at once.
            // failureReason is assigned on every path, as the out parameter requires. Here CIC
            // must be on both sides or on neither; two different non-CIC groups still pass this
            // test.
            if ((config1.ProductFamilyGroup == ProductFamilyGroup.CIC) != (config2.ProductFamilyGroup == ProductFamilyGroup.CIC)) {
                // The test compares two booleans, so a CIC config paired with any non-CIC config
                // ends here, before firmware or family is looked at.
                failureReason = CompatibilityFailureReason.FamilyGroup;
                // Returning at once leaves every later test unevaluated, so no helper call below
                // runs for a pair that fails here.
                return false;
            }

            // Both devices must run exactly the same firmware. Later firmware-specific checks rely
            // on this, so moving them above this line would change which reason is reported.
            if (config1.Firmware != config2.Firmware) {
                // A firmware mismatch is reported as FamilyGroup as well. FirmwareFeaturePackage
                // is set only by the package rule further down, which runs on pairs whose firmware
                // already matches.
                failureReason = CompatibilityFailureReason.FamilyGroup;
                // With firmware known to be equal from here on, the firmware-based tests below see
                // the same value on both sides.
                return false;
            }

            // Each of the paired membership tests below follows the same pattern. If one device
            // belongs to the named family, the other must belong to it too. Two devices that are
            // both outside the family are not affected.
            if ((config1.ProductFamily.IsOpalTwoProductFamily()
                && !config2.ProductFamily.IsOpalTwoProductFamily())
                || (config2.ProductFamily.IsOpalTwoProductFamily()
                && !config1.ProductFamily.IsOpalTwoProductFamily())) {
                // Two Opal-two devices pass this test, and two non-Opal-two devices also pass.
                // Only the mixed pair is stopped here.
                failureReason = CompatibilityFailureReason.FamilyGroup;
                // The same false and FamilyGroup pair is returned by every membership test in this
                // run.
                return false;
            }

            // This membership test must stay above the sub-family block below, because that block
            // is entered only when both sides are TourWireless.
            if ((config1.ProductFamily.IsTourWirelessProductFamily()
                && !config2.ProductFamily.IsTourWirelessProductFamily())
                || (config2.ProductFamily.IsTourWirelessProductFamily()
                && !config1.ProductFamily.IsTourWirelessProductFamily())) {
                // A pair with one TourWireless device fails here, so it never reaches the
                // sub-family comparison.
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            // Both devices are already known to be TourWireless here, so this block only tells the
            // sub-families apart.
            if (config1.ProductFamily.IsTourWirelessProductFamily()
                && config2.ProductFamily.IsTourWirelessProductFamily()) {
                    // In C#, && binds tighter than ||, so the unbracketed second half still groups
                    // as the TourWireless6 pair. As a trace, config1 TourWireless4 with config2
                    // TourWireless6 meets the first clause and fails, while config1 and config2
                    // both TourWireless6 meet neither clause and pass.
                    if ((config1.ProductFamily.IsTourWireless4ProductFamily()
                        && !config2.ProductFamily.IsTourWireless4ProductFamily())
                        || config1.ProductFamily.IsTourWireless6ProductFamily()
                        && !config2.ProductFamily.IsTourWireless6ProductFamily()) {
                        // A sub-family mismatch is reported as FamilyGroup, the same reason as a
                        // wholly different family.
                        failureReason = CompatibilityFailureReason.FamilyGroup;
                        return false;
                    }
                }

            // TopazFour is matched by itself. Only a TopazFour device can pass with another
            // TopazFour device, and a device outside it is unaffected unless its partner is
            // TopazFour.
            if ((config1.ProductFamily.IsTopazFourProductFamily()
                && !config2.ProductFamily.IsTopazFourProductFamily())
                || (config2.ProductFamily.IsTopazFourProductFamily()
                && !config1.ProductFamily.IsTopazFourProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            // TopazFourMandarin has a separate membership test, so a TopazFour device with a
            // TopazFourMandarin device fails at one of these two tests, unless each extension
            // method also accepts the other family.
            if ((config1.ProductFamily.IsTopazFourMandarinProductFamily()
                && !config2.ProductFamily.IsTopazFourMandarinProductFamily())
                || (config2.ProductFamily.IsTopazFourMandarinProductFamily()
                && !config1.ProductFamily.IsTopazFourMandarinProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            // Lynx has a membership test only. Any two Lynx devices with equal firmware move on,
            // whatever their tiers or styles.
            if ((config1.ProductFamily.IsLynxProductFamily()
                && !config2.ProductFamily.IsLynxProductFamily())
                || (config2.ProductFamily.IsLynxProductFamily()
                && !config1.ProductFamily.IsLynxProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            // Besides matching membership, two Lemur devices must also share the same Style.
            if ((config1.ProductFamily.IsLemurProductFamily()
                && !config2.ProductFamily.IsLemurProductFamily())
                || (config2.ProductFamily.IsLemurProductFamily()
                && !config1.ProductFamily.IsLemurProductFamily())
                || (config1.ProductFamily.IsLemurProductFamily()
                && config2.ProductFamily.IsLemurProductFamily()
                && config1.Style != config2.Style)) {
                // As a trace, two Lemur devices whose Style values differ fail here even though
                // both pass the membership half of the condition.
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            // Gecko is matched by membership only, with no tier or style rule after it.
            if ((config1.ProductFamily.IsGeckoProductFamily()
                && !config2.ProductFamily.IsGeckoProductFamily())
                || (config2.ProductFamily.IsGeckoProductFamily()
                && !config1.ProductFamily.IsGeckoProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            // A Gorilla device cannot pair with a config that IsConfigAnOpal1or2 accepts, in
            // either order. Gorilla's pairing with other families is not restricted here.
            if ((config1.ProductFamily.IsGorillaProductFamily()
                && IsConfigAnOpal1or2(config2))
                || (config2.ProductFamily.IsGorillaProductFamily()
                && IsConfigAnOpal1or2(config1))) {
                // IsConfigAnOpal1or2 is given the whole config rather than only its ProductFamily,
                // so its answer can depend on more than the family value. Two Gorilla devices are
                // not stopped by this test.
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            // Hydra must be on both sides or on neither.
            if ((config1.ProductFamily.IsHydraProductFamily()
                && !config2.ProductFamily.IsHydraProductFamily())
                || (!config1.ProductFamily.IsHydraProductFamily()
                && config2.ProductFamily.IsHydraProductFamily())) {
                // The second clause is written as not-config1 and config2, which has the same
                // truth table as the swapped form used by the other membership tests.
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            // Humpback must be on both sides or on neither.
            if ((config1.ProductFamily.IsHumpbackProductFamily()
                && !config2.ProductFamily.IsHumpbackProductFamily())
                || (config2.ProductFamily.IsHumpbackProductFamily()
                && !config1.ProductFamily.IsHumpbackProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            // Ibex must be on both sides or on neither. IbexMandarin follows as a separate family.
            if ((config1.ProductFamily.IsIbexProductFamily()
                && !config2.ProductFamily.IsIbexProductFamily())
                || (config2.ProductFamily.IsIbexProductFamily()
                && !config1.ProductFamily.IsIbexProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            // An Ibex device with an IbexMandarin device fails at one of these two tests, unless
            // the extension methods count each as the other.
            if ((config1.ProductFamily.IsIbexMandarinProductFamily()
                && !config2.ProductFamily.IsIbexMandarinProductFamily())
                || (config2.ProductFamily.IsIbexMandarinProductFamily()
                && !config1.ProductFamily.IsIbexMandarinProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            // Impala must be on both sides or on neither.
            if ((config1.ProductFamily.IsImpalaProductFamily()
                && !config2.ProductFamily.IsImpalaProductFamily())
                || (config2.ProductFamily.IsImpalaProductFamily()
                && !config1.ProductFamily.IsImpalaProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            // Indri and Inchworm are each matched independently, so an Indri device pairs only
            // with another Indri device, and an Inchworm device only with another Inchworm device.
            if ((config1.ProductFamily.IsIndriProductFamily()
                && !config2.ProductFamily.IsIndriProductFamily())
                || (config2.ProductFamily.IsIndriProductFamily()
                && !config1.ProductFamily.IsIndriProductFamily())
                || (config1.ProductFamily.IsInchwormProductFamily()
                && !config2.ProductFamily.IsInchwormProductFamily())
                || (config2.ProductFamily.IsInchwormProductFamily()
                && !config1.ProductFamily.IsInchwormProductFamily())) {
                // As a trace, Indri on one side and Inchworm on the other satisfies the first
                // clause (config1 Indri, config2 not Indri) and fails here. The Indri/Inchworm
                // tier block below therefore only sees matched pairs.
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if ((config1.ProductFamily.IsLeechProductFamily()
                && !config2.ProductFamily.IsLeechProductFamily())
                || (config2.ProductFamily.IsLeechProductFamily()
                && !config1.ProductFamily.IsLeechProductFamily())) {
                // Leech is tested between the Indri/Inchworm membership test and their tier block.
                // A Leech mismatch therefore fails before any Indri or Inchworm tier is compared.
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            // Both devices here already share the Indri/Inchworm grouping, so the tier test
            // compares like with like. Both sides must be Level1, or neither may be: Level1 with
            // Level1 passes, but Level1 with any other tier fails.
            if (config1.ProductFamily.IsIndriProductFamily() || config1.ProductFamily.IsInchwormProductFamily()) {
                // This flag and the next compare only against Level1. Any two tiers other than
                // Level1 pass the block, even when they differ, for example Level2 with Level4.
                var isIndriConfigTierOneOrTwo = config1.ProductFamily.Tier() == ProductTier.Level1;
                // Despite its name, this flag holds config2's Level1 test whatever family config2
                // is in. The membership test above has already made that the same family as
                // config1.
                var isInchwormConfigTierOneOrTwo = config2.ProductFamily.Tier() == ProductTier.Level1;

                // XOR is true only when exactly one side is Level1, which is the mixed case that
                // is rejected.
                if (isIndriConfigTierOneOrTwo ^ isInchwormConfigTierOneOrTwo) {
                    // As a trace, Level1 with Level2 gives true XOR false, which is true, and the
                    // pair fails. Level1 with Level1 gives false, and the pair passes.
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }

            // Jaguar membership must match before the tier test below. That is why the tier block
            // can test config1 alone.
            if ((config1.ProductFamily.IsJaguarProductFamily()
                && !config2.ProductFamily.IsJaguarProductFamily())
                || (config2.ProductFamily.IsJaguarProductFamily()
                && !config1.ProductFamily.IsJaguarProductFamily())) {
                // A Jaguar device paired with a non-Jaguar device fails here, before any tier is
                // read.
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            // Jaguar membership already matches on both sides by this point, so checking config1
            // alone is enough to enter the block. The same Level1 rule applies as above: both
            // sides Level1, or neither.
            if (config1.ProductFamily.IsJaguarProductFamily()) {
                // As for Indri, only Level1 matters. Level1 against Premiere fails, while Level3
                // against Level2 passes because neither side is Level1.
                var isJaguarConfigTierOneOrTwo = config1.ProductFamily.Tier() == ProductTier.Level1;
                // This flag holds config2's tier test, and config2 is known to be Jaguar at this
                // point.
                var isTagoConfigTierOneOrTwo = config2.ProductFamily.Tier() == ProductTier.Level1;

                if (isJaguarConfigTierOneOrTwo ^ isTagoConfigTierOneOrTwo) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }

            // Koala membership is checked before the tier block that follows. This lets the tier
            // block look at config1 alone.
            if ((config1.ProductFamily.IsKoalaProductFamily()
                && !config2.ProductFamily.IsKoalaProductFamily())
                || (config2.ProductFamily.IsKoalaProductFamily()
                && !config1.ProductFamily.IsKoalaProductFamily())) {
                // A Koala mismatch fails on membership alone, without reading either tier.
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            // Koala is one of many families that share a tier rule. Equal tiers always pair.
            // Unequal tiers pair only when both fall within {Premiere, Level4, Level3}. For
            // example, Premiere with Level3 passes, but Level4 with Level2 fails.
            if (config1.ProductFamily.IsKoalaProductFamily()) {
                // Each side's tier is read once and used for both branches below.
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                // The flag starts false, so any pair of tiers that neither branch accepts, for
                // example Premiere with Level1, falls through to the failure below.
                bool isKoalaCompatible = false;
                // Equal tiers are accepted first, so two devices on the same tier outside the
                // Premiere/Level4/Level3 band still pair.
                if (configTier1 == configTier2) {
                    isKoalaCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    // As a trace, Level4 with Premiere is unequal but both tiers are in the band,
                    // so the flag is set. Level2 with Level1 is unequal and neither tier is in the
                    // band, so the flag stays false.
                    isKoalaCompatible = true;
                }

                // This is the only exit of the Koala tier block. Pairs that pass continue to the
                // Kudu test.
                if (!isKoalaCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }

            // Kudu, and each family after it up to QuokkaLite, repeats the same two steps. First,
            // membership must match on both sides. Then tiers must be equal, or both must lie in
            // {Premiere, Level4, Level3}.
            if ((config1.ProductFamily.IsKuduProductFamily()
                && !config2.ProductFamily.IsKuduProductFamily())
                || (config2.ProductFamily.IsKuduProductFamily()
                && !config1.ProductFamily.IsKuduProductFamily())) {
                // Kudu through QuokkaLite are each tested for themselves. A device from one of
                // these families paired with a device from another fails at whichever of the two
                // families is tested first, and the reported reason is FamilyGroup either way.
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            // The tier rule here is the same as for Koala: equal tiers pass, and otherwise both
            // must be in the Premiere/Level4/Level3 band.
            if (config1.ProductFamily.IsKuduProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                bool isKuduCompatible = false;
                // Equal tiers pass first, so two Kudu devices on the same tier outside the band
                // still pair, for example Level2 with Level2.
                if (configTier1 == configTier2) {
                    isKuduCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isKuduCompatible = true;
                }

                // An unequal pair with one tier outside the band, such as Level3 with Level2,
                // fails here.
                if (!isKuduCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }
            
            // Lion membership must match before the Lion tier block, which reads only config1's
            // family.
            if ((config1.ProductFamily.IsLionProductFamily()
                && !config2.ProductFamily.IsLionProductFamily())
                || (config2.ProductFamily.IsLionProductFamily()
                && !config1.ProductFamily.IsLionProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if (config1.ProductFamily.IsLionProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                bool isLionCompatible = false;
                // Two Lion devices pass on equal tiers, or on any two tiers in the
                // Premiere/Level4/Level3 band.
                if (configTier1 == configTier2) {
                    isLionCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isLionCompatible = true;
                }

                if (!isLionCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }

            // A Narwhal device with a Lion device has already failed at the Lion test above, so
            // this test only stops pairs in which exactly one side is Narwhal.
            if ((config1.ProductFamily.IsNarwhalProductFamily()
                && !config2.ProductFamily.IsNarwhalProductFamily())
                || (config2.ProductFamily.IsNarwhalProductFamily()
                && !config1.ProductFamily.IsNarwhalProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if (config1.ProductFamily.IsNarwhalProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                bool isNarwhalCompatible = false;
                // For example, Premiere with Level4 passes through the second branch, while Level4
                // with Level1 fails below.
                if (configTier1 == configTier2) {
                    isNarwhalCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isNarwhalCompatible = true;
                }

                if (!isNarwhalCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }

            // Newt must be on both sides or on neither.
            if ((config1.ProductFamily.IsNewtProductFamily()
                && !config2.ProductFamily.IsNewtProductFamily())
                || (config2.ProductFamily.IsNewtProductFamily()
                && !config1.ProductFamily.IsNewtProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if (config1.ProductFamily.IsNewtProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                bool isNewtCompatible = false;
                // Here and in every later tier block, the first branch accepts any equal pair of
                // tiers, including tiers outside the band.
                if (configTier1 == configTier2) {
                    isNewtCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isNewtCompatible = true;
                }

                if (!isNewtCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }

            // NightHawk must be on both sides or on neither before its tiers are compared.
            if ((config1.ProductFamily.IsNightHawkProductFamily()
                && !config2.ProductFamily.IsNightHawkProductFamily())
                || (config2.ProductFamily.IsNightHawkProductFamily()
                && !config1.ProductFamily.IsNightHawkProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if (config1.ProductFamily.IsNightHawkProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                bool isNightHawkCompatible = false;
                // The same two-branch rule applies: equal tiers, or both tiers in the band.
                if (configTier1 == configTier2) {
                    isNightHawkCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isNightHawkCompatible = true;
                }

                if (!isNightHawkCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }

            // Otter must be on both sides or on neither.
            if ((config1.ProductFamily.IsOtterProductFamily()
                && !config2.ProductFamily.IsOtterProductFamily())
                || (config2.ProductFamily.IsOtterProductFamily()
                && !config1.ProductFamily.IsOtterProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if (config1.ProductFamily.IsOtterProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                bool isOtterCompatible = false;
                if (configTier1 == configTier2) {
                    isOtterCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isOtterCompatible = true;
                }

                if (!isOtterCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }

            // Pig must be on both sides or on neither.
            if ((config1.ProductFamily.IsPigProductFamily()
                && !config2.ProductFamily.IsPigProductFamily())
                || (config2.ProductFamily.IsPigProductFamily()
                && !config1.ProductFamily.IsPigProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if (config1.ProductFamily.IsPigProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                bool isPigCompatible = false;
                if (configTier1 == configTier2) {
                    isPigCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isPigCompatible = true;
                }

                if (!isPigCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }

            // Panda must be on both sides or on neither.
            if ((config1.ProductFamily.IsPandaProductFamily()
                && !config2.ProductFamily.IsPandaProductFamily())
                || (config2.ProductFamily.IsPandaProductFamily()
                && !config1.ProductFamily.IsPandaProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if (config1.ProductFamily.IsPandaProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                bool isPandaCompatible = false;
                if (configTier1 == configTier2) {
                    // A Panda pair of Level3 and Premiere passes, and Level3 and Level2 fails.
                    isPandaCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isPandaCompatible = true;
                }

                if (!isPandaCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }
            
            // Penguin must be on both sides or on neither.
            if ((config1.ProductFamily.IsPenguinProductFamily()
                && !config2.ProductFamily.IsPenguinProductFamily())
                || (config2.ProductFamily.IsPenguinProductFamily()
                && !config1.ProductFamily.IsPenguinProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if (config1.ProductFamily.IsPenguinProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                bool isPenguinCompatible = false;
                if (configTier1 == configTier2) {
                    isPenguinCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isPenguinCompatible = true;
                }

                if (!isPenguinCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }

            // Panther must be on both sides or on neither.
            if ((config1.ProductFamily.IsPantherProductFamily()
                && !config2.ProductFamily.IsPantherProductFamily())
                || (config2.ProductFamily.IsPantherProductFamily()
                && !config1.ProductFamily.IsPantherProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if (config1.ProductFamily.IsPantherProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                bool isPantherCompatible = false;
                if (configTier1 == configTier2) {
                    isPantherCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isPantherCompatible = true;
                }

                if (!isPantherCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }
            
            // Python must be on both sides or on neither.
            if ((config1.ProductFamily.IsPythonProductFamily()
                && !config2.ProductFamily.IsPythonProductFamily())
                || (config2.ProductFamily.IsPythonProductFamily()
                && !config1.ProductFamily.IsPythonProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if (config1.ProductFamily.IsPythonProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                bool isPythonCompatible = false;
                if (configTier1 == configTier2) {
                    isPythonCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isPythonCompatible = true;
                }

                if (!isPythonCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }
            
            // Quail is tested first among the Quail families. Quail paired with QuailLite, for
            // example, fails here, provided the Quail test does not also accept QuailLite.
            if ((config1.ProductFamily.IsQuailProductFamily()
                && !config2.ProductFamily.IsQuailProductFamily())
                || (config2.ProductFamily.IsQuailProductFamily()
                && !config1.ProductFamily.IsQuailProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if (config1.ProductFamily.IsQuailProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                bool isQuailCompatible = false;
                if (configTier1 == configTier2) {
                    isQuailCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isQuailCompatible = true;
                }

                if (!isQuailCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }

            // The Plus and Lite variants are checked as separate families, so Quail with QuailPlus
            // fails the membership test here. That holds unless the extension methods also count
            // one as the other.
            if ((config1.ProductFamily.IsQuailPlusProductFamily()
                && !config2.ProductFamily.IsQuailPlusProductFamily())
                || (config2.ProductFamily.IsQuailPlusProductFamily()
                && !config1.ProductFamily.IsQuailPlusProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if (config1.ProductFamily.IsQuailPlusProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                    // The flag starts false, like the flags in the other tier blocks, so only the
                    // two branches below can accept the pair.
                    bool isQuailPlusCompatible = false;
                if (configTier1 == configTier2) {
                    isQuailPlusCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isQuailPlusCompatible = true;
                }

                if (!isQuailPlusCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }

            // QuailLite pairs reach this test only after both the Quail and QuailPlus tests have
            // passed.
            if ((config1.ProductFamily.IsQuailLiteProductFamily()
                && !config2.ProductFamily.IsQuailLiteProductFamily())
                || (config2.ProductFamily.IsQuailLiteProductFamily()
                && !config1.ProductFamily.IsQuailLiteProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if (config1.ProductFamily.IsQuailLiteProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                bool isQuailLiteCompatible = false;
                if (configTier1 == configTier2) {
                    isQuailLiteCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isQuailLiteCompatible = true;
                }

                if (!isQuailLiteCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }

            // The Queen, QueenPlus and QueenLite tests follow the same pattern as the three Quail
            // tests. A mixed pair such as Queen with QueenLite fails at the first of these tests
            // whose membership differs.
            if ((config1.ProductFamily.IsQueenProductFamily()
                && !config2.ProductFamily.IsQueenProductFamily())
                || (config2.ProductFamily.IsQueenProductFamily()
                && !config1.ProductFamily.IsQueenProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if (config1.ProductFamily.IsQueenProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                bool isQueenCompatible = false;
                if (configTier1 == configTier2) {
                    isQueenCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isQueenCompatible = true;
                }

                if (!isQueenCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }

            // QueenPlus must be on both sides or on neither.
            if ((config1.ProductFamily.IsQueenPlusProductFamily()
                && !config2.ProductFamily.IsQueenPlusProductFamily())
                || (config2.ProductFamily.IsQueenPlusProductFamily()
                && !config1.ProductFamily.IsQueenPlusProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if (config1.ProductFamily.IsQueenPlusProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                bool isQueenPlusCompatible = false;
                if (configTier1 == configTier2) {
                    isQueenPlusCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isQueenPlusCompatible = true;
                }

                if (!isQueenPlusCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }

            // QueenLite must be on both sides or on neither.
            if ((config1.ProductFamily.IsQueenLiteProductFamily()
                && !config2.ProductFamily.IsQueenLiteProductFamily())
                || (config2.ProductFamily.IsQueenLiteProductFamily()
                && !config1.ProductFamily.IsQueenLiteProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if (config1.ProductFamily.IsQueenLiteProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                bool isQueenLiteCompatible = false;
                if (configTier1 == configTier2) {
                    isQueenLiteCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isQueenLiteCompatible = true;
                }

                if (!isQueenLiteCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }

            // Quokka, QuokkaPlus and QuokkaLite close the run of membership and tier tests. After
            // QuokkaLite, no further tier rule is applied.
            if ((config1.ProductFamily.IsQuokkaProductFamily()
                && !config2.ProductFamily.IsQuokkaProductFamily())
                || (config2.ProductFamily.IsQuokkaProductFamily()
                && !config1.ProductFamily.IsQuokkaProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if (config1.ProductFamily.IsQuokkaProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                bool isQuokkaCompatible = false;
                if (configTier1 == configTier2) {
                    isQuokkaCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isQuokkaCompatible = true;
                }

                if (!isQuokkaCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }

            // QuokkaPlus must be on both sides or on neither.
            if ((config1.ProductFamily.IsQuokkaPlusProductFamily()
                && !config2.ProductFamily.IsQuokkaPlusProductFamily())
                || (config2.ProductFamily.IsQuokkaPlusProductFamily()
                && !config1.ProductFamily.IsQuokkaPlusProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if (config1.ProductFamily.IsQuokkaPlusProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                bool isQuokkaPlusCompatible = false;
                if (configTier1 == configTier2) {
                    isQuokkaPlusCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isQuokkaPlusCompatible = true;
                }

                if (!isQuokkaPlusCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }

            // QuokkaLite must be on both sides or on neither.
            if ((config1.ProductFamily.IsQuokkaLiteProductFamily()
                && !config2.ProductFamily.IsQuokkaLiteProductFamily())
                || (config2.ProductFamily.IsQuokkaLiteProductFamily()
                && !config1.ProductFamily.IsQuokkaLiteProductFamily())) {
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            if (config1.ProductFamily.IsQuokkaLiteProductFamily()) {
                var configTier1 = config1.ProductFamily.Tier();
                var configTier2 = config2.ProductFamily.Tier();

                bool isQuokkaLiteCompatible = false;
                if (configTier1 == configTier2) {
                    isQuokkaLiteCompatible = true;
                } else if ((configTier1 == ProductTier.Premiere
                    || configTier1 == ProductTier.Level4
                    || configTier1 == ProductTier.Level3)
                    && (configTier2 == ProductTier.Premiere
                    || configTier2 == ProductTier.Level4
                    || configTier2 == ProductTier.Level3)) {
                    isQuokkaLiteCompatible = true;
                }

                // After this test, every pair still running has passed every family and tier rule
                // above.
                if (!isQuokkaLiteCompatible) {
                    failureReason = CompatibilityFailureReason.FamilyGroup;
                    return false;
                }
            }

            // This check runs when either device is Rome-or-newer on 2.4 GHz. A mixed pair is also
            // handed to the dedicated check, which receives the CROS roles and the simulate flag.
            // Any result other than Compatible is passed straight back to the caller.
            if (config1.ProductFamily.IsRomeOrNewer2_4GHZ()
                || config2.ProductFamily.IsRomeOrNewer2_4GHZ()) {
                // The reason comes from the helper and is kept as is, so callers can see a
                // Rome-specific cause rather than FamilyGroup.
                failureReason = CheckCompatibilityForRomeProducts(config1, config2, crosDeviceType1, crosDeviceType2, isSimulate);

                // When the helper returns None, the pair continues, and failureReason is later
                // replaced by the CROS result. The helper's None is therefore never returned
                // directly.
                if (failureReason != CompatibilityFailureReason.None) {
                    return false;
                }
            }

            // A special feature-package rule applies when either side runs MelbaTerecelRT or
            // MauiMoana. Since line 31 has already required equal firmware, in practice both sides
            // run the same one of these two.
            if (config1.Firmware.Equals(Firmware.MelbaTerecelRT) || config2.Firmware.Equals(Firmware.MelbaTerecelRT)
                || config1.Firmware.Equals(Firmware.MauiMoana) || config2.Firmware.Equals(Firmware.MauiMoana)) {
                // The raw package IDs are cast to CircuitFeaturePackageID before comparison. This
                // is the only check that reports FirmwareFeaturePackage.
                if (!CommonFunctions.CheckForSpecialCircuitFeaturePackageCompatibility(
                        (CircuitFeaturePackageID)config1.CircuitFeaturePackageID,
                        (CircuitFeaturePackageID)config2.CircuitFeaturePackageID)) {
                    // The two package IDs are passed to the helper in config1, config2 order. Its
                    // rejection is the only path that reports FirmwareFeaturePackage.
                    failureReason = CompatibilityFailureReason.FirmwareFeaturePackage;
                    return false;
                }
            }

            // The PelvitixMedBone family must match on both sides. This test sits after the Rome
            // and firmware-package checks, so for those devices a failure there is reported first.
            if ((config1.ProductFamily.IsPelvitixMedBoneProductFamily()
                && !config2.ProductFamily.IsPelvitixMedBoneProductFamily())
                || (config2.ProductFamily.IsPelvitixMedBoneProductFamily()
                && !config1.ProductFamily.IsPelvitixMedBoneProductFamily())) {
                // A PelvitixMedBone device with a non-PelvitixMedBone partner is reported as
                // FamilyGroup here, unless the Rome helper or the package rule above has already
                // failed the pair.
                failureReason = CompatibilityFailureReason.FamilyGroup;
                return false;
            }

            // The CROS/BiCROS roles and the demo-unit flags are checked last, only after every
            // product-family and firmware test has passed. The result of this check decides the
            // return value.
            failureReason = CheckCROSCompatibility(config1, config2, crosDeviceType1, crosDeviceType2, isSimulate, deviceOneIsDemoUnit, deviceTwoIsDemoUnit);

            // The method returns true only when the final CROS check reports Compatible. On every
            // earlier early return, failureReason is already set to something other than
            // Compatible.
            return failureReason == CompatibilityFailureReason.None;
        }
    }
}
