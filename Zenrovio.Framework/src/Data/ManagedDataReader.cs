namespace Zenrovio.Framework.Data
{
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.Globalization;
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// This class is a wrapper around a data reader.  This calls addes the following 
    /// functionality to the reader:
    /// 1.  Signals that the connection can be released when it receives an explicit Close 
    ///     or Dispose call
    /// 2.  Provides the ability to preserve the debugging Stack for the reader.  Because of the
    ///     way that ADO.NET "manages" connections (it doesn't actually open 'em or close 'em),
    ///     we need the ability to track open connections and kill 'em.  By tying the closing of 
    ///     the connection to the closing of the reader, the consumer is able to tell us what that
    ///     code was that was using it, in the event of a leak.
    /// 3.  The consumer must know that if he sets up a using statment or calls Close, he must do so with 
    ///     the outer most object, which is the ManagedDataReader.
    /// </summary>
    public class ManagedDataReader : IDataReader
    {
        /// <summary>
        /// The wrapped reader receives every IDataRecord call unchanged; this class adds only close
        /// and release signalling.
        /// </summary>
        private IDataReader m_reader;
        /// <summary>
        /// Passed to ConnectionReleased handlers when the reader is closed or disposed; this class
        /// never closes or disposes it itself.
        /// </summary>
        private IDbConnection m_connection;

        // Has the connection been released?
        private bool m_connectionReleased;

        // The call stack captured when the reader was constructed.
        private StackTrace m_callStack;

        /// <summary>
        /// The constructor for the managed data reader, this builds an instance of
        /// the managed data reader.
        /// </summary>
        /// <param name="reader">IDataReader - The built in C# Data Reader</param>
        /// <param name="connection">IDbConnection - the corresponding connection
        /// that is tied to this reader</param>
        public ManagedDataReader(IDataReader reader, IDbConnection connection)
        {
            // Neither argument is checked for null; a null reader fails later on the first
            // forwarded call or on Close.
            m_connection = connection;
            m_reader = reader;

            // Capture the stack trace at the time of the construction of the reader.
            this.m_callStack = new StackTrace(true);
        }

        /// <summary>
        /// This event listener is used to have multiple readers share a single connection
        /// that was established.  It is used to notify any readers connected to the same 
        /// connection when one of those readers is closed such that the remaining readers 
        /// would have valid connections as well.
        /// </summary>
        public event ConnectionReleasedEventHandler ConnectionReleased;

        /// <summary>
        /// This will raise the ConnectionReleased event, and then call each of the
        /// event handlers that are listening to the event.
        /// </summary>
        /// <param name="e"></param>
        private void OnConnectionReleased(ConnectionReleasedEventArgs e)
        {
            // Guard against the event being null.  If the event is 
            // null, it means that no one is listening to the event, so
            // there is no reason for us to call it.
            if (ConnectionReleased != null)
            {
                // Handlers run synchronously on the thread that calls Close or Dispose, so an
                // exception from a handler stops the rest of the clean up.
                ConnectionReleased(this, e);
            }
        }

        /// <summary>
        /// This method performs the clean up associated with the dispose of the object.
        /// </summary>
        private void MyDispose()
        {
            // The reader is closed and the release is signalled before the reader is disposed, so
            // handlers see a closed reader whose connection can still be disposed.
            this.CleanUpPrivateObjects();
            this.DisposeOfPrivateObjects();
        }

        /// <summary>
        /// This method closes the underlying reader and signals that the connection
        /// has been released.
        /// </summary>
        private void CleanUpPrivateObjects()
        {
            // IsClosed is checked first so that Close followed by Dispose, or two Close calls,
            // does not close the underlying reader twice.
            if (!m_reader.IsClosed)
            {
                m_reader.Close();
            }

            // Signal that the connection can be released.  
            if (!this.m_connectionReleased)
            {
                // The flag is set before the event is raised, so a handler that calls back into
                // Close does not raise the event a second time.
                this.m_connectionReleased = true;
                ConnectionReleasedEventArgs args = new ConnectionReleasedEventArgs(this.m_connection);
                this.OnConnectionReleased(args);
            }
        }

        /// <summary>
        /// This method is called after all the internal objects are cleaned up so that they can
        /// be released before the garbage collector is called.
        /// </summary>
        private void DisposeOfPrivateObjects()
        {
            // Release the direct ownership on the objects
            m_reader.Dispose();
        }

        /// <summary>
        /// This method loops through each of the stack frames in the CallStack and builds 
        /// a string that is displayed in when a method, that is using the data reader, 
        /// forgets to close it.
        /// </summary>
        /// <returns></returns>
        private string BuildDebugMessage()
        {
            StringBuilder debugString = new StringBuilder();
            // Each frame is written on its own line below this heading, as "Class.Method in file:
            // path, line n".
            debugString.Append("Reader was not properly closed.  Reader was constructed by:");
            debugString.Append("\n");

            // Loop through each frame of the captured call stack.
            for (int fCount = 0; fCount < this.m_callStack.FrameCount; fCount++)
            {
                // Frame 0 is this constructor, so the caller that built the reader is one of the
                // later frames.
                StackFrame stackFrame = this.m_callStack.GetFrame(fCount);

                MethodBase methodBase = stackFrame.GetMethod();

                string classname;
                // A method with no declaring type, such as a dynamic method, is written as
                // "<null>".
                if (methodBase.DeclaringType != null)
                {
                    classname = methodBase.DeclaringType.Name;
                }
                else
                {
                    classname = "<null>";
                }

                // The line separator is a bare "\n", not Environment.NewLine, whatever the
                // platform.
                debugString.AppendFormat(CultureInfo.InvariantCulture, 
                    "{0}.{1} in file: {2}, line {3}{4}", classname, methodBase.Name, stackFrame.GetFileName(), 
                    stackFrame.GetFileLineNumber(), "\n");
            }
        
            return debugString.ToString();
        }

        #region IDataReader Members

        /// <summary>
        /// The Count of number of records that are affected by a result set.
        /// </summary>
        public int RecordsAffected
        {
            get
            {
                return m_reader.RecordsAffected;
            }
        }

        /// <summary>
        /// Is the reader closed?
        /// </summary>
        public bool IsClosed
        {
            get
            {
                return m_reader.IsClosed;
            }
        }

        /// <summary>
        /// If the result set has multiple lines, get the next one, which should 
        /// be used in conjunction with the Read() method.
        /// </summary>
        /// <returns>bool indicating whether there is another result set</returns>
        public bool NextResult()
        {
            return m_reader.NextResult();
        }

        /// <summary>
        /// The only method of importance here is the Close method.  This closes out the 
        /// reader, and must be called, since this wrapper uses it to signal to the connection
        /// that the connection can be closed.
        /// </summary>
        public void Close()
        {
            // Close does not dispose the underlying reader; only Dispose does that.
            this.CleanUpPrivateObjects();
        }

        /// <summary>
        /// This method is called when there are more result sets (an array of results
        /// from a rectangular data set.
        /// </summary>
        /// <returns>bool indicating whether or not there is more input.</returns>
        public bool Read()
        {
            return m_reader.Read();
        }

        /// <summary>
        /// The ordinal for the current record.
        /// </summary>
        public int Depth
        {
            get
            {
                return m_reader.Depth;
            }
        }

        /// <summary>
        /// This method gets the reference to a data table that has the same format
        /// as the schema for the rectangular matrix.
        /// </summary>
        /// <returns>DataTable - a datatable that contains the schema</returns>
        public DataTable GetSchemaTable()
        {
            return m_reader.GetSchemaTable();
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// This method calls the clean up method and then suppresses finalization on the 
        /// object.  We can do this because it has been removed from the memory already.
        /// </summary>
        public void Dispose()
        {
            // Dispose closes, signals and then disposes the reader, so the release handlers run
            // even when the caller never called Close.
            this.MyDispose();

            // Do this so we don't erroneously get a report of an unclosed reader.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region IDataRecord Members
        /// <summary>
        /// This method gets an integer from the rectangular result set.
        /// </summary>
        /// <param name="i">The index to the array</param>
        /// <returns>integer value</returns>
        public int GetInt32(int i)
        {
            return m_reader.GetInt32(i);
        }

        /// <summary>
        /// This is used to get an element of the rectangular result set off of the
        /// result set in the reader.
        /// </summary>
        public object this[string name]
        {
            get
            {
                return m_reader[name];
            }
        }

        /// <summary>
        /// This property is used to get an element from the rectangular result
        /// set from the base class.
        /// </summary>
        object IDataRecord.this[int i]
        {
            get
            {
                return m_reader[i];
            }
        }

        /// <summary>
        /// This method gets a value from the rectangular result set and returns
        /// it as an object.  You may need to use reflection to build any derived
        /// types that are needed.
        /// </summary>
        /// <param name="i">Index to the array</param>
        /// <returns>object from the array</returns>
        public object GetValue(int i)
        {
            return m_reader.GetValue(i);
        }

        /// <summary>
        /// This method is used to indicate if the value associated with the index is
        /// NULL at the source, interpret this that there was no value provided for 
        /// the column in the underlying table that provides the reader.
        /// </summary>
        /// <param name="i">index into the array</param>
        /// <returns>bool value indicating whether or the array element is NUL</returns>
        public bool IsDBNull(int i)
        {
            return m_reader.IsDBNull(i);
        }

        /// <summary>
        /// This method returns a byte array from the result set.
        /// </summary>
        /// <param name="i">Index in the rectangular result set (this is the row)</param>
        /// <param name="fieldOffset">Index in the re</param>
        /// <param name="buffer"></param>
        /// <param name="bufferoffset"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            return m_reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
        }

        /// <summary>
        /// This method will return a byte given an index into the underlying rectangular 
        /// result set in the reader.
        /// </summary>
        /// <param name="i">Index into the result set</param>
        /// <returns>byte</returns>
        public byte GetByte(int i)
        {
            return m_reader.GetByte(i);
        }

        /// <summary>
        /// This method is used to get an element from the reader's array
        /// </summary>
        /// <param name="i">Index in the array</param>
        /// <returns>The Type of the element that is of interest</returns>
        public Type GetFieldType(int i)
        {
            return m_reader.GetFieldType(i);
        }

        /// <summary>
        /// This method is used to get a decimal from the reader.
        /// </summary>
        /// <param name="i">The index in the array</param>
        /// <returns>a decimal</returns>
        public decimal GetDecimal(int i)
        {
            return m_reader.GetDecimal(i);
        }

        /// <summary>
        /// This method is used to get the values from the result set in an object
        /// array.
        /// </summary>
        /// <param name="values">object array to use for the result</param>
        /// <returns>int indicating how many rows were affected by the retreival</returns>
        public int GetValues(object[] values)
        {
            return m_reader.GetValues(values);
        }

        /// <summary>
        /// This method is used to get a value from the result set
        /// </summary>
        /// <param name="i">the index into the array</param>
        /// <returns>string from the resutl set.</returns>
        public string GetName(int i)
        {
            return m_reader.GetName(i);
        }

        /// <summary>
        /// This method gets the number of fields associated with the result set
        /// that has been returned from an SQL query.
        /// </summary>
        public int FieldCount
        {
            get
            {
                return m_reader.FieldCount;
            }
        }

        /// <summary>
        /// This method gets an integer from the resuilt set using an index.
        /// </summary>
        /// <param name="i">The index into the array</param>
        /// <returns>integer value associated with the index.</returns>
        public long GetInt64(int i)
        {
            return m_reader.GetInt64(i);
        }

        /// <summary>
        /// This method gets an double value from the result set.
        /// </summary>
        /// <param name="i">The index into the array</param>
        /// <returns>double value</returns>
        public double GetDouble(int i)
        {
            return m_reader.GetDouble(i);
        }

        /// <summary>
        /// This method gets a boolean value from the result set.
        /// </summary>
        /// <param name="i">the index into the array</param>
        /// <returns>boolean value</returns>
        public bool GetBoolean(int i)
        {
            return m_reader.GetBoolean(i);
        }

        /// <summary>
        /// This method gets a GUID from the data reader result set.
        /// </summary>
        /// <param name="i">Index into the arry</param>
        /// <returns>GUID</returns>
        public Guid GetGuid(int i)
        {
            return m_reader.GetGuid(i);
        }

        /// <summary>
        /// This method gets a datetime from the result set.
        /// </summary>
        /// <param name="i">The index into the array.</param>
        /// <returns>DateTime</returns>
        public DateTime GetDateTime(int i)
        {
            return m_reader.GetDateTime(i);
        }

        /// <summary>
        /// This method gets the ordinal associated with the field in the result set.
        /// </summary>
        /// <param name="name">Name of the field</param>
        /// <returns>The index of the field</returns>
        public int GetOrdinal(string name)
        {
            return m_reader.GetOrdinal(name);
        }

        /// <summary>
        /// This method is used to get the data type name associated with the element
        /// from the result set.
        /// </summary>
        /// <param name="i">The index into the element</param>
        /// <returns>a string that defines the type</returns>
        public string GetDataTypeName(int i)
        {
            return m_reader.GetDataTypeName(i);
        }

        /// <summary>
        /// This method is used to get a floating point value from the result set.
        /// </summary>
        /// <param name="i">The index into the value</param>
        /// <returns>float</returns>
        public float GetFloat(int i)
        {
            return m_reader.GetFloat(i);
        }

        /// <summary>
        /// This method is used to get the data reader object associated with the 
        /// element at the index specified.
        /// </summary>
        /// <param name="i">The index into the array</param>
        /// <returns>IDataReader</returns>
        public IDataReader GetData(int i)
        {
            return m_reader.GetData(i);
        }

        /// <summary>
        /// This method is used to read a set of characters in to a a character
        /// array.
        /// </summary>
        /// <param name="i">The index into the array</param>
        /// <param name="fieldoffset">Offset to the fields</param>
        /// <param name="buffer">Character buffer in to which the results</param>
        /// <param name="bufferoffset">An offset to the buffer</param>
        /// <param name="length">The length to store in to the buffer</param>
        /// <returns></returns>
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            return m_reader.GetChars(i, fieldoffset, buffer, bufferoffset, length);
        }

        /// <summary>
        /// This method returns a string value from the result set based on the index
        /// supplied.
        /// </summary>
        /// <param name="i">index to the result set</param>
        /// <returns>string value</returns>
        public string GetString(int i)
        {
            return m_reader.GetString(i);
        }

        /// <summary>
        /// This method returns a single character from the reader based on the index
        /// that is supplied.
        /// </summary>
        /// <param name="i">The index associated with the element to be read from the
        /// result set.</param>
        /// <returns>char from the result set.</returns>
        public char GetChar(int i)
        {
            return m_reader.GetChar(i);
        }

        /// <summary>
        /// This method returns a short based on the index into the result set
        /// provided.
        /// </summary>
        /// <param name="i">The index into the result set.</param>
        /// <returns>Short</returns>
        public short GetInt16(int i)
        {
            return m_reader.GetInt16(i);
        }
        #endregion

        /// <summary>
        /// This is the event args associated with the ConnectionReleasedEvent.
        /// </summary>
        public class ConnectionReleasedEventArgs : EventArgs
        {
            private IDbConnection m_connection;
            /// <summary>
            /// This is the constructor for the class.  The constructor is responsible for 
            /// taking the IDbConnection that is held by the exiting reader (the one invoking
            /// this class and sharing its connection resource with the readers listed for this 
            /// event.
            /// </summary>
            public ConnectionReleasedEventArgs(IDbConnection connection)
            {
                m_connection = connection;
            }

            /// <summary>
            /// This is the connection of interest to the ConnectionReleasedEvent.
            /// </summary>
            public IDbConnection Connection
            {
                get 
                { 
                    return m_connection; 
                }
            }
        }

        /// <summary>
        /// This is the declaration of the delegate that is used to allow readers to respond to the 
        /// event.
        /// </summary>
        public delegate void ConnectionReleasedEventHandler(object sender, ConnectionReleasedEventArgs e);
    }
}
