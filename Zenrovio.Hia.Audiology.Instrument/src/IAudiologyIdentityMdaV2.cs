/*
 * Identity data area whose read-write fields match IAudiologyIdentityMdaV1 except that it has no
 * branding software code, catalog id or matrix slope.
 */
using System;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public interface IAudiologyIdentityMdaV2 : IAudiologyIdentityMda
    {
        int ProductFamilyId { get; set; }
        int ProductLineId { get; set; }
        int DesignGroupId { get; set; }
        int MatrixPeakOutput { get; set; }
        int MatrixGain { get; set; }

        int StyleId { get; set; }

        int FitDepthId { get; set; }

        int CircuitFeaturePackageId { get; set; }

        string SerialNumber { get; set; }

        DateTime BrandTime { get; set; }

        AidStateEnum AidState { get; set; }

    }
}
