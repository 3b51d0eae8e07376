/*
 * Groups frequency ranges from low to ultra high, with None as zero.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public enum FrequencyRangeGroupType
    {
        None,
        LowFrequency,
        MidFrequency,
        HighFrequency,
        UltraHighFrequency
    }
}
