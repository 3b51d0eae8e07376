/*
 * Non-manufacturable engineering identity contract that adds shell code, PFS32CompatibleVersion,
 * model revision and five model part package ID fields to the base identity.
 */
using System.Reflection;
using Zenrovio.Hia;

namespace Zenrovio.Hia.Engineering.Instrument
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public interface INonManufacturableEngineeringIdentityMdaV1 : IEngineeringIdentityMda, IManufacturerDataArea
    {
        ShellCode ShellCode { get; set; }

        int PFS32CompatibleVersion { get; set; }


        int ModelRevision { get; set; }

        int ModelPartPackageId1 { get; set; }

        int ModelPartPackageId2 { get; set; }

        int ModelPartPackageId3 { get; set; }

        int ModelPartPackageId4 { get; set; }


        int ModelPartPackageId5 { get; set; }
    }
}
