/*
 * Graph items panel that adds three dependency properties, a border style, a legend brush and a
 * legend text, for its XAML and its callers to bind or set; all three start as null.
 */
using System.Windows;
using System.Windows.Media;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for TinnitusBars.xaml
    /// </summary>
    public partial class TinnitusBars : GraphItemsPanel
    {
        /// <summary>
        /// With its null default, no explicit style is applied until a style is assigned or bound.
        /// </summary>
        public static readonly DependencyProperty BorderStyleProperty =
            DependencyProperty.Register("BorderStyle", typeof(Style), typeof(TinnitusBars), new PropertyMetadata(null));

        /// <summary>
        /// Accepts any Brush subclass; it stays null until a style, binding or caller sets it.
        /// </summary>
        public static readonly DependencyProperty LegendBrushProperty =
            DependencyProperty.Register("LegendBrush", typeof(System.Windows.Media.Brush), typeof(TinnitusBars), new PropertyMetadata(null));

        /// <summary>
        /// A plain string with no translation done here, so callers must pass text that is already
        /// localized.
        /// </summary>
        public static readonly DependencyProperty LegendTextProperty =
            DependencyProperty.Register("LegendText", typeof(string), typeof(TinnitusBars), new PropertyMetadata(null));

        public TinnitusBars()
        {
            InitializeComponent();
        }

        public Style BorderStyle
        {
            get { return (Style)GetValue(BorderStyleProperty); }
            set { SetValue(BorderStyleProperty, value); }
        }

        public Brush LegendBrush
        {
            get { return (Brush)GetValue(LegendBrushProperty); }
            set { SetValue(LegendBrushProperty, value); }
        }

        public string LegendText
        {
            get { return (string)GetValue(LegendTextProperty); }
            set { SetValue(LegendTextProperty, value); }
        }
    }
}
