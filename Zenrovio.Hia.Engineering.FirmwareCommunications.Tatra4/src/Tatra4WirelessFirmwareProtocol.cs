using System.Reflection;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4
{
    /// <summary>
    /// Tatra4 protocol over the wireless (standalone WSSI) link, the base of
    /// Tatra4_1WirelessFirmwareProtocol: the Tatra4 protocol with the SSI layout of
    /// Tatra4StandaloneWssiConstants, whose buffer holds 94 bytes (106 with the control bytes).
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Tatra4WirelessFirmwareProtocol : Tatra4FirmwareProtocol
    {
        protected override SsiConstants CreateSsiConstants()
        {
            return new Tatra4StandaloneWssiConstants();
        }
    }
}
