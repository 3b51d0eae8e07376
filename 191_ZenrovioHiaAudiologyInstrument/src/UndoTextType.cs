namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Selects the wording template for an undo entry; NoActionText means no action verb is shown.
    /// </summary>
    public enum UndoTextType
    {
        IncreaseDecrease,
        IncreaseDecreaseWithColon,
        EnableDisable,
        NoActionText,
        // Members of another version of the program that the HIA instrument base (041) names; no file gives their numbers.
        NoArticle = 4
    }
}
