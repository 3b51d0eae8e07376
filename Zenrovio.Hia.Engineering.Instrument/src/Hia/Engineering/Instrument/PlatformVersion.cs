namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// The platform, platform revision and firmware version that a firmware version belongs to.
    /// </summary>
    public class PlatformVersion
    {
        public PlatformVersion(int platformId, int platformRevisionId, int firmwareVersionId)
        {
            PlatformID = platformId;
            PlatformRevisionID = platformRevisionId;
            FirmwareVersionID = firmwareVersionId;
        }

        public int PlatformID { get; private set; }

        public int PlatformRevisionID { get; private set; }

        public int FirmwareVersionID { get; private set; }
    }
}
