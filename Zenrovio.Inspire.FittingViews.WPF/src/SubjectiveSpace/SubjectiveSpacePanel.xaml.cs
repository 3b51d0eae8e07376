/*
 * Defines a Tile whose IsVisited flag is a dependency property, plus a user control holding a main
 * view and a stats view. The constructor shows the main view and collapses the stats view, and
 * ToggleInfoPanel flips both, so they swap while nothing else changes them.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Ink;
using System.Windows.Controls.Primitives;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    public class Tile : DependencyObject
    {
        /// <summary>
        /// The default of false makes a new Tile read as unvisited until set.
        /// </summary>
        public static readonly DependencyProperty IsVisitedProperty =
            DependencyProperty.Register("IsVisited", typeof(bool), typeof(Tile), new
            FrameworkPropertyMetadata(false));

        public bool IsVisited
        {
            get { return (bool)GetValue(IsVisitedProperty); }
            set { SetValue(IsVisitedProperty, value); }
        }
    }

    public partial class SubjectiveSpacePanel : UserControl
    {
        public SubjectiveSpacePanel()
        {
            InitializeComponent();
            // The two views start opposite because ToggleInfoPanel flips each independently.
            MainView.Visibility = Visibility.Visible;
            StatsView.Visibility = Visibility.Collapsed;
        }
        
        /// <summary>
        /// Toggle visibility for the space prefs and stats views
        /// </summary>
        public void ToggleInfoPanel()
        {
            // Toggles the visibility of the main view and the stats view
            MainView.Visibility = MainView.Visibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;
            // Hidden is not Collapsed, so a Hidden view becomes Collapsed here rather than
            // Visible.
            StatsView.Visibility = StatsView.Visibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;
        }
        
    }
}
