namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
	using System.Collections.Generic;
	using Zenrovio.Inspire.Controls.General.WPF;

	/// <summary>
	/// ViewModel for a subsection of text in the device guide
	/// </summary>
	public class DeviceGuideSubSectionViewModel
	{
		#region Properties

		/// <summary>
		/// Gets the section it goes with
		/// </summary>
		public LevelSectionType Section { get; internal set; }

		/// <summary>
		/// Gets the header
		/// </summary>
		public string Header { get; internal set; }

		/// <summary>
		/// Gets the text
		/// </summary>
		public string Text { get; internal set; }

		/// <summary>
		/// Gets the text that should be bolded
		/// </summary>
		public IList<string> TextToBold { get; internal set; }

		#endregion Properties

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public DeviceGuideSubSectionViewModel()
		{

		}

		#endregion Constructors
	}
}
