namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Handler for an instrument transition that happens while in a fitting.
    /// </summary>
    /// <param name="e">The transition state arguments.</param>
    public delegate void InstrumentTransitionWhileInFittingEventHandler(InstrumentTransitionStateEventArgs e);
}
