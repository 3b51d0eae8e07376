/*
 * Holds the values describing one detected device, such as side, selection, firmware, programmer,
 * wiring, image, text fields, battery and signal strength, as plain settable properties with no
 * logic or validation, so whatever assigns them decides their values and ranges.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    public class DetectedAidDesignerDataContext
    {
        public Side Side { get; set; }

        public bool IsSelected { get; set; }

        public bool IsFirmwareUpdateAvailable { get; set; }

        public ProgrammerType ProgrammerType { get; set; }

        public bool IsWired { get; set; }

        public Image InstrumentImage { get; set; }

        public string PatientName { get; set; }

        public string HearingAidName { get; set; }

        public string HearingAidMatrix { get; set; }

        public string SerialNumber { get; set; }

        public string FirmwareVersion { get; set; }

        /// <summary>
        /// The numeric level and its text are set separately, and nothing here keeps the text in
        /// step with the number.
        /// </summary>
        public double BatteryLevel { get; set; }
        public string BatteryLevelText { get; set; }

        public bool ShowBatteryVoltage { get; set; }
        public string BatteryVoltageText { get; set; }

        public int SignalStrength { get; set; }
    }
}
