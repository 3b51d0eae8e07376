/*
 * Lists the values that say where a fitting instrument came from. Only the first five members take
 * implicit values, 0 to 4. Every later member is given its value explicitly, and those values skip
 * 5, 6, 8, 9, 11, 14, 16 to 18 and 31. Casting an int from one of those gaps gives a value with no
 * name.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Where the fitting instrument came from.
    /// </summary>
    public enum FittingInstrumentSource
    {
        /// <summary>
        /// Unknown is 0, the default of an unset field of this type. The next four members follow
        /// implicitly as 1 to 4, so inserting a member among them would renumber them.
        /// </summary>
        Unknown,
        Live,
        Cloud,
        ChosenFromSimulation,
        LoadedFromOfficeSystem,
        // Named by the framework MVC (Zenrovio.Inspire.Framework.MVC).
        NotConnected = 7,
        CreateNew = 10,
        NewInstrument = 12,
        ServicedInstrument = 13,
        PartiallyReadInstrument = 15,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Actual = 19,
        Audioscan = 20,
        ConnectedHearingInstrument = 21,
        Database = 22,
        DatabaseSpare = 23,
        Default = 24,
        Emulation = 25,
        FromNoahSystem = 26,
        IMC2 = 27,
        Instrument = 28,
        InstrumentFile = 29,
        LegacyInstrument = 30,
        LiveInstruments = 32,
        Noahlink = 33,
        Physical = 34,
        Programmed = 35,
        Read = 36,
        Real = 37,
        Savio = 38,
        SetInactive = 39,
        SoundPoint = 40,
        StreamBoost = 41,
        ThirdParty = 42,
        // Names that Zenrovio.Inspire.Main uses.
        CloudLocal = 43,
        CommunicationsHub = 44,
        Custom = 45,
        Device = 46,
        EndUserLiveInstrument = 47,
        LiveDisconnected = 48,
        ModelProgrammable = 49,
        OSI = 50,
        Offline = 51,
        RTM = 52,
        RemoteCloud = 53,
        SteppingStoneInstrument = 54,
        ValidLiveConnection = 55,
        ViewOnly = 56,
    }
}
