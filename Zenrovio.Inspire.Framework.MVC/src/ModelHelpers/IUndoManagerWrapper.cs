/*
 * Abstracts turning transaction ignoring on and off and clearing undo stacks.
 */
namespace Zenrovio.Inspire.Framework.MVC.ModelHelpers
{
    public interface IUndoManagerWrapper
    {
        bool IgnoreAllTransactions { get; set; }
        void ClearStacks();
    }
}
