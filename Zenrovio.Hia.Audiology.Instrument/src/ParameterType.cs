/*
 * Tells system-wide parameters (0) apart from parameters that belong to one memory (1).
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public enum ParameterType
    {
        System = 0,
        MemorySpecific = 1,
    }
}
