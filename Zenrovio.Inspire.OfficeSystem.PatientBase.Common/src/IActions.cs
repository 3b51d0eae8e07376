namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// The actions of a session, read by index.
    /// </summary>
    public interface IActions
    {
        int Count { get; }

        void Add(IAction action);

        IAction GetAction(int index);

        void Remove(string actionId);

        bool IsSet();
    }
}
