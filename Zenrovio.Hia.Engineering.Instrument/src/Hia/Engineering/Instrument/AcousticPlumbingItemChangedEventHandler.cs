using System.Diagnostics.CodeAnalysis;

namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    ///     Represents the method that will handle the AcousticPlumbingItemChanged event.<br />
    /// </summary>
    /// <param name="sender">The source of the event.<br /></param>
    /// <param name="e">An AcousticPlumbingItemChangedArgs that contains the event data.</param>
    [SuppressMessage("Microsoft.Interoperability", "CA1407:AvoidDllImportsWithTypesOtherThanStringAndInt32OrIntPtr")]
    public delegate void AcousticPlumbingItemChangedEventHandler(object sender, AcousticPlumbingItemChangedEventArgs e);
}
