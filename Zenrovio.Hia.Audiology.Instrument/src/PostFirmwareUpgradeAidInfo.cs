using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// What a hearing aid firmware upgrade hands back: the upgraded aid's identity, its rebuilt
    /// instrument and its new firmware configuration, which the communications layer puts in the
    /// side's instrument slot.
    /// </summary>
    public class PostFirmwareUpgradeAidInfo
    {
        public PostFirmwareUpgradeAidInfo(IAudiologyIdentityMda audiologyIdentity, IAudiologyInstrument audiologyInstrument, IFirmwareConfiguration firmwareConfig)
        {
            AudiologyIdentity = audiologyIdentity;
            AudiologyInstrument = audiologyInstrument;
            FirmwareConfig = firmwareConfig;
        }

        public IAudiologyIdentityMda AudiologyIdentity { get; private set; }

        public IAudiologyInstrument AudiologyInstrument { get; private set; }

        public IFirmwareConfiguration FirmwareConfig { get; private set; }
    }
}
