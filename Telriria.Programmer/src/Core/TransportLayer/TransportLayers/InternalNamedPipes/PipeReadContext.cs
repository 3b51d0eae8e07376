using System.IO;

namespace Telriria.Programmer.Core.TransportLayer.TransportLayers.InternalNamedPipes
{
    /// <summary>
    /// Pipe read context wrapper.
    /// </summary>
    internal struct PipeReadContext
    {
        /// <summary>
        /// The buffer a read fills; its bytes are collected into MemoryStream until the message is
        /// complete.
        /// </summary>
        public byte[] Data;

        public MemoryStream MemoryStream;
    }
}
