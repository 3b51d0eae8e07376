using System.Drawing;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.VerificationReport {
    /// <summary>
    /// Design time view model for the <see cref="IVerificationReportDeviceInformationVM"/>
    /// </summary>
    public class VerificationReportDesignTimeDeviceInformationViewModel : IVerificationReportDeviceInformationVM {
        /// <summary>
        /// Returns 1.2.3.4
        /// </summary>
        public string Firmware => "1.2.3.4";

        /// <summary>
        /// Returns e-STAT
        /// </summary>
        public string FittingFormula => "e-STAT";

        /// <summary>
        /// Gets the <see cref="Image"/> loaded from the resource dll.
        /// </summary>
        public Image InstrumentImage => Image.FromFile("pack://application:,,,/Zenrovio.Inspire.FittingViews.WPF;component/acousticoptions/Images/Koala microRIC312.png");

        /// <summary>
        /// Returns 120/60
        /// </summary>
        public string Matrix => "120/60";

        /// <summary>
        /// Returns Muse i2400 micro RIC 312
        /// </summary>
        public string Model => "Muse i2400 micro RIC 312";

        /// <summary>
        /// Returns 12345678910
        /// </summary>
        public string SerialNumber => "12345678910";

        /// <summary>
        /// Returns <see cref="Side.Right"/>
        /// </summary>
        public Side Side => Side.Right;

        /// <summary>
        /// Returns Right Ear
        /// </summary>
        public string SideName => "Right Ear";

        /// <summary>
        /// Returns Adult Standard Earhook-Green Filter
        /// </summary>
        public string AcousticOptions => "Adult Standard Earhook-Green Filter";
    }
}
