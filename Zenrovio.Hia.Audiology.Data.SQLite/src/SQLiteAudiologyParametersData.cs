/*
 * Binds the parameters data access to SQLite by returning a new SQLiteDatabaseFactory, initialized
 * from additionalData, on each call.
 */
using Zenrovio.Framework.Data.Sql;
using Zenrovio.Hia.Audiology.Data.Sql;

namespace Zenrovio.Hia.Audiology.Data.SQLite
{
  [global::System.Serializable]
  [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
  public class SQLiteAudiologyParametersData : SqlAudiologyParametersData
  {
	  public override IDatabaseFactory GetDatabaseFactory(string additionalData)
	  {
		  var databaseFactory = new SQLiteDatabaseFactory();
		  databaseFactory.Initialize(additionalData);
		  return databaseFactory;
	  }
  }
}
