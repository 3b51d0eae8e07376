/*
 * Wraps a generic Stack of UndoRedoStackItem so that code outside this assembly can only peek,
 * count and enumerate, while push, pop and clear stay internal. Pop and Peek check for an empty
 * stack and throw AudiologyException rather than letting Stack throw, so callers should test
 * Count() first.
 */
using System.Collections;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Undo
{
    public class UndoRedoStack : IEnumerable<UndoRedoStackItem>
    {
        private readonly Stack<UndoRedoStackItem> m_undoRedoStack;

        public UndoRedoStack() { m_undoRedoStack = new Stack<UndoRedoStackItem>(); }

        internal void Push(UndoRedoStackItem item) { m_undoRedoStack.Push(item); }

        internal UndoRedoStackItem Pop()
        {
            if (m_undoRedoStack.Count > 0)
            {
                return m_undoRedoStack.Pop();
            }
            throw new AudiologyException("The UndoRedoStack has a count of 0, you can NOT pop an item off a stack with a count of 0");
        }

        public UndoRedoStackItem Peek()
        {
            if (m_undoRedoStack.Count > 0)
            {
                return m_undoRedoStack.Peek();
            }
            throw new AudiologyException("The UndoRedoStack has a count of 0, you can NOT peek at an item on the stack with a count of 0");
        }

        internal void Clear() { m_undoRedoStack.Clear(); }

        /// <summary>
        /// Count is a method, so it is called as Count(); being an instance method it is chosen
        /// over the LINQ Count() extension.
        /// </summary>
        public int Count() { return m_undoRedoStack.Count; }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_undoRedoStack.GetEnumerator();
        }

        /// <summary>
        /// Enumerates from the most recently pushed item down to the oldest, as Stack does, and
        /// fails if the stack changes mid-loop.
        /// </summary>
        public IEnumerator<UndoRedoStackItem> GetEnumerator()
        {
            return m_undoRedoStack.GetEnumerator();
        }
    }
}
