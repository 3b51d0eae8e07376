/*
 * Switches a side's aid to fast time constants, and restores the original ones.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface ITimeConstantsServices
    {
        void SetAidToFastTimeConstants(Side side);
        void RestoreAidToOriginalTimeConstants(Side side);
    }
}
