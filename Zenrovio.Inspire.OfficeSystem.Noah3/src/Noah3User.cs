namespace Zenrovio.Inspire.OfficeSystem.Noah3
{
	using Zenrovio.Framework;
	using Zenrovio.Framework.Logging;

	/// <summary>
	/// This is a user information object with knowledge of how to get information from noah.
	/// </summary>
	internal class Noah3User : OfficeSystemUser
	{
		#region Constructors

		/// <summary>
		/// A constructor to initialize information from noah
		/// </summary>
		public Noah3User() : base()
		{
            // Initialize must run before Fetch so that the base state is set up before it is read.
            Initialize();
			
			this.Fetch();
		}

		#endregion // End of Constructors

		#region Methods

		/// <summary>
		/// Method to perform logic required when class is initialized
		/// </summary>
		protected override void Initialize()
		{
            //  Call the base class initialize first
            base.Initialize();
		}
		#endregion
	}
}
