using System.Data;

namespace Zenrovio.Hia.Audiology.Data.Sql
{
    /// <summary>
    /// Reader over an in-memory DataTable.
    /// </summary>
    public class AccessDataReader : DataReaderBase
    {
        internal AccessDataReader(DataTable oTable)
            : base(oTable)
        {
        }
    }
}
