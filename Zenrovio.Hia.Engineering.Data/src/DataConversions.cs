/*
 * Declares conversions between an IDataReader and a DataSet; both methods return null without
 * reading their arguments, so callers get no data back.
 */
using System.Data;

namespace Zenrovio.Hia.Engineering.Data
{
    internal class DataConversions
    {
        public DataConversions()
        {
        }

        public DataSet DataReaderToDataSet(IDataReader Reader, string DataSetName, string TableName)
        {
            return null;
        }

        public IDataReader DataSetToDataReader(string TableName, DataSet Set)
        {
            return null;
        }

    }
}
