/*
 * Adds the average tinnitus stimulus level to the version-two memory record, with a flag saying
 * whether that average is valid.
 */
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IDataLogMemoryV3 : IDataLogMemoryV2, IDataLogMemoryV1, IDataLogMemory
    {
        double AverageTinnitusStimulusLevel { get; }
        bool IsAverageTinnitusStimulusLevelValid{ get; }
    }
}
