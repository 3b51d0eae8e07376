namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    using Zenrovio.Hia.Audiology;

    /// <summary>
    /// An operation performed for a given side.
    /// </summary>
    /// <param name="side">The side.</param>
    public delegate void SideOperation(Side side);
}
