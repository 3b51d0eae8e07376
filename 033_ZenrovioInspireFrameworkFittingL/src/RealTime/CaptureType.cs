namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    /// <summary>
    /// Speech mapping uses its own capture path, separate from the normal one.
    /// </summary>
    public enum CaptureType
    {
        NormalCapture,
        SpeechMappingCapture
    }
}
