using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar
{
    /// <summary>
    /// Interaction logic for AutoRealEarView.xaml
    /// </summary>
    public partial class AutoRealEarView : UserControl
    {
        public AutoRealEarView()
            : base()
        {
            InitializeComponent();

            // Needed because we are sharing views when switching from
            // main apps to remote programmer and back.
            DataContextChanged += (sender, e) =>
            {
                // DataContext is checked before use, so any data context other than an
                // AutoRealEarViewModel is ignored here. The state name must match one of the
                // ViewStates names in the XAML, such as "SetupStep". With useTransitions set to
                // false, the new state is applied at once, without animation.
                var viewModel = DataContext as AutoRealEarViewModel;
                if (viewModel != null)
                    VisualStateManager.GoToElementState(layoutRoot, viewModel.State, false);
            };
        }

        #region Public Properties

        /// <summary>
        /// The Right Side Graph
        /// </summary>
        public object RightGraph
        {
            // This can be any content, usually a graph control, that is placed in the right column
            // of graphsGrid.
            get { return rightGraphContainer.Content; }
            set { rightGraphContainer.Content = value; }
        }

        /// <summary>
        /// The Left Side Graph
        /// </summary>
        public object LeftGraph
        {
            get { return leftGraphContainer.Content; }
            set { leftGraphContainer.Content = value; }
        }

        #endregion
    }


}
