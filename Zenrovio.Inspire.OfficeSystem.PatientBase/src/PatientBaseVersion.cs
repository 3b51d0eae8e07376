/*
 * Holds the file major, minor and build parts of a version as settable integers for
 * IPatientBaseAPIVersion.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

    public class PatientBaseVersion : IPatientBaseAPIVersion
    {
        public int FileMajorPart { get; set; }

        public int FileMinorPart { get; set; }

        public int FileBuildPart { get; set; }
    }
}
