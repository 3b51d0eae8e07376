/*
 * Holds one ProHear user's numeric ID and initials, fixed at construction and exposed read-only,
 * then runs the base user initialization.
 */
#pragma warning disable 1591

namespace Zenrovio.Inspire.OfficeSystem.ProHear32
{
	internal class ProHear32User : OfficeSystemUser
	{
		// Private Members
		private int _userID;
		private string _userInitials;

		public ProHear32User(string UserInitials, int UserID)
		{
			// No range check here; the root's Initialize rejects a negative user ID before it
			// builds this object.
			_userID = UserID;
			_userInitials = UserInitials;
			Initialize();
		}

		public int UserID
		{
			get { return _userID; }
		}

		public string UserInitials
		{
			get { return _userInitials; }
		}

		#region Initialize - Protected Methods

		/// <summary>
		/// Base class call.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
		}

		#endregion
	}
}
