using Zenrovio.Framework.Data.Sql;

namespace Zenrovio.Hia.Audiology.Data.Sql
{
    /// <summary>
    /// Used to maintain inheritance structure when data is implemented via sql
    /// </summary>
    public abstract class SqlGenericData : SqlGenericDataBase
    {
        
    }
}
