namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Handles a change of the model.
    /// </summary>
    public delegate void ModelChangedEventHandler(object sender, ModelChangedEventArgs e);
}
