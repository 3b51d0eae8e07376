namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
    /// <summary>
    /// Event handler for when the option properties on the OptionCollection of an option has finished identifying all of the
    /// reset options for a change.
    /// </summary>
    /// <param name="sender">object raising the event</param>
    /// <param name="e">OptionPropertiesAllResetEventArgs</param>
    public delegate void OptionPropertiesAllResetEventHandler(object sender, OptionPropertiesAllResetEventArgs e);
}
