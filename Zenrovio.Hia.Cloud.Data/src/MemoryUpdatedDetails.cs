/*
 * Adds a per-memory update status to index and name; ToString prints the enum member name, for
 * example "Index: 1 - Name - <member>".
 */
using System;

namespace Zenrovio.Hia.Cloud.Data
{
    [Serializable]
    public class MemoryUpdatedDetails
    {
        public int Index { get; set; }
        public string Name { get; set; }
        public RemoteProgrammingRequestMemoryUpdateStatus Status { get; set; }

        public override string ToString()
        {
            return $"Index: {Index} - {Name} - {Status}";
        }
    }
}
