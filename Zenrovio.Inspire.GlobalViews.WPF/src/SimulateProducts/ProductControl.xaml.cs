using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts
{
  /// <summary>
  /// The view of each Product object.
  /// </summary>
  public partial class ProductControl : UserControl
  {
    /// <summary>
    /// Constructor 
    /// </summary>
    public ProductControl()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Handles when the favorites button is clicked.
    /// </summary>
    /// <param name="sender">Not used.</param>
    /// <param name="e">Event arguments.</param>
    private void favoritesTextblock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      // Assumes the DataContext is a ProductControlViewModel; anything else throws on the cast.
      var vm = (ProductControlViewModel)this.DataContext;
      vm.IsFavorite = !vm.IsFavorite;
    }

    /// <summary>
    /// Handles when the favorites button is MouseLeftButtonDown.
    /// </summary>
    /// <param name="sender">Not used.</param>
    /// <param name="e">Event arguments.</param>
    private void favoritesTextblock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Don't want this event to bubble up as we don't want the navigation to happen.
      e.Handled = true;
    }

    /// <summary>
    /// Handles when the main grid is clicked
    /// </summary>
    /// <param name="sender">Not used.</param>
    /// <param name="e">Not used.</param>
    private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // A press anywhere else on the product opens the detail view.
      var productControlViewModel = this.DataContext as ProductControlViewModel;
      
      if (productControlViewModel != null)
      {
        productControlViewModel.NavigateToDetailView();
      }
    }
  }
}
