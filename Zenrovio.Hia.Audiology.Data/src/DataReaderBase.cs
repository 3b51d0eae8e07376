/*
 * Exposes a DataTable as a forward-only IDataReader with a single result set, for subclasses to
 * build on. Read moves an index through the rows and copies each row into a buffer. Every typed
 * getter reads that buffer after MakeSureReadDone checks that Read ran at least once. Schema
 * members read the table's columns directly, and after Close or Dispose drop the table reference,
 * any member that touches the table throws.
 */
using System;
using System.Data;

namespace Zenrovio.Hia.Audiology.Data
{
public class DataReaderBase : IDataReader
{
	protected DataTable		m_oDataTable;
	/// <summary>
	/// Holds the current row's values; it is allocated on the first Read and reused for every later
	/// row.
	/// </summary>
	protected object [] row;
	protected bool m_bClosed = true;
	/// <summary>
	/// A value of -1 means Read has not been called; otherwise it is the current row index, which
	/// moves past Rows.Count once reading ends.
	/// </summary>
	protected int m_iIndex	 = -1;

	/// <summary>
	/// A null table leaves the reader closed, so the first Read throws DataException.
	/// </summary>
	protected DataReaderBase(DataTable oTable)
	{
		m_oDataTable = oTable;
		if ( m_oDataTable != null)
		{
			m_bClosed = false;
		}
	}

	public int RecordsAffected
	{
		get
		{
			return -1; 
		}
	}
	
	public bool IsClosed
	{
		get
		{
			return m_bClosed;
		}
	}

	public bool NextResult()
	{
		return false;
	}
	
	public void Close()
	{
		m_bClosed = true;
		m_oDataTable = null;
	}

	public bool Read()
	{
		int i = 0;

		if (m_bClosed)
		{
			throw new DataException("Reader is closed.");
		}

		// With three rows, calls one to three give indexes 0, 1 and 2 and return true, and the
		// fourth call gives 3 and returns false. An empty table returns false on the first call.
		if (m_iIndex < 0)
		{
			row = new object[m_oDataTable.Columns.Count];
			m_iIndex = 0;
		}
		else
		{
			m_iIndex++;
		}

		if (m_iIndex >= m_oDataTable.Rows.Count)
		{
			return false;
		}

		DataRow drow = m_oDataTable.Rows[m_iIndex];
		
		for (i = 0; i < m_oDataTable.Columns.Count; i++)
		{
			row[i] = drow[i];
		}

		return true;
	}
	
	public int Depth
	{
		get
		{
			return 0; 
		}
	}
	
	public DataTable GetSchemaTable()
	{
		DataTable dtSchema = new DataTable();
		
		dtSchema.Locale = m_oDataTable.Locale;
		dtSchema.Columns.Add("ColumnName", typeof(System.String));
		dtSchema.Columns.Add("ColumnOrdinal", typeof(System.Int32));
		dtSchema.Columns.Add("ColumnSize", typeof(System.Int32));
		dtSchema.Columns.Add("DataType", typeof(System.Type));
		dtSchema.Columns.Add("AllowDBNull", typeof(System.Boolean));

		// note:  one row per column of the source table,
		//        carrying the column's own name, position and type
		foreach (DataColumn drc in m_oDataTable.Columns)
		{
			// ColumnSize takes DataColumn.MaxLength, which is -1 for columns with no length limit,
			// such as non-string columns.
			dtSchema.Rows.Add(drc.ColumnName, drc.Ordinal, drc.MaxLength, drc.DataType, drc.AllowDBNull);
		}

		return dtSchema;
	}
	
	public void Dispose()
	{
		m_bClosed = true;
	    if (m_oDataTable != null)
		{
			// Clear empties the very table the caller supplied, so the caller sees no rows
			// afterwards.
			m_oDataTable.Clear();
			m_oDataTable = null;
		}
	}
	
	public int FieldCount
	{
		get
		{
			return m_oDataTable.Columns.Count;
		}
	}
	
	public object this[String name]
	{
		get
		{
            // An unknown name makes IndexOf return -1, so row[-1] throws IndexOutOfRangeException.
            return this[m_oDataTable.Columns.IndexOf(name)];
		}
	}
	
	public object this[int i]
	{
		get
		{
			this.MakeSureReadDone();
			return row[i];
		}
	}
	
	public String GetDataTypeName(int i)
	{
		return m_oDataTable.Columns[i].DataType.FullName;
	}
	
	public String GetName(int i)
	{
		return m_oDataTable.Columns[i].ColumnName;
	}
	
	public int GetOrdinal(String name)
	{
		return m_oDataTable.Columns.IndexOf(name);
	}
	
	public bool GetBoolean(int i)
	{
		this.MakeSureReadDone();
		// Each typed getter unboxes, which needs the exact stored type: a DBNull, or an int read
		// through GetInt64, throws InvalidCastException. Call IsDBNull first on nullable columns.
		return (bool)row[i];
	}
	
	public byte GetByte(int i)
	{
		this.MakeSureReadDone();
		return (byte)row[i];
	}
	
	public long GetBytes(int i, long fieldoffset, byte[] buffer, int length, int bufferoffset)
	{
		this.NotSupported();
		return 0;
	}
	
	public char GetChar(int i)
	{
		this.MakeSureReadDone();
		return (char)row[i];
	}
	
	public long GetChars(int i, long fieldoffset, char[] buffer, int length, int bufferoffset)
	{
		this.NotSupported();
		return 0;
	}

	public IDataReader GetData(int i)
	{
		this.NotSupported();
		return null;
	}
	
	public DateTime GetDateTime(int i)
	{
		this.MakeSureReadDone();
		return (DateTime)row[i];
	}
	
	public decimal GetDecimal(int i)
	{
		this.MakeSureReadDone();
		return (decimal)row[i];
	}
	
	public double GetDouble(int i)
	{
		this.MakeSureReadDone();
		return (double)row[i];
	}
	
	public Type GetFieldType(int i)
	{
		return m_oDataTable.Columns[i].DataType;
	}
	
	public float GetFloat(int i)
	{
		this.MakeSureReadDone();
		return (float)row[i];
	}
	
	public Guid GetGuid(int i)
	{
		this.MakeSureReadDone();
		return (Guid)row[i];
	}
	
	public short GetInt16(int i)
	{
		this.MakeSureReadDone();
		return (short)row[i];
	}
	
	public int GetInt32(int i)
	{
		this.MakeSureReadDone();
		return (int)row[i];
	}
	
	public long GetInt64(int i)
	{
		this.MakeSureReadDone();
		return (long)row[i];
	}
	
	public String GetString(int i)
	{
		this.MakeSureReadDone();
		return (string)row[i];
	}

	public object GetValue(int i)
	{
		this.MakeSureReadDone();
		return row[i];
	}

	public bool IsDBNull(int i)
	{
		this.MakeSureReadDone();
		return Convert.IsDBNull(row[i]);
	}
	
	public int GetValues(object[] values)
	{
		this.MakeSureReadDone();

		int i;
		int len;

		// Copies as many values as both arrays can hold; a five-column row read into a three-slot
		// array copies 3 values and returns 3.
		if (row.Length > values.Length)
		{
			// arrar is too small
			len = values.Length;
		}
		else
		{
			len = row.Length;
		}

		for (i = 0; i < len; i++)
		{
			values[i] = row[i];
		}

		return len;
	}

	public object [] GetValues()
	{
		this.MakeSureReadDone();
		// Returns the internal buffer itself, so the next Read overwrites any values a caller kept
		// from it.
		return row;
	}

	protected void NotSupported()
	{
		// Used by the stream-style getters; the return statements that follow this call are never
		// reached.
		throw new NotSupportedException();
	}
	
	protected void MakeSureReadDone()
	{
		if (m_iIndex < 0)
		{
			throw new DataException("Read must be performed first.");
		}
	}
}


}
