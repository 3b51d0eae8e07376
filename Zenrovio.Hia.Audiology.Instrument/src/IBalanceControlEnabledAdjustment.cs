/*
 * Reports, read-only, whether balance control is enabled for an adjustment.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IBalanceControlEnabledAdjustment
    {
        bool IsBalanceControlEnabled { get;}

    }
}
