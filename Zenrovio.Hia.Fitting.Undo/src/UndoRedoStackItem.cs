/*
 * Holds one stack entry: the undo/redo text, the Side, and a blob file name, all set once in the
 * constructor and read through get-only properties.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Undo
{
    public class UndoRedoStackItem
    {
        private readonly string m_undoRedoText;
        private readonly string m_blobFileName;
        private readonly Side m_side;

        /// <summary>
        /// Stores the arguments as given, with no check for null or empty values.
        /// </summary>
        public UndoRedoStackItem(string undoRedoText, string BlobFileName, Side side)
        {
            m_undoRedoText = undoRedoText;
            m_blobFileName = BlobFileName;
            m_side = side;
        }

        public Side Side
        {
            get { return m_side; }
        }

        public string UndoRedoText
        {
            get { return m_undoRedoText; }
        }

        public string BlobFileName
        {
            get { return m_blobFileName; }
        }
    }
}
