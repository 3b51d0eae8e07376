namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Handles the addition or removal of a multi adjustment.
    /// </summary>
    public delegate void MultiAdjustmentAddedOrRemovedEventHandler(object sender, MultiAdjustmentAddedOrRemovedEventArgs e);
}
