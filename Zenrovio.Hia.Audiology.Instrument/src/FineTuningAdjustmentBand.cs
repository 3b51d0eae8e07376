namespace Zenrovio.Hia.Audiology.Instrument
{
    using System.Text;

    using Zenrovio.Hia.Engineering.Firmware.Memory;

    /// <summary>
    /// This is the class representing Fine Tuning on one dial with Bands
    /// </summary>
    internal class FineTuningAdjustmentBand : FineTuningAdjustmentBase
    {
        /// <summary>
        /// Creates a new instance of a <see cref="FineTuningAdjustmentBand"/>, given its parent memory and its
        /// representing adjustment
        /// </summary>
        /// <param name="parentMemory">
        /// Fine Tuning's parent memory
        /// </param>
        /// <param name="bandAdjustment">
        /// The band adjustment representing the current fine tuning
        /// </param>
        internal FineTuningAdjustmentBand(IMemory parentMemory, IAdjustment bandAdjustment)
            : base(parentMemory, bandAdjustment)
        {
        }

        #region Overrides of FineTuningAdjustmentBase

        /// <summary>
        /// Text to display when this fine tuning is reverted to programmed
        /// </summary>
        public override string UndoText
        {
            // The string is looked up on every read, not cached.
            get { return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.FINE_TUNING_UNDO_TEXT_BANDWIDTH); }
        }

        /// <summary>
        /// Base text for the tool tip of this fine tuning.
        /// </summary>
        public override string ToolTipTextBase
        {
            // Both texts use the bandwidth string keys. All other behavior comes from
            // FineTuningAdjustmentBase.
            get { return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.FINE_TUNING_TOOLTIP_TEXT_BANDWIDTH); }
        }
        #endregion
    }
}
