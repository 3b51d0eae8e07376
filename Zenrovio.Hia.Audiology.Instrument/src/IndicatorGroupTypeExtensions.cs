namespace Zenrovio.Hia.Audiology.Instrument
{
    using System.Collections.Generic;

    /// <summary>
    /// This class is meant to house extension methods for the IndicatorGroupType class.
    /// </summary>
    public static class IndicatorGroupTypeExtensions
    {
        /// <summary>
        /// Checks if this type if an Ungrouped type.
        /// </summary>
        /// <param name="type">The type to check.</param>
        /// <returns>True if IndicatorGroupType is Ungrouped.</returns>
        public static bool IsUngrouped(this IndicatorGroupType type)
        {
            return type == IndicatorGroupType.Ungrouped;
        }

        /// <summary>
        /// This method will return a list of all of the indicators related to the current IndicatorGroupType.
        /// </summary>
        /// <param name="type">The type to get related indicators for.</param>
        /// <returns>An enumerable containing all related indicators if they exist.</returns>
        public static IEnumerable<IndicatorID> GetRelatedIndicators(this IndicatorGroupType type)
        {
            // Each call returns a new list, so callers may change it. Ungrouped and any type
            // without a case get an empty list, never null.
            switch (type)
            {
                // Each group list here must match the IsXxxIndicator check of the same group
                // below. If an indicator is added to one and not the other, the group and the
                // check disagree.
                case IndicatorGroupType.Volume:
                    return new List<IndicatorID>
                               {
                                   IndicatorID.VCDecrease, IndicatorID.VCIncrease, IndicatorID.VCMin,
                                   IndicatorID.VCMax, IndicatorID.VCIntermediate, IndicatorID.VCProgrammed
                               };
                case IndicatorGroupType.Tinnitus:
                    return new List<IndicatorID>
                               {
                                   IndicatorID.TinnitusHome, IndicatorID.TinnitusMax,
                                   IndicatorID.TinnitusMin, IndicatorID.TinnitusStep
                               };
                case IndicatorGroupType.Balance:
                    return new List<IndicatorID>
                               {
                                   IndicatorID.BalanceHome, IndicatorID.BalanceMax,
                                   IndicatorID.BalanceMin, IndicatorID.BalanceStep
                               };
                // Covers Memory1 to Memory6, the same six ids that FromMemoryIndex and MemoryIndex
                // map to indices 0 to 5.
                case IndicatorGroupType.Memory:
                    return new List<IndicatorID>
                               {
                                   IndicatorID.Memory1, IndicatorID.Memory2, IndicatorID.Memory3,
                                   IndicatorID.Memory4, IndicatorID.Memory5, IndicatorID.Memory6
                               };
                case IndicatorGroupType.Accessory:
                    return new List<IndicatorID>
                               {
                                   IndicatorID.AccessoryStream, IndicatorID.AccessoryVolumeMax,
                                   IndicatorID.AccessoryVolumeStep, IndicatorID.AccessoryVolumeMin
                               };
                default:
                    return new List<IndicatorID>();
            }
        }

        /// <summary>
        /// Checks if this indicator belongs to the volume group.
        /// </summary>
        /// <param name="id">The indicator to check.</param>
        /// <returns>True if the indicator is a volume indicator.</returns>
        public static bool IsVolumeIndicator(this IndicatorID id)
        {
            // These are the same six indicators as the Volume case of GetRelatedIndicators; their
            // order does not matter here.
            if (id == IndicatorID.VCDecrease ||
                id == IndicatorID.VCIncrease ||
                id == IndicatorID.VCMin ||
                id == IndicatorID.VCMax ||
                id == IndicatorID.VCProgrammed ||
                id == IndicatorID.VCIntermediate)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if this indicator belongs to the tinnitus group.
        /// </summary>
        /// <param name="id">The indicator to check.</param>
        /// <returns>True if the indicator is a tinnitus indicator.</returns>
        public static bool IsTinnitusIndicator(this IndicatorID id)
        {
            if (id == IndicatorID.TinnitusHome ||
                id == IndicatorID.TinnitusMax ||
                id == IndicatorID.TinnitusMin ||
                id == IndicatorID.TinnitusStep)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if this indicator belongs to the balance group.
        /// </summary>
        /// <param name="id">The indicator to check.</param>
        /// <returns>True if the indicator is a balance indicator.</returns>
        public static bool IsBalanceIndicator(this IndicatorID id)
        {
            if (id == IndicatorID.BalanceHome ||
                id == IndicatorID.BalanceMax ||
                id == IndicatorID.BalanceMin ||
                id == IndicatorID.BalanceStep)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if this indicator belongs to the memory group.
        /// </summary>
        /// <param name="id">The indicator to check.</param>
        /// <returns>True if the indicator is a memory indicator.</returns>
        public static bool IsMemoryIndicator(this IndicatorID id)
        {
            if (id == IndicatorID.Memory1 ||
                id == IndicatorID.Memory2 ||
                id == IndicatorID.Memory3 ||
                id == IndicatorID.Memory4 ||
                id == IndicatorID.Memory5 ||
                id == IndicatorID.Memory6)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if this indicator belongs to the accessory group.
        /// </summary>
        /// <param name="id">The indicator to check.</param>
        /// <returns>True if the indicator is an accessory indicator.</returns>
        public static bool IsAccessoryIndicator(this IndicatorID id)
        {
            if (id == IndicatorID.AccessoryStream ||
                id == IndicatorID.AccessoryVolumeMax ||
                id == IndicatorID.AccessoryVolumeStep ||
                id == IndicatorID.AccessoryVolumeMin)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if this indicator is supported as a generation 3 speech indicator.
        /// </summary>
        /// <param name="id">The indicator to check.</param>
        /// <returns>True if the indicator is a generation 3 speech indicator.</returns>
        public static bool IsGen3SpeechIndicator(this IndicatorID id)
        {
            // Only Memory1 to Memory4 count here, not Memory5 or Memory6. PowerOn and the
            // voice-only indicators are included, although they belong to no group above.
            if (id == IndicatorID.PowerOn ||
                id == IndicatorID.Memory1 ||
                id == IndicatorID.Memory2 ||
                id == IndicatorID.Memory3 ||
                id == IndicatorID.Memory4 ||
                id.IsVoiceOnlyIndicator())
            {
                return true;
            }

            return false;
        }
    }
}
