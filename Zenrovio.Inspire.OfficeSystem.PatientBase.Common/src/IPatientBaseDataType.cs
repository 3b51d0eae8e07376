namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// The kind of data an action holds (e.g. an audiogram or a fitting) and its format.
    /// </summary>
    public interface IPatientBaseDataType
    {
        short Code { get; set; }

        short Format { get; set; }

        int FormatExt { get; }
    }
}
