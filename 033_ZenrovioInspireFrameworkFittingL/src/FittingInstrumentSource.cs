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
        LoadedFromOfficeSystem,
        // Named by the framework MVC (130) of another version of the program; no file gives their numbers.
        Connected = 5,
        Fitting = 6,
        NotConnected = 7,
        Simulation = 8,
        OfficeSystem = 9,
        CreateNew = 10,
        NewLive = 11,
        NewInstrument = 12,
        ServicedInstrument = 13,
        OrderFileCloud = 14,
        PartiallyReadInstrument = 15,
        Provider = 16,
        Remote = 17,
        SessionLive = 18
    }
}
