/*
 * Returns an audiometer manager for a cloud or non-cloud fitting.
 */
using Zenrovio.Inspire.Framework.Communications;
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IAudiometerServices
    {
        IAudiometerManager GetAudiometerManager(bool isCloudFitting);
    }
}
