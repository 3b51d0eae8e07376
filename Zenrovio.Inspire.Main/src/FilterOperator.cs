namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// This enum contains values for the filter operators used when doing advanced filtering in the audio file management dialog.
	/// </summary>
	public enum FilterOperator
	{
		/// <summary>
		/// The equal to filter operator.
		/// </summary>
		EqualTo,
		/// <summary>
		/// The less than filter operator.
		/// </summary>
		LessThan,
		/// <summary>
		/// The less than or equal to filter operator.
		/// </summary>
		LessThanOrEqualTo,
		/// <summary>
		/// The greater than filter operator.
		/// </summary>
		GreaterThan,
		/// <summary>
		/// The greater than or equal to filter operator.
		/// </summary>
		GreaterThanOrEqualTo,
		/// <summary>
		/// The contains filter operator.
		/// </summary>
		Contains,
		/// <summary>
		/// The none filter operator.
		/// </summary>
		None
	}
}
