/*
 * An index and name for one memory a request asks about; ToString gives, for example, "Index: 2 -
 * Name".
 */
using System;

namespace Zenrovio.Hia.Cloud.Data
{
    [Serializable]
    public class MemoryRequestedDetails
    {
        public int Index { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return $"Index: {Index} - {Name}";
        }
    }
}
