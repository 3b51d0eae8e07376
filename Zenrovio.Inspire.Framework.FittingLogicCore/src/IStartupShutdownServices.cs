/*
 * Startup takes an invoker, a communications UI, a catalog id, checksum and sharc flags, an RF
 * profile byte and a firmware definition type that defaults to FirmwareDefinition.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Framework;
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IStartupShutdownServices
    {
        void Startup(IBeginInvoke beginInvoke, ICommunicationsUI commUI, int catalogId, bool checksumOnRead, bool allowSharc, byte currentWirelessRFProfile, FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition);
        void Shutdown();
        void Reset();
    }
}
