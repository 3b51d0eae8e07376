namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// The sessions of a patient, read by index.
    /// </summary>
    public interface ISessions
    {
        int Count { get; }

        ISession GetSession(int index);

        bool IsSet();
    }
}
