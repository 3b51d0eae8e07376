namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Handles a change of the model.
    /// </summary>
    public delegate void ModelChangedEventHandler(object sender, Zenrovio.Hia.Engineering.Instrument.ModelChangedEventArgs e);
}
