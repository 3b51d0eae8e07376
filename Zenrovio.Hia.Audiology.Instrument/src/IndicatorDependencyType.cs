/*
 * Names two kinds of indicator dependency: enable position (0) and available state (1).
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public enum IndicatorDependencyType
    {
        EnablePosition = 0,
        AvailableState = 1,
    }
}
