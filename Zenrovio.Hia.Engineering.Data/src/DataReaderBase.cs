/*
 * Exposes a DataTable as a forward-only IDataReader over a single result set. Read copies the
 * current table row into the shared row buffer, and each value accessor reads from that buffer
 * after MakeSureReadDone confirms Read has run at least once. Metadata members such as GetName,
 * GetFieldType and GetSchemaTable read the table's columns directly instead. Close and Dispose
 * both mark the reader closed and drop the table, after which Read throws DataException and
 * members that touch the table fail.
 */
using System;
using System.Data;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Data
{
	public class DataReaderBase : IDataReader
    {
        protected DataTable m_oDataTable = null;
		/// <summary>
		/// Buffer sized to the column count on the first Read and overwritten in place for each
		/// later row.
		/// </summary>
		protected object[] row = null;
		protected bool m_bClosed = true;
		/// <summary>
		/// -1 means Read has not run yet; after that it goes up by one on every call, even past the
		/// last row.
		/// </summary>
		protected int m_iIndex = -1;


		/// <summary>
		/// A null table leaves the reader closed, so the first Read throws DataException.
		/// </summary>
		protected DataReaderBase(DataTable oTable)
		{
			m_oDataTable = oTable;
			if (m_oDataTable != null)
			{
				m_bClosed = false;
			}
		}

		#region Implementation of IDataReader

	public int RecordsAffected {
		get{ return -1; }
	}

	public bool IsClosed {
		get{ return m_bClosed; }
	}

	public bool NextResult() {
		return false;
	}

	public void Close() {
		m_bClosed = true;
		m_oDataTable = null;
	}

	/// <summary>
	/// Trace for a two-row table: the first call allocates the buffer, sets the index to 0 and
	/// returns true. The second call moves to 1 and returns true. The third moves to 2 and returns
	/// false without touching the buffer.
	/// </summary>
	public bool Read() {
		int i = 0;
		if(m_bClosed) {
			throw new DataException("Reader is closed.");
		}
		if(m_iIndex < 0) {
			row = new object[m_oDataTable.Columns.Count];
			m_iIndex = 0;
		} else {
			m_iIndex++;
		}

		if(m_iIndex >= m_oDataTable.Rows.Count) {
			return false;
		}

		DataRow currentRow = m_oDataTable.Rows[m_iIndex];
		for(i=0; i < m_oDataTable.Columns.Count; i++) {
			row[i] = currentRow[i];
		}
		return true;
	}

	public int Depth {
		get{ return 0;}
	}

	/// <summary>
	/// Gives one row for each data column, carrying the column's name, position, size, type and
	/// whether it allows nulls.
	/// </summary>
	public DataTable GetSchemaTable() {
		DataColumn col;
		DataTable oSchemaTable = new DataTable();
		oSchemaTable.Locale = CultureInfo.InvariantCulture;
		oSchemaTable.Columns.Add("ColumnName", typeof(string));
		oSchemaTable.Columns.Add("ColumnOrdinal", typeof(int));
		oSchemaTable.Columns.Add("ColumnSize", typeof(int));
		oSchemaTable.Columns.Add("DataType", typeof(Type));
		oSchemaTable.Columns.Add("AllowDBNull", typeof(bool));
		foreach(DataColumn col2 in m_oDataTable.Columns)
        {
            col = col2;
			// DataColumn.MaxLength is -1 for columns with no length limit, which includes
			// non-string columns.
			oSchemaTable.Rows.Add(col.ColumnName, col.Ordinal, col.MaxLength, col.DataType, col.AllowDBNull);
		}
		return oSchemaTable;
	}

	public void Dispose() {
        m_bClosed = true;
        m_oDataTable = null;
	}
		#endregion

		#region Implementation of IDataRecord
		public int FieldCount {
			get{ return m_oDataTable.Columns.Count; }
		}

	/// <summary>
	/// An unknown name gives -1 from IndexOf, so the buffer lookup throws IndexOutOfRangeException.
	/// </summary>
	public object this[string name] {
		get{ return this[m_oDataTable.Columns.IndexOf(name)]; }
	}

	public object this[int i] {
		get{
			MakeSureReadDone();
			return row[i];
		}
	}

	public string GetDataTypeName(int i) {
		return m_oDataTable.Columns[i].DataType.FullName;
	}

	public string GetName(int i) {
		return m_oDataTable.Columns[i].ColumnName;
	}
	public int GetOrdinal(string name) {
		return m_oDataTable.Columns.IndexOf(name);

	}

	/// <summary>
	/// Each typed getter unboxes, so the stored type must match exactly. A boxed long read through
	/// GetInt32, or DBNull through any getter, throws InvalidCastException, so check IsDBNull
	/// first.
	/// </summary>
	public bool GetBoolean(int i) {
		MakeSureReadDone();
		return (bool) row[i];
	}

	public byte GetByte(int i) {
		MakeSureReadDone();
		return (byte) row[i];
	}

	public long GetBytes(int i, long fieldoffset, byte[] buffer, int length, int bufferoffset) {
		NotSupported();
		return 0L;
	}

	public char GetChar(int i) {
		MakeSureReadDone();
		return (char) row[i];
	}

	public long GetChars(int i, long fieldoffset, char[] buffer, int length, int bufferoffset) {
		NotSupported();
		return 0L;
	}

	public IDataReader GetData(int i) {
		NotSupported();
		return null;

	}

	public DateTime GetDateTime(int i) {
		MakeSureReadDone();
		return (DateTime) row[i];
	}

	public decimal GetDecimal(int i) {
		MakeSureReadDone();
		return (decimal) row[i];
	}

	public double GetDouble(int i) {
		MakeSureReadDone();
		return (double) row[i];
	}

	public Type GetFieldType(int i) {
		return m_oDataTable.Columns[i].DataType;
	}

	public float GetFloat(int i) {
		MakeSureReadDone();
		return (float) row[i];
	}

	public Guid GetGuid(int i) {
		MakeSureReadDone();
		return (Guid) row[i];
	}

	public short GetInt16(int i) {
		MakeSureReadDone();
		return (short) row[i];
	}

	public int GetInt32(int i) {
		MakeSureReadDone();
		return (int) row[i];
	}

	public long GetInt64(int i) {
		MakeSureReadDone();
		return (long) row[i];
	}

	public string GetString(int i) {
		MakeSureReadDone();
		return (String) row[i];
	}

	public object GetValue(int i) {
		MakeSureReadDone();
		return row[i];
	}

	public bool IsDBNull(int i) {
		MakeSureReadDone();
		return Convert.IsDBNull(row[i]);
	}

	/// <summary>
	/// Copies the smaller of the two lengths: five columns into a three-slot array copies three and
	/// returns 3.
	/// </summary>
	public int GetValues(object[] values) {
		MakeSureReadDone();
		int i;
		int cnt;
		if(row.Length > values.Length){
			cnt = values.Length;
		}else{
			cnt = row.Length;
		}

		for(i = 0; i < cnt; i++){
			values[i] = row[i];
		}
		return cnt;
	}

	/// <summary>
	/// Returns the buffer itself, not a copy, so the next Read overwrites what a caller holds.
	/// </summary>
	public object[] GetValues() {
		MakeSureReadDone();
        return row;
    }
		#endregion

		protected void NotSupported() {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Guards against reading before the first Read, while the buffer is still null.
		/// </summary>
		protected void MakeSureReadDone() {
			if(m_iIndex < 0) {
				throw new DataException("Read must be performed first.");
			}
		}

	}
}
