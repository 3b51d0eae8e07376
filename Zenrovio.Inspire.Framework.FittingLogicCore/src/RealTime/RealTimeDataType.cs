/*
 * No member has an explicit value, so each number follows declaration order and inserting a member
 * renumbers every member after it.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    public enum RealTimeDataType
    {
        Input,
        Output,
        InputAndGain,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        AudiometricThreshold,
        Gain,
        InsertionGain,
        /// <summary>
        /// None is 6, not 0, so a default value of this type is Input.
        /// </summary>
        None,
        RawInput,
        RealTimeCalibration,
        ShapedAudible,
        SpeechMapping,
        WholeDevice,
        // Names that Zenrovio.Inspire.Main uses.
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
