/*
 * Manufacturable engineering identity contract: on top of the base identity it adds manufacturer
 * ID, shell code, PFS32CompatibleVersion, engineering instrument ID, hardware configuration and
 * model revision fields.
 */
using System.Reflection;
using Zenrovio.Hia;

namespace Zenrovio.Hia.Engineering.Instrument
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public interface IManufacturableEngineeringIdentityMdaV1 : IEngineeringIdentityMda, IManufacturerDataArea
    {
        int ManufacturerId { get; set; }

        ShellCode ShellCode { get; set; }

        int PFS32CompatibleVersion { get; set; }

        int EngineeringInstrumentID { get; set; }

        int HardwareConfiguration { get; set; }

        int ModelRevision { get; set; }
    }
}
