/*
 * Adds GetIsPiccoloAid, which asks PiccoloApplicationIdCheck whether the aid's AppId, 0 when none
 * was supplied, is recognised.
 */
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Communications
{
    public static class WirelessAidDiscoveryInfoExtensions
    {
        public static bool GetIsPiccoloAid(this WirelessAidDiscoveryInfo aidDiscoveryData)
        {
            return PiccoloApplicationIdCheck.GetIsPiccoloApplicationId(aidDiscoveryData.AppId);
        }
    }
}
