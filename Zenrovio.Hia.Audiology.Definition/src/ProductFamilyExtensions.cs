/*
 * Classifies ProductFamily enum values by code-name set, radio band and generation, firmware,
 * channel count, tier and capability. Leaf predicates compare the value against a fixed list of
 * enum members, and wider predicates OR those leaves together. A member added to one leaf set
 * therefore reaches every band chain, firmware set and capability check built on it. ToFirmware
 * combines an external group lookup with the Hopper, Faraday and Tatra sets, and falls back to a
 * default firmware inside its Topaz-style branch. Most boolean checks answer false for values they
 * do not list, while ToFirmware, Tier and IsSameAnimalNameAs throw for values outside their
 * branches. No state is kept, so every method depends only on its arguments and can be called in
 * any order.
 */
using Zenrovio.Hia.Engineering.Firmware;
using System;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Hia.Audiology.Definition
{
    /// <summary>
    /// A static class of extension methods on ProductFamily with no fields. Its one private member,
    /// IsTatra, serves only ToFirmware.
    /// </summary>
    public static class ProductFamilyExtensions
    {
        /// <summary>
        /// Defined as the complement of the two radio-band checks. Any family that is in neither
        /// the 2.4 GHz nor the 900 MHz set counts as wired. That includes legacy values, the Tour
        /// and Ignite wireless families, and any new value not yet added to a band check. A new
        /// wireless family must therefore be added to a band check, or it will be reported as
        /// wired.
        /// </summary>
        public static bool IsWiredProductFamily(this ProductFamily family)
        {
            // Worked example: PigFlagship reaches IsPigOrPandaProductFamily through
            // IsNapaOrNewer2_4GHz and IsParisOrNewer2_4GHz, so the 2.4 GHz check is true and this
            // returns false. KuduFlagship is in neither band, so both operands are false and this
            // returns true. The 900 MHz check is skipped whenever the 2.4 GHz check is already
            // true.
            return !(
                family.Is2_4GhzWirelessProductFamily() ||
                family.Is900MhzWirelessProductFamily());
        }

        /// <summary>
        /// Maps a family to its firmware platform. The group comes first, and the family-level
        /// checks only run for TopazBased and Surelock groups. Families in any other group make the
        /// method throw, so a new group value must be added to one of the branches.
        /// </summary>
        public static Firmware ToFirmware(this ProductFamily pfToConvert)
        {
            // GetProductFamilyGroup is called once, and its result alone picks the branch below.
            // The family value is consulted again only inside the Topaz-style branch, where its
            // set membership picks the firmware.
            var productFamilyGroup = pfToConvert.GetProductFamilyGroup();

            // TeslaBased and Opal groups always give Roxo, whatever the family is. The Hopper,
            // Faraday and Tatra checks below are never consulted for them.
            if (productFamilyGroup == ProductFamilyGroup.TeslaBased || productFamilyGroup == ProductFamilyGroup.Opal)
            {
                // For a family whose group is Opal, this return happens before IsTatra runs. The
                // Opal One and Opal Two sets listed inside IsTatra therefore have no effect for
                // that family.
                return Firmware.Roxo;
            }

            // The Topaz group also takes this branch, alongside TopazBased and Surelock. Worked
            // example, assuming the group lands here: a QuailFlagship family returns Hopper,
            // PigFlagship returns Faraday and TopazFour8Instrument returns Tatra through IsTatra.
            // KoalaFlagship matches none of the three sets and reaches the fallback return.
            if (productFamilyGroup == ProductFamilyGroup.TopazBased || productFamilyGroup == ProductFamilyGroup.Surelock || productFamilyGroup == ProductFamilyGroup.Topaz)
            {
                // Checks run as Hopper, then Faraday, then Tatra, and the first match wins. The
                // three shown sets are disjoint today, so the order only decides the result if a
                // family is later added to more than one of them.
                if (IsHopper(pfToConvert))
                    return Firmware.Hopper;

                // Reached only after IsHopper is false. In the shown sets, every Paris-or-newer
                // 2.4 GHz family passes exactly one of IsHopper and IsFaraday, so such a family
                // never reaches the Tatra check or the fallback.
                if (IsFaraday(pfToConvert))
                    return Firmware.Faraday;

                // IsTatra holds the Topaz-era sets. None of its members is in IsHopper or
                // IsFaraday, so a Tatra member in this branch fails both earlier checks and is
                // always tested here.
                if (IsTatra(pfToConvert))
                    return Firmware.Tatra;

                // Fallback for TopazBased or Surelock families outside the three sets. Lion,
                // NightHawk, Koala, Kudu, Unau, Humpback and similar families in these groups end
                // up as Tesla.
                return Firmware.Tesla;
            }

            // ApplicationException with the family name, formatted with the invariant culture so
            // the message does not depend on the machine locale.
            throw new ApplicationException(string.Format(CultureInfo.InvariantCulture,
                "Could not convert product family type '{0}' to firmware type", pfToConvert.ToString()));
        }

        /// <summary>
        /// True for the Topaz, Gecko, Hydra, Ibex, Jaguar, Opal, Gorilla, Impala, Indri, Inchworm,
        /// Leech, Velradex, Lynx and Lemur sets. It is only reached from ToFirmware after the Hopper
        /// and Faraday checks have failed.
        /// </summary>
        private static bool IsTatra(ProductFamily pfToConvert)
        {
            // Each call is a plain static call on this same class, written with the full
            // namespace, and the chain stops at the first true operand.
            // IsTopazFourOrHawkProductFamily only ORs the TopazFour and TopazFourMandarin sets,
            // which are already tested earlier in the chain, so it adds no member to the result.
            // Worked example: LeechHighEnd fails every set until IsLeechProductFamily and returns
            // true, while KoalaFlagship fails all twenty-one calls and returns false.
            if (Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsTopazOneProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsTopazTwoProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsTopazThreeProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsTopazFourProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsTopazFourMandarinProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsGeckoProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsHydraProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsTopazFourOrHawkProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsIbexProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsIbexMandarinProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsJaguarProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsOpalOneProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsOpalTwoProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsGorillaProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsImpalaProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsIndriProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsInchwormProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsLeechProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsVelradexProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsLynxProductFamily(pfToConvert) ||
                        Zenrovio.Hia.Audiology.Definition.ProductFamilyExtensions.IsLemurProductFamily(pfToConvert))
            {
                return true;
            }

            return false;
        }

        public static bool IsTourWireless4ProductFamily(this ProductFamily family)
        {
            // Two values. No other method in this class calls this helper directly; the same two
            // values are listed again by hand in IsTourWirelessProductFamily.
            return
                family == ProductFamily.ElementOne4 ||
                family == ProductFamily.ElementOne6;
        }

        public static bool IsTourWireless6ProductFamily(this ProductFamily family)
        {
            // Neither value appears in any band, firmware, channel or tier list here, so Tier
            // throws for both and every band check answers false.
            return
                family == ProductFamily.SignatureTourWireless6_1 ||
                family == ProductFamily.SignatureTourWireless6_2;
        }

        /// <summary>
        /// Union of IsTourWireless4ProductFamily and IsTourWireless6ProductFamily. Keep the three
        /// in step when adding members.
        /// </summary>
        public static bool IsTourWirelessProductFamily(this ProductFamily family)
        {
            // Lists the four values directly instead of calling the two helpers above, so the
            // union is kept by hand. Worked example: a value from the four-member helper matches
            // one of the last two comparisons and returns true. Any other value fails all four
            // comparisons and returns false.
            return
                family == ProductFamily.SignatureTourWireless6_1 ||
                family == ProductFamily.SignatureTourWireless6_2 ||
                family == ProductFamily.ElementOne4 ||
                family == ProductFamily.ElementOne6;
        }

        public static bool IsIgniteWirelessProductFamily(this ProductFamily family)
        {
            // Four fixed values that no other method in this class refers to. Tier throws for
            // them, every firmware set answers false, and IsPDIProductFamily answers false because
            // none of the four names contains PDI or a tier word.
            return
                family == ProductFamily.EnigmaTH ||
                family == ProductFamily.Aquila ||
                family == ProductFamily.EnigmaE ||
                family == ProductFamily.ElementTwo;
        }

        /// <summary>
        /// Low-end and entry-level members of the Opal One and Two sets, plus Lemur, Impala,
        /// Inchworm and Indri. For Gorilla, only its PDI members exist.
        /// </summary>
        public static bool IsOpalLowEndOrEntryLevelProductFamily(this ProductFamily family)
        {
            // Every listed value is a 6- or 4-channel member. Opal One and Opal Two contribute
            // their 6 and 4 values with PDI twins, and Lemur, Impala, Inchworm, Indri and Gorilla
            // contribute their low-end and entry-level values. Worked example: Opal8Instrument
            // matches no case and returns false, while OpalTwo4PDIInstrument returns true.
            switch (family)
            {
                case ProductFamily.Opal6Instrument:
                case ProductFamily.Opal6PDIInstrument:
                case ProductFamily.Opal4Instrument:
                case ProductFamily.Opal4PDIInstrument:
                case ProductFamily.LemurLowEnd:
                case ProductFamily.LemurEntryLevel:
                case ProductFamily.ImpalaLowEndInstrument:
                case ProductFamily.ImpalaEntryLevelInstrument:
                case ProductFamily.OpalTwo6Instrument:
                case ProductFamily.OpalTwo6PDIInstrument:
                case ProductFamily.OpalTwo4Instrument:
                case ProductFamily.OpalTwo4PDIInstrument:
                case ProductFamily.InchwormLowEndInstrument:
                case ProductFamily.InchwormEntryLevelInstrument:
                case ProductFamily.IndriLowEndInstrument:
                case ProductFamily.IndriEntryLevelInstrument:
                case ProductFamily.GorillaLowEndPDIInstrument:
                case ProductFamily.GorillaEntryLevelPDIInstrument:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsOpalOneProductFamily(this ProductFamily family)
        {
            // Ten values: the 16, 12, 8, 6 and 4 channel members, each with a PDI twin. Through
            // IsOpalProductFamily this set alone forms the Opal part of the 900 MHz band, and
            // IsTatra tests it directly.
            return
                family == ProductFamily.Opal16Instrument ||
                family == ProductFamily.Opal16PDIInstrument ||
                family == ProductFamily.Opal12Instrument ||
                family == ProductFamily.Opal12PDIInstrument ||
                family == ProductFamily.Opal8Instrument ||
                family == ProductFamily.Opal8PDIInstrument ||
                family == ProductFamily.Opal6Instrument ||
                family == ProductFamily.Opal6PDIInstrument ||
                family == ProductFamily.Opal4Instrument ||
                family == ProductFamily.Opal4PDIInstrument;
        }

        public static bool IsOpalTwoProductFamily(this ProductFamily family)
        {
            // Same shape as the Opal One set. It is tested by IsTatra, the channel lists and Tier,
            // but no band check calls it.
            return
                family == ProductFamily.OpalTwo16Instrument ||
                family == ProductFamily.OpalTwo16PDIInstrument ||
                family == ProductFamily.OpalTwo12Instrument ||
                family == ProductFamily.OpalTwo12PDIInstrument ||
                family == ProductFamily.OpalTwo8Instrument ||
                family == ProductFamily.OpalTwo8PDIInstrument ||
                family == ProductFamily.OpalTwo6Instrument ||
                family == ProductFamily.OpalTwo6PDIInstrument ||
                family == ProductFamily.OpalTwo4Instrument ||
                family == ProductFamily.OpalTwo4PDIInstrument;
        }

        /// <summary>
        /// Delegates to the Opal One set only. OpalTwo members give false.
        /// </summary>
        public static bool IsOpalProductFamily(this ProductFamily family)
        {
            return family.IsOpalOneProductFamily();
        }
        /// <summary>
        /// 2.4 GHz band. Hydra, Jaguar, Lion and PelvitixMedBone are listed directly. Everything
        /// from NightHawk onward is reached through the IsNapaOrNewer2_4GHz chain. A family added
        /// at the end of the chain, in IsUticaOrNewer2_4GHz, becomes 2.4 GHz here, non-wired, and
        /// Lion-, Napa- and Paris-or-newer as well.
        /// </summary>
        public static bool Is2_4GhzWirelessProductFamily(this ProductFamily family)
        {
            // Worked example: TakinPlusFlagship fails the four direct checks and then follows
            // IsNapaOrNewer2_4GHz, IsParisOrNewer2_4GHz, IsQuebecOrNewer2_4GHz,
            // IsRomeOrNewer2_4GHZ, IsSydneyOrNewer2_4GHZ and IsTulumOrNewer2_4GHz, where
            // IsTakinPlusProductFamily returns true. Hydra and Jaguar count here but are not
            // Lion-or-newer, so IsLionOrNewerProductFamily and IsKoalaOrNewerProductFamily answer
            // false for them.
            return
                family.IsHydraProductFamily() ||
                family.IsJaguarProductFamily() ||
                family.IsLionProductFamily() ||
                family.IsPelvitixMedBoneProductFamily() ||
                family.IsNapaOrNewer2_4GHz();
        }

        /// <summary>
        /// 900 MHz band. It uses IsOpalProductFamily, which covers only the Opal One set, so
        /// OpalTwo members are not counted here and IsWiredProductFamily reports them as wired.
        /// </summary>
        public static bool Is900MhzWirelessProductFamily(this ProductFamily family)
        {
            // Worked example: PenguinLowEnd fails the Opal One and Koala sets. IsNapaOrNewer900MHz
            // then checks Narwhal and Otter before IsParisOrNewer900MHz matches Penguin, giving
            // true. The three operands cover disjoint sets, so their order only affects how many
            // comparisons run.
            return
                family.IsOpalProductFamily() ||
                family.IsKoalaProductFamily() ||
                family.IsNapaOrNewer900MHz();
        }

        /// <summary>
        /// Near-field magnetic induction families. In the shown code this set is the same as
        /// IsFaraday, but the two are listed separately, so a family added to one is not added to
        /// the other.
        /// </summary>
        public static bool IsNFMIProductFamily(this ProductFamily family)
        {
            // Within the Paris-or-newer 2.4 GHz chain, this set is exactly the part IsHopper does
            // not cover. Every family in that chain passes either this check or IsHopper, and none
            // passes both. Quail, Robin, Rabbit, Shrimp, Sloth, Toad, Turkey, Toucan, Tortoise,
            // Urchin and Umbrellabird are therefore absent here.
            return family.IsPigProductFamily()
                || family.IsPandaProductFamily()
                || family.IsPythonProductFamily()
                || family.IsQueenOrQueenPlusProductFamily()
                || family.IsQuokkaOrQuokkaPlusProductFamily()
                || family.IsQuokkaLiteProductFamily()
                || family.IsQueenLiteProductFamily()
                || family.IsRaccoonOrRaccoonPlusProductFamily()
                || family.IsRhinoOrRhinoPlusProductFamily()
                || family.IsSharkPlusProductFamily()
                || family.IsSquirrelPlusProductFamily()
                || family.IsTigerPlusProductFamily()
                || family.IsTurtlePlusProductFamily()
                || family.IsTamarinOrTamarinPlusProductFamily()
                || family.IsTakinOrTakinPlusProductFamily()
                || family.IsTapirProductFamily()
                || family.IsUnicornProductFamily()
                || family.IsUrialProductFamily()
                || family.IsWalleyeProductFamily();
        }

        public static bool IsGorillaProductFamily(this ProductFamily family)
        {
            // One member per tier, from flagship to entry level. The set is reached through
            // IsTatra, and each member appears in the channel list for its tier.
            return family == ProductFamily.GorillaFlagshipPDIInstrument ||
                family == ProductFamily.GorillaHighEndPDIInstrument ||
                family == ProductFamily.GorillaMidLevelPDIInstrument ||
                family == ProductFamily.GorillaLowEndPDIInstrument ||
                family == ProductFamily.GorillaEntryLevelPDIInstrument;
        }

        public static bool IsGhirardelliProductFamily(this ProductFamily family)
        {
            // A single-value test. The same value is also a member of IsRaccoonProductFamily, so
            // it shares every Raccoon-based result, while RaccoonFlagship answers false here.
            return family == ProductFamily.Ghirardelli;
        }

        /// <summary>
        /// Proxy values for both the S and H series. There is no SEconomy counterpart for the H
        /// series in the list.
        /// </summary>
        public static bool IsSseriesProductFamily(this ProductFamily family)
        {
            // None of these ten proxy values appears in another method of this class, so Tier
            // throws for them and every band and firmware check answers false. IsPDIProductFamily
            // still answers true for most of them by name; for example, SLowEndProxy contains
            // LowEnd. SEconomyProxy contains none of its words and answers false.
            return family == ProductFamily.SFlagshipProxy ||
                family == ProductFamily.SHighEndProxy ||
                family == ProductFamily.SMidLevelProxy ||
                family == ProductFamily.SLowEndProxy ||
                family == ProductFamily.SEntryLevelProxy ||
                family == ProductFamily.SEconomyProxy ||
                family == ProductFamily.HFlagshipProxy ||
                family == ProductFamily.HHighEndProxy ||
                family == ProductFamily.HMidLevelProxy ||
                family == ProductFamily.HLowEndProxy;
        }

        public static bool IsHydraProductFamily(this ProductFamily family)
        {
            // Only flagship, high-end and mid-level members exist. Hydra is therefore absent from
            // the 6 and 4 channel lists and from Tier's Low and EntryLevel groups. It is listed
            // directly in Is2_4GhzWirelessProductFamily and also appears in IsTatra.
            return family == ProductFamily.HydraFlagshipPDIInstrument ||
                family == ProductFamily.HydraHighEndPDIInstrument ||
                family == ProductFamily.HydraMidLevelPDIInstrument;
        }

        public static bool IsImpalaProductFamily(this ProductFamily family)
        {
            // Five-tier set tested by IsTatra. Each member also sits in the channel list for its
            // tier: flagship in the 16, high-end in the 12, mid-level in the 8, low-end in the 6
            // and entry-level in the 4 list. The low-end and entry-level members are also in
            // IsOpalLowEndOrEntryLevelProductFamily.
            return family == ProductFamily.ImpalaFlagshipInstrument ||
                   family == ProductFamily.ImpalaHighEndInstrument ||
                   family == ProductFamily.ImpalaMidLevelInstrument ||
                   family == ProductFamily.ImpalaLowEndInstrument ||
                   family == ProductFamily.ImpalaEntryLevelInstrument;
        }

        public static bool IsIbexProductFamily(this ProductFamily family)
        {
            // Five-tier set tested by IsTatra, with each member in its tier's channel list. No
            // band check refers to it, so IsWiredProductFamily answers true for Ibex members.
            return family == ProductFamily.IbexFlagshipInstrument ||
                family == ProductFamily.IbexHighEndInstrument ||
                family == ProductFamily.IbexMidLevelInstrument ||
                family == ProductFamily.IbexLowEndInstrument ||
                family == ProductFamily.IbexEntryLevelInstrument;
        }
        public static bool IsIbexMandarinProductFamily(this ProductFamily family)
        {
            // Same tiers as the Ibex set, under separate enum values. IsSameAnimalNameAs has no
            // branch for either Ibex set, so passing a member of either as pf1 throws.
            return family == ProductFamily.IbexMandarinFlagshipInstrument ||
                family == ProductFamily.IbexMandarinHighEndInstrument ||
                family == ProductFamily.IbexMandarinMidLevelInstrument ||
                family == ProductFamily.IbexMandarinLowEndInstrument ||
                family == ProductFamily.IbexMandarinEntryLevelInstrument;
        }

        public static bool IsIndriProductFamily(this ProductFamily family)
        {
            // Tested by IsTatra. Its low-end and entry-level members are also in
            // IsOpalLowEndOrEntryLevelProductFamily.
            return family == ProductFamily.IndriFlagshipInstrument ||
                family == ProductFamily.IndriHighEndInstrument ||
                family == ProductFamily.IndriMidLevelInstrument ||
                family == ProductFamily.IndriLowEndInstrument ||
                family == ProductFamily.IndriEntryLevelInstrument;
        }

        public static bool IsInchwormProductFamily(this ProductFamily family)
        {
            // Tested by IsTatra and combined with Leech in IsInchwormOrLeechProductFamily. Its
            // low-end and entry-level members are in IsOpalLowEndOrEntryLevelProductFamily.
            return family == ProductFamily.InchwormFlagshipInstrument ||
                family == ProductFamily.InchwormHighEndInstrument ||
                family == ProductFamily.InchwormMidLevelInstrument ||
                family == ProductFamily.InchwormLowEndInstrument ||
                family == ProductFamily.InchwormEntryLevelInstrument;
        }

        /// <summary>
        /// Leech has only a high-end member.
        /// </summary>
        public static bool IsLeechProductFamily(this ProductFamily family)
        {
            // Reached from IsTatra, the 12-channel list and Tier's High group. No band check
            // refers to it.
            return family == ProductFamily.LeechHighEnd;
        }

        /// <summary>
        /// Union of the Inchworm set and the single Leech member.
        /// </summary>
        public static bool IsInchwormOrLeechProductFamily(this ProductFamily family)
        {
            // No other method in this class calls this union.
            return family.IsInchwormProductFamily() || family.IsLeechProductFamily();
        }

        public static bool IsHumpbackProductFamily(this ProductFamily family)
        {
            // Tier places Humpback members in its tiers, but they appear in no channel list, band
            // chain, firmware set or capability check here. In ToFirmware they match none of the
            // Hopper, Faraday or Tatra sets, so their result depends only on the group branch they
            // take.
            return family == ProductFamily.HumpbackFlagship ||
                family == ProductFamily.HumpbackHighEnd ||
                family == ProductFamily.HumpbackMidLevel ||
                family == ProductFamily.HumpbackLowEnd ||
                family == ProductFamily.HumpbackEntryLevel;
        }

        public static bool IsJaguarProductFamily(this ProductFamily family)
        {
            // Jaguar is 2.4 GHz through the direct list in Is2_4GhzWirelessProductFamily and Tatra
            // through IsTatra. IsKoalaOrNewerProductFamily and IsLionOrNewerProductFamily answer
            // false for it.
            return family == ProductFamily.JaguarFlagship ||
                family == ProductFamily.JaguarHighEnd ||
                family == ProductFamily.JaguarMidLevel ||
                family == ProductFamily.JaguarLowEnd ||
                family == ProductFamily.JaguarEntryLevel;
        }

        public static bool IsKoalaProductFamily(this ProductFamily family)
        {
            // Koala counts as 900 MHz and Koala-or-newer. It is in no firmware set, so in
            // ToFirmware's Topaz-style branch it reaches the fallback return.
            return family == ProductFamily.KoalaFlagship ||
                family == ProductFamily.KoalaHighEnd ||
                family == ProductFamily.KoalaMidLevel ||
                family == ProductFamily.KoalaLowEnd ||
                family == ProductFamily.KoalaEntryLevel;
        }

        public static bool IsKuduProductFamily(this ProductFamily family)
        {
            // Kudu is in neither band check, so IsWiredProductFamily answers true for it. It is
            // also Koala-or-newer and is paired with Newt in IsKuduOrNewtProductFamily.
            return family == ProductFamily.KuduFlagship ||
                family == ProductFamily.KuduHighEnd ||
                family == ProductFamily.KuduMidLevel ||
                family == ProductFamily.KuduLowEnd ||
                family == ProductFamily.KuduEntryLevel;
        }

        public static bool IsLionProductFamily(this ProductFamily family)
        {
            // Lion is 2.4 GHz, Lion-or-newer and one of the non-Faraday parts of
            // IsTuringOrFaradayProductFamily. It is in none of the firmware sets that ToFirmware
            // tests.
            return family == ProductFamily.LionFlagship ||
                family == ProductFamily.LionHighEnd ||
                family == ProductFamily.LionMidLevel ||
                family == ProductFamily.LionLowEnd ||
                family == ProductFamily.LionEntryLevel;
        }
        public static bool IsLemurProductFamily(this ProductFamily family)
        {
            // Lemur is tested by IsTatra and IsEconomyProductFamily. Its low-end and entry-level
            // members are also in IsOpalLowEndOrEntryLevelProductFamily.
            return family == ProductFamily.LemurFlagship ||
                family == ProductFamily.LemurHighEnd ||
                family == ProductFamily.LemurMidLevel ||
                family == ProductFamily.LemurLowEnd ||
                family == ProductFamily.LemurEntryLevel;
        }

        public static bool IsLynxProductFamily(this ProductFamily family)
        {
            // Lynx has the same five tiers and the same IsTatra and IsEconomyProductFamily
            // membership as Lemur. None of its members is in
            // IsOpalLowEndOrEntryLevelProductFamily.
            return family == ProductFamily.LynxFlagship ||
                family == ProductFamily.LynxHighEnd ||
                family == ProductFamily.LynxMidLevel ||
                family == ProductFamily.LynxLowEnd ||
                family == ProductFamily.LynxEntryLevel;
        }

        /// <summary>
        /// Lynx and Lemur only. This is not the same as the Economy tier returned by Tier.
        /// </summary>
        public static bool IsEconomyProductFamily(this ProductFamily family)
        {
            // Worked example: LynxLowEnd returns true at the first call.
            // TopazFour4EcoPDIInstrument, the Economy-tier value, fails both calls and returns
            // false.
            return family.IsLynxProductFamily() || family.IsLemurProductFamily();
        }

        /// <summary>
        /// Generation test spanning all three radio types. Koala and Kudu sit just below Lion, and
        /// Lion-or-newer pulls in every Napa-or-newer family.
        /// </summary>
        public static bool IsKoalaOrNewerProductFamily(this ProductFamily family)
        {
            // Worked example: KuduLowEnd returns true at the second operand. JaguarFlagship and
            // HydraFlagshipPDIInstrument fail all three operands and return false, although both
            // are 2.4 GHz.
            return family.IsKoalaProductFamily() || family.IsKuduProductFamily() || family.IsLionOrNewerProductFamily();
        }

        /// <summary>
        /// Lion, PelvitixMedBone and every Napa-or-newer family on any band.
        /// </summary>
        public static bool IsLionOrNewerProductFamily(this ProductFamily family)
        {
            // Lion and PelvitixMedBone are in no Napa-or-newer check, so they are ORed in
            // directly. Worked example: PantherEntryLevel fails the first four operands and
            // matches through IsNapaOrNewerWired and IsParisOrNewerWired.
            return family.IsLionProductFamily() || family.IsPelvitixMedBoneProductFamily() || family.IsNapaOrNewer2_4GHz() || family.IsNapaOrNewer900MHz() || family.IsNapaOrNewerWired();
        }

        public static bool IsKoalaOrNarwhalProductFamily(this ProductFamily family)
        {
            // Koala plus Narwhal, both 900 MHz sets. No other method in this class calls this
            // check.
            return family.IsKoalaProductFamily() || family.IsNarwhalProductFamily();
        }

        public static bool IsNarwhalOrNewtProductFamily(this ProductFamily family)
        {
            // Narwhal is 900 MHz and Newt is wired, so this union spans two bands. No other method
            // in this class calls it.
            return family.IsNarwhalProductFamily() || family.IsNewtProductFamily();
        }

        /// <summary>
        /// Union of the three Napa-or-newer band checks. Each family is expected to be on exactly
        /// one band.
        /// </summary>
        public static bool IsNapaOrNewer(this ProductFamily family)
        {
            // Worked example: NarwhalFlagship fails the 2.4 GHz operand and matches through
            // IsNapaOrNewer900MHz. Lion, Koala, Kudu, Jaguar and PelvitixMedBone are not
            // Napa-or-newer, so they return false.
            return family.IsNapaOrNewer2_4GHz() || family.IsNapaOrNewer900MHz() || family.IsNapaOrNewerWired();
        }

        /// <summary>
        /// Newt plus the Paris wired set (Panther, Unau).
        /// </summary>
        public static bool IsNapaOrNewerWired(this ProductFamily family)
        {
            // Feeds IsNapaOrNewer, IsLionOrNewerProductFamily and the wired check that adds Kudu.
            // Worked example: NewtMidLevel matches the first operand, while PantherFlagship and
            // every Unau member match through IsParisOrNewerWired.
            return family.IsNewtProductFamily() || family.IsParisOrNewerWired();
        }

        /// <summary>
        /// Narwhal and Otter, plus Penguin from Paris onward.
        /// </summary>
        public static bool IsNapaOrNewer900MHz(this ProductFamily family)
        {
            // Worked example: OtterLowEnd matches the second operand, and PenguinHighEnd matches
            // only through IsParisOrNewer900MHz. Opal One and Koala, the other 900 MHz sets, are
            // added only in Is900MhzWirelessProductFamily.
            return family.IsNarwhalProductFamily() || family.IsOtterProductFamily() || family.IsParisOrNewer900MHz();
        }

        /// <summary>
        /// NightHawk plus the whole Paris 2.4 GHz chain.
        /// </summary>
        public static bool IsNapaOrNewer2_4GHz(this ProductFamily family)
        {
            // NightHawk is the only Napa-level 2.4 GHz set outside the Paris chain.
            // IsNapaOrNewer2_4GHz is true for NightHawk, while IsParisOrNewer2_4GHz is false.
            return family.IsNightHawkProductFamily() || family.IsParisOrNewer2_4GHz();
        }

        /// <summary>
        /// Union of the three Paris-or-newer band checks.
        /// </summary>
        public static bool IsParisOrNewer(this ProductFamily family)
        {
            // Worked example: PandaFlagship is true through the 2.4 GHz operand. NightHawk,
            // Narwhal, Otter and Newt members are Napa-or-newer but give false here.
            return family.IsParisOrNewer2_4GHz() || family.IsParisOrNewer900MHz() || family.IsParisOrNewerWired();
        }

        /// <summary>
        /// Unau includes UnauSoundGearFlagship.
        /// </summary>
        public static bool IsParisOrNewerWired(this ProductFamily family)
        {
            // Worked example: UnauLowEnd matches the second operand. Both sets are outside the two
            // band checks, so IsWiredProductFamily answers true for their members.
            return family.IsPantherProductFamily() || family.IsUnauProductFamily();
        }

        public static bool IsParisOrNewer900MHz(this ProductFamily family)
        {
            // Penguin is the whole Paris-or-newer 900 MHz set. A later 900 MHz set has to be ORed
            // in here to reach IsNapaOrNewer900MHz and Is900MhzWirelessProductFamily.
            return family.IsPenguinProductFamily();
        }

        /// <summary>
        /// Pig, Panda and Python are Faraday sets, and IsQuebecOrNewer2_4GHz carries everything
        /// from Quail onward, where families split between Hopper and Faraday.
        /// </summary>
        public static bool IsParisOrNewer2_4GHz(this ProductFamily family)
        {
            // Pig, Panda and Python, plus the Quebec-onward chain.
            return family.IsPigOrPandaProductFamily() || family.IsPythonProductFamily() || family.IsQuebecOrNewer2_4GHz();
        }

        /// <summary>
        /// The Quail, Queen and Quokka sets with their Plus and Lite variants, plus the Rome-onward
        /// chain.
        /// </summary>
        public static bool IsQuebecOrNewer2_4GHz(this ProductFamily family)
        {
            // The Lite sets are tested apart from the OrPlus helpers. Each of the seven calls
            // covers a disjoint set, so the order only affects how many comparisons run. Worked
            // example: QuokkaLiteMidLevel fails the first five calls and matches
            // IsQuokkaLiteProductFamily.
            return family.IsQuailOrQuailPlusProductFamily() || family.IsQueenOrQueenPlusProductFamily() || family.IsQuokkaOrQuokkaPlusProductFamily() || family.IsQuailLiteProductFamily() || family.IsQueenLiteProductFamily() || family.IsQuokkaLiteProductFamily() || family.IsRomeOrNewer2_4GHZ();
        }

        /// <summary>
        /// Raccoon, Robin, Rhino and Rabbit with their Plus variants, plus the Sydney-onward chain.
        /// Raccoon brings in Ghirardelli.
        /// </summary>
        public static bool IsRomeOrNewer2_4GHZ(this ProductFamily family)
        {
            // Worked example: RaccoonFlagship matches at the first operand and RabbitPlusLowEnd at
            // the fourth. SharkPlusFlagship falls through to IsSydneyOrNewer2_4GHZ.
            return family.IsRaccoonOrRaccoonPlusProductFamily() || family.IsRobinOrRobinPlusProductFamily() || family.IsRhinoOrRhinoPlusProductFamily() || family.IsRabbitOrRabbitPlusProductFamily() || family.IsSydneyOrNewer2_4GHZ();
        }

        /// <summary>
        /// The Plus sets of Shrimp, Shark, Squirrel and Sloth, plus the Tulum-onward chain.
        /// </summary>
        public static bool IsSydneyOrNewer2_4GHZ(this ProductFamily family)
        {
            // Only the Plus sets of these four names are tested. Worked example:
            // SlothPlusEntryLevel matches the fourth operand, while TapirLowEnd continues into
            // IsTulumOrNewer2_4GHz.
            return family.IsShrimpPlusProductFamily() || family.IsSharkPlusProductFamily() || family.IsSquirrelPlusProductFamily() || family.IsSlothPlusProductFamily() || family.IsTulumOrNewer2_4GHz();
        }

        /// <summary>
        /// Lists the base and Plus sets of Takin, Tamarin, Toucan and Tortoise separately, while
        /// Tapir has no Plus set.
        /// </summary>
        public static bool IsTulumOrNewer2_4GHz(this ProductFamily family)
        {
            // Toad, Tiger, Turtle and Turkey are tested only through their Plus sets. Worked
            // example: TortoiseFlagship fails the first twelve operands and matches
            // IsTortoiseProductFamily. UnicornEntryLevel falls through to IsUticaOrNewer2_4GHz.
            return family.IsToadPlusProductFamily() || family.IsTigerPlusProductFamily() || family.IsTurtlePlusProductFamily() || family.IsTurkeyPlusProductFamily() || family.IsTapirProductFamily() || family.IsTakinPlusProductFamily() || family.IsTakinProductFamily() || family.IsTamarinPlusProductFamily() || family.IsTamarinProductFamily() || family.IsToucanPlusProductFamily() || family.IsToucanProductFamily() || family.IsTortoisePlusProductFamily() || family.IsTortoiseProductFamily() || family.IsUticaOrNewer2_4GHz();
        }

        /// <summary>
        /// End of the 2.4 GHz chain. A newer 2.4 GHz family belongs here so every wider check picks
        /// it up.
        /// </summary>
        public static bool IsUticaOrNewer2_4GHz(this ProductFamily family)
        {
            // Unicorn, Urial and Walleye belong to IsFaraday, while Urchin and Umbrellabird belong
            // to IsHopper. A family added here also needs a place in one firmware set, or
            // ToFirmware's Topaz-style branch gives it the fallback firmware.
            return family.IsUnicornProductFamily() || family.IsUrchinProductFamily() || family.IsUrialProductFamily() || family.IsUmbrellabirdProductFamily() || family.IsWalleyeProductFamily();
        }

        /// <summary>
        /// Koala, plus Narwhal, Otter and Penguin through the Napa 900 MHz chain.
        /// </summary>
        public static bool IsTeslaBasedWirelessProductFamily(this ProductFamily family)
        {
            // Worked example: NarwhalLowEnd is true through the Napa 900 MHz chain. Opal One
            // members count as 900 MHz in Is900MhzWirelessProductFamily but are false here.
            return family.IsKoalaProductFamily() || family.IsNapaOrNewer900MHz();
        }

        /// <summary>
        /// Kudu, plus Newt, Panther and Unau through the Napa wired chain.
        /// </summary>
        public static bool IsTeslaBasedWiredProductFamily(this ProductFamily family)
        {
            // Worked example: KuduEntryLevel is true at the first operand and PantherMidLevel
            // through the Napa wired chain. Every value true here is outside both band checks, so
            // IsWiredProductFamily also answers true for it.
            return family.IsKuduProductFamily() || family.IsNapaOrNewerWired();
        }

        /// <summary>
        /// Lion, NightHawk and PelvitixMedBone, plus every Faraday family.
        /// </summary>
        public static bool IsTuringOrFaradayProductFamily(this ProductFamily family)
        {
            // Worked example: NightHawkHighEnd is true at the second operand and PigFlagship is
            // true through IsFaraday. QuailFlagship, a Hopper family, is false.
            return family.IsLionProductFamily() || family.IsNightHawkProductFamily() || family.IsPelvitixMedBoneProductFamily() || family.IsFaraday();
        }

        /// <summary>
        /// Faraday firmware families. The Plus and base variants of Takin and Tamarin are both
        /// included. Only the Plus variants of Shark, Squirrel, Tiger and Turtle exist in the
        /// lists. Ghirardelli is included through the Raccoon set.
        /// </summary>
        public static bool IsFaraday(this ProductFamily family)
        {
            // Worked example: PythonMidLevel matches at the third call and TakinFlagship at the
            // fourteenth. QuailFlagship, RobinPlusFlagship and UrchinLowEnd match none of the
            // twenty-one calls and return false, because IsHopper covers them.
            return family.IsPigProductFamily()
                || family.IsPandaProductFamily()
                || family.IsPythonProductFamily()
                || family.IsQueenOrQueenPlusProductFamily()
                || family.IsQuokkaOrQuokkaPlusProductFamily()
                || family.IsRaccoonOrRaccoonPlusProductFamily()
                || family.IsRhinoOrRhinoPlusProductFamily()
                || family.IsSharkPlusProductFamily()
                || family.IsSquirrelPlusProductFamily()
                || family.IsQueenLiteProductFamily()
                || family.IsQuokkaLiteProductFamily()
                || family.IsTigerPlusProductFamily()
                || family.IsTurtlePlusProductFamily()
                || family.IsTakinProductFamily()
                || family.IsTakinPlusProductFamily()
                || family.IsTamarinProductFamily()
                || family.IsTamarinPlusProductFamily()
                || family.IsTapirProductFamily()
                || family.IsUnicornProductFamily()
                || family.IsUrialProductFamily()
                || family.IsWalleyeProductFamily();
        }

        /// <summary>
        /// Hopper firmware families. This set must stay disjoint from IsFaraday for ToFirmware's
        /// first-match order not to matter.
        /// </summary>
        public static bool IsHopper(this ProductFamily family)
        {
            // Worked example: RabbitPlusHighEnd matches at the fourth call. PigFlagship matches
            // none of the fourteen calls, so ToFirmware moves on to IsFaraday.
            // ShouldShowShortFirmwareVersion also calls this set.
            return family.IsQuailOrQuailPlusProductFamily() 
                || family.IsQuailLiteProductFamily() 
                || family.IsRobinOrRobinPlusProductFamily() 
                || family.IsRabbitOrRabbitPlusProductFamily () 
                || family.IsSlothPlusProductFamily () 
                || family.IsShrimpPlusProductFamily () 
                || family.IsToadPlusProductFamily () 
                || family.IsTurkeyPlusProductFamily () 
                || family.IsTortoiseProductFamily() 
                || family.IsTortoisePlusProductFamily() 
                || family.IsToucanProductFamily() 
                || family.IsToucanPlusProductFamily() 
                || family.IsUrchinProductFamily() 
                || family.IsUmbrellabirdProductFamily();
        }

        public static bool IsKuduOrNewtProductFamily(this ProductFamily family)
        {
            // Kudu and Newt, both wired sets outside the band checks. No other method in this
            // class calls this union.
            return family.IsKuduProductFamily() || family.IsNewtProductFamily();
        }

        public static bool IsLionOrNightHawkProductFamily(this ProductFamily family)
        {
            // Lion and NightHawk, both 2.4 GHz sets outside IsFaraday and IsHopper. No other
            // method in this class calls this union.
            return family.IsLionProductFamily() || family.IsNightHawkProductFamily();
        }

        public static bool IsQuailOrQuailPlusProductFamily(this ProductFamily family)
        {
            // Used by IsQuebecOrNewer2_4GHz and IsHopper. Quail Lite is a separate set and is not
            // included.
            return family.IsQuailProductFamily() || family.IsQuailPlusProductFamily();
        }

        public static bool IsQueenOrQueenPlusProductFamily(this ProductFamily family)
        {
            // Used by IsNFMIProductFamily, IsFaraday, IsQuebecOrNewer2_4GHz and
            // IsRechargeableProductFamily. Queen Lite is a separate set and is not included.
            return family.IsQueenProductFamily() || family.IsQueenPlusProductFamily();
        }

        public static bool IsQuokkaOrQuokkaPlusProductFamily(this ProductFamily family)
        {
            // Used by IsNFMIProductFamily, IsFaraday and IsQuebecOrNewer2_4GHz. IsHealthable tests
            // only the Plus half.
            return family.IsQuokkaProductFamily() || family.IsQuokkaPlusProductFamily();
        }

        public static bool IsRaccoonOrRaccoonPlusProductFamily(this ProductFamily family)
        {
            // Through IsRaccoonProductFamily this union also contains the extra single value of
            // the base Raccoon set.
            return family.IsRaccoonProductFamily() || family.IsRaccoonPlusProductFamily();
        }

        public static bool IsRobinOrRobinPlusProductFamily(this ProductFamily family)
        {
            // Used by IsRomeOrNewer2_4GHZ and IsHopper. IsSameAnimalNameAs keeps the two Robin
            // halves apart.
            return family.IsRobinProductFamily() || family.IsRobinPlusProductFamily();
        }
        public static bool IsRhinoOrRhinoPlusProductFamily(this ProductFamily family)
        {
            // Used by IsRomeOrNewer2_4GHZ, IsNFMIProductFamily, IsFaraday and
            // IsRechargeableProductFamily.
            return family.IsRhinoProductFamily() || family.IsRhinoPlusProductFamily();
        }

        public static bool IsRabbitOrRabbitPlusProductFamily(this ProductFamily family)
        {
            // Used by IsRomeOrNewer2_4GHZ, IsHopper and IsRechargeableProductFamily.
            return family.IsRabbitProductFamily() || family.IsRabbitPlusProductFamily();
        }

        public static bool IsTamarinOrTamarinPlusProductFamily(this ProductFamily family)
        {
            // Used only by IsNFMIProductFamily. IsFaraday and IsTulumOrNewer2_4GHz test the two
            // Tamarin halves separately.
            return family.IsTamarinProductFamily() || family.IsTamarinPlusProductFamily();
        }

        public static bool IsToucanOrToucanPlusProductFamily(this ProductFamily family)
        {
            // No other method in this class calls this union. IsHopper and the band chain test the
            // two Toucan halves separately.
            return family.IsToucanProductFamily() || family.IsToucanPlusProductFamily();
        }

        public static bool IsTakinOrTakinPlusProductFamily(this ProductFamily family)
        {
            // Used only by IsNFMIProductFamily. IsFaraday tests the two Takin halves separately.
            return family.IsTakinProductFamily() || family.IsTakinPlusProductFamily();
        }

        public static bool IsTortoiseOrTortoisePlusProductFamily(this ProductFamily family)
        {
            // No other method in this class calls this union. IsHopper, the band chain and
            // IsRechargeableProductFamily test both Tortoise halves separately.
            return family.IsTortoiseProductFamily() || family.IsTortoisePlusProductFamily();
        }

        /// <summary>
        /// Whether the health sensor is supported: Queen Plus, Rhino Plus, Shark Plus, Tiger Plus and Takin Plus.
        /// </summary>
        public static bool IsHealthSensorCapableProductFamily(this ProductFamily family)
        {
            // Worked example: RhinoPlusMidLevel returns true at the second call. RhinoFlagship and
            // QuokkaPlusFlagship return false, even though IsHealthable accepts
            // QuokkaPlusFlagship.
            return family.IsQueenPlusProductFamily()
                || family.IsRhinoPlusProductFamily()
                || family.IsSharkPlusProductFamily()
                || family.IsTigerPlusProductFamily()
                || family.IsTakinPlusProductFamily();
        }

        public static bool IsPigOrPandaProductFamily(this ProductFamily family)
        {
            // Used by IsParisOrNewer2_4GHz. Pig and Panda are both Faraday sets.
            return family.IsPigProductFamily() || family.IsPandaProductFamily();
        }
        public static bool IsPelvitixMedBoneProductFamily(this ProductFamily family)
        {
            // A single value. It is 16-channel, Flagship-tier, 2.4 GHz and Lion-or-newer.
            // IsPDIProductFamily tests it explicitly because its name contains none of the words
            // that method searches for.
            return family == ProductFamily.MedtronicMedBone;
        }
        /// <summary>
        /// The Velradex check matches MaxumFlagshipInstrument by value.
        /// </summary>
        public static bool IsVelradexProductFamily(this ProductFamily family)
        {
            // A single value. It is tested by IsTatra, listed in the 16-channel list and tiered
            // Flagship, and no band check refers to it.
            return family == ProductFamily.MaxumFlagshipInstrument;
        }
        public static bool IsTopazOneProductFamily(this ProductFamily family)
        {
            // Ten values, 16 down to 4 channels, each with a PDI twin. The NX-or-newer channel
            // checks subtract this set, so its 16, 12 and 8 channel members are the only
            // channel-list values those checks reject.
            return family == ProductFamily.Topaz16Instrument ||
                family == ProductFamily.Topaz16PDIInstrument ||
                family == ProductFamily.Topaz12Instrument ||
                family == ProductFamily.Topaz12PDIInstrument ||
                family == ProductFamily.Topaz8Instrument ||
                family == ProductFamily.Topaz8PDIInstrument ||
                family == ProductFamily.Topaz6Instrument ||
                family == ProductFamily.Topaz6PDIInstrument ||
                family == ProductFamily.Topaz4Instrument ||
                family == ProductFamily.Topaz4PDIInstrument;
        }

        public static bool IsTopazTwoProductFamily(this ProductFamily family)
        {
            // Six values, for 16, 12 and 8 channels only. With no 6 or 4 channel member, this set
            // never appears in the 6 or 4 channel lists or in Tier's Low and EntryLevel groups.
            return family == ProductFamily.Topaz16NXInstrument ||
               family == ProductFamily.Topaz16NXPDIInstrument ||
               family == ProductFamily.Topaz12NXInstrument ||
               family == ProductFamily.Topaz12NXPDIInstrument ||
               family == ProductFamily.Topaz8NXInstrument ||
               family == ProductFamily.Topaz8NXPDIInstrument;
        }

        public static bool IsTopazThreeProductFamily(this ProductFamily family)
        {
            // Ten values shaped like the Topaz One set. They pass the NX-or-newer checks because
            // only Topaz One is subtracted there. Worked example: TopazThree8PDIInstrument is
            // 8-channel and not Topaz One, so IsTopazBased8NXInstrumentOrNewer8 returns true.
            return family == ProductFamily.TopazThree16Instrument ||
                family == ProductFamily.TopazThree16PDIInstrument ||
                family == ProductFamily.TopazThree12Instrument ||
                family == ProductFamily.TopazThree12PDIInstrument ||
                family == ProductFamily.TopazThree8Instrument ||
                family == ProductFamily.TopazThree8PDIInstrument ||
                family == ProductFamily.TopazThree6Instrument ||
                family == ProductFamily.TopazThree6PDIInstrument ||
                family == ProductFamily.TopazThree4Instrument ||
                family == ProductFamily.TopazThree4PDIInstrument;
        }

        public static bool IsGeckoProductFamily(this ProductFamily family)
        {
            // Only PDI-named members, one per tier from flagship to entry level. Each is in its
            // tier's channel list, and IsTatra tests the set.
            return family == ProductFamily.GeckoFlagshipPDIInstrument ||
                family == ProductFamily.GeckoHighEndPDIInstrument ||
                family == ProductFamily.GeckoMidLevelPDIInstrument ||
                family == ProductFamily.GeckoLowEndPDIInstrument ||
                family == ProductFamily.GeckoEntryLevelPDIInstrument;
        }

        /// <summary>
        /// Unlike the other Topaz sets, this one has an Eco 4-channel member.
        /// </summary>
        public static bool IsTopazFourProductFamily(this ProductFamily family)
        {
            return family == ProductFamily.TopazFour16Instrument ||
                  family == ProductFamily.TopazFour16PDIInstrument ||
                  family == ProductFamily.TopazFour12Instrument ||
                  family == ProductFamily.TopazFour12PDIInstrument ||
                  family == ProductFamily.TopazFour8Instrument ||
                  family == ProductFamily.TopazFour8PDIInstrument ||
                  family == ProductFamily.TopazFour6Instrument ||
                  family == ProductFamily.TopazFour6PDIInstrument ||
                  family == ProductFamily.TopazFour4Instrument ||
                  family == ProductFamily.TopazFour4PDIInstrument ||
                  family == ProductFamily.TopazFour4EcoPDIInstrument;
        }

        public static bool IsTopazFourMandarinProductFamily(this ProductFamily family)
        {
            // Mirrors the ten non-Eco values of the TopazFour set. IsTopazFourOrHawkProductFamily
            // and IsTatra test both sets.
            return family == ProductFamily.TopazFourMandarin16Instrument ||
                family == ProductFamily.TopazFourMandarin16PDIInstrument ||
                family == ProductFamily.TopazFourMandarin12Instrument ||
                family == ProductFamily.TopazFourMandarin12PDIInstrument ||
                family == ProductFamily.TopazFourMandarin8Instrument ||
                family == ProductFamily.TopazFourMandarin8PDIInstrument ||
                family == ProductFamily.TopazFourMandarin6Instrument ||
                family == ProductFamily.TopazFourMandarin6PDIInstrument ||
                family == ProductFamily.TopazFourMandarin4Instrument ||
                family == ProductFamily.TopazFourMandarin4PDIInstrument;
        }

        /// <summary>
        /// Only the TopazFour and TopazFourMandarin sets are consulted. No other set is included.
        /// </summary>
        public static bool IsTopazFourOrHawkProductFamily(this ProductFamily family)
        {
            // Worked example: TopazFourMandarin6Instrument returns true, and Topaz6Instrument
            // returns false.
            bool isTopazFourProduct = family.IsTopazFourProductFamily()
                || family.IsTopazFourMandarinProductFamily();

            return isTopazFourProduct;
        }

        public static bool IsNightHawkProductFamily(this ProductFamily family)
        {
            // NightHawk is the only set that IsNapaOrNewer2_4GHz adds ahead of the Paris chain. It
            // is also part of IsTuringOrFaradayProductFamily and IsLionOrNightHawkProductFamily.
            return family == ProductFamily.NightHawkFlagship ||
                 family == ProductFamily.NightHawkHighEnd ||
                 family == ProductFamily.NightHawkMidLevel ||
                 family == ProductFamily.NightHawkLowEnd ||
                 family == ProductFamily.NightHawkEntryLevel;
        }

        public static bool IsNewtProductFamily(this ProductFamily family)
        {
            // Newt is the Napa-level wired set. It feeds IsNapaOrNewerWired,
            // IsKuduOrNewtProductFamily and IsNarwhalOrNewtProductFamily.
            return family == ProductFamily.NewtFlagship ||
                family == ProductFamily.NewtHighEnd ||
                family == ProductFamily.NewtMidLevel ||
                family == ProductFamily.NewtLowEnd ||
                family == ProductFamily.NewtEntryLevel;
        }

        public static bool IsNarwhalProductFamily(this ProductFamily family)
        {
            // Narwhal is the first operand of IsNapaOrNewer900MHz and also appears in the two
            // Narwhal unions.
            return family == ProductFamily.NarwhalFlagship ||
                family == ProductFamily.NarwhalHighEnd ||
                family == ProductFamily.NarwhalMidLevel ||
                family == ProductFamily.NarwhalLowEnd ||
                family == ProductFamily.NarwhalEntryLevel;
        }

        public static bool IsOtterProductFamily(this ProductFamily family)
        {
            // Otter is 900 MHz through IsNapaOrNewer900MHz and is the first set tested by
            // IsRechargeableProductFamily.
            return family == ProductFamily.OtterFlagship ||
                family == ProductFamily.OtterHighEnd ||
                family == ProductFamily.OtterMidLevel ||
                family == ProductFamily.OtterLowEnd ||
                family == ProductFamily.OtterEntryLevel;
        }

        public static bool IsPigProductFamily(this ProductFamily family)
        {
            // Pig is a Faraday and near-field magnetic induction set. The band chain reaches it
            // through IsPigOrPandaProductFamily.
            return family == ProductFamily.PigFlagship ||
                family == ProductFamily.PigHighEnd ||
                family == ProductFamily.PigMidLevel ||
                family == ProductFamily.PigLowEnd ||
                family == ProductFamily.PigEntryLevel;
        }

        public static bool IsQuailProductFamily(this ProductFamily family)
        {
            // Base Quail set. It is Hopper through IsQuailOrQuailPlusProductFamily and, unlike
            // Quail Plus, is not in IsHealthable.
            return family == ProductFamily.QuailFlagship ||
                family == ProductFamily.QuailHighEnd ||
                family == ProductFamily.QuailMidLevel ||
                family == ProductFamily.QuailLowEnd ||
                family == ProductFamily.QuailEntryLevel;
        }

        public static bool IsQuailPlusProductFamily(this ProductFamily family)
        {
            // Quail Plus is Hopper and, unlike the base Quail set, Healthable.
            return family == ProductFamily.QuailPlusFlagship ||
                family == ProductFamily.QuailPlusHighEnd ||
                family == ProductFamily.QuailPlusMidLevel ||
                family == ProductFamily.QuailPlusLowEnd ||
                family == ProductFamily.QuailPlusEntryLevel;
        }

        public static bool IsQueenProductFamily(this ProductFamily family)
        {
            // Base Queen set. It is rechargeable and Faraday through
            // IsQueenOrQueenPlusProductFamily, but not health-sensor capable.
            return family == ProductFamily.QueenFlagship ||
                family == ProductFamily.QueenHighEnd ||
                family == ProductFamily.QueenMidLevel ||
                family == ProductFamily.QueenLowEnd ||
                family == ProductFamily.QueenEntryLevel;
        }

        public static bool IsQueenPlusProductFamily(this ProductFamily family)
        {
            // Queen Plus is the first set tested by IsHealthSensorCapableProductFamily and is also
            // Healthable.
            return family == ProductFamily.QueenPlusFlagship ||
                    family == ProductFamily.QueenPlusHighEnd ||
                    family == ProductFamily.QueenPlusMidLevel ||
                    family == ProductFamily.QueenPlusLowEnd ||
                    family == ProductFamily.QueenPlusEntryLevel;
        }

        public static bool IsQuokkaProductFamily(this ProductFamily family)
        {
            // Base Quokka set. It is Faraday through IsQuokkaOrQuokkaPlusProductFamily and is not
            // Healthable.
            return family == ProductFamily.QuokkaFlagship ||
                family == ProductFamily.QuokkaHighEnd ||
                family == ProductFamily.QuokkaMidLevel ||
                family == ProductFamily.QuokkaLowEnd ||
                family == ProductFamily.QuokkaEntryLevel;
        }

        public static bool IsQuokkaPlusProductFamily(this ProductFamily family)
        {
            // Quokka Plus is Faraday and Healthable but not health-sensor capable.
            return family == ProductFamily.QuokkaPlusFlagship ||
                family == ProductFamily.QuokkaPlusHighEnd ||
                family == ProductFamily.QuokkaPlusMidLevel ||
                family == ProductFamily.QuokkaPlusLowEnd ||
                family == ProductFamily.QuokkaPlusEntryLevel;
        }

        public static bool IsPandaProductFamily(this ProductFamily family)
        {
            // Panda is Faraday, and IsHealthable accepts it as a whole set; no Panda Plus set is
            // tested.
            return family == ProductFamily.PandaFlagship ||
                family == ProductFamily.PandaHighEnd ||
                family == ProductFamily.PandaMidLevel ||
                family == ProductFamily.PandaLowEnd ||
                family == ProductFamily.PandaEntryLevel;
        }

        public static bool IsPenguinProductFamily(this ProductFamily family)
        {
            // Penguin is in no firmware set, so a Penguin member that takes ToFirmware's
            // Topaz-style branch reaches the fallback return.
            return family == ProductFamily.PenguinFlagship ||
                family == ProductFamily.PenguinHighEnd ||
                family == ProductFamily.PenguinMidLevel ||
                family == ProductFamily.PenguinLowEnd ||
                family == ProductFamily.PenguinEntryLevel;
        }
        public static bool IsPantherProductFamily(this ProductFamily family)
        {
            // Panther is half of IsParisOrNewerWired and, being in neither band check, counts as
            // wired.
            return family == ProductFamily.PantherFlagship ||
                family == ProductFamily.PantherHighEnd ||
                family == ProductFamily.PantherMidLevel ||
                family == ProductFamily.PantherLowEnd ||
                family == ProductFamily.PantherEntryLevel;
        }

        public static bool IsPythonProductFamily(this ProductFamily family)
        {
            // Python is Faraday, near-field magnetic induction and Healthable. The band chain
            // reaches it directly through IsParisOrNewer2_4GHz.
            return family == ProductFamily.PythonFlagship ||
                family == ProductFamily.PythonHighEnd ||
                family == ProductFamily.PythonMidLevel ||
                family == ProductFamily.PythonLowEnd ||
                family == ProductFamily.PythonEntryLevel;
        }


        /// <summary>
        /// Ghirardelli is a Raccoon member here, so it inherits every Raccoon-based check: Faraday
        /// firmware, 2.4 GHz, near-field magnetic induction and Rome-or-newer.
        /// </summary>
        public static bool IsRaccoonProductFamily(this ProductFamily family)
        {
            return family == ProductFamily.RaccoonFlagship ||
                family == ProductFamily.RaccoonHighEnd ||
                family == ProductFamily.RaccoonMidLevel ||
                family == ProductFamily.RaccoonLowEnd ||
                family == ProductFamily.RaccoonEntryLevel ||
                family == ProductFamily.Ghirardelli;
        }

        /// <summary>
        /// Raccoon Plus is Faraday and Healthable. It does not include the extra single value held
        /// by the base Raccoon set.
        /// </summary>
        public static bool IsRaccoonPlusProductFamily(this ProductFamily family)
        {
            return family == ProductFamily.RaccoonPlusFlagship ||
                family == ProductFamily.RaccoonPlusHighEnd ||
                family == ProductFamily.RaccoonPlusMidLevel ||
                family == ProductFamily.RaccoonPlusLowEnd ||
                family == ProductFamily.RaccoonPlusEntryLevel;
        }

        public static bool IsRobinProductFamily(this ProductFamily family)
        {
            // The base Robin set is Hopper through IsRobinOrRobinPlusProductFamily and is not
            // Healthable.
            return family == ProductFamily.RobinFlagship ||
                family == ProductFamily.RobinHighEnd ||
                family == ProductFamily.RobinMidLevel ||
                family == ProductFamily.RobinLowEnd ||
                family == ProductFamily.RobinEntryLevel;
        }

        public static bool IsRobinPlusProductFamily(this ProductFamily family)
        {
            // Robin Plus is Hopper and Healthable.
            return family == ProductFamily.RobinPlusFlagship ||
                    family == ProductFamily.RobinPlusHighEnd ||
                    family == ProductFamily.RobinPlusMidLevel ||
                    family == ProductFamily.RobinPlusLowEnd ||
                    family == ProductFamily.RobinPlusEntryLevel;
        }

        public static bool IsRhinoProductFamily(this ProductFamily family)
        {
            // The base Rhino set is Faraday and rechargeable through the OrPlus helper, but not
            // Healthable.
            return family == ProductFamily.RhinoFlagship ||
                family == ProductFamily.RhinoHighEnd ||
                family == ProductFamily.RhinoMidLevel ||
                family == ProductFamily.RhinoLowEnd ||
                family == ProductFamily.RhinoEntryLevel;
        }

        public static bool IsRhinoPlusProductFamily(this ProductFamily family)
        {
            // Rhino Plus is also health-sensor capable and Healthable.
            return family == ProductFamily.RhinoPlusFlagship ||
                family == ProductFamily.RhinoPlusHighEnd ||
                family == ProductFamily.RhinoPlusMidLevel ||
                family == ProductFamily.RhinoPlusLowEnd ||
                family == ProductFamily.RhinoPlusEntryLevel;
        }

        public static bool IsRabbitProductFamily(this ProductFamily family)
        {
            // The base Rabbit set is Hopper and rechargeable through
            // IsRabbitOrRabbitPlusProductFamily.
            return family == ProductFamily.RabbitFlagship ||
                family == ProductFamily.RabbitHighEnd ||
                family == ProductFamily.RabbitMidLevel ||
                family == ProductFamily.RabbitLowEnd ||
                family == ProductFamily.RabbitEntryLevel;
        }

        public static bool IsRabbitPlusProductFamily(this ProductFamily family)
        {
            // Rabbit Plus is Hopper, rechargeable and Healthable.
            return family == ProductFamily.RabbitPlusFlagship ||
                family == ProductFamily.RabbitPlusHighEnd ||
                family == ProductFamily.RabbitPlusMidLevel ||
                family == ProductFamily.RabbitPlusLowEnd ||
                family == ProductFamily.RabbitPlusEntryLevel;
        }

        public static bool IsQueenLiteProductFamily(this ProductFamily family)
        {
            // Queen Lite is Faraday and near-field magnetic induction. IsSameAnimalNameAs tests it
            // before the base Queen set.
            return family == ProductFamily.QueenLiteFlagship ||
                family == ProductFamily.QueenLiteHighEnd ||
                family == ProductFamily.QueenLiteMidLevel ||
                family == ProductFamily.QueenLiteLowEnd ||
                family == ProductFamily.QueenLiteEntryLevel;
        }

        public static bool IsShrimpPlusProductFamily(this ProductFamily family)
        {
            // Shrimp Plus is Hopper and Healthable. No base Shrimp set is tested anywhere in this
            // class.
            return family == ProductFamily.ShrimpPlusFlagship ||
                family == ProductFamily.ShrimpPlusHighEnd ||
                family == ProductFamily.ShrimpPlusMidLevel ||
                family == ProductFamily.ShrimpPlusLowEnd ||
                family == ProductFamily.ShrimpPlusEntryLevel;
        }

        public static bool IsSharkPlusProductFamily(this ProductFamily family)
        {
            // Shark Plus is Faraday, rechargeable, Healthable and health-sensor capable.
            return family == ProductFamily.SharkPlusFlagship ||
                family == ProductFamily.SharkPlusHighEnd ||
                family == ProductFamily.SharkPlusMidLevel ||
                family == ProductFamily.SharkPlusLowEnd ||
                family == ProductFamily.SharkPlusEntryLevel;
        }

        public static bool IsSquirrelPlusProductFamily(this ProductFamily family)
        {
            // Squirrel Plus is Faraday and Healthable, but not rechargeable.
            return family == ProductFamily.SquirrelPlusFlagship ||
                family == ProductFamily.SquirrelPlusHighEnd ||
                family == ProductFamily.SquirrelPlusMidLevel ||
                family == ProductFamily.SquirrelPlusLowEnd ||
                family == ProductFamily.SquirrelPlusEntryLevel;
        }

        public static bool IsSlothPlusProductFamily(this ProductFamily family)
        {
            // Sloth Plus is Hopper, rechargeable and Healthable.
            return family == ProductFamily.SlothPlusFlagship ||
                family == ProductFamily.SlothPlusHighEnd ||
                family == ProductFamily.SlothPlusMidLevel ||
                family == ProductFamily.SlothPlusLowEnd ||
                family == ProductFamily.SlothPlusEntryLevel;
        }

        public static bool IsQuailLiteProductFamily(this ProductFamily family)
        {
            // Quail Lite is Hopper. IsSameAnimalNameAs tests it before the base Quail set.
            return family == ProductFamily.QuailLiteFlagship ||
                family == ProductFamily.QuailLiteHighEnd ||
                family == ProductFamily.QuailLiteMidLevel ||
                family == ProductFamily.QuailLiteLowEnd ||
                family == ProductFamily.QuailLiteEntryLevel;
        }

        public static bool IsQuokkaLiteProductFamily(this ProductFamily family)
        {
            // Quokka Lite is Faraday. It is neither rechargeable nor Healthable.
            return family == ProductFamily.QuokkaLiteFlagship ||
                family == ProductFamily.QuokkaLiteHighEnd ||
                family == ProductFamily.QuokkaLiteMidLevel ||
                family == ProductFamily.QuokkaLiteLowEnd ||
                family == ProductFamily.QuokkaLiteEntryLevel;
        }

        public static bool IsLivioLiteProductFamily(this ProductFamily family)
        {
            // Union of the three Lite sets; no other method in this class calls it. Worked
            // example: QuailLiteEntryLevel returns true, and QuailPlusEntryLevel returns false.
            return family.IsQuailLiteProductFamily() || family.IsQuokkaLiteProductFamily() || family.IsQueenLiteProductFamily();
        }
        public static bool IsToadPlusProductFamily(this ProductFamily family)
        {
            // Toad Plus is Hopper and Healthable but not rechargeable.
            return family == ProductFamily.ToadPlusFlagship ||
                family == ProductFamily.ToadPlusHighEnd ||
                family == ProductFamily.ToadPlusMidLevel ||
                family == ProductFamily.ToadPlusLowEnd ||
                family == ProductFamily.ToadPlusEntryLevel;
        }

        public static bool IsTigerPlusProductFamily(this ProductFamily family)
        {
            // Tiger Plus is Faraday, rechargeable, Healthable and health-sensor capable.
            return family == ProductFamily.TigerPlusFlagship ||
                family == ProductFamily.TigerPlusHighEnd ||
                family == ProductFamily.TigerPlusMidLevel ||
                family == ProductFamily.TigerPlusLowEnd ||
                family == ProductFamily.TigerPlusEntryLevel;
        }

        public static bool IsTurtlePlusProductFamily(this ProductFamily family)
        {
            // Turtle Plus is Faraday and Healthable but not rechargeable.
            return family == ProductFamily.TurtlePlusFlagship ||
                family == ProductFamily.TurtlePlusHighEnd ||
                family == ProductFamily.TurtlePlusMidLevel ||
                family == ProductFamily.TurtlePlusLowEnd ||
                family == ProductFamily.TurtlePlusEntryLevel;
        }

        public static bool IsTurkeyPlusProductFamily(this ProductFamily family)
        {
            // Turkey Plus is Hopper, rechargeable and Healthable.
            return family == ProductFamily.TurkeyPlusFlagship ||
                family == ProductFamily.TurkeyPlusHighEnd ||
                family == ProductFamily.TurkeyPlusMidLevel ||
                family == ProductFamily.TurkeyPlusLowEnd ||
                family == ProductFamily.TurkeyPlusEntryLevel;
        }

        public static bool IsTapirProductFamily(this ProductFamily family)
        {
            // Tapir is Faraday and has no Plus set. It is neither rechargeable nor Healthable.
            return family == ProductFamily.TapirFlagship ||
                family == ProductFamily.TapirHighEnd ||
                family == ProductFamily.TapirMidLevel ||
                family == ProductFamily.TapirLowEnd ||
                family == ProductFamily.TapirEntryLevel;
        }

        public static bool IsTamarinProductFamily(this ProductFamily family)
        {
            // The base Tamarin set is Faraday. IsHealthable accepts only its Plus half.
            return family == ProductFamily.TamarinFlagship ||
                family == ProductFamily.TamarinHighEnd ||
                family == ProductFamily.TamarinMidLevel ||
                family == ProductFamily.TamarinLowEnd ||
                family == ProductFamily.TamarinEntryLevel;
        }

        public static bool IsTamarinPlusProductFamily(this ProductFamily family)
        {
            // Tamarin Plus is Faraday and Healthable but not rechargeable.
            return family == ProductFamily.TamarinPlusFlagship ||
                family == ProductFamily.TamarinPlusHighEnd ||
                family == ProductFamily.TamarinPlusMidLevel ||
                family == ProductFamily.TamarinPlusLowEnd ||
                family == ProductFamily.TamarinPlusEntryLevel;
        }

        public static bool IsToucanProductFamily(this ProductFamily family)
        {
            // The base Toucan set is Hopper. It is neither Healthable nor rechargeable.
            return family == ProductFamily.ToucanFlagship ||
                family == ProductFamily.ToucanHighEnd ||
                family == ProductFamily.ToucanMidLevel ||
                family == ProductFamily.ToucanLowEnd ||
                family == ProductFamily.ToucanEntryLevel;
        }

        public static bool IsToucanPlusProductFamily(this ProductFamily family)
        {
            // Toucan Plus is Hopper and Healthable.
            return family == ProductFamily.ToucanPlusFlagship ||
                family == ProductFamily.ToucanPlusHighEnd ||
                family == ProductFamily.ToucanPlusMidLevel ||
                family == ProductFamily.ToucanPlusLowEnd ||
                family == ProductFamily.ToucanPlusEntryLevel;
        }

        public static bool IsTakinProductFamily(this ProductFamily family)
        {
            // The base Takin set is Faraday and rechargeable but not Healthable.
            return family == ProductFamily.TakinFlagship ||
                family == ProductFamily.TakinHighEnd ||
                family == ProductFamily.TakinMidLevel ||
                family == ProductFamily.TakinLowEnd ||
                family == ProductFamily.TakinEntryLevel;
        }

        public static bool IsTakinPlusProductFamily(this ProductFamily family)
        {
            // Takin Plus is Faraday, rechargeable, Healthable and health-sensor capable.
            return family == ProductFamily.TakinPlusFlagship ||
                family == ProductFamily.TakinPlusHighEnd ||
                family == ProductFamily.TakinPlusMidLevel ||
                family == ProductFamily.TakinPlusLowEnd ||
                family == ProductFamily.TakinPlusEntryLevel;
        }

        public static bool IsTortoiseProductFamily(this ProductFamily family)
        {
            // The base Tortoise set is Hopper and rechargeable but not Healthable.
            return family == ProductFamily.TortoiseFlagship ||
                family == ProductFamily.TortoiseHighEnd ||
                family == ProductFamily.TortoiseMidLevel ||
                family == ProductFamily.TortoiseLowEnd ||
                family == ProductFamily.TortoiseEntryLevel;
        }

        public static bool IsTortoisePlusProductFamily(this ProductFamily family)
        {
            // Tortoise Plus is Hopper, rechargeable and Healthable.
            return family == ProductFamily.TortoisePlusFlagship ||
                family == ProductFamily.TortoisePlusHighEnd ||
                family == ProductFamily.TortoisePlusMidLevel ||
                family == ProductFamily.TortoisePlusLowEnd ||
                family == ProductFamily.TortoisePlusEntryLevel;
        }

        /// <summary>
        /// UnauSoundGearFlagship is a sixth member beside the five tiers. It is tiered Flagship and
        /// counted as 16-channel.
        /// </summary>
        public static bool IsUnauProductFamily(this ProductFamily family)
        {
            // Unau is wired through IsParisOrNewerWired. Worked example: IsSameAnimalNameAs
            // returns true for UnauFlagship against UnauEntryLevel, and the sixth value matches
            // any Unau member the same way.
            return family == ProductFamily.UnauFlagship ||
                family == ProductFamily.UnauHighEnd ||
                family == ProductFamily.UnauMidLevel ||
                family == ProductFamily.UnauLowEnd ||
                family == ProductFamily.UnauEntryLevel ||
                family == ProductFamily.UnauSoundGearFlagship;
        }

        public static bool IsUnicornProductFamily(this ProductFamily family)
        {
            // Unicorn is Faraday, rechargeable and Healthable.
            return family == ProductFamily.UnicornFlagship ||
                family == ProductFamily.UnicornHighEnd ||
                family == ProductFamily.UnicornMidLevel ||
                family == ProductFamily.UnicornLowEnd ||
                family == ProductFamily.UnicornEntryLevel;
        }

        public static bool IsUrchinProductFamily(this ProductFamily family)
        {
            // Urchin is Hopper, rechargeable and Healthable.
            return family == ProductFamily.UrchinFlagship ||
                family == ProductFamily.UrchinHighEnd ||
                family == ProductFamily.UrchinMidLevel ||
                family == ProductFamily.UrchinLowEnd ||
                family == ProductFamily.UrchinEntryLevel;
        }

        public static bool IsUrialProductFamily(this ProductFamily family)
        {
            // Urial is Faraday and Healthable but not rechargeable.
            return family == ProductFamily.UrialFlagship ||
                family == ProductFamily.UrialHighEnd ||
                family == ProductFamily.UrialMidLevel ||
                family == ProductFamily.UrialLowEnd ||
                family == ProductFamily.UrialEntryLevel;
        }

        public static bool IsUmbrellabirdProductFamily(this ProductFamily family)
        {
            // Umbrellabird is Hopper and Healthable but not rechargeable.
            return family == ProductFamily.UmbrellabirdFlagship ||
                family == ProductFamily.UmbrellabirdHighEnd ||
                family == ProductFamily.UmbrellabirdMidLevel ||
                family == ProductFamily.UmbrellabirdLowEnd ||
                family == ProductFamily.UmbrellabirdEntryLevel;
        }

        /// <summary>
        /// Walleye has only a low-end member, so it appears only in the low-end tier and 6-channel
        /// lists.
        /// </summary>
        public static bool IsWalleyeProductFamily(this ProductFamily family)
        {
            // Walleye is Faraday, rechargeable and Healthable, and it is the last set in
            // IsUticaOrNewer2_4GHz.
            return family == ProductFamily.WalleyeLowEnd;
        }

        /// <summary>
        /// 16-channel test. It matches the flagship members of the Topaz-based and later families
        /// plus Ghirardelli and PelvitixMedBone. Legacy flagship families tiered in Tier, such as
        /// Destiny or Humpback, are not in this list, so they return false here.
        /// </summary>
        public static bool IsTopazBased16Instrument(this ProductFamily family)
        {
            // Every case here is also in Tier's Flagship group. Tier adds legacy values,
            // HumpbackFlagship and one value that no other method lists. Walleye and Leech have no
            // flagship member and do not appear here.
            switch(family)
            {
                case ProductFamily.UnauFlagship:
                case ProductFamily.UnicornFlagship:
                case ProductFamily.UrchinFlagship:
                case ProductFamily.UrialFlagship:
                case ProductFamily.UmbrellabirdFlagship:
                // The PelvitixMedBone value, whose name carries no tier word. Tier also ranks it
                // Flagship.
                case ProductFamily.MedtronicMedBone:
                case ProductFamily.NightHawkFlagship:
                case ProductFamily.NewtFlagship:
                case ProductFamily.NarwhalFlagship:
                case ProductFamily.TapirFlagship:
                case ProductFamily.UnauSoundGearFlagship:
                case ProductFamily.PythonFlagship:
                case ProductFamily.QueenFlagship:
                case ProductFamily.QueenPlusFlagship:
                case ProductFamily.RabbitFlagship:
                case ProductFamily.QuailFlagship:
                case ProductFamily.QuailPlusFlagship:
                case ProductFamily.Topaz16Instrument:
                case ProductFamily.Topaz16PDIInstrument:
                case ProductFamily.MaxumFlagshipInstrument:
                case ProductFamily.IbexFlagshipInstrument:
                case ProductFamily.Opal16Instrument:
                case ProductFamily.Opal16PDIInstrument:
                case ProductFamily.LynxFlagship:
                case ProductFamily.LemurFlagship:
                case ProductFamily.Topaz16NXInstrument:
                case ProductFamily.Topaz16NXPDIInstrument:
                case ProductFamily.GeckoFlagshipPDIInstrument:
                case ProductFamily.HydraFlagshipPDIInstrument:
                case ProductFamily.OtterFlagship:
                case ProductFamily.ImpalaFlagshipInstrument:
                case ProductFamily.OpalTwo16Instrument:
                case ProductFamily.OpalTwo16PDIInstrument:
                case ProductFamily.LionFlagship:
                case ProductFamily.TopazFour16Instrument:
                case ProductFamily.TopazFour16PDIInstrument:
                case ProductFamily.IbexMandarinFlagshipInstrument:
                case ProductFamily.InchwormFlagshipInstrument:
                case ProductFamily.TopazFourMandarin16Instrument:
                case ProductFamily.TopazFourMandarin16PDIInstrument:
                case ProductFamily.TopazThree16Instrument:
                case ProductFamily.TopazThree16PDIInstrument:
                case ProductFamily.PigFlagship:
                case ProductFamily.IndriFlagshipInstrument:
                case ProductFamily.PandaFlagship:
                case ProductFamily.JaguarFlagship:
                case ProductFamily.GorillaFlagshipPDIInstrument:
                case ProductFamily.KuduFlagship:
                case ProductFamily.KoalaFlagship:
                case ProductFamily.PenguinFlagship:
                case ProductFamily.PantherFlagship:
                case ProductFamily.RobinFlagship:
                case ProductFamily.QuokkaFlagship:
                case ProductFamily.QuokkaPlusFlagship:
                case ProductFamily.RaccoonFlagship:
                case ProductFamily.RaccoonPlusFlagship:
                case ProductFamily.RabbitPlusFlagship:
                case ProductFamily.RobinPlusFlagship:
                case ProductFamily.RhinoFlagship:
                case ProductFamily.RhinoPlusFlagship:
                case ProductFamily.ShrimpPlusFlagship:
                case ProductFamily.SharkPlusFlagship:
                case ProductFamily.SquirrelPlusFlagship:
                case ProductFamily.SlothPlusFlagship:
                // The three Lite flagships are listed here and tiered Flagship in Tier.
                case ProductFamily.QueenLiteFlagship:
                case ProductFamily.QuailLiteFlagship:
                case ProductFamily.QuokkaLiteFlagship:
                case ProductFamily.ToadPlusFlagship:
                case ProductFamily.TigerPlusFlagship:
                case ProductFamily.TurtlePlusFlagship:
                case ProductFamily.TurkeyPlusFlagship:
                case ProductFamily.TamarinFlagship:
                case ProductFamily.TamarinPlusFlagship:
                case ProductFamily.ToucanFlagship:
                case ProductFamily.ToucanPlusFlagship:
                case ProductFamily.TakinFlagship:
                case ProductFamily.TakinPlusFlagship:
                case ProductFamily.TortoiseFlagship:
                case ProductFamily.TortoisePlusFlagship:
                case ProductFamily.Ghirardelli:
                return true;
                default:    
                return false;
            }
        }

        /// <summary>
        /// 12-channel test, made of the high-end members. Lite high-end members and the legacy
        /// Catena values are not listed, so they return false.
        /// </summary>
        public static bool IsTopazBased12Instrument(this ProductFamily family)
        {
            // Every case is also in Tier's High group. That group is larger: it adds two legacy
            // values, HumpbackHighEnd and the three Lite high-end members. Worked example:
            // QuokkaLiteHighEnd gets High from Tier but false here, so
            // IsTopazBased12NXInstrumentOrNewer12 is false for it too.
            switch (family)
            {
                case ProductFamily.UnauHighEnd:
                case ProductFamily.UnicornHighEnd:
                case ProductFamily.UrchinHighEnd:
                case ProductFamily.UrialHighEnd:
                case ProductFamily.UmbrellabirdHighEnd:
                case ProductFamily.NightHawkHighEnd:
                case ProductFamily.NewtHighEnd:
                case ProductFamily.NarwhalHighEnd:
                case ProductFamily.TapirHighEnd:
                case ProductFamily.PythonHighEnd:
                case ProductFamily.QueenHighEnd:
                case ProductFamily.QueenPlusHighEnd:
                case ProductFamily.RabbitHighEnd:
                case ProductFamily.QuailHighEnd:
                case ProductFamily.QuailPlusHighEnd:
                case ProductFamily.Topaz12Instrument:
                case ProductFamily.Topaz12PDIInstrument:
                // LeechHighEnd is the single Leech value, so Leech appears in no other channel
                // list.
                case ProductFamily.LeechHighEnd:
                case ProductFamily.IbexHighEndInstrument:
                case ProductFamily.Opal12Instrument:
                case ProductFamily.Opal12PDIInstrument:
                case ProductFamily.LynxHighEnd:
                case ProductFamily.LemurHighEnd:
                case ProductFamily.Topaz12NXInstrument:
                case ProductFamily.Topaz12NXPDIInstrument:
                case ProductFamily.GeckoHighEndPDIInstrument:
                case ProductFamily.HydraHighEndPDIInstrument:
                case ProductFamily.OtterHighEnd:
                case ProductFamily.ImpalaHighEndInstrument:
                case ProductFamily.OpalTwo12Instrument:
                case ProductFamily.OpalTwo12PDIInstrument:
                case ProductFamily.LionHighEnd:
                case ProductFamily.TopazFour12Instrument:
                case ProductFamily.TopazFour12PDIInstrument:
                case ProductFamily.IbexMandarinHighEndInstrument:
                case ProductFamily.InchwormHighEndInstrument:
                case ProductFamily.TopazFourMandarin12Instrument:
                case ProductFamily.TopazFourMandarin12PDIInstrument:
                case ProductFamily.TopazThree12Instrument:
                case ProductFamily.TopazThree12PDIInstrument:
                case ProductFamily.PigHighEnd:
                case ProductFamily.IndriHighEndInstrument:
                case ProductFamily.PandaHighEnd:
                case ProductFamily.JaguarHighEnd:
                case ProductFamily.GorillaHighEndPDIInstrument:
                case ProductFamily.KuduHighEnd:
                case ProductFamily.KoalaHighEnd:
                case ProductFamily.PenguinHighEnd:
                case ProductFamily.PantherHighEnd:
                case ProductFamily.RobinHighEnd:
                case ProductFamily.QuokkaHighEnd:
                case ProductFamily.QuokkaPlusHighEnd:
                case ProductFamily.RaccoonHighEnd:
                case ProductFamily.RaccoonPlusHighEnd:
                case ProductFamily.RabbitPlusHighEnd:
                case ProductFamily.RobinPlusHighEnd:
                case ProductFamily.RhinoHighEnd:
                case ProductFamily.RhinoPlusHighEnd:
                case ProductFamily.ShrimpPlusHighEnd:
                case ProductFamily.SharkPlusHighEnd:
                case ProductFamily.SquirrelPlusHighEnd:
                case ProductFamily.SlothPlusHighEnd:
                case ProductFamily.ToadPlusHighEnd:
                case ProductFamily.TigerPlusHighEnd:
                case ProductFamily.TurtlePlusHighEnd:
                case ProductFamily.TurkeyPlusHighEnd:
                case ProductFamily.TamarinHighEnd:
                case ProductFamily.TamarinPlusHighEnd:
                case ProductFamily.ToucanHighEnd:
                case ProductFamily.ToucanPlusHighEnd:
                case ProductFamily.TakinHighEnd:
                case ProductFamily.TakinPlusHighEnd:
                case ProductFamily.TortoiseHighEnd:
                case ProductFamily.TortoisePlusHighEnd:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 8-channel test, made of the mid-level members. Lite mid-level members are not listed, so
        /// they return false.
        /// </summary>
        public static bool IsTopazBased8Instrument(this ProductFamily family)
        {
            // Every case is also in Tier's Mid group, which adds legacy values, HumpbackMidLevel
            // and the three Lite mid-level members. Worked example: QuailLiteMidLevel is Mid in
            // Tier but false here.
            switch (family)
            {
                case ProductFamily.UnauMidLevel:
                case ProductFamily.UnicornMidLevel:
                case ProductFamily.UrchinMidLevel:
                case ProductFamily.UrialMidLevel:
                case ProductFamily.UmbrellabirdMidLevel:
                case ProductFamily.NightHawkMidLevel:
                case ProductFamily.NewtMidLevel:
                case ProductFamily.NarwhalMidLevel:
                case ProductFamily.TapirMidLevel:
                case ProductFamily.PythonMidLevel:
                case ProductFamily.QueenMidLevel:
                case ProductFamily.QueenPlusMidLevel:
                case ProductFamily.RabbitMidLevel:
                case ProductFamily.QuailMidLevel:
                case ProductFamily.QuailPlusMidLevel:
                case ProductFamily.Topaz8Instrument:
                case ProductFamily.Topaz8PDIInstrument:
                case ProductFamily.IbexMidLevelInstrument:
                case ProductFamily.Opal8Instrument:
                case ProductFamily.Opal8PDIInstrument:
                case ProductFamily.LynxMidLevel:
                case ProductFamily.LemurMidLevel:
                case ProductFamily.Topaz8NXInstrument:
                case ProductFamily.Topaz8NXPDIInstrument:
                case ProductFamily.GeckoMidLevelPDIInstrument:
                case ProductFamily.HydraMidLevelPDIInstrument:
                case ProductFamily.OtterMidLevel:
                case ProductFamily.ImpalaMidLevelInstrument:
                case ProductFamily.OpalTwo8Instrument:
                case ProductFamily.OpalTwo8PDIInstrument:
                case ProductFamily.LionMidLevel:
                case ProductFamily.TopazFour8Instrument:
                case ProductFamily.TopazFour8PDIInstrument:
                case ProductFamily.IbexMandarinMidLevelInstrument:
                case ProductFamily.InchwormMidLevelInstrument:
                case ProductFamily.TopazFourMandarin8Instrument:
                case ProductFamily.TopazFourMandarin8PDIInstrument:
                case ProductFamily.TopazThree8Instrument:
                case ProductFamily.TopazThree8PDIInstrument:
                case ProductFamily.PigMidLevel:
                case ProductFamily.IndriMidLevelInstrument:
                case ProductFamily.PandaMidLevel:
                case ProductFamily.JaguarMidLevel:
                case ProductFamily.GorillaMidLevelPDIInstrument:
                case ProductFamily.KuduMidLevel:
                case ProductFamily.KoalaMidLevel:
                case ProductFamily.PenguinMidLevel:
                case ProductFamily.PantherMidLevel:
                case ProductFamily.RobinMidLevel:
                case ProductFamily.QuokkaMidLevel:
                case ProductFamily.QuokkaPlusMidLevel:
                case ProductFamily.RaccoonMidLevel:
                case ProductFamily.RaccoonPlusMidLevel:
                case ProductFamily.RabbitPlusMidLevel:
                case ProductFamily.RobinPlusMidLevel:
                case ProductFamily.RhinoMidLevel:
                case ProductFamily.RhinoPlusMidLevel:
                case ProductFamily.ShrimpPlusMidLevel:
                case ProductFamily.SharkPlusMidLevel:
                case ProductFamily.SquirrelPlusMidLevel:
                case ProductFamily.SlothPlusMidLevel:
                case ProductFamily.ToadPlusMidLevel:
                case ProductFamily.TigerPlusMidLevel:
                case ProductFamily.TurtlePlusMidLevel:
                case ProductFamily.TurkeyPlusMidLevel:
                case ProductFamily.TamarinMidLevel:
                case ProductFamily.TamarinPlusMidLevel:
                case ProductFamily.ToucanMidLevel:
                case ProductFamily.ToucanPlusMidLevel:
                case ProductFamily.TakinMidLevel:
                case ProductFamily.TakinPlusMidLevel:
                case ProductFamily.TortoiseMidLevel:
                case ProductFamily.TortoisePlusMidLevel:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 6-channel test, made of the low-end members. WalleyeLowEnd is included, and it is the
        /// only Walleye member.
        /// </summary>
        public static bool IsTopazBased6Instrument(this ProductFamily family)
        {
            // Every case is also in Tier's Low group, which adds legacy values and HumpbackLowEnd.
            // Hydra, Leech and Topaz Two have no member here. Unlike the 12 and 8 lists, this list
            // includes the three Lite low-end members.
            switch (family)
            {
                case ProductFamily.UnauLowEnd:
                case ProductFamily.UnicornLowEnd:
                case ProductFamily.UrchinLowEnd:
                case ProductFamily.UrialLowEnd:
                case ProductFamily.UmbrellabirdLowEnd:
                case ProductFamily.WalleyeLowEnd:
                case ProductFamily.NightHawkLowEnd:
                case ProductFamily.NewtLowEnd:
                case ProductFamily.NarwhalLowEnd:
                case ProductFamily.TapirLowEnd:
                case ProductFamily.PythonLowEnd:
                case ProductFamily.QueenLowEnd:
                case ProductFamily.QueenPlusLowEnd:
                case ProductFamily.RabbitLowEnd:
                case ProductFamily.QuailLowEnd:
                case ProductFamily.QuailPlusLowEnd:
                case ProductFamily.Topaz6Instrument:
                case ProductFamily.Topaz6PDIInstrument:
                case ProductFamily.IbexLowEndInstrument:
                case ProductFamily.Opal6Instrument:
                case ProductFamily.Opal6PDIInstrument:
                case ProductFamily.LynxLowEnd:
                case ProductFamily.LemurLowEnd:
                case ProductFamily.GeckoLowEndPDIInstrument:
                case ProductFamily.OtterLowEnd:
                case ProductFamily.ImpalaLowEndInstrument:
                case ProductFamily.OpalTwo6Instrument:
                case ProductFamily.OpalTwo6PDIInstrument:
                case ProductFamily.LionLowEnd:
                case ProductFamily.TopazFour6Instrument:
                case ProductFamily.TopazFour6PDIInstrument:
                case ProductFamily.IbexMandarinLowEndInstrument:
                case ProductFamily.InchwormLowEndInstrument:
                case ProductFamily.TopazFourMandarin6Instrument:
                case ProductFamily.TopazFourMandarin6PDIInstrument:
                case ProductFamily.TopazThree6Instrument:
                case ProductFamily.TopazThree6PDIInstrument:
                case ProductFamily.PigLowEnd:
                case ProductFamily.IndriLowEndInstrument:
                case ProductFamily.PandaLowEnd:
                case ProductFamily.JaguarLowEnd:
                case ProductFamily.GorillaLowEndPDIInstrument:
                case ProductFamily.KuduLowEnd:
                case ProductFamily.KoalaLowEnd:
                case ProductFamily.PenguinLowEnd:
                case ProductFamily.PantherLowEnd:
                case ProductFamily.RobinLowEnd:
                case ProductFamily.QuokkaLowEnd:
                case ProductFamily.QuokkaPlusLowEnd:
                case ProductFamily.RaccoonLowEnd:
                case ProductFamily.RaccoonPlusLowEnd:
                case ProductFamily.RabbitPlusLowEnd:
                case ProductFamily.RobinPlusLowEnd:
                case ProductFamily.RhinoLowEnd:
                case ProductFamily.RhinoPlusLowEnd:
                case ProductFamily.ShrimpPlusLowEnd:
                case ProductFamily.SharkPlusLowEnd:
                case ProductFamily.SquirrelPlusLowEnd:
                case ProductFamily.SlothPlusLowEnd:
                // Lite low-end members are listed here, as in the 16 and 4 lists.
                case ProductFamily.QueenLiteLowEnd:
                case ProductFamily.QuailLiteLowEnd:
                case ProductFamily.QuokkaLiteLowEnd:
                case ProductFamily.ToadPlusLowEnd:
                case ProductFamily.TigerPlusLowEnd:
                case ProductFamily.TurtlePlusLowEnd:
                case ProductFamily.TurkeyPlusLowEnd:
                case ProductFamily.TamarinLowEnd:
                case ProductFamily.TamarinPlusLowEnd:
                case ProductFamily.ToucanLowEnd:
                case ProductFamily.ToucanPlusLowEnd:
                case ProductFamily.TakinLowEnd:
                case ProductFamily.TakinPlusLowEnd:
                case ProductFamily.TortoiseLowEnd:
                case ProductFamily.TortoisePlusLowEnd:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 4-channel test, made of the entry-level members plus TopazFour4EcoPDIInstrument.
        /// </summary>
        public static bool IsTopazBased4Instrument(this ProductFamily family)
        {
            // Every case except TopazFour4EcoPDIInstrument is also in Tier's EntryLevel group,
            // where Tier adds legacy values and HumpbackEntryLevel. Hydra, Leech, Walleye and
            // Topaz Two have no member here.
            switch (family)
            {
                case ProductFamily.UnauEntryLevel:
                case ProductFamily.UnicornEntryLevel:
                case ProductFamily.UrchinEntryLevel:
                case ProductFamily.UrialEntryLevel:
                case ProductFamily.UmbrellabirdEntryLevel:
                case ProductFamily.NightHawkEntryLevel:
                case ProductFamily.NewtEntryLevel:
                case ProductFamily.NarwhalEntryLevel:
                case ProductFamily.TapirEntryLevel:
                case ProductFamily.PythonEntryLevel:
                case ProductFamily.QueenEntryLevel:
                case ProductFamily.QueenPlusEntryLevel:
                case ProductFamily.RabbitEntryLevel:
                case ProductFamily.QuailEntryLevel:
                case ProductFamily.QuailPlusEntryLevel:
                case ProductFamily.Topaz4Instrument:
                case ProductFamily.Topaz4PDIInstrument:
                case ProductFamily.IbexEntryLevelInstrument:
                case ProductFamily.Opal4Instrument:
                case ProductFamily.Opal4PDIInstrument:
                case ProductFamily.LynxEntryLevel:
                case ProductFamily.LemurEntryLevel:
                case ProductFamily.GeckoEntryLevelPDIInstrument:
                case ProductFamily.OtterEntryLevel:
                case ProductFamily.ImpalaEntryLevelInstrument:
                case ProductFamily.OpalTwo4Instrument:
                case ProductFamily.OpalTwo4PDIInstrument:
                case ProductFamily.LionEntryLevel:
                case ProductFamily.TopazFour4EcoPDIInstrument:
                case ProductFamily.TopazFour4Instrument:
                case ProductFamily.TopazFour4PDIInstrument:
                case ProductFamily.IbexMandarinEntryLevelInstrument:
                case ProductFamily.InchwormEntryLevelInstrument:
                case ProductFamily.TopazFourMandarin4Instrument:
                case ProductFamily.TopazFourMandarin4PDIInstrument:
                case ProductFamily.TopazThree4Instrument:
                case ProductFamily.TopazThree4PDIInstrument:
                case ProductFamily.PigEntryLevel:
                case ProductFamily.IndriEntryLevelInstrument:
                case ProductFamily.PandaEntryLevel:
                case ProductFamily.JaguarEntryLevel:
                case ProductFamily.GorillaEntryLevelPDIInstrument:
                case ProductFamily.KuduEntryLevel:
                case ProductFamily.KoalaEntryLevel:
                case ProductFamily.PenguinEntryLevel:
                case ProductFamily.PantherEntryLevel:
                case ProductFamily.RobinEntryLevel:
                case ProductFamily.QuokkaEntryLevel:
                case ProductFamily.QuokkaPlusEntryLevel:
                case ProductFamily.RaccoonEntryLevel:
                case ProductFamily.RaccoonPlusEntryLevel:
                case ProductFamily.RabbitPlusEntryLevel:
                case ProductFamily.RobinPlusEntryLevel:
                case ProductFamily.RhinoEntryLevel:
                case ProductFamily.RhinoPlusEntryLevel:
                case ProductFamily.ShrimpPlusEntryLevel:
                case ProductFamily.SharkPlusEntryLevel:
                case ProductFamily.SquirrelPlusEntryLevel:
                case ProductFamily.SlothPlusEntryLevel:
                case ProductFamily.QueenLiteEntryLevel:
                case ProductFamily.QuailLiteEntryLevel:
                case ProductFamily.QuokkaLiteEntryLevel:
                case ProductFamily.ToadPlusEntryLevel:
                case ProductFamily.TigerPlusEntryLevel:
                case ProductFamily.TurtlePlusEntryLevel:
                case ProductFamily.TurkeyPlusEntryLevel:
                case ProductFamily.TamarinEntryLevel:
                case ProductFamily.TamarinPlusEntryLevel:
                case ProductFamily.ToucanEntryLevel:
                case ProductFamily.ToucanPlusEntryLevel:
                case ProductFamily.TakinEntryLevel:
                case ProductFamily.TakinPlusEntryLevel:
                case ProductFamily.TortoiseEntryLevel:
                case ProductFamily.TortoisePlusEntryLevel:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Channel count 16 from any family except the first Topaz set. For example,
        /// Topaz16Instrument gives false, Topaz16NXInstrument gives true and PigFlagship gives
        /// true.
        /// </summary>
        public static bool IsTopazBased16NXInstrumentOrNewer16(this ProductFamily family)
        {
            return family.IsTopazBased16Instrument() && !family.IsTopazOneProductFamily();
        }

        /// <summary>
        /// Same rule as the 16 variant, but for 12 channels. Topaz12Instrument is the excluded
        /// case.
        /// </summary>
        public static bool IsTopazBased12NXInstrumentOrNewer12(this ProductFamily family)
        {
            // Both Topaz12Instrument and Topaz12PDIInstrument are in the Topaz One set and give
            // false. Topaz12NXPDIInstrument and LeechHighEnd give true.
            return family.IsTopazBased12Instrument() && !family.IsTopazOneProductFamily();
        }

        /// <summary>
        /// Same rule for 8 channels. Topaz8Instrument and Topaz8PDIInstrument give false.
        /// </summary>
        public static bool IsTopazBased8NXInstrumentOrNewer8(this ProductFamily family)
        {
            // Worked example: Opal8PDIInstrument passes the 8-channel list and is not Topaz One,
            // so it returns true. A Lite mid-level member fails the first test and returns false.
            return family.IsTopazBased8Instrument() && !family.IsTopazOneProductFamily();
        }

        /// <summary>
        /// Only the 4-channel members of the Topaz One, Three and Four sets, including Mandarin and
        /// Eco. Topaz Two has no 4-channel member in its set.
        /// </summary>
        public static bool IsTopazOnlyBased4Instrument(this ProductFamily family)
        {
            // No other method in this class calls this check. Entry-level members of other
            // families, such as PigEntryLevel, are 4-channel in IsTopazBased4Instrument but false
            // here.
            switch (family)
            {
                case ProductFamily.Topaz4Instrument:
                case ProductFamily.Topaz4PDIInstrument:
                case ProductFamily.TopazFour4EcoPDIInstrument:
                case ProductFamily.TopazFour4Instrument:
                case ProductFamily.TopazFour4PDIInstrument:
                case ProductFamily.TopazFourMandarin4Instrument:
                case ProductFamily.TopazFourMandarin4PDIInstrument:
                case ProductFamily.TopazThree4Instrument:
                case ProductFamily.TopazThree4PDIInstrument:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Every family to be tiered must be listed. The default branch throws rather than
        /// guessing, so a new enum value reaching this method without a case fails at run time. The
        /// cases follow the channel-count lists below, plus legacy families that have no channel
        /// check. For example, Destiny1600Instrument is Flagship and D4EconomyInstrument is Low.
        /// </summary>
        public static ProductTier Tier(this ProductFamily family)
        {
            // Cases are grouped by return value, and order within a group does not matter. A value
            // can sit in only one group, because C# rejects duplicate case labels at compile time.
            switch (family)
            {
                case ProductFamily.UnauFlagship:
                case ProductFamily.UnicornFlagship:
                case ProductFamily.UrchinFlagship:
                case ProductFamily.UrialFlagship:
                case ProductFamily.UmbrellabirdFlagship:
                case ProductFamily.MedtronicMedBone:
                case ProductFamily.NightHawkFlagship:
                case ProductFamily.NewtFlagship:
                case ProductFamily.NarwhalFlagship:
                case ProductFamily.TapirFlagship:
                case ProductFamily.UnauSoundGearFlagship:
                case ProductFamily.PythonFlagship:
                case ProductFamily.QueenFlagship:
                case ProductFamily.QueenPlusFlagship:
                case ProductFamily.RabbitFlagship:
                case ProductFamily.QuailFlagship:
                case ProductFamily.QuailPlusFlagship:
                // These legacy values have no channel-list entry. Their tier comes from this
                // switch alone.
                case ProductFamily.Destiny1600Instrument:
                case ProductFamily.Destiny1600PDIInstrument:
                case ProductFamily.RenoRIC1600PDIInstrument:
                case ProductFamily.Topaz16Instrument:
                case ProductFamily.Topaz16PDIInstrument:
                // This value appears in no other method of this class. Its name contains none of
                // the words IsPDIProductFamily looks for, so it is Flagship here but not PDI.
                case ProductFamily.IndustrialHearingProtection:
                case ProductFamily.MaxumFlagshipInstrument:
                case ProductFamily.IbexFlagshipInstrument:
                case ProductFamily.Opal16Instrument:
                case ProductFamily.Opal16PDIInstrument:
                case ProductFamily.LynxFlagship:
                case ProductFamily.LemurFlagship:
                case ProductFamily.Topaz16NXInstrument:
                case ProductFamily.Topaz16NXPDIInstrument:
                case ProductFamily.GeckoFlagshipPDIInstrument:
                case ProductFamily.HydraFlagshipPDIInstrument:
                case ProductFamily.OtterFlagship:
                case ProductFamily.ImpalaFlagshipInstrument:
                case ProductFamily.OpalTwo16Instrument:
                case ProductFamily.OpalTwo16PDIInstrument:
                case ProductFamily.LionFlagship:
                case ProductFamily.TopazFour16Instrument:
                case ProductFamily.TopazFour16PDIInstrument:
                case ProductFamily.IbexMandarinFlagshipInstrument:
                case ProductFamily.InchwormFlagshipInstrument:
                case ProductFamily.TopazFourMandarin16Instrument:
                case ProductFamily.TopazFourMandarin16PDIInstrument:
                case ProductFamily.TopazThree16Instrument:
                case ProductFamily.TopazThree16PDIInstrument:
                case ProductFamily.PigFlagship:
                case ProductFamily.IndriFlagshipInstrument:
                case ProductFamily.PandaFlagship:
                case ProductFamily.JaguarFlagship:
                case ProductFamily.GorillaFlagshipPDIInstrument:
                case ProductFamily.KuduFlagship:
                case ProductFamily.KoalaFlagship:
                // Humpback appears in each of the Flagship, High, Mid, Low and EntryLevel groups,
                // although no channel list includes it.
                case ProductFamily.HumpbackFlagship:
                case ProductFamily.PenguinFlagship:
                case ProductFamily.PantherFlagship:
                case ProductFamily.RobinFlagship:
                case ProductFamily.QuokkaFlagship:
                case ProductFamily.QuokkaPlusFlagship:
                case ProductFamily.RaccoonFlagship:
                case ProductFamily.RaccoonPlusFlagship:
                case ProductFamily.RabbitPlusFlagship:
                case ProductFamily.RobinPlusFlagship:
                case ProductFamily.RhinoFlagship:
                case ProductFamily.RhinoPlusFlagship:
                case ProductFamily.ShrimpPlusFlagship:
                case ProductFamily.SharkPlusFlagship:
                case ProductFamily.SquirrelPlusFlagship:
                case ProductFamily.SlothPlusFlagship:
                case ProductFamily.QueenLiteFlagship:
                case ProductFamily.QuailLiteFlagship:
                case ProductFamily.QuokkaLiteFlagship:
                case ProductFamily.ToadPlusFlagship:
                case ProductFamily.TigerPlusFlagship:
                case ProductFamily.TurtlePlusFlagship:
                case ProductFamily.TurkeyPlusFlagship:
                case ProductFamily.TamarinFlagship:
                case ProductFamily.TamarinPlusFlagship:
                case ProductFamily.ToucanFlagship:
                case ProductFamily.ToucanPlusFlagship:
                case ProductFamily.TakinFlagship:
                case ProductFamily.TakinPlusFlagship:
                case ProductFamily.TortoiseFlagship:
                case ProductFamily.TortoisePlusFlagship:
                // Ghirardelli takes the flagship tier, in line with its 16-channel and Raccoon
                // membership.
                case ProductFamily.Ghirardelli:
                    return ProductTier.Flagship;
                // The High group holds the 12-channel list plus the legacy pair below,
                // HumpbackHighEnd and the three Lite high-end members.
                case ProductFamily.UnauHighEnd:
                case ProductFamily.UnicornHighEnd:
                case ProductFamily.UrchinHighEnd:
                case ProductFamily.UrialHighEnd:
                case ProductFamily.UmbrellabirdHighEnd:
                case ProductFamily.NightHawkHighEnd:
                case ProductFamily.NewtHighEnd:
                case ProductFamily.NarwhalHighEnd:
                case ProductFamily.TapirHighEnd:
                case ProductFamily.PythonHighEnd:
                case ProductFamily.QueenHighEnd:
                case ProductFamily.QueenPlusHighEnd:
                case ProductFamily.RabbitHighEnd:
                case ProductFamily.QuailHighEnd:
                case ProductFamily.QuailPlusHighEnd:
                // Legacy pair with no channel-list entry.
                case ProductFamily.CatenaInstrument:
                case ProductFamily.CatenaPDIInstrument:
                case ProductFamily.Topaz12Instrument:
                case ProductFamily.Topaz12PDIInstrument:
                // Leech has a single member, and it is tiered High like the 12-channel list.
                case ProductFamily.LeechHighEnd:
                case ProductFamily.IbexHighEndInstrument:
                case ProductFamily.Opal12Instrument:
                case ProductFamily.Opal12PDIInstrument:
                case ProductFamily.LynxHighEnd:
                case ProductFamily.LemurHighEnd:
                case ProductFamily.Topaz12NXInstrument:
                case ProductFamily.Topaz12NXPDIInstrument:
                case ProductFamily.GeckoHighEndPDIInstrument:
                case ProductFamily.HydraHighEndPDIInstrument:
                case ProductFamily.OtterHighEnd:
                case ProductFamily.ImpalaHighEndInstrument:
                case ProductFamily.OpalTwo12Instrument:
                case ProductFamily.OpalTwo12PDIInstrument:
                case ProductFamily.LionHighEnd:
                case ProductFamily.TopazFour12Instrument:
                case ProductFamily.TopazFour12PDIInstrument:
                case ProductFamily.IbexMandarinHighEndInstrument:
                case ProductFamily.InchwormHighEndInstrument:
                case ProductFamily.TopazFourMandarin12Instrument:
                case ProductFamily.TopazFourMandarin12PDIInstrument:
                case ProductFamily.TopazThree12Instrument:
                case ProductFamily.TopazThree12PDIInstrument:
                case ProductFamily.PigHighEnd:
                case ProductFamily.IndriHighEndInstrument:
                case ProductFamily.PandaHighEnd:
                case ProductFamily.JaguarHighEnd:
                case ProductFamily.GorillaHighEndPDIInstrument:
                case ProductFamily.KuduHighEnd:
                case ProductFamily.KoalaHighEnd:
                case ProductFamily.HumpbackHighEnd:
                case ProductFamily.PenguinHighEnd:
                case ProductFamily.PantherHighEnd:
                case ProductFamily.RobinHighEnd:
                case ProductFamily.QuokkaHighEnd:
                case ProductFamily.QuokkaPlusHighEnd:
                case ProductFamily.RaccoonHighEnd:
                case ProductFamily.RaccoonPlusHighEnd:
                case ProductFamily.RabbitPlusHighEnd:
                case ProductFamily.RobinPlusHighEnd:
                case ProductFamily.RhinoHighEnd:
                case ProductFamily.RhinoPlusHighEnd:
                case ProductFamily.ShrimpPlusHighEnd:
                case ProductFamily.SharkPlusHighEnd:
                case ProductFamily.SquirrelPlusHighEnd:
                case ProductFamily.SlothPlusHighEnd:
                case ProductFamily.QueenLiteHighEnd:
                case ProductFamily.QuailLiteHighEnd:
                case ProductFamily.QuokkaLiteHighEnd:
                case ProductFamily.ToadPlusHighEnd:
                case ProductFamily.TigerPlusHighEnd:
                case ProductFamily.TurtlePlusHighEnd:
                case ProductFamily.TurkeyPlusHighEnd:
                case ProductFamily.TamarinHighEnd:
                case ProductFamily.TamarinPlusHighEnd:
                case ProductFamily.ToucanHighEnd:
                case ProductFamily.ToucanPlusHighEnd:
                case ProductFamily.TakinHighEnd:
                case ProductFamily.TakinPlusHighEnd:
                case ProductFamily.TortoiseHighEnd:
                case ProductFamily.TortoisePlusHighEnd:
                    return ProductTier.High;
                // The Mid group holds the 8-channel list plus legacy values, HumpbackMidLevel and
                // the three Lite mid-level members.
                case ProductFamily.UnauMidLevel:
                case ProductFamily.UnicornMidLevel:
                case ProductFamily.UrchinMidLevel:
                case ProductFamily.UrialMidLevel:
                case ProductFamily.UmbrellabirdMidLevel:
                case ProductFamily.NightHawkMidLevel:
                case ProductFamily.NewtMidLevel:
                case ProductFamily.NarwhalMidLevel:
                case ProductFamily.TapirMidLevel:
                case ProductFamily.PythonMidLevel:
                case ProductFamily.QueenMidLevel:
                case ProductFamily.QueenPlusMidLevel:
                case ProductFamily.RabbitMidLevel:
                case ProductFamily.QuailMidLevel:
                case ProductFamily.QuailPlusMidLevel:
                // The legacy values from here through the three values after Topaz8PDIInstrument
                // have no channel-list entry. Worked example: D8EconomyInstrument returns Mid
                // here, while IsTopazBased8Instrument returns false for it.
                case ProductFamily.AliasInstrument:
                case ProductFamily.AliasPDIInstrument:
                case ProductFamily.RenoRIC800PDIInstrument:
                case ProductFamily.D8EconomyPDIInstrument:
                case ProductFamily.D8EconomyInstrument:
                case ProductFamily.Topaz8Instrument:
                case ProductFamily.Topaz8PDIInstrument:
                // These three values appear in no other method of this class and contain none of
                // the IsPDIProductFamily words. They are Mid here but not PDI.
                case ProductFamily.MagnumEar2Platinum:
                case ProductFamily.MagnumEar2Gold:
                case ProductFamily.MagnumEar2Silver:
                case ProductFamily.IbexMidLevelInstrument:
                case ProductFamily.Opal8Instrument:
                case ProductFamily.Opal8PDIInstrument:
                case ProductFamily.LynxMidLevel:
                case ProductFamily.LemurMidLevel:
                case ProductFamily.Topaz8NXInstrument:
                case ProductFamily.Topaz8NXPDIInstrument:
                case ProductFamily.GeckoMidLevelPDIInstrument:
                case ProductFamily.HydraMidLevelPDIInstrument:
                case ProductFamily.OtterMidLevel:
                case ProductFamily.ImpalaMidLevelInstrument:
                case ProductFamily.OpalTwo8Instrument:
                case ProductFamily.OpalTwo8PDIInstrument:
                case ProductFamily.LionMidLevel:
                case ProductFamily.TopazFour8Instrument:
                case ProductFamily.TopazFour8PDIInstrument:
                case ProductFamily.IbexMandarinMidLevelInstrument:
                case ProductFamily.InchwormMidLevelInstrument:
                case ProductFamily.TopazFourMandarin8Instrument:
                case ProductFamily.TopazFourMandarin8PDIInstrument:
                case ProductFamily.TopazThree8Instrument:
                case ProductFamily.TopazThree8PDIInstrument:
                case ProductFamily.PigMidLevel:
                case ProductFamily.IndriMidLevelInstrument:
                case ProductFamily.PandaMidLevel:
                case ProductFamily.JaguarMidLevel:
                case ProductFamily.GorillaMidLevelPDIInstrument:
                case ProductFamily.KuduMidLevel:
                case ProductFamily.KoalaMidLevel:
                case ProductFamily.HumpbackMidLevel:
                case ProductFamily.PenguinMidLevel:
                case ProductFamily.PantherMidLevel:
                case ProductFamily.RobinMidLevel:
                case ProductFamily.QuokkaMidLevel:
                case ProductFamily.QuokkaPlusMidLevel:
                case ProductFamily.RaccoonMidLevel:
                case ProductFamily.RaccoonPlusMidLevel:
                case ProductFamily.RabbitPlusMidLevel:
                case ProductFamily.RobinPlusMidLevel:
                case ProductFamily.RhinoMidLevel:
                case ProductFamily.RhinoPlusMidLevel:
                case ProductFamily.ShrimpPlusMidLevel:
                case ProductFamily.SharkPlusMidLevel:
                case ProductFamily.SquirrelPlusMidLevel:
                case ProductFamily.SlothPlusMidLevel:
                case ProductFamily.QueenLiteMidLevel:
                case ProductFamily.QuailLiteMidLevel:
                case ProductFamily.QuokkaLiteMidLevel:
                case ProductFamily.ToadPlusMidLevel:
                case ProductFamily.TigerPlusMidLevel:
                case ProductFamily.TurtlePlusMidLevel:
                case ProductFamily.TurkeyPlusMidLevel:
                case ProductFamily.TamarinMidLevel:
                case ProductFamily.TamarinPlusMidLevel:
                case ProductFamily.ToucanMidLevel:
                case ProductFamily.ToucanPlusMidLevel:
                case ProductFamily.TakinMidLevel:
                case ProductFamily.TakinPlusMidLevel:
                case ProductFamily.TortoiseMidLevel:
                case ProductFamily.TortoisePlusMidLevel:
                    return ProductTier.Mid;
                // The Low group holds the 6-channel list plus legacy values and HumpbackLowEnd.
                case ProductFamily.UnauLowEnd:
                case ProductFamily.UnicornLowEnd:
                case ProductFamily.UrchinLowEnd:
                case ProductFamily.UrialLowEnd:
                case ProductFamily.UmbrellabirdLowEnd:
                case ProductFamily.WalleyeLowEnd:
                case ProductFamily.NightHawkLowEnd:
                case ProductFamily.NewtLowEnd:
                case ProductFamily.NarwhalLowEnd:
                case ProductFamily.TapirLowEnd:
                case ProductFamily.PythonLowEnd:
                case ProductFamily.QueenLowEnd:
                case ProductFamily.QueenPlusLowEnd:
                case ProductFamily.RabbitLowEnd:
                case ProductFamily.QuailLowEnd:
                case ProductFamily.QuailPlusLowEnd:
                // Legacy values tiered Low. D4EconomyInstrument and its PDI twin return Low, not
                // Economy, despite the word in their names.
                case ProductFamily.AvanteInstrument:
                case ProductFamily.AvantePDIInstrument:
                case ProductFamily.RenoRIC400PDIInstrument:
                case ProductFamily.D4EconomyInstrument:
                case ProductFamily.D4EconomyPDIInstrument:
                case ProductFamily.Topaz6Instrument:
                case ProductFamily.Topaz6PDIInstrument:
                case ProductFamily.IbexLowEndInstrument:
                case ProductFamily.Opal6Instrument:
                case ProductFamily.Opal6PDIInstrument:
                case ProductFamily.LynxLowEnd:
                case ProductFamily.LemurLowEnd:
                case ProductFamily.GeckoLowEndPDIInstrument:
                case ProductFamily.OtterLowEnd:
                case ProductFamily.ImpalaLowEndInstrument:
                case ProductFamily.OpalTwo6Instrument:
                case ProductFamily.OpalTwo6PDIInstrument:
                case ProductFamily.LionLowEnd:
                case ProductFamily.TopazFour6Instrument:
                case ProductFamily.TopazFour6PDIInstrument:
                case ProductFamily.IbexMandarinLowEndInstrument:
                case ProductFamily.InchwormLowEndInstrument:
                case ProductFamily.TopazFourMandarin6Instrument:
                case ProductFamily.TopazFourMandarin6PDIInstrument:
                case ProductFamily.TopazThree6Instrument:
                case ProductFamily.TopazThree6PDIInstrument:
                case ProductFamily.PigLowEnd:
                case ProductFamily.IndriLowEndInstrument:
                case ProductFamily.PandaLowEnd:
                case ProductFamily.JaguarLowEnd:
                case ProductFamily.GorillaLowEndPDIInstrument:
                case ProductFamily.KuduLowEnd:
                case ProductFamily.KoalaLowEnd:
                case ProductFamily.HumpbackLowEnd:
                case ProductFamily.PenguinLowEnd:
                case ProductFamily.PantherLowEnd:
                case ProductFamily.RobinLowEnd:
                case ProductFamily.QuokkaLowEnd:
                case ProductFamily.QuokkaPlusLowEnd:
                case ProductFamily.RaccoonLowEnd:
                case ProductFamily.RaccoonPlusLowEnd:
                case ProductFamily.RabbitPlusLowEnd:
                case ProductFamily.RobinPlusLowEnd:
                case ProductFamily.RhinoLowEnd:
                case ProductFamily.RhinoPlusLowEnd:
                case ProductFamily.ShrimpPlusLowEnd:
                case ProductFamily.SharkPlusLowEnd:
                case ProductFamily.SquirrelPlusLowEnd:
                case ProductFamily.SlothPlusLowEnd:
                case ProductFamily.QueenLiteLowEnd:
                case ProductFamily.QuailLiteLowEnd:
                case ProductFamily.QuokkaLiteLowEnd:
                case ProductFamily.ToadPlusLowEnd:
                case ProductFamily.TigerPlusLowEnd:
                case ProductFamily.TurtlePlusLowEnd:
                case ProductFamily.TurkeyPlusLowEnd:
                case ProductFamily.TamarinLowEnd:
                case ProductFamily.TamarinPlusLowEnd:
                case ProductFamily.ToucanLowEnd:
                case ProductFamily.ToucanPlusLowEnd:
                case ProductFamily.TakinLowEnd:
                case ProductFamily.TakinPlusLowEnd:
                case ProductFamily.TortoiseLowEnd:
                case ProductFamily.TortoisePlusLowEnd:
                    return ProductTier.Low;
                // The EntryLevel group holds the 4-channel list minus the Eco value, plus legacy
                // values and HumpbackEntryLevel.
                case ProductFamily.UnauEntryLevel:
                case ProductFamily.UnicornEntryLevel:
                case ProductFamily.UrchinEntryLevel:
                case ProductFamily.UrialEntryLevel:
                case ProductFamily.UmbrellabirdEntryLevel:
                case ProductFamily.NightHawkEntryLevel:
                case ProductFamily.NewtEntryLevel:
                case ProductFamily.NarwhalEntryLevel:
                case ProductFamily.TapirEntryLevel:
                case ProductFamily.PythonEntryLevel:
                case ProductFamily.QueenEntryLevel:
                case ProductFamily.QueenPlusEntryLevel:
                case ProductFamily.RabbitEntryLevel:
                case ProductFamily.QuailEntryLevel:
                case ProductFamily.QuailPlusEntryLevel:
                // Legacy values tiered EntryLevel. D200EconomyInstrument has no PDI twin here,
                // unlike the other legacy entries in this group.
                case ProductFamily.Destiny200Instrument:
                case ProductFamily.Destiny200PDIInstrument:
                case ProductFamily.RenoRIC200PDIInstrument:
                case ProductFamily.D200EconomyInstrument:
                case ProductFamily.Topaz4Instrument:
                case ProductFamily.Topaz4PDIInstrument:
                case ProductFamily.IbexEntryLevelInstrument:
                case ProductFamily.Opal4Instrument:
                case ProductFamily.Opal4PDIInstrument:
                case ProductFamily.LynxEntryLevel:
                case ProductFamily.LemurEntryLevel:
                case ProductFamily.GeckoEntryLevelPDIInstrument:
                case ProductFamily.OtterEntryLevel:
                case ProductFamily.ImpalaEntryLevelInstrument:
                case ProductFamily.OpalTwo4Instrument:
                case ProductFamily.OpalTwo4PDIInstrument:
                case ProductFamily.LionEntryLevel:
                case ProductFamily.TopazFour4Instrument:
                case ProductFamily.TopazFour4PDIInstrument:
                case ProductFamily.IbexMandarinEntryLevelInstrument:
                case ProductFamily.InchwormEntryLevelInstrument:
                case ProductFamily.TopazFourMandarin4Instrument:
                case ProductFamily.TopazFourMandarin4PDIInstrument:
                case ProductFamily.TopazThree4Instrument:
                case ProductFamily.TopazThree4PDIInstrument:
                case ProductFamily.PigEntryLevel:
                case ProductFamily.IndriEntryLevelInstrument:
                case ProductFamily.PandaEntryLevel:
                case ProductFamily.JaguarEntryLevel:
                case ProductFamily.GorillaEntryLevelPDIInstrument:
                case ProductFamily.KuduEntryLevel:
                case ProductFamily.KoalaEntryLevel:
                case ProductFamily.HumpbackEntryLevel:
                case ProductFamily.PenguinEntryLevel:
                case ProductFamily.PantherEntryLevel:
                case ProductFamily.RobinEntryLevel:
                case ProductFamily.QuokkaEntryLevel:
                case ProductFamily.QuokkaPlusEntryLevel:
                case ProductFamily.RaccoonEntryLevel:
                case ProductFamily.RaccoonPlusEntryLevel:
                case ProductFamily.RabbitPlusEntryLevel:
                case ProductFamily.RobinPlusEntryLevel:
                case ProductFamily.RhinoEntryLevel:
                case ProductFamily.RhinoPlusEntryLevel:
                case ProductFamily.ShrimpPlusEntryLevel:
                case ProductFamily.SharkPlusEntryLevel:
                case ProductFamily.SquirrelPlusEntryLevel:
                case ProductFamily.SlothPlusEntryLevel:
                case ProductFamily.QueenLiteEntryLevel:
                case ProductFamily.QuailLiteEntryLevel:
                case ProductFamily.QuokkaLiteEntryLevel:
                case ProductFamily.ToadPlusEntryLevel:
                case ProductFamily.TigerPlusEntryLevel:
                case ProductFamily.TurtlePlusEntryLevel:
                case ProductFamily.TurkeyPlusEntryLevel:
                case ProductFamily.TamarinEntryLevel:
                case ProductFamily.TamarinPlusEntryLevel:
                case ProductFamily.ToucanEntryLevel:
                case ProductFamily.ToucanPlusEntryLevel:
                case ProductFamily.TakinEntryLevel:
                case ProductFamily.TakinPlusEntryLevel:
                case ProductFamily.TortoiseEntryLevel:
                case ProductFamily.TortoisePlusEntryLevel:
                    return ProductTier.EntryLevel;
                // This is the only member with the Economy tier. It still counts as a 4-channel
                // instrument in IsTopazBased4Instrument. Economy tier is separate from
                // IsEconomyProductFamily, which means the Lynx and Lemur sets.
                case ProductFamily.TopazFour4EcoPDIInstrument:
                    return ProductTier.Economy;
                // Values reaching here include the proxy values of IsSseriesProductFamily and the
                // values of IsTourWirelessProductFamily and IsIgniteWirelessProductFamily, since
                // none of them has a case above.
                default:
                    // A plain Exception is thrown, so callers cannot catch this case by a narrower
                    // type.
                    throw new Exception($"The ProductFamily {family} does not have its Tier defined yet.  Edit the ProductFamilyExtensions class.");
            }
        }

        /// <summary>
        /// Decides by the enum member's name, not by a list. A member is PDI if its name contains
        /// PDI or any tier word. For example, Opal16Instrument gives false, Opal16PDIInstrument
        /// gives true, LeechHighEnd gives true and ElementOne4 gives false. Renaming a member can
        /// change the result. An undefined numeric value prints as digits and gives false.
        /// </summary>
        public static bool IsPDIProductFamily(this ProductFamily family)
        {
            // ToString gives the member name for a defined value, and the tests below search that
            // text. Worked example: QuokkaLiteMidLevel matches MidLevel and returns true.
            // Topaz8NXInstrument matches none of the words and returns false, while
            // Topaz8NXPDIInstrument returns true. The extra single value of the Raccoon set also
            // returns false, although Tier ranks it Flagship.
            var name = family.ToString();

            // Contains is case-sensitive ordinal here, so casing in member names matters.
            return name.Contains("PDI")
                || name.Contains("Flagship")
                || name.Contains("HighEnd")
                || name.Contains("MidLevel")
                || name.Contains("LowEnd")
                || name.Contains("EntryLevel")
                || family.IsPelvitixMedBoneProductFamily();
        }

        /// <summary>
        /// Rechargeable families. For Takin and Tortoise, both base and Plus count. For Queen,
        /// Rabbit and Rhino, the OrPlus helpers include both as well. Only the listed sets count;
        /// other families give false, including Lite variants other than QueenLite.
        /// </summary>
        public static bool IsRechargeableProductFamily(this ProductFamily family)
        {
            // Worked example: OtterFlagship returns true at the first call. QuokkaPlusFlagship
            // returns false because no Quokka set is listed. UmbrellabirdLowEnd returns false,
            // while UrchinLowEnd, its Hopper neighbour in IsUticaOrNewer2_4GHz, returns true.
            return family.IsOtterProductFamily() ||
                   family.IsQueenOrQueenPlusProductFamily() ||
                   family.IsQueenLiteProductFamily() ||
                   family.IsRabbitOrRabbitPlusProductFamily() ||
                   family.IsRhinoOrRhinoPlusProductFamily() ||
                   family.IsSlothPlusProductFamily() ||
                   family.IsSharkPlusProductFamily() ||
                   family.IsTurkeyPlusProductFamily() ||
                   family.IsTigerPlusProductFamily() ||
                   family.IsTakinProductFamily() ||
                   family.IsTakinPlusProductFamily() ||
                   family.IsTortoiseProductFamily() ||
                   family.IsTortoisePlusProductFamily() ||
                   family.IsUnicornProductFamily() ||
                   family.IsUrchinProductFamily() ||
                   family.IsWalleyeProductFamily();
        }

        /// <summary>
        /// Health-capable families. For most code names, only the Plus variant qualifies, while
        /// Panda, Python, Unicorn, Urchin, Urial, Umbrellabird and Walleye qualify as a whole. This
        /// set is wider than IsHealthSensorCapableProductFamily, and the two are maintained
        /// separately.
        /// </summary>
        public static bool IsHealthable(this ProductFamily family)
        {
            // Worked example: PandaEntryLevel returns true at the first call. RhinoFlagship
            // returns false because only the Rhino Plus set is listed, and TapirFlagship returns
            // false because Tapir appears nowhere in the list.
            return family.IsPandaProductFamily() || family.IsPythonProductFamily() ||
                family.IsQuokkaPlusProductFamily() || family.IsQueenPlusProductFamily() || family.IsQuailPlusProductFamily() ||
                family.IsRaccoonPlusProductFamily() || family.IsRobinPlusProductFamily() || family.IsRhinoPlusProductFamily() || family.IsRabbitPlusProductFamily() ||
                family.IsShrimpPlusProductFamily() || family.IsSharkPlusProductFamily() || family.IsSquirrelPlusProductFamily() || family.IsSlothPlusProductFamily() ||
                family.IsTurkeyPlusProductFamily() || family.IsTurtlePlusProductFamily() || family.IsTigerPlusProductFamily() || family.IsToadPlusProductFamily() ||
                family.IsTamarinPlusProductFamily() || family.IsTakinPlusProductFamily() || family.IsToucanPlusProductFamily() || family.IsTortoisePlusProductFamily() ||
                family.IsUnicornProductFamily() || family.IsUrchinProductFamily() || family.IsUrialProductFamily() || family.IsUmbrellabirdProductFamily() ||
                family.IsWalleyeProductFamily();
        }

        /// <summary>
        /// Hopper or Faraday families, plus Unau. Unau has neither of those firmwares, but it is
        /// listed explicitly.
        /// </summary>
        public static bool ShouldShowShortFirmwareVersion(this ProductFamily family)
        {
            // Worked example: QuailFlagship is true through IsHopper, PigFlagship through
            // IsFaraday and UnauLowEnd through the last call. TopazFour8Instrument, a Tatra
            // family, is false.
            return family.IsHopper() || family.IsFaraday() || family.IsUnauProductFamily();
        }

        /// <summary>
        /// Compares only the code name, not the tier. Both arguments must pass the same family
        /// check: PigFlagship matches PigEntryLevel, but RhinoFlagship does not match
        /// RhinoPlusFlagship, because base and Plus sets are checked separately. The method is
        /// asymmetric. Only pf1 selects a branch, so pf2 can be any value and gives false when it
        /// does not match. If pf1 falls outside every branch, the method throws, even when pf2
        /// would have matched. For example, PigFlagship against Topaz16Instrument returns false,
        /// but Topaz16Instrument against PigFlagship throws.
        /// </summary>
        public static bool IsSameAnimalNameAs(this ProductFamily pf1, ProductFamily pf2)
        {
            // The branch sets are pairwise disjoint in the shown code, so the else-if order
            // decides only how many checks run, not which branch is taken. Each branch returns
            // whatever pf2's check gives, so once pf1 matches a branch the method cannot throw.
            if (pf1.IsPigProductFamily())
            {
                // Worked example: PigFlagship with PigEntryLevel returns true, and PigFlagship
                // with PandaFlagship returns false.
                return pf2.IsPigProductFamily();
            }
            else if (pf1.IsPandaProductFamily())
            {
                return pf2.IsPandaProductFamily();
            }
            else if (pf1.IsPythonProductFamily())
            {
                return pf2.IsPythonProductFamily();
            }
            else if (pf1.IsRhinoProductFamily())
            {
                return pf2.IsRhinoProductFamily();
            }
            else if (pf1.IsRhinoPlusProductFamily())
            {
                return pf2.IsRhinoPlusProductFamily();
            }
            else if (pf1.IsRabbitProductFamily())
            {
                return pf2.IsRabbitProductFamily();
            }
            else if (pf1.IsRabbitPlusProductFamily())
            {
                return pf2.IsRabbitPlusProductFamily();
            }
            else if (pf1.IsRobinProductFamily())
            {
                return pf2.IsRobinProductFamily();
            }
            else if (pf1.IsRobinPlusProductFamily())
            {
                return pf2.IsRobinPlusProductFamily();
            }
            else if (pf1.IsRaccoonProductFamily())
            {
                // The extra single value of the base Raccoon set takes this branch. It matches
                // RaccoonFlagship but not RaccoonPlusFlagship.
                return pf2.IsRaccoonProductFamily();
            }
            else if (pf1.IsRaccoonPlusProductFamily())
            {
                return pf2.IsRaccoonPlusProductFamily();
            }
            else if (pf1.IsQueenLiteProductFamily())
            {
                // The Lite sets of Queen, Quail and Quokka each get their own branch, so
                // QueenLiteFlagship against QueenFlagship returns false.
                return pf2.IsQueenLiteProductFamily();
            }
            else if (pf1.IsQueenProductFamily())
            {
                return pf2.IsQueenProductFamily();
            }
            else if (pf1.IsQueenPlusProductFamily())
            {
                return pf2.IsQueenPlusProductFamily();
            }
            else if (pf1.IsQuailLiteProductFamily())
            {
                return pf2.IsQuailLiteProductFamily();
            }
            else if (pf1.IsQuailProductFamily())
            {
                return pf2.IsQuailProductFamily();
            }
            else if (pf1.IsQuailPlusProductFamily())
            {
                return pf2.IsQuailPlusProductFamily();
            }
            else if (pf1.IsQuokkaLiteProductFamily())
            {
                return pf2.IsQuokkaLiteProductFamily();
            }
            else if (pf1.IsQuokkaProductFamily())
            {
                return pf2.IsQuokkaProductFamily();
            }
            else if (pf1.IsQuokkaPlusProductFamily())
            {
                return pf2.IsQuokkaPlusProductFamily();
            }
            else if (pf1.IsOtterProductFamily())
            {
                return pf2.IsOtterProductFamily();
            }
            else if (pf1.IsNewtProductFamily())
            {
                return pf2.IsNewtProductFamily();
            }
            else if (pf1.IsNarwhalProductFamily())
            {
                return pf2.IsNarwhalProductFamily();
            }
            else if (pf1.IsNightHawkProductFamily())
            {
                return pf2.IsNightHawkProductFamily();
            }
            else if (pf1.IsLionProductFamily())
            {
                return pf2.IsLionProductFamily();
            }
            else if (pf1.IsKuduProductFamily())
            {
                return pf2.IsKuduProductFamily();
            }
            else if (pf1.IsKoalaProductFamily())
            {
                // Koala against Narwhal gives false here, even though
                // IsKoalaOrNarwhalProductFamily groups them, because only one code name is
                // compared.
                return pf2.IsKoalaProductFamily
                    ();
            }
            else if (pf1.IsJaguarProductFamily())
            {
                // Jaguar is the only Tatra family with a branch here. A pf1 from any other Tatra
                // set, such as Lemur or Gecko, reaches the throw.
                return pf2.IsJaguarProductFamily();
            }
            else if (pf1.IsShrimpPlusProductFamily())
            {
                return pf2.IsShrimpPlusProductFamily();
            }
            else if (pf1.IsSharkPlusProductFamily())
            {
                return pf2.IsSharkPlusProductFamily();
            }
            else if (pf1.IsSquirrelPlusProductFamily())
            {
                return pf2.IsSquirrelPlusProductFamily();
            }
            else if (pf1.IsSlothPlusProductFamily())
            {
                return pf2.IsSlothPlusProductFamily();
            }
            else if (pf1.IsToadPlusProductFamily())
            {
                return pf2.IsToadPlusProductFamily();
            }
            else if (pf1.IsTigerPlusProductFamily())
            {
                return pf2.IsTigerPlusProductFamily();
            }
            else if (pf1.IsTurtlePlusProductFamily())
            {
                return pf2.IsTurtlePlusProductFamily();
            }
            else if (pf1.IsTurkeyPlusProductFamily())
            {
                return pf2.IsTurkeyPlusProductFamily();
            }
            else if (pf1.IsTapirProductFamily())
            {
                // Tapir has no Plus set, so this is its only branch.
                return pf2.IsTapirProductFamily();
            }
            else if (pf1.IsToucanPlusProductFamily())
            {
                // From here the Plus branches of Toucan, Tortoise, Tamarin and Takin come before
                // their base branches. The sets do not overlap, so this order has no effect on
                // results.
                return pf2.IsToucanPlusProductFamily();
            }
            else if (pf1.IsTortoisePlusProductFamily())
            {
                return pf2.IsTortoisePlusProductFamily();
            }
            else if (pf1.IsTamarinPlusProductFamily())
            {
                return pf2.IsTamarinPlusProductFamily();
            }
            else if (pf1.IsTakinPlusProductFamily())
            {
                return pf2.IsTakinPlusProductFamily();
            }
            else if (pf1.IsToucanProductFamily())
            {
                return pf2.IsToucanProductFamily();
            }
            else if (pf1.IsTortoiseProductFamily())
            {
                return pf2.IsTortoiseProductFamily();
            }
            else if (pf1.IsTamarinProductFamily())
            {
                return pf2.IsTamarinProductFamily();
            }
            else if (pf1.IsTakinProductFamily())
            {
                return pf2.IsTakinProductFamily();
            }
            else if (pf1.IsUnauProductFamily())
            {
                // Unau's sixth value shares this branch, so it matches UnauEntryLevel as well as
                // UnauFlagship.
                return pf2.IsUnauProductFamily();
            }
            else if (pf1.IsUnicornProductFamily())
            {
                return pf2.IsUnicornProductFamily();
            }
            else if (pf1.IsUrchinProductFamily())
            {
                return pf2.IsUrchinProductFamily();
            }
            else if (pf1.IsUrialProductFamily())
            {
                return pf2.IsUrialProductFamily();
            }
            else if (pf1.IsUmbrellabirdProductFamily())
            {
                return pf2.IsUmbrellabirdProductFamily();
            }
            else if (pf1.IsWalleyeProductFamily())
            {
                // Walleye has one member, so this branch is true only when pf2 is WalleyeLowEnd.
                return pf2.IsWalleyeProductFamily();
            }

            // Reached for any pf1 not covered above, such as Topaz, Opal, Humpback, Penguin,
            // Panther, Leech or Ghirardelli-free legacy values. A new code name needs its own
            // branch here, or callers passing it as pf1 get this exception.
            throw new InvalidOperationException($"Could not determine if product families matched: {pf1} and {pf2}. Please update this method.");
        }
    }
}
