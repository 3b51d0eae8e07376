// Stand-in for the ADODB interop assembly (Microsoft ActiveX Data Objects over COM), which no registry serves: its calls are handed on to System.Data.Odbc, so a connection opens wherever the ODBC driver that its connection string names is installed; a failure to open comes back as ADO's COMException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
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
    /// A connection to a data source over ODBC. State is 0 (closed) until Open succeeds; when ODBC
    /// or the driver that the connection string asks for cannot be loaded, Open fails with a
    /// COMException that names the driver and gives ODBC's error.
    /// </summary>
    public class ConnectionClass
    {
        private OdbcConnection _connection;
        private OdbcTransaction _transaction;

        public int State
        {
            get { return _connection != null && _connection.State == ConnectionState.Open ? 1 : 0; }
        }

        public void Open(string ConnectionString, string UserID, string Password, int Options)
        {
            if (string.IsNullOrEmpty(ConnectionString))
            {
                throw new ArgumentException("The connection string is empty.", nameof(ConnectionString));
            }

            string credentials = (string.IsNullOrEmpty(UserID) ? "" : ";UID=" + UserID) + (string.IsNullOrEmpty(Password) ? "" : ";PWD=" + Password);
            OdbcConnection connection = null;
            try
            {
                connection = new OdbcConnection(ConnectionString.TrimEnd(';') + credentials);
                connection.Open();
            }
            catch (Exception e)
            {
                connection?.Dispose();
                Match driver = Regex.Match(ConnectionString, @"(?:Driver|Provider)\s*=\s*\{?([^;}]*)\}?", RegexOptions.IgnoreCase);
                string name = driver.Success ? driver.Groups[1].Value : ConnectionString;
                throw new COMException("Data source driver '" + name + "' cannot be opened: " + e.Message, e);
            }
            _connection = connection;
        }

        public void Close()
        {
            _transaction?.Dispose();
            _transaction = null;
            _connection?.Dispose();
            _connection = null;
        }

        public int BeginTrans()
        {
            CheckOpen();
            _transaction = _connection.BeginTransaction();
            return 1;
        }

        public void CommitTrans()
        {
            EndTransaction().Commit();
        }

        public void RollbackTrans()
        {
            EndTransaction().Rollback();
        }

        /// <summary>
        /// A command over this connection, inside its transaction while one is open.
        /// </summary>
        internal OdbcCommand CreateCommand(string text)
        {
            CheckOpen();
            return new OdbcCommand(text, _connection, _transaction);
        }

        private OdbcTransaction EndTransaction()
        {
            CheckOpen();
            if (_transaction == null)
            {
                throw new COMException("No transaction is active.");
            }
            OdbcTransaction transaction = _transaction;
            _transaction = null;
            return transaction;
        }

        private void CheckOpen()
        {
            if (State == 0)
            {
                throw new COMException("Operation is not allowed when the object is closed.");
            }
        }
    }

    /// <summary>
    /// A command run on an open connection; it returns no rows (the callers run it with
    /// adExecuteNoRecords) and gives the number of rows it changed.
    /// </summary>
    public class CommandClass
    {
        public CommandTypeEnum CommandType { get; set; }

        public string CommandText { get; set; }

        public ConnectionClass ActiveConnection { get; set; }

        public object Execute(out object RecordsAffected, ref object Parameters, int Options)
        {
            if (ActiveConnection == null)
            {
                throw new COMException("The command has no open connection.");
            }
            using (OdbcCommand command = ActiveConnection.CreateCommand(CommandText))
            {
                RecordsAffected = command.ExecuteNonQuery();
            }
            return null;
        }
    }

    /// <summary>
    /// One column of the recordset's current row.
    /// </summary>
    public class Field
    {
        private readonly RecordsetClass _recordset;
        private readonly DataColumn _column;

        internal Field(RecordsetClass recordset, DataColumn column)
        {
            _recordset = recordset;
            _column = column;
        }

        public string Name
        {
            get { return _column.ColumnName; }
        }

        public object Value
        {
            get { return _recordset.CurrentRow[_column]; }
            set { _recordset.CurrentRow[_column] = value ?? DBNull.Value; }
        }
    }

    /// <summary>
    /// The columns of a recordset's current row, looked up by name without regard to case.
    /// </summary>
    public class Fields : IEnumerable
    {
        private readonly RecordsetClass _recordset;

        internal Fields(RecordsetClass recordset)
        {
            _recordset = recordset;
        }

        public Field this[object Index]
        {
            get
            {
                DataColumnCollection columns = _recordset.Table.Columns;
                DataColumn column = Index is int position ? columns[position] : columns[Convert.ToString(Index)];
                if (column == null)
                {
                    throw new IndexOutOfRangeException("Item cannot be found in the collection corresponding to the requested name or ordinal.");
                }
                return new Field(_recordset, column);
            }
        }

        public int Count
        {
            get { return _recordset.Table.Columns.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            var fields = new List<Field>();
            foreach (DataColumn column in _recordset.Table.Columns)
            {
                fields.Add(new Field(_recordset, column));
            }
            return fields.GetEnumerator();
        }
    }

    /// <summary>
    /// The rows a query returns, read at once (a static cursor) over an open connection. An
    /// updatable recordset writes its current row back with UpdateBatch.
    /// </summary>
    public class RecordsetClass
    {
        private OdbcDataAdapter _adapter;
        private DataTable _table;
        private bool _readOnly;
        private int _position;

        public RecordsetClass()
        {
            Fields = new Fields(this);
        }

        public Fields Fields { get; }

        public int State
        {
            get { return _table == null ? 0 : 1; }
        }

        public int RecordCount
        {
            get { return _table == null ? 0 : _table.Rows.Count; }
        }

        internal DataTable Table
        {
            get
            {
                CheckOpen();
                return _table;
            }
        }

        internal DataRow CurrentRow
        {
            get
            {
                CheckRecord();
                return _table.Rows[_position];
            }
        }

        public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options)
        {
            ConnectionClass connection = ActiveConnection as ConnectionClass;
            if (connection == null)
            {
                throw new COMException("The recordset has no connection.");
            }
            var adapter = new OdbcDataAdapter(connection.CreateCommand(Convert.ToString(Source)));
            _readOnly = LockType == LockTypeEnum.adLockReadOnly;
            if (!_readOnly)
            {
                // The key columns let the command builder write a changed row back.
                adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                new OdbcCommandBuilder(adapter);
            }
            var table = new DataTable();
            adapter.Fill(table);
            _adapter = adapter;
            _table = table;
            _position = 0;
        }

        public void Close()
        {
            CheckOpen();
            _adapter.Dispose();
            _adapter = null;
            _table = null;
        }

        public void AddNew(object FieldList, object Values)
        {
            Table.Rows.Add(_table.NewRow());
            _position = _table.Rows.Count - 1;
        }

        public void UpdateBatch(AffectEnum AffectRecords)
        {
            DataRow row = CurrentRow;
            if (_readOnly)
            {
                throw new COMException("The recordset is read-only.");
            }
            _adapter.Update(new[] { row });
        }

        public void MoveFirst()
        {
            CheckOpen();
            _position = 0;
        }

        public void MoveNext()
        {
            CheckRecord();
            _position++;
        }

        private void CheckRecord()
        {
            if (_position >= Table.Rows.Count)
            {
                throw new COMException("Either BOF or EOF is True, or the current record has been deleted.");
            }
        }

        private void CheckOpen()
        {
            if (_table == null)
            {
                throw new COMException("Operation is not allowed when the object is closed.");
            }
        }
    }
}
