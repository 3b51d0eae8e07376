/*
 * Read-only list of actions for one client, filled from the data layer by Retrieve.
 */
using System;
using System.Collections;

namespace Zenrovio.Inspire.OfficeSystem.ProHear32
{
	internal class ActionCollection : ReadOnlyCollectionBase, IDisposable
	{
		#region Construction
		
		public ActionCollection() {}

		#endregion

		#region Factory Methods, Initialization
		/// <summary>
		/// Clears the list and reloads it instead of appending, and returns itself so it can be
		/// chained after construction.
		/// </summary>
		public ActionCollection Retrieve(int ClientID)
		{
			try
			{
				ProHear32DataAccess dataAccess = ProHear32DataAccess.Instance;
			
				ArrayList actions = dataAccess.RetrieveActions(ClientID);
				InnerList.Clear();
				InnerList.InsertRange(0, actions);
			}
			catch(Exception)
			{
				throw;
			}

			return this;
		}

		#endregion
		#region IDisposable
		/// <summary>
		/// Holds no resources, so there is nothing to release.
		/// </summary>
		public void Dispose()
		{
			
		}

		#endregion
	}
}
