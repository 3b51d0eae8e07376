/*
 * Holds the per-side device details shown on the verification report as plain properties. Setters
 * are internal and raise no change notification, so the report view model fills one instance and
 * then assigns the whole object at once.
 */
using System.Drawing;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.VerificationReport
{
	public class VerificationReportDeviceInformationViewModel : PropertyChangedViewModel, IVerificationReportDeviceInformationVM
	{
		public string AcousticOptions { get; internal set; }
		public string Firmware { get; internal set; }
		public string FittingFormula { get; internal set; }
		public Image InstrumentImage { get; internal set; }
		public string Matrix { get; internal set; }
		public string Model { get; internal set; }
		public string SerialNumber { get; internal set; }
		public Side Side { get; internal set; }
		public string SideName { get; internal set; }
	}
}
