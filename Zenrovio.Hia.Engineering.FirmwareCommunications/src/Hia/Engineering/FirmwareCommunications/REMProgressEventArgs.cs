/*
 * Immutable event data pairing a real-ear measurement progress step with the programmer channel of
 * the instrument that reached it; both values are fixed by the constructor and only read
 * afterwards.
 */
using System;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    /// <summary>
    /// A real-ear measurement step reached on the instrument at the programmer channel.
    /// </summary>
    public class REMProgressEventArgs : EventArgs
    {
        private readonly REMProgressID m_ProgressID;
        private readonly ulong m_ProgrammerChannel;

        /// <summary>
        /// Nothing is validated here; any progress ID and any channel value are stored exactly as
        /// given.
        /// </summary>
        public REMProgressEventArgs(REMProgressID progressID, ulong programmerChannel)
        {
            m_ProgressID = progressID;
            m_ProgrammerChannel = programmerChannel;
        }

        public REMProgressID ProgressID
        {
            get { return m_ProgressID; }
        }

        public ulong ProgrammerChannel
        {
            get { return m_ProgrammerChannel; }
        }
    }
}
