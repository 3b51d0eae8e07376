/*
 * Holds a battery health check result: platform and diagnosis are required, while the table name,
 * log and statistics are optional and default to null, empty or zero. ToString summarises only the
 * diagnosis and numbers.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument.BatteryHealthService
{
    public class BatteryHealthResult
    {
        public BatteryHealthResult(string firmwarePlatform, BatteryHealthDiagnosis batteryHealthDiagnosis, string stateOfChargeTableUsed = null, byte[] batteryLog = null, int daysFoundInLog = 0, double goodBootPercentage = 0, double batteryHealthPercentage = 0)
        {
            FirmwarePlatform = firmwarePlatform;
            BatteryHealthDiagnosis = batteryHealthDiagnosis;
            StateOfChargeTableUsed = stateOfChargeTableUsed;
            // A null log becomes an empty array, so BatteryLog is never null and callers can read
            // its Length directly.
            BatteryLog = batteryLog ?? Array.Empty<byte>();
            DaysFoundInLog = daysFoundInLog;
            GoodBootPercentage = goodBootPercentage;
            BatteryHealthPercentage = batteryHealthPercentage;
        }

        public string FirmwarePlatform { get; }

        public BatteryHealthDiagnosis BatteryHealthDiagnosis { get; }

        /// <summary>
        /// Stays null when no table name is passed.
        /// </summary>
        public string StateOfChargeTableUsed { get; }

        public byte[] BatteryLog { get; }

        public int DaysFoundInLog { get; }

        public double GoodBootPercentage { get; }

        public double BatteryHealthPercentage { get; }

        public override string ToString()
        {
            // GoodBootPercentage appears here under the label GoodBootEstimate.
            return $"Diagnosis={BatteryHealthDiagnosis}, DaysFoundInLog={DaysFoundInLog}, GoodBootEstimate={GoodBootPercentage}, Percentage={BatteryHealthPercentage}";
        }
    }
}
