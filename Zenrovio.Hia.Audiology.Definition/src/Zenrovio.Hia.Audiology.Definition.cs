/*
 * Sorts each ProductFamily value into one of four ProductFamilyGroup buckets: Topaz, Opal, RenoRIC
 * or Destiny. A single extension method first tests the value against a chain of family predicates
 * for Topaz, then a second chain for Opal. Only if both chains fail does it consult an explicit
 * switch over enum members. The checks run in that fixed order and return at the first match, so
 * the order decides the group of any family that more than one test would accept. No value is
 * rejected: whatever no test claims ends up in Destiny.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Framework;
using Zenrovio.Translation;

namespace Zenrovio.Hia.Audiology.Definition
{
    /// <summary>
    /// Holds only the one conversion, called as an extension on ProductFamily, so callers write
    /// family.GetProductFamilyGroup().
    /// </summary>
    public static class ProductFamilyGroupExtensions
    {
        /// <summary>
        /// Has no throw of its own and returns only one of the four groups. An undefined or newly
        /// added enum value still gets Destiny unless a predicate or case below claims it.
        /// </summary>
        public static ProductFamilyGroup GetProductFamilyGroup(this ProductFamily pfToConvert)
        {
            // The predicates are joined with short-circuit ||, so evaluation stops at the first
            // one that returns true. A family accepted here is Topaz even if an Opal predicate
            // below would also accept it.
            if (pfToConvert.IsTopazOneProductFamily() ||
                pfToConvert.IsTopazTwoProductFamily() ||
                pfToConvert.IsTopazThreeProductFamily() ||
                pfToConvert.IsTopazFourProductFamily() ||
                pfToConvert.IsTopazFourMandarinProductFamily() ||
                pfToConvert.IsGeckoProductFamily() ||
                pfToConvert.IsHydraProductFamily() ||
                pfToConvert.IsTopazFourOrHawkProductFamily() ||
                pfToConvert.IsIbexProductFamily() ||
                pfToConvert.IsIbexMandarinProductFamily() ||
                pfToConvert.IsJaguarProductFamily() ||
                pfToConvert.IsKuduProductFamily() ||
                pfToConvert.IsLionProductFamily() ||
                pfToConvert.IsLynxProductFamily() ||
                pfToConvert.IsPelvitixMedBoneProductFamily() ||
                pfToConvert.IsNewtProductFamily() ||
                pfToConvert.IsNightHawkProductFamily() ||
                pfToConvert.IsPigProductFamily() ||
                pfToConvert.IsPandaProductFamily() ||
                pfToConvert.IsPantherProductFamily() ||
                pfToConvert.IsPythonProductFamily() ||
                pfToConvert.IsPythonProductFamily() ||
                pfToConvert.IsQueenProductFamily() ||
                pfToConvert.IsQueenPlusProductFamily() ||
                pfToConvert.IsQueenLiteProductFamily() ||
                pfToConvert.IsQuailProductFamily() ||
                pfToConvert.IsQuailPlusProductFamily() ||
                pfToConvert.IsQuailLiteProductFamily() ||
                pfToConvert.IsQuokkaProductFamily() ||
                pfToConvert.IsQuokkaPlusProductFamily() ||
                pfToConvert.IsQuokkaLiteProductFamily() ||
                pfToConvert.IsRaccoonProductFamily() ||
                pfToConvert.IsRaccoonPlusProductFamily() ||
                pfToConvert.IsRobinProductFamily() ||
                pfToConvert.IsRobinPlusProductFamily() ||
                pfToConvert.IsRhinoProductFamily() ||
                pfToConvert.IsRhinoPlusProductFamily() ||
                pfToConvert.IsRabbitProductFamily() ||
                pfToConvert.IsRabbitPlusProductFamily() ||
                pfToConvert.IsShrimpPlusProductFamily() ||
                pfToConvert.IsSharkPlusProductFamily() ||
                pfToConvert.IsSquirrelPlusProductFamily() ||
                pfToConvert.IsSlothPlusProductFamily() ||
                pfToConvert.IsToadPlusProductFamily() ||
                pfToConvert.IsTigerPlusProductFamily() ||
                pfToConvert.IsTurtlePlusProductFamily() ||
                pfToConvert.IsTurkeyPlusProductFamily() ||
                pfToConvert.IsTapirProductFamily() ||
                pfToConvert.IsTamarinProductFamily() ||
                pfToConvert.IsTamarinPlusProductFamily() ||
                pfToConvert.IsToucanProductFamily() ||
                pfToConvert.IsToucanPlusProductFamily() ||
                pfToConvert.IsTakinProductFamily() ||
                pfToConvert.IsTakinPlusProductFamily() ||
                pfToConvert.IsTortoiseProductFamily() ||
                pfToConvert.IsTortoisePlusProductFamily() ||
                pfToConvert.IsUnauProductFamily() ||
                pfToConvert.IsUnicornProductFamily() ||
                pfToConvert.IsUrchinProductFamily() ||
                pfToConvert.IsUrialProductFamily() ||
                pfToConvert.IsUmbrellabirdProductFamily() ||
                pfToConvert.IsWalleyeProductFamily())
            {
                return ProductFamilyGroup.Topaz;
            }
            // Reached only when every Topaz predicate returned false, so adding a family here
            // cannot override a Topaz match above.
            if (pfToConvert.IsOpalOneProductFamily() ||
                pfToConvert.IsOpalTwoProductFamily() ||
                pfToConvert.IsGorillaProductFamily() ||
                pfToConvert.IsImpalaProductFamily() ||
                pfToConvert.IsIndriProductFamily() ||
                pfToConvert.IsInchwormOrLeechProductFamily() ||
                pfToConvert.IsVelradexProductFamily() ||
                pfToConvert.IsKoalaProductFamily() ||
                pfToConvert.IsLemurProductFamily() ||
                pfToConvert.IsNarwhalProductFamily() ||
                pfToConvert.IsOtterProductFamily() ||
                pfToConvert.IsPenguinProductFamily())
            {
                return ProductFamilyGroup.Opal;
            }

            // Families not claimed by either predicate chain are resolved here by exact enum value
            // rather than through helper predicates.
            switch (pfToConvert)
            {
                // Every member listed in this group returns Destiny, the same result as the
                // default branch, so listing a family here or leaving it out gives the same
                // answer.
                case ProductFamily.CatenaInstrument:
                case ProductFamily.AvanteInstrument:
                case ProductFamily.AliasInstrument:
                case ProductFamily.CatenaPDIInstrument:
                case ProductFamily.AvantePDIInstrument:
                case ProductFamily.AliasPDIInstrument:
                case ProductFamily.Destiny200Instrument:
                case ProductFamily.Destiny200PDIInstrument:
                case ProductFamily.Destiny1600Instrument:
                case ProductFamily.Destiny1600PDIInstrument:
                case ProductFamily.D8EconomyPDIInstrument:
                case ProductFamily.D8EconomyInstrument:
                case ProductFamily.D4EconomyInstrument:
                case ProductFamily.D4EconomyPDIInstrument:
                case ProductFamily.D200EconomyInstrument:
                case ProductFamily.MagnumEar2Platinum:
                case ProductFamily.MagnumEar2Gold:
                case ProductFamily.MagnumEar2Silver:
                case ProductFamily.IndustrialHearingProtection:
                    return ProductFamilyGroup.Destiny;
                // These cases are the only way to reach RenoRIC; a member left out of this list
                // falls to Destiny through the default branch.
                case ProductFamily.RenoRIC1600PDIInstrument:
                case ProductFamily.RenoRIC800PDIInstrument:
                case ProductFamily.RenoRIC400PDIInstrument:
                case ProductFamily.RenoRIC200PDIInstrument:
                case ProductFamily.HumpbackFlagship:
                case ProductFamily.HumpbackHighEnd:
                case ProductFamily.HumpbackMidLevel:
                case ProductFamily.HumpbackLowEnd:
                case ProductFamily.HumpbackEntryLevel:
                    return ProductFamilyGroup.RenoRIC;
                // Catch-all for anything unmatched, for example a family added to the enum without
                // an update here, which becomes Destiny with no error raised.
                default:
                    return ProductFamilyGroup.Destiny;
            }
        }
    }
}
