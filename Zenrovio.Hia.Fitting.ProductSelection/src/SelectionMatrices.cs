/*
 * Observable collection of SelectionMatrix2 items, raising change notifications on edits.
 */
using System.Collections.ObjectModel;

namespace Zenrovio.Hia.Fitting.ProductSelection
{

  public class SelectionMatrices : ObservableCollection<SelectionMatrix2>
  {
  }
}
