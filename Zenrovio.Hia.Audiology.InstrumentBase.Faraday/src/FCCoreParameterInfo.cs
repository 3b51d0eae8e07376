using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday
{
    /// <summary>
    /// Firmware parameters of the accessory pairing tables: the accessory type held in each special
    /// table slot and the remote type held per channel of the remote table.
    /// </summary>
    public static class FCCoreParameterInfo
    {
        public const ParamIdentifier FCC_ACCESSORY_TYPE = ParamIdentifier.FCC_ACCESSORY_TYPE;
        public const ParamIdentifier FCC_REMOTE_ACCESSORY_TYPE = ParamIdentifier.FCC_REMOTE_ACCESSORY_TYPE;
    }
}
