namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IAutoCenterResult
    {
        /// <summary>
        /// The top of the vertical axis that the auto-centring chose (the graphs scroll to it).
        /// </summary>
        int YAxisMax { get; }
    }
}
