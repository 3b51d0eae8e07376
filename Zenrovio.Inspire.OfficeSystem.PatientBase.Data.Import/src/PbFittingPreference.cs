namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
	using System;

	/// <summary>
	/// Represents a patient base fitting preference.
	/// </summary>
	public class PbFittingPreference : IPbFittingPreference
	{ 
		/// <summary>
		/// Gets or sets the fitting preference ID.
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
		/// Gets or sets the module ID.
		/// </summary>
		public string ModuleId { get; set; }

		/// <summary>
		/// Gets or sets the user ID.
		/// </summary>
		public Guid UserId { get; set; }

		/// <summary>
		/// Gets or sets the preference data.
		/// </summary>
		public string PreferenceData { get; set; }
	}
}
