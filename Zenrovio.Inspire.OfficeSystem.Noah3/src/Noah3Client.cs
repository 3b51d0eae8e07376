using System;
using System.Runtime.InteropServices;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;
using TD = ModuleServer;

namespace Zenrovio.Inspire.OfficeSystem.Noah3
{
	/// <summary>
	/// Concrete <see cref="IOfficeSystemClient"/> implementation for Noah 3.
	/// </summary>
	class Noah3Client : OfficeSystemClient
	{
		/// <summary>
		/// Parameter name reported when neither a client nor a session exists.
		/// </summary>
		private const string CLIENT = "client";

		private bool _isUnregistered;

		#region ---------- Constructor(s) ----------

		/// <summary>
		/// The client is loaded eagerly, so construction throws if no client or session is open.
		/// </summary>
		internal Noah3Client()
		{
			Fetch();
		}

		#endregion

		#region ---------- Framework methods ----------

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
		}

		#endregion

		#region --------------------- IOfficeSystemClient members ---------------------

		/// <summary>
		/// Indicates the client exists, but has not been registered.
		/// </summary>
		public bool IsUnregistered
		{
			get
			{
				return _isUnregistered;
			}
		}

		/// <summary>
		/// Retrieves the <see cref="IOfficeSystemBaseItem"/> data from the underlying system.
		/// </summary>
		public override void Fetch()
		{
			// Both COM references are released in finally blocks on every path, including the
			// early return and the throw.
			TD.Client currentClient = null;
			TD.Session currentSession = null;

			Initialize();

			// Reset and base fetch run before the COM reads, so the catch below can simply
			// re-initialize.
			base.Fetch();

			try
			{
				currentClient = Noah3Root.Instance.Noah3.CurrentClient;

				if (currentClient == null)
				{
					// A session without a client is an unregistered patient. Only the audiogram is
					// loaded; names, dates and gender stay at their initialized values.
					_isUnregistered = true;

					try
					{
						currentSession = Noah3Root.Instance.Noah3.CurrentSession;
						if (currentSession != null)
						{
							SetAudiogram(new Noah3Audiogram());
							return;
						}
						else
						{
							// No client information filled out.
							throw new ArgumentNullException(CLIENT);
						}
					}
					finally
					{
						if (currentSession != null)
						{
							Marshal.ReleaseComObject(currentSession);
							currentSession = null;
						}
					}
				}

				SetLastName(currentClient.LastName);
				SetFirstName(currentClient.FirstName);
				// Convert.ToDateTime uses the current culture for string input.
				DateTime bd = Convert.ToDateTime(currentClient.BirthDate);
				// Noah incorrectly saves client dates as 1 day earlier, so have to reset them here.
				Noah3CompatibilityLibrary.CorrectBirthDate(ref bd);
				SetBirthDate(bd);
				SetGender(currentClient.Gender);
				// Example: last name "Doe" and first name "Jane" give "Doe, Jane".
				Description = string.Concat(LastName, ", ", FirstName);
				SetEmail("");

				SetAudiogram(new Noah3Audiogram());
				Audiogram.Parent = this;

				SetCreateDate(currentClient.CreateDate);
				// The modified date is taken from the client's CreateDate as well.
				SetLastModifiedDate(currentClient.CreateDate);
				SetNeedsFetch(false);
			}
			catch (Exception)
			{
				// Clear any partially set fields so that a failed fetch never leaves a half-filled
				// client, then rethrow the original error.
				Initialize();
				throw;
			}
			finally
			{
				if (currentClient != null)
				{
					Marshal.ReleaseComObject(currentClient);
				}
			}
		}

		#endregion

		#region ---------- Helper methods ----------

		/// <summary>
		/// Build items collection
		/// </summary>
		/// <returns></returns>
		protected override IOfficeSystemItems BuildItems()
		{
			OfficeSystemItems items = new OfficeSystemItems(typeof (IOfficeSystemItem));
			Noah3CompatibilityLibrary.Instance.BuildItemsCollection(items);
			// Reverses the order in which the collection was built; the result is read-only so
			// callers cannot alter it.
			items.Reverse();
			items.SetReadOnly(true);
			return items;
		}
		#endregion
	}
}
