/*
 * Keeps one process-wide list of connection pools, one pool for each distinct connection string,
 * and sends every get and release through it. GetConnection finds a pool by exact string match or
 * creates one. ReleaseConnection hands a connection back to whichever pool reports owning it. The
 * two counting methods read the connection count of each pool. Dispose disposes and then empties
 * the list, so the next GetConnection builds fresh pools.
 */
using System;
using System.Collections;
using System.Data;

namespace Zenrovio.Framework.Data
{
   public class ConnectionPoolManager
   {
      #region Public Methods

      // Returns the number of connections in use in each pool
      public static int[] NumberOfConnectionsInUseInPools()
      {
         // Retrieve the current number of connections in use...
         var numberOfConnectionsInUse = new int[m_connectionPools.Count];
         var j = 0;
         // Slots follow the order in which pools were created, so index 0 is always the first pool
         // added. With no pools the array is empty.
         foreach (ConnectionPool connectionPool in m_connectionPools)
         {
            numberOfConnectionsInUse[j] = connectionPool.NumberOfConnections;
            ++j;
         }
         return numberOfConnectionsInUse;
      }

      // Utility to use with the NumberOfConnectionsInUseInPools() method to determine
      // if all connections in any pools that have been released back to the pool...
      public static bool AllConnectionsAreReleased()
      {
         var numberOfConnectionsInUse = NumberOfConnectionsInUseInPools();

         // With no pools the array is empty, the loop never runs and the result is true.
         var allConnectionsAreReleased = true;
         foreach (var i in numberOfConnectionsInUse)
         {
            if (i != 0)
            {
               allConnectionsAreReleased = false;
               break;
            }
         }
         return allConnectionsAreReleased;
      }

      public static IDbConnection GetConnection(string connectionString, Type connectionType)
      {
         ConnectionPool connectionPool;

         foreach (ConnectionPool pool in m_connectionPools)
         {
            // Matching is an exact, case-sensitive string comparison, so two spellings of the same
            // connection string get separate pools.
            if (pool.ConnectionString == connectionString)
            {
               return pool.GetConnection();
            }
         }

         // Create a new connection pool and store it in the list
         connectionPool = new ConnectionPool(connectionString, m_initialNumberOfConnectionsInPools, connectionType);
         // A new pool starts with m_initialNumberOfConnectionsInPools (5) connections of
         // connectionType. It is stored before its first connection is handed out, so later calls
         // with the same string reuse it.
         m_connectionPools.Add(connectionPool);
         return connectionPool.GetConnection();
      }

      public static void ReleaseConnection(IDbConnection connection)
      {
         var found = false;
         foreach (ConnectionPool pool in m_connectionPools)
         {
            if (pool.ConnectionIsInPool(connection))
            {
               pool.ReleaseConnection(connection);
               found = true;
               break;
            }
         }

         // A connection that no pool claims ends in an exception rather than being dropped
         // silently. One example is any connection obtained before Dispose cleared the list.
         if (!found)
         {
            throw new Exception("Connection was not able to be returned to pool.");
         }
      }

      public static void Dispose()
      {
         foreach (ConnectionPool pool in m_connectionPools)
         {
            pool.Dispose();
         }
         // After clearing, the disposed pools can no longer be found, and the next GetConnection
         // for any string creates a new pool.
         m_connectionPools.Clear();
      }
      #endregion Public Methods

      #region Private Members
      /// <summary>
      /// The private constructor keeps callers on the static members; all state lives in the static
      /// fields.
      /// </summary>
      private ConnectionPoolManager()
      {
      }

      private static ArrayList m_connectionPools = new ArrayList();
      private static int m_initialNumberOfConnectionsInPools = 5;
      #endregion Private Members
   }
}
