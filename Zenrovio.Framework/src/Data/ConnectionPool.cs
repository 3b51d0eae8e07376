/*
 * Keeps a growable set of opened database connections, created by reflection from a configured
 * connection type and connection string, and hands them out by reference. Two parallel ArrayLists
 * hold the connections and an in-use flag at the same index. GetConnection fills the pool on its
 * first call, then reuses the first free slot or opens and appends a new connection.
 * ReleaseConnection only clears a connection's flag, and Dispose disposes every connection and
 * empties both lists.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;

namespace Zenrovio.Framework.Data
{
   public class ConnectionPool : IDisposable
   {
      #region Functions
      ///////////////////////////////////////////////////////////////////
      ////////////////////////////// Functions //////////////////////////
      ///////////////////////////////////////////////////////////////////
      public ConnectionPool(string connectionString, int initialNumberOfConnections, Type iDBConnectionType)
      {
         // Nothing is opened here; the initial connections are created on the first GetConnection
         // call.
         m_connectionString = connectionString; 
         m_startNumConnectionsInPool = initialNumberOfConnections;
         m_iDBConnectionType = iDBConnectionType;
      }
      #endregion Functions

      #region Properties
      ///////////////////////////////////////////////////////////////////
      ////////////////////////////// Properties /////////////////////////
      ///////////////////////////////////////////////////////////////////
      public string ConnectionString { get { return m_connectionString; } set { m_connectionString = value; } }
      /// <summary>
      /// Counts only connections whose flag is true, meaning handed out and not yet released; a
      /// pool of 3 with one released reports 2.
      /// </summary>
      public int NumberOfConnections
      {
         get
         {
            int numberOfConnectionsInUse = 0;
            foreach (bool connectionInUse in m_connectionInUse)
            {
               if (connectionInUse)
               {
                  ++numberOfConnectionsInUse;
               }
            }
            return numberOfConnectionsInUse;
         }
      }
      public Type IDBConnectionType { get { return m_iDBConnectionType; } set { m_iDBConnectionType = value; } }
      #endregion Properties

      #region Public Methods
      ///////////////////////////////////////////////////////////////////
      ///////////////////////////// Public Methods //////////////////////
      ///////////////////////////////////////////////////////////////////
      public IDbConnection GetConnection()
      {
         IDbConnection connection;

         // A null list means the pool was never filled. After Dispose the lists are empty but not
         // null, so this block is skipped and each later call opens a new connection.
         if (m_connections == null)
         {
            // Create the list
            m_connections = new ArrayList(m_startNumConnectionsInPool);
            m_connectionInUse = new ArrayList(m_startNumConnectionsInPool);

            for (int i = 0; i < m_startNumConnectionsInPool; ++i)
            {
               connection = CreateConnection(this.IDBConnectionType, this.ConnectionString);
               // Pooled connections are opened up front, so callers always receive them already
               // open.
               connection.Open();
               m_connections.Add(connection);
               m_connectionInUse.Add(false);
            }
         }

         // Look for an existing available connection...
         for (int i = 0; i < m_connections.Count; ++i)
         {
            // The flag list shares indexes with the connection list, and the first false flag
            // wins, so free connections are reused lowest index first.
            var connectionInUse = (bool)m_connectionInUse[i];
            if (!connectionInUse)
            {
               m_connectionInUse[i] = true;
               return (IDbConnection)m_connections[i];
            }
         }

         // No available connections found; create a new one..
         connection = CreateConnection(this.IDBConnectionType, this.ConnectionString);
         // The pool grows without limit. With an initial size of 2, a third outstanding request
         // appends a connection at index 2, already flagged as in use, and it stays in the pool
         // after release.
         connection.Open();
         m_connections.Add(connection);
         m_connectionInUse.Add(true);
         return connection;
      }

      public void ReleaseConnection(IDbConnection connection)
      {
         for (int i = 0; i < m_connections.Count; ++i)
         {
            // Matching is by reference, so only the object handed out by GetConnection is found.
            // The connection stays open for reuse.
            if (connection == m_connections[i])
            {
               m_connectionInUse[i] = false;
               return;
            }
         }

         // Reached for any object not held by the pool. Releasing an already free connection does
         // not get here; it just sets the flag again.
         throw new Exception("No database connection found to release.");
      }

      public bool ConnectionIsInPool(IDbConnection connection)
      {
         var found = false;
         // Uses the same reference comparison as ReleaseConnection but ignores the in-use flag, so
         // free and busy connections both count as in the pool.
         foreach (IDbConnection conn in m_connections)
         {
            // Only compare reference to the object
            if (conn == connection)
            {
               found = true;
               break;
            }
         }
         return found;
      }
      #endregion Public Methods

      #region Utilities
      ///////////////////////////////////////////////////////////////////
      ///////////////////////////// Utilities ///////////////////////////
      ///////////////////////////////////////////////////////////////////
      private IDbConnection CreateConnection(Type connectionType, string connectionString)
      {
         object objConnection;
         try
         {
            // Picks the connection type's constructor that takes the connection string as its
            // single argument. Any failure, such as no matching constructor, is rethrown as
            // MissingMemberException with the original as inner exception.
            objConnection = Activator.CreateInstance(connectionType, connectionString);
         }
         catch (Exception e)
         {
            throw new MissingMemberException(string.Format(CultureInfo.InvariantCulture, "Failed to load {0}", connectionType.Name), e);
         }

         IDbConnection connection;
         try
         {
            // A type that does not implement IDbConnection makes this cast throw
            // InvalidCastException, which is wrapped with the type name.
            connection = (IDbConnection)objConnection;
         }
         catch (Exception e)
         {
            throw new Exception(string.Format(CultureInfo.InvariantCulture, "Framework ConnectionPool successfully created instance of class '{0}'  but it does not support the IDBConnection interface.", connectionType.Name), e);
         }

         return connection;
      }
      #endregion

      #region IDisposable Members
      ///////////////////////////////////////////////////////////////////
      /////////////////////// IDisposable Members ///////////////////////
      ///////////////////////////////////////////////////////////////////
      public void Dispose()
      {
         // Disposing a pool that never handed out a connection does nothing.
         if (m_connections == null)
         {
            return;
         }
         foreach (IDbConnection conn in m_connections)
         {
            // Disposes every connection, including ones callers still hold as in use.
            conn.Dispose();
         }
         m_connections.Clear();
         m_connectionInUse.Clear();
         m_startNumConnectionsInPool = 0;
      }

      #endregion

      #region Private Members
      private string m_connectionString;
      private int m_startNumConnectionsInPool;
      private Type m_iDBConnectionType;
      /// <summary>
      /// Holds IDbConnection objects; index i lines up with the bool at index i in
      /// m_connectionInUse.
      /// </summary>
      private ArrayList m_connections;
      private ArrayList m_connectionInUse;
      #endregion Private Members
   }
}
