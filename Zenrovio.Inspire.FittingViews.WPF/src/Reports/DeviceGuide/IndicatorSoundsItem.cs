using System.Collections.Generic;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Defines a row in the indicator sounds table
    /// </summary>
    public class IndicatorSoundsItem
    {
        /// <summary>
        /// what indicator position is this row describing? ex: 'maximum' or 'minimum' or blank if not at a fitting range limit
        /// </summary>
        public string PositionDescription { get; set; } = null;

        /// <summary>
        /// Pattern template names for the indicators. Each indicator will be a template such as "warbleToneTemplate" or "solidToneTemplate" or "longToneTemplate"
        /// </summary>
        public IEnumerable<string> IndicatorTemplateNames { get; set; } = null;

        /// <summary>
        /// desription of the indicator sound that is enabled. ex: '5 WARBLES + LIMIT TONE' or '3 WARBLES' or '2 WARBLES' or '1 WARBLE + LIMIT TONE'
        /// </summary>
        public string IndicatorDescription { get; set; } = null;

        /// <summary>
        /// indicator description caption template override, in cases where the caption is styled differently than the standard caption
        /// </summary>
        public string IndicatorDescriptionTemplateNameOverride { get; set; } = null;

        /// <summary>
        /// Is this item's indicator enabled for volume?
        /// </summary>
        public bool IsIndicatorEnabledForVolume { get; set; } = false;

        /// <summary>
        /// Is this item's indicator enabled for tinnitus?
        /// </summary>
        public bool IsIndicatorEnabledForTinnitus { get; set; } = false;

        /// <summary>
        /// Is this item's indicator enabled for balance (AdvancedDualStreaming)?
        /// </summary>
        public bool IsIndicatorEnabledForBalance { get; set; } = false;

        /// <summary>
        /// If we want to dynamically update the display based on the presence of AVC config for accessory control, use this property.
        /// </summary>
        public bool DoesIndicatorExistForAccessoryVolume { get; set; } = false;
        /// <summary>
        /// Unlike the other flags, this one is not set by any row builder in these view models.
        /// </summary>
        public bool IsIndicatorEnabledForAccessoryVolume { get; set; } = false;
    }
}
