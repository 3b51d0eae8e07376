/*
 * An audiogram that loads itself on construction: Fetch resets state through Initialize, then has
 * the ProHear32 library fill it with the latest audiogram.
 */
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;

namespace Zenrovio.Inspire.OfficeSystem.ProHear32
{
	internal class ProHear32Audiogram : OfficeSystemAudiogram
	{
		public ProHear32Audiogram() : base()
		{
			Fetch();
		}

		protected override void Initialize()
		{
			base.Initialize ();
		}

		public override void Fetch()
		{
			Initialize();

			ProHear32Library.Instance.GetLatestAudiogram(this);
		}
	}
}
