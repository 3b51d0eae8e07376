/*
 * A memory adjustment that converts between a directionality mode and its underlying parameters.
 */
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IDirectionalityAdjustment : IMemoryAdjustment
    {
        DirectionalityMode GetModeFromParameters();
        void SetParametersForMode(DirectionalityMode dirMode);
    }
}
