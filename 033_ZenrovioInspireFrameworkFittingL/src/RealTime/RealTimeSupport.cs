namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    /// <summary>
    /// Tells whether a device offers only base real time or also input and gain.
    /// </summary>
    public enum RealTimeSupport
    {
        BaseRealTime,
        InputAndGain
    }
}
