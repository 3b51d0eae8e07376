/*
 * Supplies the client record for the stand-alone office system. Each Fetch fills fixed names, plus
 * gender, birth date and the latest audiogram from SALibrary, and a failed Fetch resets the client
 * to defaults and rethrows. The items collection comes from the Noah3 compatibility library,
 * sorted and read-only.
 */
using System;

#pragma warning disable 1591,168

namespace Zenrovio.Inspire.OfficeSystem.Standalone
{
	public class SAClient : OfficeSystemClient
	{
		private const String DESCRIPTION = "Standalone Office System Client";

		public SAClient()
		{
			// Fetch calls Initialize again, so base defaults and the description are set before
			// any data is loaded.
			Initialize();
			Fetch();
		}

		protected override void Initialize()
		{
			// always initialize the base class first.
			base.Initialize();

			Description = DESCRIPTION;
		}

		public override void Fetch()
		{
			Initialize();
			base.Fetch();

			try
			{
				SetCreateDate(DateTime.Now);
				SetLastName("Lincoln");
				SetFirstName("Abraham");
				SetGender(SALibrary.Instance.GetGender());
				SetBirthDate(SALibrary.Instance.GetBirthDate());

				Description = LastName + ", " + FirstName;

				SetAudiogram(new SAAudiogram());

				SetNeedsFetch(false);
			}
			catch (Exception)
			{
				// Restores defaults so that a partly filled client is not left behind.
				Initialize();
				throw;
			}
		}

		internal void SetBirthDateForOfficeSystemOnly(DateTime value)
		{
			base.SetBirthDate(value);
		}

		protected override IOfficeSystemItems BuildItems()
		{
			OfficeSystemItems items = new OfficeSystemItems(typeof(IOfficeSystemItem));
			Noah3Compatibility.Noah3CompatibilityLibrary.Instance.BuildItemsCollection(items);
			items.Sort();
			// After this call, callers cannot add or remove items.
			items.SetReadOnly(true);
			return items;
		}
	}
}
