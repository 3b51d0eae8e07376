using System;
using System.Data;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Data.Sql
{
    class Tools
    {
        #region DataReaderToDataTable

        /// <summary>
        /// Converts a DataReader to a DataTable. Will close the DataReader passed in
        /// when done. 
        /// </summary>
        internal static DataTable DataReaderToDataTable(IDataReader oReader)
        {
            int i;
            object[] oValues = null ;

            DataTable oTable = new DataTable();
            // Uses the current culture, unlike the data classes which use invariant culture.
            oTable.Locale = CultureInfo.CurrentCulture;

            // Suspends constraint checks and index upkeep while rows load; EndLoadData turns them
            // back on.
            oTable.BeginLoadData(); // speeds row loading

            // create columns
            for (i=0; i < oReader.FieldCount; i++)
            {
                oTable.Columns.Add( oReader.GetName(i), oReader.GetFieldType(i) );
            }

            // load and add row through array
            oValues = new object[oReader.FieldCount];

            while (oReader.Read())
            {
                // The same array is reused each row; Rows.Add copies the values into the new row.
                oReader.GetValues(oValues);
                oTable.Rows.Add(oValues);
            }

            // The reader is closed only after a full read; if Read or Add throws it stays open.
            oReader.Close();

            oTable.EndLoadData();  // done with special loading routines

            return oTable;
        }
        #endregion

        #region DataSetToDataReader

        /// <summary>
        /// Takes a DataSet and returns an IDataReader over the named table,
        /// or null if the table is not in it.
        /// </summary>
        internal static IDataReader DataSetToDataReader(DataSet Set, string TableName)
        {
            // IndexOf returns -1 for a missing name, so a missing table gives null rather than an
            // exception.
            if (Set.Tables.IndexOf(TableName) > (-1))
            {
                return new AccessDataReader(Set.Tables[TableName]);
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Common database closed exception handler.
        /// </summary>
        internal static void DataBaseClosedError()
        {
            throw new DataException("Database is closed");
        }
    }
}
