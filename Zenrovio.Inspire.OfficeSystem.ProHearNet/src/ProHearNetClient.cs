using System;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;

using Zenrovio.ModuleInterfaces;

// I don't really like this, linking in these non-common components for
// the *Items properties.

using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.ProHearNet
{
	/// <summary>
	/// Implements an ProHearNetClient object.  This object is derived from the 
	/// OfficeSystemClient class, with members overridden as neccessary to retrieve 
	/// and save the Client as required by ProHear.NET
	/// </summary>
	internal class ProHearNetClient : OfficeSystemClient
	{
		#region ** Class Data **

		#endregion
		#region ** Instance Data **

		#endregion
		#region ** Constructors **

		//----------------------------------------------------------------------------
		// Internal constructor, called from other classes in same DLL
		
		public ProHearNetClient() : base()
		{
			// Constructing the object loads the current client straight away; any failure in Fetch
			// propagates out of the constructor.
			Fetch();
		}
		#endregion
		#region ** Properties **
		#endregion
		#region ** Class Methods **
		#endregion
		#region ** Instance Methods **
		//----------------------------------------------------------------------------
		// Initialize - member initialization

		protected override void Initialize()
		{
			base.Initialize ();
		}

		//----------------------------------------------------------------------------
		// Fetch  - Get for the most recent data for this object from the underlying 
		// ProHear.NET data structures.

		public override void Fetch()
		{
			// Clears the fields before the base fetch and the proxy reads, so values left over
			// from an earlier client do not survive.
			base.Initialize();
			base.Fetch();
			
			try
			{
				// Get information from ProHear.NET database via OfficeSystemProxy object 
				// supplied by ProHear.NET
				IClient clientProperties = ProHearNetLibrary.Instance.Proxy.CurrentClient;

				SetLastName(clientProperties.LastName);
				SetFirstName(clientProperties.FirstName);
				SetBirthDate(clientProperties.BirthDate);

				// For example, last name "Smith" and first name "Ann" give "Smith, Ann".
				Description = LastName + ", " + FirstName;
				
				// Create an audiogram object so the client will have someplace to 
				// get them if anyone looks.
				SetAudiogram(new ProHearNetAudiogram());
				Audiogram.Parent = this;
			
				// Create and modified dates are set to today, not taken from the database.
				SetCreateDate(DateTime.Today);
				SetLastModifiedDate(DateTime.Today);
				SetNeedsFetch(false);
			}
			catch 
			{
				// On failure the object is reset to its empty state and the exception is rethrown,
				// so callers never see a half-filled client.
				Initialize();
				throw;
			}
		}

		protected override IOfficeSystemItems BuildItems()
		{
			// The items are sorted and then made read-only, so callers cannot add to or remove
			// from the returned collection.
			OfficeSystemItems clientItems = new OfficeSystemItems(typeof(IOfficeSystemItem));

			Noah3CompatibilityLibrary.Instance.BuildItemsCollection(clientItems);
			clientItems.Sort();
			clientItems.SetReadOnly(true);

			return clientItems;
		}
		
		#endregion
	}
}
