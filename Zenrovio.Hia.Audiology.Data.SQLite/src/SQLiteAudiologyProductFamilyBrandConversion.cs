/*
 * Binds the product family brand conversion data access to SQLite: each GetDatabaseFactory call
 * builds a new SQLiteDatabaseFactory initialized with additionalData.
 */
using Zenrovio.Framework.Data.Sql;
using Zenrovio.Hia.Audiology.Data.Sql;

namespace Zenrovio.Hia.Audiology.Data.SQLite
{
  [global::System.Serializable]
  [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
  public class SQLiteAudiologyProductFamilyBrandConversion : SqlAudiologyProductFamilyBrandConversion
  {
    public override IDatabaseFactory GetDatabaseFactory(string additionalData)
    {
      var databaseFactory = new SQLiteDatabaseFactory();
      databaseFactory.Initialize(additionalData);
      return databaseFactory;
    }
  }
}
