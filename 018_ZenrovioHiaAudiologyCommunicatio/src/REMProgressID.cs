namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// The steps run in value order from 1 to 8, with Idle at 0.
    /// </summary>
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
        UpdatingInstrument //8
    }
}
