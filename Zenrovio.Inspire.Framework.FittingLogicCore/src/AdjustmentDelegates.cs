using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    #region Delegates

    /// <summary>
    /// Gets an adjustment from a fitting instrument (the fitting views bind one adjustment of each side through it).
    /// </summary>
    public delegate IAdjustment GetAdjustment(FittingInstrument fittingInstrument);

    /// <summary>
    /// Gets an adjustment from one memory of an instrument.
    /// </summary>
    public delegate IAdjustment GetMemoryAdjustment(IMemory memory);

    /// <summary>
    /// Gets the adjustment of one side of the fitting.
    /// </summary>
    public delegate IAdjustment GetFittingAdjustment(Side side);

    /// <summary>
    /// Gets the tooltip text of an adjustment for one side (Side.None: the text shared by both sides).
    /// </summary>
    public delegate string GetToolTip(IAdjustment adjustment, Side side);

    #endregion
}
