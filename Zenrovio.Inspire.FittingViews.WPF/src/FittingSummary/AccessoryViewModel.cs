/*
 * Holds what one accessory entry on the fitting summary shows: its name, whether it is enabled,
 * and separate automation identifiers for its label and its value element.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;


namespace Zenrovio.Inspire.FittingViews.WPF.FittingSummary
{
    /// <summary>
    /// ViewModel for the FittingSummary Accessory box
    /// </summary>
    public class AccessoryViewModel : INotifyPropertyChanged
    {
        public string Name { get; set; }

        public bool IsEnabled { get; set; }

        public string LabelAutomationID { get; set; }

        public string ValueAutomationID { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
