/*
 * Status steps numbered upward from 0 in declaration order, up to TransformerOutputCalculated at
 * 10.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    public enum ElectricalFirmwareTatraStatus
    {
        NotConstructed,
        Constructed,
        ElectricalInputCalibrating,
        ElectricalInputCalibrated,
        MicrophoneOutputLevelSet,
        FirmwareInputLevelCalculated,
        FastLogMeanCalculated,
        SteadyStateGainCalculated,
        FirmwareOutputLevelCalculated,
        ReceiverInputCalculated,
        TransformerOutputCalculated,
        /// <summary>
        /// An alias of ElectricalInputCalibrated, both 3, so a comparison or switch cannot tell
        /// them apart.
        /// </summary>
        MicrophoneCalibrated = ElectricalInputCalibrated,
    }
}
