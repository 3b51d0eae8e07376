namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
    /// <summary>
    /// Event handler for single select option properties that have an option 
    /// set or unset.  Which will effect the rest of the single select options in 
    /// the collection.
    /// </summary>
    /// <param name="sender">option raising the event</param>
    /// <param name="e">option changed event args</param>
    public delegate void OptionSingleSelectPropertyChangedEventHandler(object sender, OptionSingleSelectPropertyChangedEventArgs e);
}
