namespace Zenrovio.Inspire.Framework.Communications
{
    // Names of firmware-configuration parts that UpdateLEA2EnabledIfRequired builds its reference
    // configurations from.

    internal enum ProductPlatform
    {
        HopperV6,
        Kingfisher,
        ZorroZ3
    }

    internal enum FirmwareFunction
    {
        Production
    }

    internal enum FirmwareCustomerRestrictions
    {
        Empty
    }

    internal enum FittingCompatibleVersion
    {
        Version2 = 2
    }
}
