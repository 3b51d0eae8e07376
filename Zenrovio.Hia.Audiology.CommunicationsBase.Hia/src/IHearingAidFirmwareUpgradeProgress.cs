/*
 * A single callback reports upgrade progress by ID, percent complete and current side.
 */
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    public interface IHearingAidFirmwareUpgradeProgress
    {
        void UpdateFFUProgress(int progressID, double percentComplete, Side currentSide);
    }
}
