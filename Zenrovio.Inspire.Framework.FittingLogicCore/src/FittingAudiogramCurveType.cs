namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Audiogram curve of a fitting: air conduction, bone conduction, uncomfortable level.
    /// </summary>
    public enum FittingAudiogramCurveType
    {
        ACL,
        BCL,
        UCL
    }
}
