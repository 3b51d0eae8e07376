using Zenrovio.Hia.Audiology;
using System.Drawing;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.VerificationReport
{
    /// <summary>
    /// ViewModel interface for the device information section of the verification report
    /// </summary>
    public interface IVerificationReportDeviceInformationVM
    {
        /// <summary>
        /// Firmware version gathered from the instrument
        /// </summary>
        string Firmware { get; }

        /// <summary>
        /// Fitting Formula saved to the instrument
        /// </summary>
        string FittingFormula { get; }

        /// <summary>
        /// Image of the instrument
        /// </summary>
        Image InstrumentImage { get; }

        /// <summary>
        /// The matrix of the device found on the instrument
        /// </summary>
        string Matrix { get; }

        /// <summary>
        /// Model of the instrument
        /// </summary>
        string Model { get; }

        /// <summary>
        /// Serial Number of the instrument
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// The side associated with the instrument
        /// </summary>
        Side Side { get; }

        /// <summary>
        /// Side name associated with the instrument
        /// </summary>
        string SideName { get; }

        /// <summary>
        /// Acoustic Options on the instrument
        /// </summary>
        string AcousticOptions { get; }
    }
}
