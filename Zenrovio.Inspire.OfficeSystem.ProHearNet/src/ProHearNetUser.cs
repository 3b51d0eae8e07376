using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;

using Zenrovio.ModuleInterfaces;
using Zenrovio.Inspire.OfficeSystem.Interfaces;


namespace Zenrovio.Inspire.OfficeSystem.ProHearNet
{
	/// <summary>
	/// Implements an ProHearNetUser object.  This object is derived from the OfficeSystemUser
	/// class, with members overridden as neccessary to retrieve and save the user
	/// items in the normal ProHear.NET data structures.
	/// </summary>
	internal class ProHearNetUser : OfficeSystemUser
	{
		#region ** Class Data **
		
		#endregion
		#region ** Instance Data **

		#endregion
		#region ** Constructors **
		//----------------------------------------------------------------------------
		// Internal constructor, called from other classes in same DLL

		public ProHearNetUser() : base()
		{
			// Initialize clears the fields before Fetch loads them; the two run in this order on
			// every construction.
			Initialize();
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
		#endregion
	}
}
