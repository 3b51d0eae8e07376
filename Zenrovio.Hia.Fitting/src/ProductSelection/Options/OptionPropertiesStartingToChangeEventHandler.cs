namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
    /// <summary>
    /// Event handler for when the Option properties on the OptionCollection of an option is going to start resetting
    /// options.
    /// </summary>
    /// <param name="sender">the object raising the event</param>
    /// <param name="e">OptionPropertiesStartingToChangeEventArgs</param>
    public delegate void OptionPropertiesStartingToChangeEventHandler(object sender, OptionPropertiesStartingToChangeEventArgs e);
}
