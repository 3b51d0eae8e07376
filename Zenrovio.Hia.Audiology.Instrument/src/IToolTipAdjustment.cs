/*
 * Supplies an adjustment's tooltip text, both as a plain base string and with the side included.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IToolTipAdjustment
    {
        string ToolTipTextWithSide { get; }

        string ToolTipTextBase { get; }
    }
}
