/*
 * Answers, for each memory index, whether that memory is ready.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IReadCompleteState
    {
        bool IsMemoryReady(int index);
    }
}
