/*
 * Holds a vertical axis's Min, Max and VpRatio, and declares the INotifyPropertyChanged event.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    using System.ComponentModel;

    public class VerticalAxisData : INotifyPropertyChanged
    {
        public double Min { get; set; }
        public double Max { get; set; }
        public double VpRatio { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
