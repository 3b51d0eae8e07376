/*
 * Declares settings objects that carry a target file name and can save themselves.
 */
namespace Inspire.InstallProcess
{
    public interface IPersistedSettings
    {
        string FileName { get; set; }
        void Save();
    }
}
