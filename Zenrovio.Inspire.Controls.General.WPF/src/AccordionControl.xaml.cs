using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// Interaction logic for AccordionControl.xaml
    /// </summary>
    public partial class AccordionControl : UserControl
    {
        /// <summary>
        /// Register dependency properties: HeaderTemplateProperty & BodyTemplateProperty
        /// </summary>
        public static readonly DependencyProperty HeaderTemplateProperty = DependencyProperty.Register(
            $"{nameof(HeaderTemplate)}",
            typeof(DataTemplate),
            typeof(AccordionControl));

        /// <summary>
        /// Neither template has a default value, so both are null until a consumer sets them.
        /// </summary>
        public static readonly DependencyProperty BodyTemplateProperty = DependencyProperty.Register(
            $"{nameof(BodyTemplate)}",
            typeof(DataTemplate),
            typeof(AccordionControl));

        /// <summary>
        /// Initializes a new instance of the <see cref="AccordionControl"/> class.
        /// </summary>
        public AccordionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the data template for the header.
        /// </summary>
        /// <value>
        /// The header template.
        /// </value>
        public DataTemplate HeaderTemplate
        {
            get { return (DataTemplate) GetValue(HeaderTemplateProperty); }
            set { SetValue(HeaderTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the data template for the body.
        /// </summary>
        /// <value>
        /// The body template.
        /// </value>
        public DataTemplate BodyTemplate
        {
            get { return (DataTemplate) GetValue(BodyTemplateProperty); }
            set { SetValue(BodyTemplateProperty, value); }
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The handler is wired only to the ScrollViewer in the XAML, but the cast is checked
            // so a reuse on another sender does nothing.
            ScrollViewer scrollViewer = sender as ScrollViewer;
            
            if (scrollViewer != null)
            {
                // Calculate the new scroll position
                double newScrollPosition = scrollViewer.VerticalOffset - e.Delta;
    
                // Scroll to the new position
                scrollViewer.ScrollToVerticalOffset(newScrollPosition);

                // Check if the scroll position is at either the top or bottom
                bool atTop = e.Delta > 0 && scrollViewer.VerticalOffset == 0;
                // Delta is positive when the wheel turns up, so "at top" only counts an upward
                // turn and "at bottom" only a downward or zero turn. Both are read after the
                // scroll above, so they see the offset this event produced.
                bool atBottom = e.Delta <= 0 && scrollViewer.VerticalOffset >= scrollViewer.ScrollableHeight;
    
                // If not at the top or bottom, mark the event as handled
                if (!atTop && !atBottom)
                {
                    // Leaving the event unhandled at either end lets it bubble to an outer scroll
                    // host; marking it handled in the middle keeps the outer view still while this
                    // one scrolls.
                    e.Handled = true;
                }
            }
        }
    }
}
