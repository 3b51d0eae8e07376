namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    /// <summary>
    /// InputAndGain asks for both curves in one request.
    /// </summary>
    public enum RealTimeDataType
    {
        Input,
        Output,
        InputAndGain,
        // Named by the fitting views (123) of another version of the program; no file gives their numbers.
        AudiometricThreshold,
        Gain,
        InsertionGain,
        None,
        RawInput,
        RealTimeCalibration,
        ShapedAudible,
        SpeechMapping,
        WholeDevice,
        // Other-version names that 063 uses; no file gives their meaning or values.
        AfterFeedback,
        CurveStack,
        MultipleCurves,
        OmniBeforeFR,
        QAB,
        REAL_EAR,
        SIMULATED_EAR,
        SPEECH_MAP,
        SingleCurve,
        Sum,
    }
}
