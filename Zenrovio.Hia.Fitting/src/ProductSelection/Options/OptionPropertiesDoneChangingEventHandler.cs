namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
    /// <summary>
    /// Event handler for when an option has finished changing
    /// </summary>
    /// <param name="sender">the option raising the event</param>
    /// <param name="e">event arguments</param>
    public delegate void OptionPropertiesDoneChangingEventHandler(object sender, OptionPropertiesDoneChangingEventArgs e);
}
