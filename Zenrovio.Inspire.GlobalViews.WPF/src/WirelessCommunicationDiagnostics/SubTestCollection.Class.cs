using System.Collections.ObjectModel;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics
{
    /// <summary>
    /// A collection of <see cref="SubTest"/> objects.
    /// </summary>
    public class SubTestCollection : ObservableCollection<SubTest>
    {
        

    }
}
