namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
	using System;

	using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

	/// <summary>
	/// The PbUser class implements the IPbUser interface and is
	/// implemented as a class within its own source file to allow
	/// user data to be returned from the PbDataProvider class.
	/// </summary>
	internal class PbUser : IPbUser
	{
		/// <summary>
		/// Gets or sets the source Id for the user.
		/// </summary>
		public string SourceId { get; set; }

		/// <summary>
		/// Gets or sets the Username property.
		/// </summary>
		public string Username { get; set; }

		/// <summary>
		/// Gets or sets the Password property.
		/// </summary>
		public string Password { get; set; }

		/// <summary>
		/// Gets or sets the FirstName property.
		/// </summary>
		public string FirstName { get; set; }

		/// <summary>
		/// Gets or sets the LastName property.
		/// </summary>
		public string LastName { get; set; }

		/// <summary>
		/// Gets or sets the Role property.
		/// </summary>
		public PatientBaseRole Role { get; set; }

		/// <summary>
		/// Gets or sets the EulaSigned property.
		/// </summary>
		public bool EulaSigned { get; set; }

		/// <summary>
		/// Gets or sets the LastModifiedBy property.
		/// </summary>
		public Guid LastModifiedBy { get; set; }

		/// <summary>
		/// Gets or sets the LastModifiedDate property.
		/// </summary>
		public DateTime LastModifiedDate { get; set; }

		/// <summary>
		/// Gets or sets the User Id.
		/// </summary>
		public Guid Id { get; set; } 

		/// <summary>
		/// Active flag from user.
		/// </summary>
		public bool Active { get; set; }
	}
}
