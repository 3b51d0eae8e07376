using Zenrovio.Dormerex.Engineering;
using Zenrovio.Dormerex.Engineering.Firmware;
using Zenrovio.Dormerex.Audiology.Definition;

namespace Zenrovio.Dormerex.Audiology.Communications
{
    public static class WirelessAidDiscoveryInfoExtensions
    {
        public static bool GetIsPiccoloAid(this WirelessAidDiscoveryInfo aidDiscoveryData)
        {
            // Classification depends only on AppId, which is 0 when the discovery data carried no
            // application id.
            return PiccoloApplicationIdCheck.GetIsPiccoloApplicationId(aidDiscoveryData.AppId);
        }
    }
}
