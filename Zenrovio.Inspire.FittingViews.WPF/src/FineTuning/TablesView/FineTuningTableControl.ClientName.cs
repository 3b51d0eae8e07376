using System.Windows;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    public partial class FineTuningTableControl
    {
        /// <summary>
        /// Whether the table shows the client's name above it (the fine-tuning view sets it on one of its two
        /// tables); templates read it.
        /// </summary>
        public bool ClientNameVisible
        {
            get { return (bool)GetValue(ClientNameVisibleProperty); }
            set { SetValue(ClientNameVisibleProperty, value); }
        }

        public static readonly DependencyProperty ClientNameVisibleProperty =
            DependencyProperty.Register("ClientNameVisible", typeof(bool), typeof(FineTuningTableControl), new FrameworkPropertyMetadata(false));
    }
}
