namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    /// <summary>
    /// InputAndGain asks for both curves in one request.
    /// </summary>
    public enum RealTimeDataType
    {
        Input,
        Output,
        InputAndGain
    }
}
