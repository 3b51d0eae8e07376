/*
 * Three sound kinds, numbered 0 to 2 by default order.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Indicators
{
    public enum SoundType { Cue, Tone, Voice }
}
