namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    /// <summary>
    /// Speech mapping uses its own capture path, separate from the normal one.
    /// </summary>
    public enum CaptureType
    {
        NormalCapture,
        SpeechMappingCapture,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        CaptureOverTime = 2,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Real = 3,
    }
}
