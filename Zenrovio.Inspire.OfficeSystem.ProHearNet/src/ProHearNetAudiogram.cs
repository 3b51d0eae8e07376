using System.IO.Compression;
using Microsoft.Win32;

using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;

using Zenrovio.ModuleInterfaces;

using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.ProHearNet
{
	/// <summary>
	/// Implements an ProHearNetAudiogram object.  This object is derived from the 
	/// OfficeSystemAudiogram class, with members overridden as neccessary to retrieve 
	/// and save the audiogram as required by ProHear.NET
	/// </summary>
	internal class ProHearNetAudiogram : OfficeSystemAudiogram
	{
		#region ** Class Data **

		#endregion
		#region ** Instance Data **

		#endregion
		#region ** Constructors **

		//----------------------------------------------------------------------------
		// Internal constructor, called from other classes in same DLL
		
		public ProHearNetAudiogram() : base()
		{
			// The constructor loads data right away, so creating one needs
			// ProHearNetLibrary.Instance and a current client with a proxy.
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
		// Fetch  - Get the latest audiogram from the ProHear.NET database.
		public override void Fetch()
		{
			// Clears the fields through the base version before loading, so a second Fetch does
			// not keep values from the first.
			base.Initialize ();
			ProHearNetLibrary.Instance.GetLatestAudiogram(this);
		}
		#endregion
	}
}
