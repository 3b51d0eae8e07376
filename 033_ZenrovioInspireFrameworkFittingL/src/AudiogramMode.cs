namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Which audiogram the fitting works from.
    /// </summary>
    public enum AudiogramMode
    {
        None,
        Regular,
        InSitu
    }
}
