using System;

namespace Zenrovio.Hia.Engineering.Firmware.Memory
{
    public delegate void MemoryBlockIdChangedEventHandler(object sender, MemoryBlockIdChangedEventArgs e);

    /// <summary>
    /// Raised by a MemoryBlockDefinition when its memory type or name changes, so that a collection
    /// keyed by id and by name can move the block to its new keys.
    /// </summary>
    public class MemoryBlockIdChangedEventArgs : EventArgs
    {
        private readonly int m_OldIdentifier;
        private readonly int m_NewIdentifier;
        private readonly string m_OldName;
        private readonly string m_NewName;

        public MemoryBlockIdChangedEventArgs(int oldIdentifier, string oldName, int newIdentifier, string newName)
        {
            m_OldIdentifier = oldIdentifier;
            m_OldName = oldName;
            m_NewIdentifier = newIdentifier;
            m_NewName = newName;
        }

        public int OldIdentifier
        {
            get { return m_OldIdentifier; }
        }

        public int NewIdentifier
        {
            get { return m_NewIdentifier; }
        }

        public string OldName
        {
            get { return m_OldName; }
        }

        public string NewName
        {
            get { return m_NewName; }
        }
    }
}
