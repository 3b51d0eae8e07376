/*
 * SQLite binding for generic data: each call returns a new SQLiteDatabaseFactory initialized from
 * additionalData.
 */
using Zenrovio.Framework.Data.Sql;
using Zenrovio.Hia.Audiology.Data.Sql;

namespace Zenrovio.Hia.Audiology.Data.SQLite
{
  public class SQLiteGenericData : SqlGenericData
  {
    public override IDatabaseFactory GetDatabaseFactory(string additionalData)
    {
      var databaseFactory = new SQLiteDatabaseFactory();
      databaseFactory.Initialize(additionalData);
      return databaseFactory;
    }
  }
}
