/*
 * Undo text kinds whose values run consecutively from 0 to 32, with no gaps or repeats.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public enum UndoTextType
    {
        /// <summary>
        /// The first four members take implicit values 0 to 3, so the explicit numbering that
        /// starts at 4 carries on without a gap or a clash.
        /// </summary>
        IncreaseDecrease,
        IncreaseDecreaseWithColon,
        EnableDisable,
        NoActionText,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        NoArticle = 4,
        ActionDone = 5,
        Adjustment = 6,
        Changed = 7,
        CompleteText = 8,
        Dynamic = 9,
        EnabledItemsInFirmware = 10,
        Enumerated = 11,
        Feature = 12,
        Generic = 13,
        GenericMemory = 14,
        GroupedFunctionalityName = 15,
        LeftAndRight = 16,
        Mini = 17,
        Name = 18,
        OffOn = 19,
        OnOff_WithColon = 20,
        OptionsSettingChanged = 21,
        ParameterTextBased = 22,
        PositionAndOptionalValue = 23,
        PrecededByChannels = 24,
        Reference1 = 25,
        Reference2 = 26,
        ReplaceAsetVolumeAdjustedWithThis = 27,
        ReplaceEnabledWithThis = 28,
        Toning = 29,
        TypeAndEarPlusParentheses = 30,
        /// <summary>
        /// Multiple, which follows, takes 32; C# accepts duplicate enum values without error, so
        /// any new member needs a number not already used.
        /// </summary>
        UserControls = 31,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Multiple = 32
    }
}
