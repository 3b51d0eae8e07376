using System.Windows.Controls;
using System.Windows;

namespace Zenrovio.Inspire.FittingViews.WPF.FrequencyRangeSelection
{
    /// <summary>
    /// Interaction logic for FrequencyRangeSelectionGrid.xaml
    /// </summary>
    public partial class FrequencyRangeSelectionGrid : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// Dependency property for <see cref="ExpandModelingGridText"/>
        /// </summary>
        public static readonly DependencyProperty ExpandModelingGridTextProperty =
            DependencyProperty.Register("ExpandModelingGridText", typeof(string), typeof(FrequencyRangeSelectionGrid), new UIPropertyMetadata(null));

        /// <summary>
        /// Dependency property for <see cref="ExpandModelingGridToolTip"/>
        /// </summary>
        public static readonly DependencyProperty ExpandModelingGridToolTipProperty =
            DependencyProperty.Register("ExpandModelingGridToolTip", typeof(object), typeof(FrequencyRangeSelectionGrid), new UIPropertyMetadata(null));

        /// <summary>
        /// Dependency property for <see cref="CollapseModelingGridToolTip"/>
        /// </summary>
        public static readonly DependencyProperty CollapseModelingGridToolTipProperty =
            DependencyProperty.Register("CollapseModelingGridToolTip", typeof(object), typeof(FrequencyRangeSelectionGrid), new UIPropertyMetadata(null));

        /// <summary>
        /// Dependency property for <see cref="ExpandedViewToolTip"/>
        /// </summary>
        public static readonly DependencyProperty ExpandedViewToolTipProperty =
            DependencyProperty.Register("ExpandedViewToolTip", typeof(object), typeof(FrequencyRangeSelectionGrid), new UIPropertyMetadata(null));

        /// <summary>
        /// Dependency property for <see cref="CondensedViewToolTip"/>
        /// </summary>
        public static readonly DependencyProperty CondensedViewToolTipProperty =
            DependencyProperty.Register("CondensedViewToolTip", typeof(object), typeof(FrequencyRangeSelectionGrid), new UIPropertyMetadata(null));

        /// <summary>
        /// Dependency property for <see cref="BasicAdvancedVisibility"/>
        /// </summary>
        public static readonly DependencyProperty BasicAdvancedVisibilityProperty =
            DependencyProperty.Register("BasicAdvancedVisibility", typeof(Visibility), typeof(FrequencyRangeSelectionGrid),
            new FrameworkPropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Dependency property for <see cref="ModelingGridFooterTemplate"/>
        /// </summary>
        public static readonly DependencyProperty ModelingGridFooterTemplateProperty =
            DependencyProperty.Register("ModelingGridFooterTemplate", typeof(DataTemplate), typeof(FrequencyRangeSelectionGrid), new UIPropertyMetadata(null));

        /// <summary>
        /// Indicates whether the frequency resolution/selection feature is available
        /// </summary>
        public static readonly DependencyProperty IsFrequencySelectionEnabledProperty =
            DependencyProperty.Register("IsFrequencySelectionEnabled", typeof(bool), typeof(FrequencyRangeSelectionGrid), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// If set, don't modify the visual portions of the grid that indicate which ranges are selected (unselected)
        /// </summary>
        public static readonly DependencyProperty DontDisplaySelectedStateProperty =
            DependencyProperty.Register("DontDisplaySelectedState", typeof(bool), typeof(FrequencyRangeSelectionGrid), new FrameworkPropertyMetadata(false));
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the text used in the Expand/Collapse button
        /// </summary>
        public string ExpandModelingGridText
        {
            // Backed by the dependency property, so bindings and styles can set it as well as
            // code.
            get { return (string)GetValue(ExpandModelingGridTextProperty); }
            set { SetValue(ExpandModelingGridTextProperty, value); }
        }
        /// <summary>
        /// Gets or sets the ToolTip used in the Expand/Collapse button
        /// </summary>
        public object ExpandModelingGridToolTip
        {
            get { return GetValue(ExpandModelingGridToolTipProperty); }
            set { SetValue(ExpandModelingGridToolTipProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ToolTip used in the Expand/Collapse button
        /// </summary>
        public object CollapseModelingGridToolTip
        {
            get { return GetValue(CollapseModelingGridToolTipProperty); }
            set { SetValue(CollapseModelingGridToolTipProperty, value); }
        }

        /// <summary>
        /// Gets or sets the object that produces the tooltip which is associated with the expanded view of the feature.
        /// </summary>
        public object ExpandedViewToolTip
        {
            get { return GetValue(ExpandedViewToolTipProperty); }
            set { SetValue(ExpandedViewToolTipProperty, value); }
        }

        /// <summary>
        /// Gets or sets the object that produces the tooltip which is associated with the condensed view of the feature.
        /// </summary>
        public object CondensedViewToolTip
        {
            get { return GetValue(CondensedViewToolTipProperty); }
            set { SetValue(CondensedViewToolTipProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the basic/advanced slider should be visible to the user.
        /// </summary>
        public Visibility BasicAdvancedVisibility
        {
            // Defaults to Collapsed, so the basic/advanced slider stays hidden until a caller sets
            // it.
            get { return (Visibility)GetValue(BasicAdvancedVisibilityProperty); }
            set { SetValue(BasicAdvancedVisibilityProperty, value); }
        }

        /// <summary>
        /// Gets/sets the template that is displayed on the content control at the bottom of the advanced control.
        /// </summary>
        public DataTemplate ModelingGridFooterTemplate
        {
            get { return (DataTemplate)GetValue(ModelingGridFooterTemplateProperty); }
            set { SetValue(ModelingGridFooterTemplateProperty, value); }
        }

        /// <summary>
        /// Indicates whether the frequency selection functionality is available.
        /// </summary>
        public bool IsFrequencySelectionEnabled
        {
            // Defaults to true.
            get { return (bool)GetValue(IsFrequencySelectionEnabledProperty); }
            set { SetValue(IsFrequencySelectionEnabledProperty, value); }
        }

        /// <summary>
        /// Used to maintain currently selected behavior.
        /// If a fitting contains user GAINS when the user enters into the frequency range selection view, no ranges
        /// are selected because they correspond to 'User' curves rather than programmed curves.
        /// The default value of false retains the functionality that is currently in place.  Since the visualization
        /// is the default action when the grid is displayed, there was concern that when the view is bound to a model
        /// in which a limited number of frequencies are visible (such as when viewing 'User' curves) the graph would
        /// 'Chop off' portions of the curves that contained data, leading the user to believe that the data was different
        /// than what was programmed.  If this is ever addressed, it may be appropriate to make the visualization/selection
        /// method optional.
        /// </summary>
        public bool DontDisplaySelectedState
        {
            // Defaults to false, which leaves the selected state shown.
            get { return (bool)GetValue(DontDisplaySelectedStateProperty); }
            set { SetValue(DontDisplaySelectedStateProperty, value); }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// New FrequencyRangeSelectionGrid UserControl
        /// </summary>
        public FrequencyRangeSelectionGrid()
        {
            // Builds the Label and Border declared in the XAML.
            InitializeComponent();
        }
        #endregion
    }
}
