/*
 * Adapts product selection data access to SQLite: it supplies a new, initialized
 * SQLiteDatabaseFactory and formats DateTime values for queries as ISO 8601 round-trip text.
 */
using System;
using System.Globalization;
using Zenrovio.Framework.Data.Sql;
using Zenrovio.Hia.Audiology.Data.Sql;

namespace Zenrovio.Hia.Audiology.Data.SQLite
{
  [global::System.Serializable]
  [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
  public class SQLiteProductSelectionData : SqlProductSelectionData
  {
    public override IDatabaseFactory GetDatabaseFactory(string additionalData)
    {
      var databaseFactory = new SQLiteDatabaseFactory();
      databaseFactory.Initialize(additionalData);
      return databaseFactory;
    }

    /// <summary>
    /// Format the date time for database querries
    /// </summary>
    protected override string FormatDateTime(DateTime dateTime)
    {
      // The "O" pattern writes seven fractional-second digits, then "Z" for UTC values, an offset
      // for local values, or nothing for unspecified ones, so the result does not depend on the
      // current culture.
      return dateTime.ToString("O", CultureInfo.InvariantCulture);
    }
  }
}
