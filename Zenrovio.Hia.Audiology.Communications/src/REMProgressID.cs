/*
 * Step identifiers for real-ear measurement progress, numbered from Idle at zero and running
 * contiguously through WaitingForInput at 22.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    public enum REMProgressID
    {
        Idle = 0,
        CapturingState, //1
        InitializingMeasurement, //2
        PerformingREM, //3
        ReadingData,  //4
        CalculatingSpectrum, //5
        TestingSpectrum, //6
        CalculatingRECD, //7
        UpdatingInstrument, //8
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        AnalyzingData = 9,
        ApplyHAER = 10,
        ApplySoundFadeIn = 11,
        ApplySoundFadeOut = 12,
        CollectingData = 13,
        CompareToTarget = 14,
        DetermineStableNoise = 15,
        Finalizing = 16,
        PlayingReferenceChamberNoise = 17,
        PrepareREMandDownloadTables = 18,
        SilenceMeasurement = 19,
        StopPlaying = 20,
        VerifyingFirmware = 21,
        WaitingForInput = 22
    }
}
