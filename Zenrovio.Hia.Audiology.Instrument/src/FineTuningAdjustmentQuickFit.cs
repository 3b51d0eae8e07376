namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Quick fit control over one band's gain adjustment.
    /// </summary>
    internal class FineTuningAdjustmentQuickFit : FineTuningAdjustmentBase
    {
        internal FineTuningAdjustmentQuickFit(IMemory parentMemory, IAdjustment bandAdjustment)
            : base(parentMemory, bandAdjustment)
        {
        }
    }
}
