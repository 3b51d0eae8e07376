namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Where the fitting instrument came from.
    /// </summary>
    public enum FittingInstrumentSource
    {
        Unknown,
        Live,
        Cloud,
        ChosenFromSimulation,
        LoadedFromOfficeSystem
    }
}
