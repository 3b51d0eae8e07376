/*
 * Client for one client id that loads name and dates from the data layer when Fetch runs, and
 * attaches a new audiogram that fetches itself on construction. FixDateTime turns the stored date
 * 30 December 1899 into DateTime.MinValue before the dates are applied. If any step of Fetch
 * throws, the client is reinitialized and the exception is rethrown. BuildItems fills a new item
 * list through the compatibility library, sorts it and locks it read-only.
 */
using System;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;

namespace Zenrovio.Inspire.OfficeSystem.ProHear32
{
	internal class ProHear32Client : OfficeSystemClient
	{
		private const string CLIENT = "client";

		/// <summary>
		/// The constructor always overwrites this -1 with the given id.
		/// </summary>
		private int _clientID = -1;

		internal ProHear32Client(int ClientID) : base()
		{
			_clientID = ClientID;
		}

		public int ClientID
		{
			get { return _clientID; }
		}

		protected override void Initialize()
		{
			base.Initialize ();
		}

		public override void Fetch()
		{
			// declare local variables to hold returned values
			string LastName = String.Empty;
			string FirstName = String.Empty;
			DateTime CreateDate = DateTime.MinValue;
			DateTime BirthDate = DateTime.MinValue;
			DateTime LastModDate = DateTime.MinValue;

			// Resets state and runs the base fetch before querying, so values from an earlier
			// fetch are cleared first.
			Initialize();
			base.Fetch();

			try
			{
				// get the client's name, creation date, date of birth and last modified date
				ProHear32DataAccess.Instance.GetClientData(_clientID,
															out LastName,
															out FirstName,
															out CreateDate,
															out BirthDate,
															out LastModDate);

				base.SetLastName(LastName);
				base.SetFirstName(FirstName);

				FixDateTime(ref CreateDate);
				FixDateTime(ref BirthDate);
				FixDateTime(ref LastModDate);

				base.SetBirthDate(BirthDate);
				
				// Reads the names back from the base after setting them, giving "last, first".
				Description = String.Format("{0}, {1}", base.LastName, base.FirstName); 

				// AUDIOGRAM
				base.SetAudiogram(new ProHear32Audiogram());
				((IOfficeSystemBaseItem)base.Audiogram).Parent = this;
				// Dates are set after the audiogram is attached; the ProHear32Audiogram
				// constructor has already fetched by then.
				base.SetCreateDate(CreateDate);
				base.SetLastModifiedDate(LastModDate);

				((OfficeSystemBaseItem)this).SetNeedsFetch(false);
			}
			catch(Exception)
			{
				// Clears any fields set before the failure, so a half-loaded client is not left
				// behind.
				this.Initialize();
				throw;
			}
		}
		
		protected override void FixDateTime(ref DateTime retrievedDateTime)
		{
			// Only the date parts are compared, so 30 December 1899 at 14:00 also becomes
			// DateTime.MinValue; any other date passes through unchanged.
			if(retrievedDateTime.Month != 12 ||
				retrievedDateTime.Day != 30 ||
				retrievedDateTime.Year != 1899)
				return;
			retrievedDateTime = System.DateTime.MinValue;
		}
		
		protected override IOfficeSystemItems BuildItems()
		{
            OfficeSystemItems items = new OfficeSystemItems(typeof(IOfficeSystemItem));
            Noah3CompatibilityLibrary.Instance.BuildItemsCollection(items);
            // Sorted before being made read-only, since the read-only list cannot be reordered
            // afterwards.
            items.Sort();
            items.SetReadOnly(true);
            return items;
		}
	}
}
