/*
 * Declares conversions between IDataReader and DataSet; as written, both methods return null
 * without reading their arguments.
 */
using System.Data;

namespace Zenrovio.Hia.Audiology.Data
{
	internal class DataConversions
	{
		public DataConversions()
		{
		}

		//************************************************
		// Functions used by interface	
		//************************************************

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
