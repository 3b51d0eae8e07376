namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    /// <summary>
    /// Speech mapping uses its own capture path, separate from the normal one.
    /// </summary>
    public enum CaptureType
    {
        NormalCapture,
        SpeechMappingCapture,
        // Named by the fitting logic (033).
        CaptureOverTime = 2,
        // Named by the fitting views (123).
        Real = 3,
    }
}
