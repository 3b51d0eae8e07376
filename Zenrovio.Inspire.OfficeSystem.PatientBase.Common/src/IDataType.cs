namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// The data type code and format of an action, as a NOAH style module sees them.
    /// </summary>
    public interface IDataType
    {
        short Code { get; set; }

        short Format { get; set; }
    }
}
