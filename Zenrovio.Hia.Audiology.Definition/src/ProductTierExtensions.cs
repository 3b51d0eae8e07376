/*
 * Ranks product tiers by their place in a fixed list, so each comparison compares list indexes,
 * not enum values.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Definition
{
    public static class ProductTierExtensions
    {
        public static bool IsGreaterThan(this ProductTier initialTier, ProductTier tier)
        {
            // IndexOf gives -1 for a tier missing from the list, so such a tier ranks below
            // Economy.
            return OrderedTiers.IndexOf(initialTier) > OrderedTiers.IndexOf(tier);
        }

        public static bool IsGreaterThanOrEqualTo(this ProductTier initialTier, ProductTier tier)
        {
            return OrderedTiers.IndexOf(initialTier) >= OrderedTiers.IndexOf(tier);
        }

        public static bool IsLessThanOrEqualTo(this ProductTier initialTier, ProductTier tier)
        {
            return OrderedTiers.IndexOf(initialTier) <= OrderedTiers.IndexOf(tier);
        }

        /// <summary>
        /// Position is rank, lowest first: Mid is 3 and High 4, so High.IsGreaterThan(Mid) is true.
        /// </summary>
        private static readonly IList<ProductTier> OrderedTiers = new List<ProductTier>
        {
            ProductTier.Economy,
            ProductTier.EntryLevel,
            ProductTier.Low,
            ProductTier.Mid,
            ProductTier.High,
            ProductTier.Flagship
        };
    }
}
