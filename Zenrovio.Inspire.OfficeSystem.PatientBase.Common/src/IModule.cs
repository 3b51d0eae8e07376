namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// A registered module as a NOAH style module sees it.
    /// </summary>
    public interface IModule
    {
        int ModuleId { get; set; }

        string Name { get; set; }

        string Path { get; set; }

        bool IsSet();
    }
}
