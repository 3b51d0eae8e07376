// The names that the fitting screens' directors give their WinForms controls (for UI automation), each the control's
// own name.
namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Control names of the fitting screens' WinForms controls.
	/// </summary>
	public static class InspireFittingControlId
	{
		public const string btnBeginComplaint = "btnBeginComplaint";
		public const string cboCategories = "cboCategories";
		public const string cboComplaints = "cboComplaints";
		public const string lbHistory = "lbHistory";
		public const string lblAdjustmentModification = "lblAdjustmentModification";
		public const string lblNotAvailableMessageFromFeatures = "lblNotAvailableMessageFromFeatures";
		public const string lblSelectCategory = "lblSelectCategory";
		public const string lblSelectComplaint = "lblSelectComplaint";
	}
}
