namespace Zenrovio.Hia.Audiology.Instrument
{
    public abstract partial class AdjustmentBase
    {
        /// <summary>
        /// The undo text of a change that a binaural transaction applies to both ears at once
        /// (binaural): the text of the change itself, since the one transaction stands for both ears.
        /// </summary>
        public static string FormatUndoText(string undoText, UndoTextType undoTextType, bool increase, bool binaural)
        {
            return FormatUndoText(undoText, undoTextType, increase);
        }
    }
}
