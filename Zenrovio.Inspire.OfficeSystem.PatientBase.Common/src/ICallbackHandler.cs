namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// The connecting module's handler, given to the patient database when it connects.
    /// </summary>
    public interface ICallbackHandler
    {
    }
}
