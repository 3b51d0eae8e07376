using System.Windows;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// What a template shows of a single-side up/down part: its header, the up/down view model it
    /// presents (UpDownDataContext) and the tooltip view model of the level it adjusts.
    /// </summary>
    public partial class UpDownSingleSideContextControl
    {
        public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register(
            "HeaderText", typeof(string), typeof(UpDownSingleSideContextControl), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty UpDownDataContextProperty = DependencyProperty.Register(
            "UpDownDataContext", typeof(object), typeof(UpDownSingleSideContextControl), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ToolTipVMProperty = DependencyProperty.Register(
            "ToolTipVM", typeof(object), typeof(UpDownSingleSideContextControl), new FrameworkPropertyMetadata(null));

        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        public object UpDownDataContext
        {
            get { return GetValue(UpDownDataContextProperty); }
            set { SetValue(UpDownDataContextProperty, value); }
        }

        public object ToolTipVM
        {
            get { return GetValue(ToolTipVMProperty); }
            set { SetValue(ToolTipVMProperty, value); }
        }
    }
}
