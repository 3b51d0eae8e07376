/*
 * Minimal base for per-memory data log records, exposing only their version.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IDataLogMemory
    {
        int Version{ get; }
    }
}
