// Stand-in for the ADODB interop assembly (Microsoft ActiveX Data Objects over COM), which no registry serves: ADO and its ODBC/OLE DB drivers are Windows COM components, absent here, so no connection can be opened.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace ADODB
{
    public enum CommandTypeEnum
    {
        adCmdText = 1
    }

    public enum CursorTypeEnum
    {
        adOpenStatic = 3
    }

    public enum LockTypeEnum
    {
        adLockReadOnly = 1,
        adLockPessimistic = 2,
        adLockOptimistic = 3
    }

    public enum ExecuteOptionEnum
    {
        adExecuteNoRecords = 128
    }

    public enum AffectEnum
    {
        adAffectCurrent = 1
    }

    /// <summary>
    /// A connection to a data source. State is 0 (closed) until Open succeeds; without ADO's COM
    /// components Open fails with a COMException that names the driver the connection string asks for.
    /// </summary>
    public class ConnectionClass
    {
        public int State { get; private set; }

        public void Open(string ConnectionString, string UserID, string Password, int Options)
        {
            if (string.IsNullOrEmpty(ConnectionString))
            {
                throw new ArgumentException("The connection string is empty.", nameof(ConnectionString));
            }

            Match driver = Regex.Match(ConnectionString, @"(?:Driver|Provider)\s*=\s*\{?([^;}]*)\}?", RegexOptions.IgnoreCase);
            string name = driver.Success ? driver.Groups[1].Value : ConnectionString;
            throw new COMException("ADO is not available: data source driver '" + name + "' cannot be loaded.");
        }

        public void Close()
        {
            State = 0;
        }

        public int BeginTrans()
        {
            throw Closed();
        }

        public void CommitTrans()
        {
            throw Closed();
        }

        public void RollbackTrans()
        {
            throw Closed();
        }

        internal void CheckOpen()
        {
            if (State == 0)
            {
                throw Closed();
            }
        }

        private static COMException Closed()
        {
            return new COMException("Operation is not allowed when the object is closed.");
        }
    }

    /// <summary>
    /// A command run on an open connection.
    /// </summary>
    public class CommandClass
    {
        public CommandTypeEnum CommandType { get; set; }

        public string CommandText { get; set; }

        public ConnectionClass ActiveConnection { get; set; }

        public object Execute(out object RecordsAffected, ref object Parameters, int Options)
        {
            RecordsAffected = 0;
            if (ActiveConnection == null)
            {
                throw new COMException("The command has no open connection.");
            }
            ActiveConnection.CheckOpen();
            return null;
        }
    }

    public class Field
    {
        public Field(string name)
        {
            Name = name;
            Value = DBNull.Value;
        }

        public string Name { get; }

        public object Value { get; set; }
    }

    /// <summary>
    /// The columns of a recordset's current row, looked up by name without regard to case.
    /// </summary>
    public class Fields : IEnumerable
    {
        private readonly List<Field> _fields = new List<Field>();

        public Field this[object Index]
        {
            get
            {
                if (Index is int position)
                {
                    return _fields[position];
                }
                string name = Convert.ToString(Index);
                Field field = _fields.Find(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
                if (field == null)
                {
                    throw new IndexOutOfRangeException("Item cannot be found in the collection corresponding to the requested name or ordinal.");
                }
                return field;
            }
        }

        public int Count
        {
            get { return _fields.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return _fields.GetEnumerator();
        }
    }

    /// <summary>
    /// The rows a query returns. Opening one needs an open connection.
    /// </summary>
    public class RecordsetClass
    {
        public RecordsetClass()
        {
            Fields = new Fields();
        }

        public Fields Fields { get; }

        public int State { get; private set; }

        public int RecordCount { get; private set; }

        public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options)
        {
            ConnectionClass connection = ActiveConnection as ConnectionClass;
            if (connection == null)
            {
                throw new COMException("The recordset has no connection.");
            }
            connection.CheckOpen();
            State = 1;
        }

        public void Close()
        {
            if (State == 0)
            {
                throw new COMException("Operation is not allowed when the object is closed.");
            }
            State = 0;
            RecordCount = 0;
        }

        public void AddNew(object FieldList, object Values)
        {
            CheckOpen();
        }

        public void UpdateBatch(AffectEnum AffectRecords)
        {
            CheckOpen();
        }

        public void MoveFirst()
        {
            CheckOpen();
        }

        public void MoveNext()
        {
            CheckOpen();
        }

        private void CheckOpen()
        {
            if (State == 0)
            {
                throw new COMException("Operation is not allowed when the object is closed.");
            }
        }
    }
}
